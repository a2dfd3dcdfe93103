using UnityEngine;

public class PumpkinDelivery : MonoBehaviour {
	[SerializeField] GameObject LanternalSpawner;
	[SerializeField] GameObject PuddleMask;
	[SerializeField] float moveSpeed;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// It sinks only after the spawner is inactive, and hides once below the puddle mask.
		if(!LanternalSpawner.activeSelf){
			transform.position -= transform.up*Time.deltaTime*moveSpeed;
			if(transform.position.y < PuddleMask.transform.position.y){
				gameObject.SetActive(false);
			}
		}
	}
}
