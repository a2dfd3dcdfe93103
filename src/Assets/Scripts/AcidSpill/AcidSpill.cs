/*
 * Grows the object's x and y scale up to a ceiling, holds that size for a set time, then shrinks
 * it and destroys it. The object is also destroyed as soon as the main camera moves away from
 * where it was at Start.
 */
using UnityEngine;

public class AcidSpill : MonoBehaviour
{
    private float speed;
    [SerializeField] private float growSpeed;
    [SerializeField] private float shrinkSpeed;
    private float curScale;
    [SerializeField] private float maxScale;
    private float timer;
    [SerializeField] private float duration;

    private Transform camTransform;
    private Vector3 camPos;

    /// <summary>
    /// The stages run Grow, then Idle, then Shrink inside one Update, so a stage entered this frame
    /// also runs this frame.
    /// </summary>
    private string curstate = "Grow";

    private void Start()
    {
        speed = growSpeed;
        timer = duration;
        curScale = transform.localScale.x;

        camTransform = Camera.main.transform;
        camPos = camTransform.position;
    }

    private void Update()
    {
        if (camPos != camTransform.position)
        {
            Destroy(gameObject);
        }
        if (curstate == "Grow")
        {
            curScale += Time.deltaTime * speed;
            if (curScale >= maxScale)
            {
                curScale = maxScale;
                curstate = "Idle";
                // From here speed is shrinkSpeed. For example, with growSpeed 2, a start scale of
                // 1 and maxScale 3, growing takes one second.
                speed = shrinkSpeed;
            }
            transform.localScale = new Vector3(curScale, curScale, transform.localScale.z);
        }

        if (curstate == "Idle")
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                curstate = "Shrink";
            }
        }

        if (curstate == "Shrink")
        {
            curScale -= Time.deltaTime * speed;
            if (curScale <= 0) 
            {
                Destroy(gameObject);
            }   
            transform.localScale = new Vector3(curScale, curScale, transform.localScale.z);
        }
    }
}
