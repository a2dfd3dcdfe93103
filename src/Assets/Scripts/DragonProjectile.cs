using UnityEngine;

public class DragonProjectile : MonoBehaviour {
	Transform camTransform;
	[SerializeField] float moveSpeed = 2f;
	bool existOnce = true;
	// Use this for initialization
	void Start () {
		camTransform = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += transform.up*Time.deltaTime*moveSpeed;
		// Destroyed once outside a box around the camera: 9 each way on x (centre shifted 1.3
		// right) and 6 each way on y.
		if(Mathf.Abs(camTransform.position.x + 1.3f - transform.position.x) > 9f ||
		Mathf.Abs(camTransform.position.y - transform.position.y) > 6f){
			Destroy(gameObject);
		}
	}
}
