/*
 * Runs a boss that sleeps until another object deactivates PapaTrigger, then cycles Idle, Looking
 * and Roar on timers and spawns a roar prefab after each shake. Each frame Update derives the
 * health fraction and passes it to PuguManager and SnoozManager, which switch on Pugu and Snooz
 * helpers at thresholds and shorten the Pugu eruption delay as health falls. Tagged hits lower
 * health and start a red flash; at zero health it spawns a death effect, deactivates itself and
 * notifies the music player and every ThunderLock.
 */
using System.Collections.Generic;
using UnityEngine;

public class Papa : MonoBehaviour
{
	[SerializeField] private int maxHealth = 100;
	[SerializeField] private GameObject PapaTrigger;
	[SerializeField] private GameObject[] SnoozObj;
	[SerializeField] private GameObject[] PuguObj;
	[SerializeField] private GameObject PuguLamps;
	[SerializeField] private GameObject PuguDarkness;
	private int curHealth;
	private string curState = "Sleep";
	[SerializeField] private float papaIdleLength = 2f;
	[SerializeField] private float papaLookingLength = 1f;
	private Animator papaAnim;
	private float papaTimer;
	int papaMaxRoars = 1;
	int roarsThisCycle = 0;
	[SerializeField] float papaRoarLength = 2.2f;
	[SerializeField] float roarShakeVariance = 0.1f;
	float papaBaseYPos;
	float papaBaseZPos;
	[SerializeField] GameObject RoarPrefab;
	int curPugu = 0;
	[SerializeField] float puguMaxDelay = 6f;
	[SerializeField] float puguMinDelay = 1f;
	float puguCurDelay = 3f;
	float puguTimer = 0f;
	[SerializeField] float puguStartPercent = 0.75f;
	[SerializeField] float snoozOnePercent = 0.5f;
	[SerializeField] float snoozeTwoPercent = 0.25f;
	[SerializeField] float invulnLength = 0.25f;
	private float curHealthPercent;
	UIScript inventory;
	MusicController musicPlayer;
	[SerializeField] GameObject RoarSFXObj;
	private AudioSource roarAudio;
	AudioSource enemyHurtSFX;
	[SerializeField] GameObject DeathFX;
	float invulnTimer = 0f;
	SpriteRenderer enemyRend;
	// Use this for initialization
	void Start () {
		curHealth = maxHealth;
		inventory = FindObjectOfType<UIScript>();
		papaAnim = GetComponent<Animator>();
		papaBaseYPos = transform.localPosition.y;
		papaBaseZPos = transform.localPosition.z;
		musicPlayer = FindObjectOfType<MusicController>();
		roarAudio = RoarSFXObj.GetComponent<AudioSource>();
		enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
		enemyRend = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The death branch does not return, so the rest of Update still runs once this frame.
		if(curHealth <= 0){
			Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0f), DeathFX.transform.rotation);
			this.gameObject.SetActive(false);
			musicPlayer.BossDefeated();
			foreach(ThunderLock thunderLock in FindObjectsOfType<ThunderLock>()) thunderLock.UnlockWinScreen();
		}
		// The float cast avoids integer division, so 60 of 100 gives 0.6, the value every
		// threshold below is compared against.
		curHealthPercent = (float)curHealth / (float)maxHealth;
		PapaStateManager();
		PuguManager();
		SnoozManager();
		if(invulnTimer > 0f){
			invulnTimer -= Time.deltaTime;
			// t climbs from 0 to 1 over the first half and falls back to 0 over the second, so the
			// sprite fades to red and back; with a length of 0.25 and 0.1875 left, t = 1.5, which
			// becomes 0.5.
			float t = invulnTimer / invulnLength * 2f;
			if(t > 1f){
				t = 2f - t;
			}
			enemyRend.color = Color.Lerp(Color.white, Color.red, t);
		} else if(invulnTimer != 0f){
			invulnTimer = 0f;
		}
	}

	/// <summary>
	/// These are separate ifs rather than else-ifs, so a state set by one method runs in the same
	/// frame if it is checked later, as when Looking changes to Roar.
	/// </summary>
	private void PapaStateManager(){
		if(curState == "Sleep"){
			PapaSleepState();
		}
		if(curState == "Idle"){
			PapaIdleState();
		}
		if(curState == "Looking"){
			PapaLookingState();
		}
		if(curState == "Roar"){
			PapaRoarState();
		}
	}

	private void PapaSleepState(){
		// Until PapaTrigger goes inactive, the boss stays asleep and ignores hits.
		if(!PapaTrigger.activeSelf){
			curState = "Idle";
			papaTimer = papaIdleLength / 2f; //so that he starts already half-awake with his lid slightly lifted
			musicPlayer.BossMusic();
			List<ThunderLock> thunderLocks = new List<ThunderLock>();
			thunderLocks.AddRange(FindObjectsOfType<ThunderLock>());
			for(int i = 0; i < thunderLocks.Count; i++){
				thunderLocks[i].LockBossRoom();
			}
		}
	}

	private void PapaIdleState(){
		papaTimer += Time.deltaTime;
		if(papaTimer >= papaIdleLength){
			curState = "Looking";
			papaTimer = 0f;
			papaAnim.Play("PapaEyesOpen");
		}
	}

	private void PapaLookingState(){
		papaTimer += Time.deltaTime;
		if(papaTimer >= papaLookingLength){
			// With papaMaxRoars at 1, the cycle is Idle, Looking, Roar, Looking, Idle. On the
			// second Looking pass the counter has reached its limit and is reset.
			if(roarsThisCycle < papaMaxRoars){
				curState = "Roar";
				roarAudio.Play();
			} else {
				curState = "Idle";
				roarsThisCycle = 0;
			}
			papaTimer = 0f;
			papaAnim.Play("PapaEyesClosed");
		}
	}

	private void PapaRoarState(){
		papaTimer += Time.deltaTime;
		float xMove = Random.Range(-roarShakeVariance, roarShakeVariance);
		float yMove = Random.Range(-roarShakeVariance, roarShakeVariance);
		// The shake is centred on x = 0 rather than on a stored base x, and the end of the roar
		// puts x back to 0.
		transform.localPosition = new Vector3(xMove, yMove + papaBaseYPos, papaBaseZPos);
		if(papaTimer >= papaRoarLength){
			transform.localPosition = new Vector3(0f, papaBaseYPos, papaBaseZPos);
			Instantiate(RoarPrefab, transform.parent.position + RoarPrefab.transform.position, transform.rotation);
			curState = "Looking";
			papaTimer = 0f;
			papaAnim.Play("PapaEyesOpen");
			roarsThisCycle += 1;
		}
	}

	private void OnTriggerEnter(Collider other){
		// Flame hits ignore the invulnerability timer and restart it. Projectiles only do damage
		// once the timer has run out, but they are destroyed either way.
		if(curState != "Sleep"){
			if(other.CompareTag("DragonFlame")){
				curHealth -= 1;
				enemyHurtSFX.Play();
				invulnTimer = invulnLength;
			} else if(other.CompareTag("DragonProjectile")){
				if(invulnTimer <= 0f){
					curHealth -= 1;
					enemyHurtSFX.Play();
					invulnTimer = invulnLength;
				}
				Destroy(other.gameObject);
			}
		}
	}
	private void PuguManager(){
		// The delay is linear in health: with limits of 6 and 1 at half health, (6 - 1) * 0.5 + 1
		// = 3.5 seconds.
		puguCurDelay = (puguMaxDelay - puguMinDelay) * curHealthPercent + puguMinDelay;
		// Because PuguDarkness is turned off, this switch happens once. PuguObj needs at least two
		// entries.
		if(curHealthPercent <= puguStartPercent && PuguDarkness.activeSelf){
			PuguDarkness.SetActive(false);
			PuguLamps.SetActive(true);
			PuguObj[0].SetActive(true);
			PuguObj[1].SetActive(true);
		}
		if(!PuguDarkness.activeSelf){
			puguTimer += Time.deltaTime;
			// The timer resets only when Erupt accepts, so a busy Pugu is retried every frame;
			// curPugu alternates between 0 and 1.
			if(puguTimer >= puguCurDelay && PuguObj[curPugu].GetComponent<PuguBehavior>().Erupt()){
				puguTimer = 0f;
				curPugu += 1;
				if(curPugu > 1){
					curPugu = 0;
				}
			}
		}
	}
	private void SnoozManager(){
		if(curHealthPercent <= snoozOnePercent && !SnoozObj[0].activeSelf){
			SnoozObj[0].SetActive(true);
		}
		if(curHealthPercent <= snoozeTwoPercent && !SnoozObj[1].activeSelf){
			SnoozObj[1].SetActive(true);
		}
	}
}
