/*
 * Returns the object to its starting position whenever the main camera's position changes from the
 * last value seen, undoing any movement made while the camera stayed put.
 */
using UnityEngine;

public class SnowFix : MonoBehaviour
{
    private Camera camObj;
    private Vector3 startPos;
    private Vector3 camPosition;
    private TestMovement moveScript;
    private AudioSource pushAudio;

    // Start is called before the first frame update
    void Start()
    {
        moveScript = FindObjectOfType<TestMovement>();
        startPos = transform.position;
        camObj = Camera.main;
        camPosition = camObj.transform.position;
        pushAudio = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (camPosition != camObj.transform.position)
        {
            camPosition = camObj.transform.position;
            this.transform.position = startPos;
        }
    }
}
