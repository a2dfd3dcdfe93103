/*
 * Drives a Pugu through Spawn, Idle, Delay, Attack and Despawn on one countdown timer. It waits in
 * Idle until Erupt is called, then plays the eruption, waits attackDelay, fires one projectile,
 * waits again and returns to Idle. When Papa's object goes inactive, it dives and deactivates
 * itself after spawnLength.
 */
using UnityEngine;

public class PuguBehavior : MonoBehaviour {
	private string curState = "Spawn";
	[SerializeField] float spawnLength = 1.5f;
	float stateTimer;
	[SerializeField] float attackDelay = 1.5f;
	bool attackedThisCycle;
	[SerializeField] GameObject Projectile;
	public bool testLaunch;
	Animator objAnim;
	[SerializeField] private GameObject PapaObj;

	// Use this for initialization
	void Start () {
		objAnim = GetComponent<Animator>();
		stateTimer = spawnLength;
	}
	
	// Update is called once per frame
	void Update () {
		if(testLaunch){
			Erupt();
			testLaunch = false;
		}
		stateTimer -= Time.deltaTime;
		// This runs before the state branches, so despawn overrides any state; the guard stops the
		// timer from restarting every frame.
		if(!PapaObj.activeSelf && curState != "Despawn"){
			curState = "Despawn";
			objAnim.Play("PuguDive");
			stateTimer = spawnLength;
		}
		if(curState == "Spawn"){
			if(stateTimer <= 0f){
				objAnim.Play("PuguIdle");
				curState = "Idle";
				stateTimer = attackDelay;
			}
		} else if(curState == "Delay" && !attackedThisCycle){
			if(stateTimer <= 0f){
				curState = "Attack";
			}
		} else if(curState == "Attack"){
			Instantiate(Projectile, new Vector3(transform.position.x, transform.position.y, Projectile.transform.position.z), Projectile.transform.rotation);
			attackedThisCycle  = true;
			stateTimer = attackDelay;
			curState = "Delay";
		} else if(curState == "Delay" && attackedThisCycle){
			if(stateTimer <= 0f){
				attackedThisCycle = false;
				objAnim.Play("PuguIdle");
				curState = "Idle";
				stateTimer = attackDelay;
			}
		} else if(curState == "Despawn" && stateTimer <= 0f){
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Returns false unless Idle, so the caller can keep retrying until the call is accepted.
	/// </summary>
	public bool Erupt(){
		if(curState == "Idle"){
			curState = "Delay";
			stateTimer = attackDelay;
			objAnim.Play("PuguErupt");
			return true;
		} else {
			return false;
		}
	}
}
