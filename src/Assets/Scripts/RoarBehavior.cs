/*
 * Grows a roar outward at growSpeed, with its height at 60% of its width, and destroys it once the
 * x scale reaches maxScale. While the player stays inside, the player script's RoarCheck receives
 * this roar's collider.
 */
using UnityEngine;

public class RoarBehavior : MonoBehaviour {
	float curScale;
	[SerializeField] float growSpeed = 1f;
	[SerializeField] float maxScale = 6f;
	[SerializeField] GameObject colliderObj;
	Collider roarCollider;
	TestMovement playerScript;
	// Use this for initialization
	void Start () {
		roarCollider = colliderObj.GetComponent<Collider>();
		curScale = transform.localScale.x;
		playerScript = FindObjectOfType<TestMovement>();
	}
	
	// Update is called once per frame
	void Update () {
		curScale += Time.deltaTime * growSpeed;
		if(curScale >= maxScale){
			Destroy(gameObject);
		}
		transform.localScale = new Vector3(curScale, curScale * 0.6f, transform.localScale.z);
	}
	void OnTriggerStay(Collider other){
		if(other.CompareTag("Player")){
			playerScript.RoarCheck(roarCollider);
		}
	}
}
