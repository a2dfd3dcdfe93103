/*
 * Moves a Snooz toward the player one unit-length step at a time. It picks the axis with the
 * larger distance and falls back to the other axis when a short raycast hits Wall or Water. Each
 * step is a timed lerp from startPos to endPos, after which the state returns to Pathfinding for
 * the next choice. Hits lower health and flash the sprite red. At zero health it drops a heart,
 * then either respawns at a random point while Papa is active or deactivates.
 */
using UnityEngine;

public class SnoozBehavior : MonoBehaviour {
	[SerializeField] private float raycastSize = 0.5f;
	private string curState = "Pathfinding";
	private Vector3 playerPos;
	private Vector3 xDir;
	private Vector3 yDir;
	private string axisPriority;
	private RaycastHit checkObstacles;
	private Vector3 startPos;
	private float startTime;
	private Vector3 endPos;
	private float travelDist;
	[SerializeField] float moveSpeed = 2.5f;
	[SerializeField] int maxHealth = 1;
	int curHealth;
	UIScript inventory;
	GameObject PlayerObj;
	Animator objAnim;
	[SerializeField] GameObject PapaObj;
	[SerializeField] Vector2[] respawnPoints;
	AudioSource enemyHurtSFX;
	[SerializeField] GameObject DeathFX;
	float invulnTimer = 0f;
	[SerializeField] float invulnLength = 0.25f;
	SpriteRenderer enemyRend;
	
	// Use this for initialization
	void Awake () {
		inventory = FindObjectOfType<UIScript>();
		PlayerObj = FindObjectOfType<TestMovement>().gameObject;
		objAnim = GetComponent<Animator>();
		enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
		enemyRend = GetComponent<SpriteRenderer>();
	}
	void OnEnable(){
		// Reset on every enable, so a reactivated Snooz starts with full health and a fresh path
		// choice.
		curHealth = maxHealth;
		curState = "Pathfinding";
	}
	// Update is called once per frame
	void Update () {
		// Respawning restores health inside this branch, so the heart drop and death effect happen
		// once per death.
		if(curHealth < 1){
			inventory.DropHeart(this.gameObject);
			Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0f), DeathFX.transform.rotation);
			if(!PapaObj.activeSelf){
				this.gameObject.SetActive(false);
			} else {
				int newSpawn = Random.Range(0, respawnPoints.Length);
				// Respawn points are local positions, relative to the parent.
				transform.localPosition = respawnPoints[newSpawn];
				invulnTimer = 0f;
				enemyRend.color = Color.white;
				curHealth = maxHealth;
				curState = "Pathfinding";
			}
		}
		if (curState == "Pathfinding") {
			// Above a local y of -1 it walks straight down, without raycasting.
			if(transform.localPosition.y > -1f){
				SetNewPath(transform.up * -1);
				objAnim.Play("SnoozWalkDown");
			} else {
				playerPos = PlayerObj.transform.position;
				if (playerPos.x < transform.position.x){
					xDir = transform.right * -1;
				} else {
					xDir = transform.right;
				}
				if (playerPos.y < transform.position.y){
					yDir = transform.up * -1;
				} else {
					yDir = transform.up;
				}
				// Ties go to Y, so a player 2 units right and 2 units up gives Y.
				if (Mathf.Abs(playerPos.x - transform.position.x) > Mathf.Abs(playerPos.y - transform.position.y)){
					axisPriority = "X";
				} else {
					axisPriority = "Y";
				}
				// Raycasts only consider layers 8 and 9, and only hits tagged Wall or Water block
				// an axis.
				int mask = (1 << 8) | (1 << 9);
				if(axisPriority == "X"){	
					if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, mask)){
						if(checkObstacles.collider.CompareTag("Wall") || checkObstacles.collider.CompareTag("Water")){
							axisPriority = "Y";
							if (Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, mask)){
								if(checkObstacles.collider.CompareTag("Wall") || checkObstacles.collider.CompareTag("Water")){
									// If both axes are blocked, Stop skips the move and is turned
									// back into Pathfinding, so the check repeats next frame.
									curState = "Stop";
								}
							}
						}
					}
				} else if (axisPriority == "Y") {
					if (Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, mask)){
						if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.CompareTag("Water")){
							axisPriority = "X";
							if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, mask)){
								if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.CompareTag("Water")){
									curState = "Stop";
								}
							}
						}
					}
				}
				if(axisPriority == "X" && curState == "Pathfinding"){
					SetNewPath(xDir);
					if(xDir == transform.right){
						objAnim.Play("SnoozWalkRight");
					} else {
						objAnim.Play("SnoozWalkLeft");
					}
					curState = "Walking";
				} else if(axisPriority == "Y" && curState == "Pathfinding") {
					SetNewPath(yDir);
					if(yDir == transform.up){
						objAnim.Play("SnoozWalkUp");
					} else {
						objAnim.Play("SnoozWalkDown");
					}
					curState = "Walking";
				}
			}	
		}
		if (curState == "Walking") {
			Vector2 start = startPos;
			Vector2 end = endPos;
			// The fraction of the step done is elapsed time times speed over the step length; at
			// speed 2.5, a 1-unit step gives 0.5 after 0.2 seconds.
			travelDist = (Time.time - startTime) / Vector2.Distance(start, end) * moveSpeed ; 
			Vector2 curPos = Vector2.Lerp (start, end, travelDist);
			gameObject.transform.position = new Vector3(curPos.x, curPos.y, transform.position.z);
			// Past 1 the position snaps to endPos, so overshoot does not carry into the next step.
			if(travelDist > 1f){
				gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
				curState = "Pathfinding";
			}	
		} else if (curState == "Stop"){
			curState = "Pathfinding";
		}
		if(invulnTimer > 0f){
			invulnTimer -= Time.deltaTime;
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
	/// Setting Walking here lets the Walking branch further down the same Update start moving this
	/// frame.
	/// </summary>
	void SetNewPath(Vector3 direction){ // finds move path, sets all movement variables & state
		startPos = gameObject.transform.position;
		startTime = Time.time;
		endPos = startPos + direction;
		curState = "Walking";
	}
	
	void OnTriggerEnter(Collider other){
		if(other.CompareTag("DragonFlame")){
			// Flame damage is UIScript's strength and ignores invulnerability; projectiles deal 1
			// only after the timer runs out but are destroyed either way.
			curHealth -= inventory.GetStrength();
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
