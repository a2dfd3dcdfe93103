/*
 * A block that moves one unit away from the player in each physics step of overlap while a
 * matching direction key is held or TestMovement reports sliding that way. It does not move if a
 * one-unit raycast on layer 8 hits something in that direction. DragonFlame that comes close
 * enough from an aligned side deactivates snowWall, which also stops the push sound. Camera
 * movement or ResetPositions puts it back at its start with snowWall active. IsPushable runs the
 * same raycast test for a slide direction without moving the block.
 */
using UnityEngine;

public class Snowball : MonoBehaviour
{
    private Camera camObj;
    private Vector3 startPos;
    private Vector3 camPosition;
    [SerializeField] private GameObject snowWall;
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
        if( camPosition != camObj.transform.position)
        {
            camPosition = camObj.transform.position;
            this.transform.position = startPos;
            snowWall.SetActive(true);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            RaycastHit objHit;
            // Only colliders on layer 8 block a push; Darkness.ResetShadows assigns its sprites to
            // layer 8.
            int layerMask = 1 << 8;

            float xDist = this.transform.position.x - other.transform.position.x;
            float yDist = this.transform.position.y - other.transform.position.y;

            // A horizontal push needs the player offset more along x than y and within one unit.
            // The player's y must sit from 0.4 above to 0.9 below the block's centre. A player at
            // (2, 3.2) next to a block at (3, 3) gives xDist 1 and yDist -0.2, which passes.
            if (Mathf.Abs(xDist) > Mathf.Abs(yDist) && Mathf.Abs(xDist) <= 1)
            {
                if (this.transform.position.x > other.transform.position.x && yDist <= 0.4f && yDist >= -0.9f)
                {
                    if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || moveScript.IsSliding() == "Right")
                    {
                        // The ray starts at the block's centre and reaches one unit, the full
                        // length of the step.
                        if (Physics.Raycast(this.transform.position, this.transform.right, out objHit, 1f, layerMask) == false)
                        {
                            this.transform.position = this.transform.position + this.transform.right;
                            // The push sound plays only while snowWall is active.
                            if(snowWall.activeSelf == true)
                            {
                                pushAudio.Play();
                            }
                        }
                        return;
                    }

                }
                if (this.transform.position.x < other.transform.position.x && yDist <= 0.4f && yDist >= -0.9f)
                {
                    if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || moveScript.IsSliding() == "Left")
                    {
                        if (Physics.Raycast(this.transform.position, -1 * this.transform.right, out objHit, 1f, layerMask) == false)
                        {
                            this.transform.position = this.transform.position - this.transform.right;
                            if (snowWall.activeSelf == true)
                            {
                                pushAudio.Play();
                            }
                        }
                    }

                }
            }
            else if (Mathf.Abs(xDist) < Mathf.Abs(yDist) && yDist < 0.6f && yDist > -1.1f)
            {

                // Vertical pushes use their own windows: x offset under 0.8, and yDist between
                // -1.1 and 0.6 as checked above.
                if (this.transform.position.y > other.transform.position.y && Mathf.Abs(xDist) < 0.8f)
                {
                    if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || moveScript.IsSliding() == "Up")
                    {
                        if (Physics.Raycast(this.transform.position, this.transform.up, out objHit, 1f, layerMask) == false)
                        {
                            this.transform.position = this.transform.position + this.transform.up;
                            if (snowWall.activeSelf == true)
                            {
                                pushAudio.Play();
                            }
                        }
                        return;
                    }

                }
                if (this.transform.position.y < other.transform.position.y && Mathf.Abs(xDist) < 0.8f)
                {
                    if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) || moveScript.IsSliding() == "Down")
                    {
                        if (Physics.Raycast(this.transform.position, -1 * this.transform.up, out objHit, 1f, layerMask) == false)
                        {
                            this.transform.position = this.transform.position - this.transform.up;
                            if (snowWall.activeSelf == true)
                            {
                                pushAudio.Play();
                            }
                        }
                    }
                }
            }
        }

        // The flame must be within 0.7 units in 2D. Each flame, identified by object name, then
        // needs its own alignment. DragonFireRight 0.3 units left of and 0.2 below the block
        // passes, since |yDist| is 0.2.
        if(other.CompareTag("DragonFlame") && Vector2.Distance(other.transform.position, this.transform.position) <= 0.7f)
        {
            float xDist = this.transform.position.x - other.transform.position.x;
            float yDist = this.transform.position.y - other.transform.position.y;

            if(other.name == "DragonFireRight" || other.name == "DragonFireLeft")
            {
                if (Mathf.Abs(yDist) <= 0.5f)
                {
                    snowWall.SetActive(false);
                }
            }
            if(other.name == "DragonFireDown" && Mathf.Abs(xDist) <= 0.6f)
            {
                snowWall.SetActive(false);
            }
            if (other.name == "DragonFireUp" && Mathf.Abs(xDist) <= 0.6f && Mathf.Abs(yDist) <= 0.5f)
            {
                snowWall.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when nothing on layer 8 lies within one unit in the named direction. The
    /// block's position is left unchanged.
    /// </summary>
    public bool IsPushable(string  sliding)
    {
        RaycastHit objHit;
        int layerMask = 1 << 8;
        Vector3 direction = new Vector3(0, 0, 0);

        if (sliding == "Left")
            direction = -1 * this.transform.right;
        else if (sliding == "Right")
            direction = this.transform.right;
        else if (sliding == "Up")
            direction = this.transform.up;
        else if (sliding == "Down")
            direction = -1 * this.transform.up;

        if(Physics.Raycast(this.transform.position, direction, out objHit, 1f, layerMask) == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Also records the current camera position, so the next Update does not see a change and reset
    /// again.
    /// </summary>
    public void ResetPositions()
    {
        camPosition = camObj.transform.position;
        this.transform.position = startPos;
        snowWall.SetActive(true);
    }
}
