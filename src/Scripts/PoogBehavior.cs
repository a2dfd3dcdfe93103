/*
 * Drives a wandering enemy that moves in straight legs of whole units. When it is idle,
 * DestinationControl picks a random direction and a distance of 1 to 3. If the leg would leave a
 * box of ±7 by ±4 around the parent, the direction is flipped. FixedUpdate then moves the enemy
 * along the leg with LerpPosition, casting three parallel rays ahead and snapping to the edge of
 * any Wall or Water it reaches, which ends the leg early. Update calls DestinationControl every
 * frame so a new leg starts once distance is back to 0, and it also handles death and the red
 * damage flash. Trigger callbacks apply damage and flag quicksand, which slows movement.
 */
using UnityEngine;

public class PoogBehavior : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 1;
    /// <summary>
    /// Length of the current leg; 0 means idle and is what lets DestinationControl pick a new leg,
    /// so every path that ends a leg resets it.
    /// </summary>
    private int distance;
    /// <summary>
    /// Index into direction; the order right, left, up, down matters because DestinationControl
    /// derives the sign of each step from it.
    /// </summary>
    private int curDirection;
    private bool walking = false;

    [SerializeField] private float spriteWidth = 1;
    [SerializeField] private float spriteHeight = 1;
    [SerializeField] private float raycastSize = 1;

    /// <summary>
    /// Holds the hit from whichever of the three rays in FixedUpdate hits first, since the || chain
    /// stops at the first true result.
    /// </summary>
    private RaycastHit checkMovement;
    private Animator poogAnim;

    private int xPos;
    private int yPos;

    /// <summary>
    /// Ends of the current leg, fixed when the leg starts; LerpPosition interpolates only their x
    /// and y and keeps the current z.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    /// <summary>
    /// Seconds spent on the current leg, scaled down in sand; reset to 0 for every new leg.
    /// </summary>
    private float moveTimer;
    private float travelDist;
    private string[] direction = new string[4];
    private bool allowMove = true;

    private int poogCurHealth;
    [SerializeField] private int poogMaxHealth = 2;
    private UIScript itemScript; //for heart drops

    private int slowSand = 0;
    [SerializeField] private float slowSpeedPercent = 0.5f;
    private bool inSand = false;

    //sound
    AudioSource enemyHurtSFX;
    [SerializeField] GameObject DeathFX;

    //visual feedback for taking damage
    private float invulnTimer;
    [SerializeField] private float invulnLength = 0.25f;
    private SpriteRenderer enemyRend;

    void Start()
    {
        if (FindObjectOfType<TestMovement>() != null) //isn't null in Demo_Room
        {
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>(); //gets the sfx AudioSource from inside the MusicController object in Demo_Room
        }

        itemScript = FindObjectOfType<UIScript>();
        poogAnim = GetComponent<Animator>();

        //stores all directions in an array
        direction[0] = "right";
        direction[1] = "left";
        direction[2] = "up";
        direction[3] = "down";

        // Start runs after OnEnable, so this first call replaces the allowMove = false set there
        // with a fresh leg.
        DestinationControl();
        enemyRend = GetComponent<SpriteRenderer>();
    }

    void OnEnable() //this is how restarting the minigame reactivates the enemy boss
    {
        // Resets what death left behind; distance 0 with walking false makes the next
        // DestinationControl call pick a new leg and set allowMove again.
        poogCurHealth = poogMaxHealth;
        distance = 0;
        walking = false;
        allowMove = false;

        invulnTimer = 0;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
    }

    void Update()
    {
        // Called every frame but only acts once the previous leg has finished or been blocked.
        DestinationControl();

        // Health at 0 or below drops a heart, spawns the effect at z 0 and deactivates the object,
        // halting Update and FixedUpdate until OnEnable restores health.
        if (poogCurHealth < 1) 
        {
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }

        if (invulnTimer > 0)
        {
            invulnTimer -= Time.deltaTime;
            // The timer runs from invulnLength down to 0, so this value runs 2 to 0 and is folded
            // into 0, 1, 0: white, full red, white. With invulnLength 0.25, a timer of 0.125 gives
            // 1 (red) and 0.1875 gives 1.5, folded to 0.5.
            float flashValue = (invulnTimer / invulnLength) * 2.0f;
            if (flashValue > 1)
            {
                flashValue = 2.0f - flashValue;
            }
            enemyRend.color = Color.Lerp(Color.white, Color.red, flashValue);
            
        }
        else if (!(invulnTimer == 0)) 
        {
            // Clears the negative leftover so later checks see exactly 0; the frame that went
            // below 0 already drew white, because Color.Lerp clamps a negative t.
            invulnTimer = 0;
        }
    }

    void FixedUpdate()
    {
        // Rays only hit colliders on layers 8, 9 and 10; anything else is ignored by the blocking
        // check.
        int layerMask = (1 << 8) | (1 << 9) | (1 << 10);

        // At most one direction branch below runs, chosen by curDirection; while allowMove is
        // false the enemy stands still until a new leg starts or AllowMovement flips it back.
        if (allowMove == true) 
        {
            //Movement Left
            if (direction[curDirection] == "left")
            {
                //creates raycasts, which if they hit an object, will check if it is either a wall or water. if that specific raycast hits a wall or water, set a stop point for the object, then end the movement
                if (Physics.Raycast(transform.position, -transform.right, out checkMovement, raycastSize, layerMask) || Physics.Raycast(transform.position - new Vector3(0, spriteHeight * 0.4f, 0), -transform.right, out checkMovement, raycastSize, layerMask)
                    || Physics.Raycast(transform.position + new Vector3(0, spriteHeight * 0.4f, 0), -transform.right, out checkMovement, raycastSize, layerMask))
                {
                    // Hits with other tags let the move continue. The rays start at the center and
                    // at 0.4 of the sprite height above and below it, so an obstacle in front of
                    // just the top or bottom edge still blocks.
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        // The stop line is half a unit right of the hit object's center plus half
                        // the sprite width: a wall at x 2 with spriteWidth 1 gives x 3. If one
                        // more step stays right of it the lerp continues; otherwise the enemy
                        // snaps onto the line and the leg ends early.
                        if (transform.position.x - Time.deltaTime * moveSpeed > checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2))
                        {
                            LerpPosition();
                            poogAnim.Play("PoogWalkLeft");
                        }
                        else if (transform.position.x < checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2))
                        {
                            transform.position = new Vector3((checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2)), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3((checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2)), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        poogAnim.Play("PoogWalkLeft");
                    }

                }
                else
                {
                    LerpPosition();
                    poogAnim.Play("PoogWalkLeft");
                }
            }

            //Movement Right
            if (direction[curDirection] == "right")
            {
                // Mirror of the left case, with rays along transform.right.
                if (Physics.Raycast(transform.position, transform.right, out checkMovement, raycastSize, layerMask) || Physics.Raycast(transform.position - new Vector3(0, spriteHeight * 0.4f, 0), transform.right, out checkMovement, raycastSize, layerMask)
                    || Physics.Raycast(transform.position + new Vector3(0, spriteHeight * 0.4f, 0), transform.right, out checkMovement, raycastSize, layerMask))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        // Here the stop line lies left of the hit object: a wall at x 2 with
                        // spriteWidth 1 gives x 1.
                        if (transform.position.x + Time.deltaTime * moveSpeed < checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2))
                        {
                            LerpPosition();
                            poogAnim.Play("PoogWalkRight");
                        }
                        else if (transform.position.x > checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2))
                        {
                            transform.position = new Vector3((checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2)), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3((checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2)), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        poogAnim.Play("PoogWalkRight");
                    }
                }
                else
                {
                    LerpPosition();
                    poogAnim.Play("PoogWalkRight");
                }
            }

            //Movement Up
            if (direction[curDirection] == "up")
            {
                // Vertical moves spread the side rays by 0.4 of the sprite width instead of its
                // height.
                if (Physics.Raycast(transform.position, transform.up, out checkMovement, raycastSize, layerMask) || Physics.Raycast(transform.position - new Vector3(spriteWidth * 0.4f, 0, 0), transform.up, out checkMovement, raycastSize, layerMask)
                    || Physics.Raycast(transform.position + new Vector3(spriteWidth * 0.4f, 0, 0), transform.up, out checkMovement, raycastSize, layerMask))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        // Stop line is half a unit below the hit object's center, minus half the
                        // sprite height.
                        if (transform.position.y + Time.deltaTime * moveSpeed < checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2))
                        {
                            LerpPosition();
                            poogAnim.Play("PoogWalkUp");
                        }
                        else if (transform.position.y > checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2))
                        {
                            transform.position = new Vector3(transform.position.x, (checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2)), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, (checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2)), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        poogAnim.Play("PoogWalkUp");
                    }
                }
                else
                {
                    LerpPosition();
                    poogAnim.Play("PoogWalkUp");
                }
            }
            
            //Movement Down
            if (direction[curDirection] == "down")
            {
                if (Physics.Raycast(transform.position, -transform.up, out checkMovement, raycastSize, layerMask) || Physics.Raycast(transform.position - new Vector3(spriteWidth * 0.4f, 0, 0), -transform.up, out checkMovement, raycastSize, layerMask)
                    || Physics.Raycast(transform.position + new Vector3(spriteWidth * 0.4f, 0, 0), -transform.up, out checkMovement, raycastSize, layerMask))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        // Stop line is half a unit above the hit object's center, plus half the
                        // sprite height.
                        if (transform.position.y - Time.deltaTime * moveSpeed > checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2))
                        {
                            LerpPosition();
                            poogAnim.Play("PoogWalkDown");
                        }
                        else if (transform.position.y < checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2))
                        {
                            transform.position = new Vector3(transform.position.x, (checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2)), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, (checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2)), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        poogAnim.Play("PoogWalkDown");
                    } 
                }
                else
                {
                    LerpPosition();
                    poogAnim.Play("PoogWalkDown");
                }
            }
        }
        // Cleared after every physics step; OnTriggerStay sets it again in the next step while
        // quicksand is still overlapped, so the slowdown lasts only as long as the contact.
        inSand = false;
    }

    void LerpPosition()
    {
        float slow = 1;
        if (inSand)
        {
            slow = slowSpeedPercent;
        }
        // Inside FixedUpdate Time.deltaTime returns the fixed timestep, so progress advances per
        // physics tick.
        moveTimer += Time.deltaTime * slow;
        var _startPos = (Vector2)startPos;
        var _endPos = (Vector2)endPos;
        // Progress fraction = elapsed time × speed ÷ leg length; a 3-unit leg at moveSpeed 1 ends
        // after 3 seconds, or 6 in sand with slowSpeedPercent 0.5.
        travelDist = moveTimer / Vector2.Distance(_startPos, _endPos) * moveSpeed;
        var newPos = Vector2.Lerp(_startPos, _endPos, travelDist);
        gameObject.transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
        // Vector2.Lerp clamps t at 1, so this step makes the final position exact and clears
        // distance, which lets DestinationControl start the next leg.
        if (travelDist > 1)
        {
            gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
            distance = 0;
            allowMove = false;
        }
    }

    /// <summary>
    /// Flips rather than sets, so calls must come in pairs. Turning it off mid-leg freezes the
    /// enemy, because distance stays nonzero and DestinationControl will not replace the leg;
    /// turning it back on resumes from the saved moveTimer.
    /// </summary>
    public void AllowMovement()
    {
        allowMove = !allowMove;
    }

    void DestinationControl()
    {
        if (distance == 0 && walking == false)
        {
            // The int overload of Random.Range excludes its upper bound, so distance is 1, 2 or 3
            // and curDirection 0 to 3.
            distance = Random.Range(1, 4);
            curDirection = Random.Range(0, 4);

            // Needs a parent transform. With the parent at x 0, an enemy at 5.5 moving right by 2
            // would end at 7.5 > 7, so it goes left to 3.5 instead.
            if (direction[curDirection] == "right" && (gameObject.transform.position.x + distance) > (transform.parent.position.x + 7))
            {
                curDirection = 1;
            }
            else if (direction[curDirection] == "left" && (gameObject.transform.position.x - distance) < (transform.parent.position.x - 7))
            {
                curDirection = 0;
            }
            else if (direction[curDirection] == "up" && (gameObject.transform.position.y + distance) > (transform.parent.position.y + 4))
            {
                curDirection = 3;
            }
            else if (direction[curDirection] == "down" && (gameObject.transform.position.y - distance) < (transform.parent.position.y - 4))
            {
                curDirection = 2;
            }
            
            if (direction[curDirection] == "right" || direction[curDirection] == "left")
            {
                // (-1) raised to the index gives +1 for right and up (0 and 2) and -1 for left and
                // down (1 and 3); a left leg of 3 gives xPos -3.
                xPos = (int)(distance * Mathf.Pow(-1, curDirection));
                yPos = 0;
            }
            else if (direction[curDirection] == "up" || direction[curDirection] == "down")
            {
                xPos = 0;
                yPos = (int)(distance * Mathf.Pow(-1, curDirection));
            }
            
            // The leg starts from the current position, so after a wall stop the next leg begins
            // where the enemy halted.
            startPos = gameObject.transform.position;
            moveTimer = 0;
            endPos = startPos + new Vector3(xPos, yPos, 0);
            allowMove = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("DragonFlame"))
        {
            // Flame damage uses the strength reported by the UI script and ignores invulnTimer, so
            // every trigger entry hurts; each hit restarts the flash.
            poogCurHealth -= itemScript.GetStrength();
            enemyHurtSFX.Play();
            invulnTimer = invulnLength;
        }
        else if (other.CompareTag("DragonProjectile"))
        {
            // Projectiles deal 1 only outside the invulnerability window, but they are destroyed
            // whether or not they hurt.
            if (invulnTimer <= 0)
            {
                poogCurHealth -= 1;
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }
            Destroy(other.gameObject);
        }
        else if (other.CompareTag("Quicksand"))
        {
            // Counts overlapping quicksand triggers; the slowdown itself is driven by inSand.
            slowSand++;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Quicksand"))
        {
            slowSand--;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        // Sets the flag during each physics step that the enemy is inside quicksand, after
        // FixedUpdate has cleared it, so the next FixedUpdate reads it.
        if (other.CompareTag("Quicksand"))
        {
            inSand = true;
        }
    }
}
