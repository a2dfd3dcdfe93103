/*
 * Spawns a CutsceneLanternal copy at this object's x and y, keeping the prefab's z. The first
 * spawn comes after spawnDelay, and each later one after a new random interval drawn from
 * spawnFrequencyRange.
 */
using UnityEngine;

public class SpawnLanternals : MonoBehaviour {
	[SerializeField] GameObject CutsceneLanternal;
	[SerializeField] float spawnDelay = 2;
	[SerializeField] Vector2 spawnFrequencyRange;
	float randTime;
	float timer = 0;
	// Use this for initialization
	void Start () {
		randTime = spawnDelay;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if(timer >= randTime){
			timer = 0f;
			randTime = UnityEngine.Random.Range(spawnFrequencyRange.x, spawnFrequencyRange.y);
			Vector3 pos = new Vector3(transform.position.x, transform.position.y, CutsceneLanternal.transform.position.z);
			Instantiate(CutsceneLanternal, pos, CutsceneLanternal.transform.rotation);
		}
	}
}
