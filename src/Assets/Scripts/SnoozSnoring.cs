using UnityEngine;

public class SnoozSnoring : MonoBehaviour {
	[SerializeField] private int animNum; 
	private Animator snoreAnim;
	// Use this for initialization
	void Start () {
		snoreAnim = GetComponent<Animator>();
		// Only 2 to 4 pick an animation. Other values keep the Animator's default.
		if(animNum > 1 && animNum < 5){
			snoreAnim.Play("Snoring" + animNum);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
