/*
 * Keeps a sprite's renderer and mask hidden after each camera move. A frame later it reveals them,
 * unless a Darkness-tagged trigger has been recorded at exactly its position. A Light-tagged
 * trigger touching it reveals it regardless. Update waits one frame through checkDarkOnce, which
 * gives OnTriggerStay a chance to report darkness before the decision.
 */
using UnityEngine;

public class HideInDarkness : MonoBehaviour
{
    private GameObject DarknessHere;
    private bool checkDarkOnce = false;
    [SerializeField] private GameObject thisSprite;
    private SpriteRenderer thisRend;
    private SpriteMask thisMask;
    private Transform camTransform;
    private Vector3 camPos;
    private string curState = "Hidden";
    private bool nearLight;

    private void Awake()
    {
        thisMask = thisSprite.GetComponent<SpriteMask>();
        thisRend = thisSprite.GetComponent<SpriteRenderer>();
        thisMask.enabled = false;
        thisRend.enabled = false;
        camTransform = Camera.main.transform;
        camPos = camTransform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (camPos != camTransform.position)
        {
            camPos = camTransform.position;
            curState = "Hidden";
            thisMask.enabled = false;
            thisRend.enabled = false;
            nearLight = false;
            checkDarkOnce = false;
        }

        // The first Hidden frame only sets checkDarkOnce. The next frame reveals the sprite if no
        // darkness was recorded. nearLight can reveal it in either frame.
        if (curState == "Hidden")
        {
            if ((checkDarkOnce == true && DarknessHere == null) || nearLight == true)
            {
                curState = "Visible";
                thisRend.enabled = true;
                thisMask.enabled = true;
            }
            checkDarkOnce = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Darkness") && curState == "Hidden" && DarknessHere == null)
        {
            Vector3 darknessPos = other.transform.position;
            // Both x and y must match exactly, so only darkness centred on this object counts, not
            // darkness on neighbouring tiles.
            if (darknessPos.x == transform.position.x)
            {
                if (darknessPos.y == transform.position.y)
                {
                    DarknessHere = other.gameObject;
                }
            }
        }

        // nearLight is set whatever the current state, and is cleared only by a camera move.
        if (other.CompareTag("Light"))
        {
            nearLight = true;
        }
    }
}
