/*
 * Grows a dark puddle after a delay, then shrinks and disables it once JackObj is deactivated.
 * Scale and tint change together: the tint runs from white at zero size to darknessColor at full
 * size, by the ratio of the current to the target x scale.
 */
using UnityEngine;

public class JackPuddle : MonoBehaviour
{
    [SerializeField] private float growSpeed = 1f;
    [SerializeField] private float growDelay = 3.5f;
    [SerializeField] private GameObject SpawnerObj;

    private Vector3 puddleSize;
    private string curState = "Grow";
    private float timer;
    private Color startColor = new Color(1f, 1f, 1f, 1f);
    private SpriteRenderer smallPuddleRend;
    [SerializeField] private Color darknessColor;
    private Color deltaColor;
    private SpriteRenderer puddleRend;
    [SerializeField] private GameObject JackObj;

    void Start()
    {
        puddleSize = transform.localScale;
        // The scale set in the editor is the target size; the puddle starts invisible.
        transform.localScale = new Vector3(0f, 0f, 1f);
        smallPuddleRend = transform.parent.GetComponent<SpriteRenderer>();
        deltaColor = startColor - darknessColor;
        puddleRend = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (curState == "Grow")
        {
            if (timer < growDelay)
            {
                timer += Time.deltaTime;
            }
            else
            {
                if (transform.localScale.x < puddleSize.x)
                {
                    // Width grows by growSpeed per second, and height by the target's y/x ratio so
                    // the shape keeps its proportions. At half width the tint is halfway from
                    // white to darknessColor.
                    transform.localScale += new Vector3(1f, puddleSize.y / puddleSize.x, 0f) * Time.deltaTime * growSpeed;
                    float colorScaler = transform.localScale.x / puddleSize.x;
                    puddleRend.color = startColor - deltaColor * colorScaler;
                }
                else
                {
                    // The overshoot snaps back to the exact size, and the spawner and the small
                    // parent puddle are then hidden.
                    transform.localScale = puddleSize;
                    SpawnerObj.SetActive(false);
                    smallPuddleRend.enabled = false;
                    puddleRend.color = darknessColor;
                    curState = "Idle";
                }
            }
        }

        if (curState == "Idle" && JackObj.activeSelf == false)
        {
            curState = "Shrink";
        }

        if (curState == "Shrink")
        {
            if (transform.localScale.x > 0f)
            {
                // Shrinks at the same rate while brightening back toward white; the object
                // disables itself once its width reaches zero or less.
                transform.localScale -= new Vector3(1f, puddleSize.y / puddleSize.x, 0f) * Time.deltaTime * growSpeed;
                float colorScaler = transform.localScale.x / puddleSize.x;
                puddleRend.color = startColor - deltaColor * colorScaler;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
