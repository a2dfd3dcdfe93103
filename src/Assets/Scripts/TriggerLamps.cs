/*
 * When DragonFlame enters, it lights PapaLamps, hides PapaDarkness and deactivates itself, so it
 * fires once.
 */
using UnityEngine;

public class TriggerLamps : MonoBehaviour {
	[SerializeField] GameObject PapaDarkness;
	[SerializeField] GameObject PapaLamps;

	void OnTriggerEnter(Collider other){
		if(other.CompareTag("DragonFlame")){
			PapaLamps.SetActive(true);
			PapaDarkness.SetActive(false);
			this.gameObject.SetActive(false);
		}
	}
}
