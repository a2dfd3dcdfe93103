using UnityEngine;

public class RotationScript : MonoBehaviour {
	[SerializeField] private float rotSpeed = 1f;
	// Update is called once per frame
	void Update () {
		// rotSpeed is in degrees per second about z, so the spin does not depend on frame rate.
		transform.Rotate(new Vector3(0f, 0f, rotSpeed) * Time.deltaTime);
	}
}
