/*
 * Moves an enemy shot along its own up axis each frame. The shot is destroyed when the camera
 * leaves the position it had at Start, or when the shot strays more than 9 units horizontally or 6
 * vertically from a point 1.3 units right of the camera. It is also destroyed when its parent's x
 * less 1.3 and its parent's y both differ from the camera's. Flame destroys it only when
 * UIScript.BetterDefense returns true.
 */
using UnityEngine;

public class BluePoogProjectile : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 2f;
    private bool existOnce = true;
    private Transform camTransform;
    private Vector3 camPos;
    private UIScript itemScript;

    private void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();
    }
    void Start()
    {
        camTransform = Camera.main.transform;
        camPos = camTransform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(camPos != camTransform.position)//CAM MOVEMENating code
        {
            Destroy(this.gameObject);
        }

        transform.position += transform.up * Time.deltaTime * moveSpeed;
        if (Mathf.Abs(camTransform.position.x + 1.3f - transform.position.x) > 9f || Mathf.Abs((camTransform.position.y) - transform.position.y) > 6f)
        {
            Destroy(this.gameObject);
        }
        if (transform.parent.position.x - 1.3f != camTransform.position.x && transform.parent.position.y != camTransform.position.y)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("DragonFlame") && itemScript.BetterDefense())
        {
            Destroy(this.gameObject);
        }
    }

}
