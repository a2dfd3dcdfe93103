/*
 * Drives a wandering enemy that either steps one to three units in one of four directions or
 * pauses to shoot, moving by interpolation between a start point and an end point. Update handles
 * death and the damage flash. It then either asks DestinationControl for the next action or, when
 * the enemy was boxed in at Start, turns toward the player and fires on a timer. FixedUpdate
 * carries out the current action: LerpPosition slides toward endPos, a wall or water hit clamps
 * the position, and the shoot action fires once partway through its pause. Every action ends by
 * setting distance to 0 and allowMove to false, which lets the next DestinationControl call choose
 * a new one.
 */
using UnityEngine;

public class BluePoogBehavior : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 1f;
    /// <summary>
    /// Indexed by curDirection. The order matters: DestinationControl flips between indices 0/1 and
    /// 2/3, and it uses the index parity for the sign of the step.
    /// </summary>
    private string[] direction = new string[5];
    /// <summary>
    /// Units to travel in the current action; 0 means no action is in progress and a new one may be
    /// chosen.
    /// </summary>
    private int distance;
    private int curDirection;
    private bool walking;
    private RaycastHit checkMovement;
    /// <summary>
    /// Gates FixedUpdate; cleared whenever an action ends and set again by DestinationControl.
    /// </summary>
    private bool allowMove = true;

    [SerializeField]
    private float spriteWidth = 1f;
    [SerializeField]
    private float spriteHeight = 1f;
    [SerializeField]
    private float raycastSize = 1f;

    private Animator blueAnim;
    private int xPos;
    private int yPos;

    /// <summary>
    /// Endpoints and start time of the current step, set by DestinationControl. LerpPosition reads
    /// them to compute progress from elapsed time instead of accumulating per-frame moves.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private float startTime;
    private float travelDist;

    [SerializeField]
    private int blueMaxHealth = 2;
    private int blueCurHealth;

    [SerializeField]
    private float shootPause = 2f;
    /// <summary>
    /// Counts down from shootPause during a shoot action; shootOnce limits each countdown to a
    /// single projectile.
    /// </summary>
    private float shootTimer;
    private bool shootOnce = true;

    [SerializeField]
    private GameObject projectile;

    private UIScript itemScript;

    private AudioSource enemyHurtSFX;

    [SerializeField]
    private GameObject DeathFX;

    /// <summary>
    /// Facing used for animation names and shot angles. It keeps the value from the last walk, so a
    /// shoot action fires the way the enemy last moved.
    /// </summary>
    private string curAnimDir = "Down";

    [SerializeField]
    private float invulnLength = .25f;
    /// <summary>
    /// Remaining invulnerability time; while it is above zero it also drives the red flash in
    /// Update.
    /// </summary>
    private float invulnTimer;
    private SpriteRenderer enemyRend;

    /// <summary>
    /// True when Start found colliders on all four sides, which puts the enemy into the stationary
    /// box attack mode.
    /// </summary>
    private bool inBox;
    [SerializeField]
    private float boxAttackDelay = 2f;
    private float boxTimer;
    private GameObject PlayerObj;

    void Start()
    {
        itemScript = FindObjectOfType<UIScript>();
        blueAnim = gameObject.GetComponent<Animator>();
        if (FindObjectOfType<TestMovement>() != null)
        {
            // The audio and player lookups happen only when a TestMovement exists in the scene;
            // the hurt sound is taken from the first child of the MusicController object.
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
            PlayerObj = FindObjectOfType<TestMovement>().gameObject;
        }

        direction[0] = "right";
        direction[1] = "left";
        direction[2] = "up";
        direction[3] = "down";
        direction[4] = "shoot";

        // Picks the first destination right away. OnEnable has already run on first activation and
        // zeroed distance, so a step is chosen here.
        DestinationControl();

        enemyRend = GetComponent<SpriteRenderer>();
        // Every one of the four rays must hit something within raycastSize for the enemy to count
        // as enclosed; one open side leaves inBox false. The check runs only here, so later
        // changes to the surroundings do not affect it.
        if (Physics.Raycast(transform.position, -transform.right, out checkMovement, raycastSize)
            && Physics.Raycast(transform.position, transform.right, out checkMovement, raycastSize)
            && Physics.Raycast(transform.position, -transform.up, out checkMovement, raycastSize)
            && Physics.Raycast(transform.position, transform.up, out checkMovement, raycastSize))
        {
            inBox = true;
        }
    }

    // Resetting variables when re-enabled after being turned on/off
    private void OnEnable()
    {
        // Restores full health and an idle state, so an enemy that was deactivated (for example
        // after dying in Update) comes back fresh. allowMove false plus distance 0 makes the next
        // DestinationControl call start a new step.
        blueCurHealth = blueMaxHealth;
        distance = 0;
        walking = false;
        allowMove = false;
        shootTimer = shootPause;
        shootOnce = true;
        curAnimDir = "Down";
        invulnTimer = 0f;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
        boxTimer = boxAttackDelay;
    }

    void Update()
    {
        // The early return skips the damage flash, movement and shooting for this frame.
        // Deactivation lets OnEnable reset the enemy if it is turned on again.
        if (blueCurHealth < 1)
        {
            itemScript.DropHeart(this.gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0f), DeathFX.transform.rotation);
            gameObject.SetActive(false);
            return;
        }

        if (invulnTimer > 0f)
        {
            invulnTimer -= Time.deltaTime;

            // The timer runs from invulnLength down to 0, so flashValue falls from 2 to 0 and is
            // folded into 0 to 1 to 0. With invulnLength .25 and 0.1875 left, the value is 1.5,
            // which folds to 0.5, half way to red; at the midpoint the sprite is fully red.
            float flashValue = invulnTimer / invulnLength * 2;
            if (flashValue > 1f)
            {
                flashValue = 2 - flashValue;
            }

            enemyRend.color = Color.Lerp(Color.white, Color.red, flashValue);
        }
        else if (invulnTimer != 0f)
        {
            invulnTimer = 0f;
        }

        if (!inBox)
        {
            // Runs every frame, but DestinationControl only acts once the previous action has
            // ended.
            DestinationControl();
        }
        else if (inBox) //BOX ATTACK MODE
        {
            Vector3 playerPos = PlayerObj.transform.position;

            // Faces the player along whichever axis has the larger gap; a tie counts as vertical.
            if (Mathf.Abs(transform.position.x - playerPos.x) > Mathf.Abs(transform.position.y - playerPos.y))
            {//KEEP LOOKING AT THE PLAYER
                if (transform.position.x > playerPos.x)
                { 
                    curAnimDir = "Left";
                }
                else
                {
                    curAnimDir = "Right";
                }
            }
            else
            {
                if (transform.position.y < playerPos.y)
                {
                    curAnimDir = "Up";
                }
                else
                {
                    curAnimDir = "Down";
                }
            }

            blueAnim.Play("BlueWalk" + curAnimDir);

            // Fires every boxAttackDelay seconds toward the current facing.
            boxTimer -= Time.deltaTime;
            if (boxTimer <= 0f)
            {
                Vector3 shootBox = new Vector3(0f, 0f, 0f);
                // The angle rotates the projectile about z so that its up vector, along which
                // BluePoogProjectile moves, points the chosen way: 0 up, 90 left, 180 down, 270
                // right.
                float angle = 0f;
                if (curAnimDir == "Left")
                {
                    shootBox = -transform.right; angle = 90f;
                }
                else if (curAnimDir == "Right")
                {
                    shootBox = transform.right; angle = 270f;
                }
                else if (curAnimDir == "Up")
                {
                    shootBox = transform.up; angle = 0f;
                }
                else if (curAnimDir == "Down")
                {
                    shootBox = -transform.up; angle = 180f;
                }

                Vector2 blueStartPos = transform.position;
                int layerMask = 1 << 10;

                // The shot keeps the prefab's z and is parented to this enemy's parent, which
                // BluePoogProjectile compares against the camera position.
                Instantiate(projectile, new Vector3(blueStartPos.x, blueStartPos.y, projectile.transform.position.z), transform.rotation * Quaternion.Euler(0, 0, angle), transform.parent);
                boxTimer = boxAttackDelay;
            }
        }
    }

    void FixedUpdate()
    {
        // At most one of the blocks below matches curDirection. Each walk block probes with three
        // parallel rays, so an obstacle beside the sprite's center line also blocks it.
        if (allowMove && !inBox)
        {
            if (direction[curDirection] == "left")
            {
                curAnimDir = "Left";
                // Rays start at the center and at 40% of spriteHeight above and below it. Because
                // || stops at the first true, checkMovement holds the hit from the first ray that
                // succeeds.
                if (Physics.Raycast(transform.position, -transform.right, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position - new Vector3(0, spriteHeight * .4f, 0), -transform.right, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position + new Vector3(0, spriteHeight * .4f, 0), -transform.right, out checkMovement, raycastSize))
                {
                    // Only Wall and Water block movement; the enemy keeps walking when any other
                    // object is hit.
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        // Keeps moving while one more frame of travel still leaves the enemy
                        // beyond the hit object's center plus .5 plus half the sprite width.
                        // Otherwise the enemy is placed exactly at that point and the step ends.
                        // With the wall at x 3 and spriteWidth 1, the stop point is x 4.
                        if (transform.position.x - Time.deltaTime * moveSpeed > checkMovement.collider.gameObject.transform.position.x + .5f + (spriteWidth / 2f))
                        {
                            LerpPosition();
                            blueAnim.Play("BlueWalkLeft");
                        }
                        else if (transform.position.x < checkMovement.collider.gameObject.transform.position.x + .5f + (spriteWidth / 2f))
                        {
                            transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x + .5f + (spriteWidth / 2f), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x + .5f + (spriteWidth / 2f), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        blueAnim.Play("BlueWalkLeft");
                    }
                }
                else
                {
                    LerpPosition();
                    blueAnim.Play("BlueWalkLeft");
                }
            }
            // Mirror of the left case: the stop point is the hit object's center minus .5 minus
            // half the sprite width.
            if (direction[curDirection] == "right")
            {
                curAnimDir = "Right";
                if (Physics.Raycast(transform.position, transform.right, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position - new Vector3(0, spriteHeight * .4f, 0), transform.right, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position + new Vector3(0, spriteHeight * .4f, 0), transform.right, out checkMovement, raycastSize))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        if (transform.position.x + Time.deltaTime * moveSpeed < checkMovement.collider.gameObject.transform.position.x - .5f - (spriteWidth / 2f))
                        {
                            LerpPosition();
                            blueAnim.Play("BlueWalkRight");
                        }
                        else if (transform.position.x > checkMovement.collider.gameObject.transform.position.x - .5f - (spriteWidth / 2f))
                        {
                            transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x - .5f - (spriteWidth / 2f), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x - .5f - (spriteWidth / 2f), transform.position.y, transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        blueAnim.Play("BlueWalkRight");
                    }
                }
                else
                {
                    LerpPosition();
                    blueAnim.Play("BlueWalkRight");
                }
            }
            // Vertical moves offset the side rays by 40% of spriteWidth and clamp against
            // spriteHeight instead.
            if (direction[curDirection] == "up")
            {
                curAnimDir = "Up";
                if (Physics.Raycast(transform.position, transform.up, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position - new Vector3(spriteWidth * .4f, 0f, 0), transform.up, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position + new Vector3(spriteWidth * .4f, 0f, 0), transform.up, out checkMovement, raycastSize))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        if (transform.position.y + Time.deltaTime * moveSpeed < checkMovement.collider.gameObject.transform.position.y - .5f - (spriteHeight / 2f))
                        {
                            LerpPosition();
                            blueAnim.Play("BlueWalkUp");
                        }
                        else if (transform.position.y > checkMovement.collider.gameObject.transform.position.y - .5f - (spriteHeight / 2f))
                        {
                            transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y - .5f - (spriteHeight / 2f), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y - .5f - (spriteHeight / 2f), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        blueAnim.Play("BlueWalkUp");
                    }
                }
                else
                {
                    LerpPosition();
                    blueAnim.Play("BlueWalkUp");
                }
            }
            // Moving down, the stop point is the hit object's center plus .5 plus half the sprite
            // height.
            if (direction[curDirection] == "down")
            {
                curAnimDir = "Down";
                if (Physics.Raycast(transform.position, -transform.up, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position - new Vector3(spriteWidth * .4f, 0f, 0), -transform.up, out checkMovement, raycastSize)
                    || Physics.Raycast(transform.position + new Vector3(spriteWidth * .4f, 0f, 0), -transform.up, out checkMovement, raycastSize))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water"))
                    {
                        if (transform.position.y - Time.deltaTime * moveSpeed > checkMovement.collider.gameObject.transform.position.y + .5f + (spriteHeight / 2f))
                        {
                            LerpPosition();
                            blueAnim.Play("BlueWalkDown");
                        }
                        else if (transform.position.y < checkMovement.collider.gameObject.transform.position.y + .5f + (spriteHeight / 2f))
                        {
                            transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y + .5f + (spriteHeight / 2f), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y + .5f + (spriteHeight / 2f), transform.position.z);
                            distance = 0;
                            allowMove = false;
                        }
                    }
                    else
                    {
                        LerpPosition();
                        blueAnim.Play("BlueWalkDown");
                    }
                }
                else
                {
                    LerpPosition();
                    blueAnim.Play("BlueWalkDown");
                }
            }
            //SHOOTING CODE
            if (direction[curDirection] == "shoot")
            {
                // In FixedUpdate, Time.deltaTime gives the fixed step. The single shot fires once
                // the countdown drops below half of shootPause: with shootPause 2, that is about 1
                // second in, and the action ends about 1 second later.
                if (shootTimer < shootPause / 2f && shootOnce)
                {
                    float angle = 0f;
                    if (curAnimDir == "Up")
                    { angle = 0; }
                    else if (curAnimDir == "Left")
                    { angle = 90; }
                    else if (curAnimDir == "Down")
                    { angle = 180; }
                    else if (curAnimDir == "Right")
                    { angle = 270; }


                    Vector2 blueStartPos = transform.position;

                    Instantiate(projectile, new Vector3(blueStartPos.x, blueStartPos.y, projectile.transform.position.z), transform.rotation * Quaternion.Euler(0, 0, angle), transform.parent);
                    shootOnce = false;
                }
                if (shootTimer > 0)
                {
                    shootTimer -= Time.deltaTime;
                }
                else
                {
                    // When the countdown finishes, the shot is rearmed for the next shoot action
                    // and this one ends so DestinationControl can choose again.
                    shootTimer = shootPause;
                    shootOnce = true;
                    distance = 0;
                    allowMove = false;
                }
                // Keeps the walk animation of the last facing playing while the enemy stands still
                // to shoot.
                blueAnim.Play("BlueWalk" + curAnimDir);
            }
        }
    }

    /// <summary>
    /// Progress is elapsed time divided by the step length, times moveSpeed, so speed is in units
    /// per second whatever the step length. For a 2-unit step at moveSpeed 1, travelDist is 0.5
    /// after 1 second. Lerp clamps the fraction, and once it passes 1 the position snaps to endPos
    /// and the step ends.
    /// </summary>
    private void LerpPosition()
    {
        Vector2 startVecPos = startPos;
        Vector2 endVecPos = endPos;

        travelDist = (Time.time - startTime) / Vector2.Distance(startVecPos, endVecPos) * moveSpeed;

        Vector2 posInterm = Vector2.Lerp(startVecPos, endVecPos, travelDist);

        gameObject.transform.position = new Vector3(posInterm.x, posInterm.y, transform.position.z);

        if (travelDist > 1)
        {
            gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
            distance = 0;
            allowMove = false;
        }
    }

    /// <summary>
    /// Public toggle of allowMove; each call reverses the current state, so two calls restore it.
    /// </summary>
    public void AllowMovement()
    {
        allowMove = !allowMove;
    }

    /// <summary>
    /// Starts a new action only when the previous one has ended. Distance is 1 to 3 and
    /// curDirection 0 to 4, because the int Random.Range excludes its max, so index 4 picks a shoot
    /// action with no travel.
    /// </summary>
    private void DestinationControl()
    {
        if (distance == 0 && !walking)
        {
            distance = Random.Range(1, 4);
            curDirection = Random.Range(0, 5);
        
            // A step that would end more than 7 units horizontally or 4 vertically from the parent
            // is turned to the opposite direction; the reversed step is not checked again.
            if (direction[curDirection] == "right" && gameObject.transform.position.x + distance > transform.parent.position.x + 7f)
            {
                curDirection = 1;
            }
            else if (direction[curDirection] == "left" && gameObject.transform.position.x - distance < transform.parent.position.x - 7f)
            {
                curDirection = 0;
            }
            else if (direction[curDirection] == "up" && gameObject.transform.position.y + distance > transform.parent.position.y + 4f)
            {
                curDirection = 3;
            }
            else if (direction[curDirection] == "down" && gameObject.transform.position.y - distance < transform.parent.position.y - 4f)
            {
                curDirection = 2;
            }

            // The sign comes from the index parity: right (0) and up (2) give +1, left (1) and
            // down (3) give -1. Left with distance 2 gives xPos -2 and yPos 0. A shoot action
            // keeps xPos and yPos from the previous step, but the shoot branch does not move the
            // enemy.
            if (direction[curDirection] == "right" || direction[curDirection] == "left")
            { xPos = (int)(distance * Mathf.Pow(-1f, curDirection)); yPos = 0; }
            else if (direction[curDirection] == "up" || direction[curDirection] == "down")
            { xPos = 0; yPos = (int)(distance * Mathf.Pow(-1f, curDirection)); }

            startPos = gameObject.transform.position;
            // Captured here so LerpPosition measures progress from the moment the step was chosen.
            startTime = Time.time;
            endPos = startPos + new Vector3(xPos, yPos, 0);

            allowMove = true;
        }
    }

    /// <summary>
    /// Flame damage uses the strength reported by UIScript and ignores invulnerability, only
    /// restarting the flash. A projectile deals 1 damage only when the enemy is not invulnerable,
    /// and it is destroyed on any contact.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("DragonFlame"))
        {
            blueCurHealth -= itemScript.GetStrength();
            enemyHurtSFX.Play();
            invulnTimer = invulnLength;
        }
        else if (other.CompareTag("DragonProjectile"))
        {
            if (invulnTimer <= 0f)
            { blueCurHealth--; enemyHurtSFX.Play(); invulnTimer = invulnLength; }
            Destroy(other.gameObject);
        }
    }
}
