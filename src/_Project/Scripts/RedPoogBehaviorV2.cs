/*
 * Drives a grid-roaming enemy that digs in random straight moves inside a box around its parent,
 * then charges once it sees the player. Update picks a new move through DestinationControl
 * whenever the last one has finished, resizes the collider, handles death and tints the sprite
 * during invulnerability. FixedUpdate carries out the move. It probes ahead with three parallel
 * rays to stop at walls or water, and casts further ahead to spot the player; a sighting turns the
 * move into a charge toward the box edge. LerpPosition and DestinationControl share the startPos,
 * endPos, startTime and distance fields, and distance dropping to 0 is what hands control back to
 * DestinationControl for the next pick.
 */
using UnityEngine;

public class RedPoogBehaviorV2 : MonoBehaviour
{
    /// <summary>
    /// Current speed in units per second used by LerpPosition; it holds walkSpeed while digging and
    /// chargeSpeed while charging, and IsDigging reads it to tell the two apart.
    /// </summary>
    private float moveSpeed;

    [SerializeField]
    private float walkSpeed = 1f;
    [SerializeField]
    private float chargeSpeed = 3f;
    [SerializeField]
    private float chargeAnimSpeed = 3f;
    /// <summary>
    /// Length in whole units of the current move, from 1 to 3; 0 means the move is over, and
    /// DestinationControl then chooses a new one on the next Update.
    /// </summary>
    private int distance;
    /// <summary>
    /// Index into direction: 0 right, 1 left, 2 up, 3 down. The order matters because
    /// DestinationControl derives the sign of the step from this index.
    /// </summary>
    private int curDirection;
    private string[] direction = new string[4];
    private bool walking;
    /// <summary>
    /// Gates FixedUpdate movement; it is cleared whenever a move ends or is blocked, and set again
    /// when DestinationControl plans the next move.
    /// </summary>
    private bool allowMove = true;
    [SerializeField]
    private float spriteWidth = 1f;
    [SerializeField]
    private float spriteHeight = 1f;
    [SerializeField]
    private float raycastSize = 1f;
    /// <summary>
    /// Hit info shared by the wall probes and the player casts; whichever cast ran last owns its
    /// contents.
    /// </summary>
    private RaycastHit checkMovement;
    private Animator redAnim;
    /// <summary>
    /// Signed step of the planned move on each axis; at most one of the two is non-zero.
    /// </summary>
    private int xPos;
    private int yPos;
    /// <summary>
    /// Start and end of the current straight move in world space, used with startTime by
    /// LerpPosition; a charge replaces them mid-move.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private float startTime;
    /// <summary>
    /// Fraction of the current move completed, where values above 1 mean the end has been passed.
    /// </summary>
    private float travelDist;
    [SerializeField]
    private int redMaxHealth = 2;
    private int redCurHealth;
    /// <summary>
    /// True while charging after the player was seen; it switches the collider to chargeSize, lets
    /// flame damage land and blocks a second sighting until DestinationControl clears it.
    /// </summary>
    private bool playerFound;
    [SerializeField]
    private GameObject sandBurst;
    [SerializeField]
    private Vector3 digSize;
    [SerializeField]
    private Vector3 chargeSize;
    private BoxCollider objCollider;
    /// <summary>
    /// The player search is cast from slightly below the centre, 0.25 units down, with a 0.25
    /// radius, on horizontal moves only.
    /// </summary>
    private Vector3 playerSearchOffset = new Vector3(0f, -0.25f, 0f);
    private float playerSearchRadius = 0.25f;
    private UIScript itemScript;
    private AudioSource enemyHurtSFX;
    [SerializeField]
    private GameObject DeathFX;
    [SerializeField]
    private float invulnLength = 0.25f;
    /// <summary>
    /// Seconds of invulnerability left; any value above 0 blocks projectile damage and drives the
    /// red flash in Update.
    /// </summary>
    private float invulnTimer;
    private SpriteRenderer enemyRend;

    // Start is called before the first frame update
    void Start()
    {
        redAnim = GetComponent<Animator>();
        objCollider = GetComponent<BoxCollider>();
        itemScript = FindObjectOfType<UIScript>();
        // The hurt sound source is looked up only when a TestMovement exists in the scene, as the
        // first child of the MusicController object; otherwise enemyHurtSFX stays unassigned.
        if(FindObjectOfType<TestMovement>() != null)
        {
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        }

        // These strings are compared throughout the movement code, so their text and their index
        // order must match the animation branches and the sign rule in DestinationControl.
        direction[0] = "right";
        direction[1] = "left";
        direction[2] = "up";
        direction[3] = "down";

        // Plans the first move right away so FixedUpdate has a valid startPos, endPos and
        // direction from the start; redAnim must already be assigned because DestinationControl
        // sets its speed.
        DestinationControl();

        enemyRend = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Resets health, movement and tint every time the object is re-enabled, so a deactivated enemy
    /// can be reused. Clearing distance and walking makes the next Update plan a fresh move.
    /// </summary>
    private void OnEnable()
    {
        moveSpeed = walkSpeed;
        redCurHealth = redMaxHealth;
        distance = 0;
        walking = false;
        // Movement stays off until DestinationControl plans a new move, so FixedUpdate never lerps
        // toward stale positions from before deactivation.
        allowMove = false;
        moveSpeed = walkSpeed;
        playerFound = false;

        invulnTimer = 0f;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
    }

    // Update is called once per frame
    void Update()
    {
        // DestinationControl runs every frame but does work only once distance has been reset to
        // 0.
        DestinationControl();

        // The collider takes chargeSize during a charge and digSize otherwise, reapplied each
        // frame so it follows playerFound as soon as it changes.
        if(playerFound) {
            objCollider.size = chargeSize;
        } else {
            objCollider.size = digSize;
        }

        // Death is checked here rather than in OnTriggerEnter, so damage from both triggers is
        // handled in one place. The heart drop and effect come before SetActive(false), and the
        // effect is placed at z 0 whatever the enemy's depth.
        if(redCurHealth < 1)
        {
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }

        // Counts the invulnerability window down and tints the sprite from white to red and back
        // over it.
        if (invulnTimer > 0f)
        {
            invulnTimer -= Time.deltaTime;
            // flashTime runs from 2 down to 0 as the timer drains; the fold below turns that into
            // 0, then 1, then 0. Example with invulnLength 0.25: at 0.25 it is 2, folded to 0, so
            // white; at 0.125 it is 1, so full red; near 0 it nears 0, so white again.
            float flashTime = (invulnTimer / invulnLength) * 2;

            if (flashTime > 1f) { flashTime = 2 - flashTime;}

            // Color.Lerp clamps its factor to 0..1, so a slightly negative timer on the last frame
            // still gives white.
            enemyRend.color = Color.Lerp(Color.white, Color.red, flashTime);
        }
        else if (invulnTimer != 0f)
        {
            // Snaps an overshoot such as -0.003 back to exactly 0, so the tint branch stops
            // running and the projectile check in OnTriggerEnter sees a clean 0.
            invulnTimer = 0f;
        }
    }

    private void FixedUpdate()
    {
        // Layer mask covering layers 8, 9 and 10 (256 + 512 + 1024 = 1792); the bits are distinct,
        // so adding them equals OR-ing them. The wall probes and the player casts only see
        // colliders on these layers.
        int checkLayer = (1 << 8) +
            (1 << 9) +
            (1 << 10);

        // The four direction blocks below are separate ifs, but curDirection does not change
        // inside FixedUpdate, so only one of them runs per step.
        if (allowMove)
        {
            // Each direction block follows the same pattern. If a short probe hits a wall or
            // water, the enemy moves only while the next step stays short of the stop line, and
            // otherwise snaps to that line and ends the move. Any other probe hit, or no hit, lets
            // it move freely. While moving it looks for the player.
            if (direction[curDirection] == "left")
            {
                // Three rays, from the centre and 0.4 of the sprite height above and below it, so
                // thin obstacles level with the sprite's edges are also caught. Because of
                // short-circuit evaluation, checkMovement holds the first ray that hit.
                if (Physics.Raycast(transform.position, -transform.right, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position - new Vector3(0f, spriteHeight * 0.4f, 0f), -transform.right, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position + new Vector3(0f, spriteHeight * 0.4f, 0f), -transform.right, out checkMovement, raycastSize, checkLayer))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water")) {
                        // The stop line is the hit object's x plus 0.5 plus half the sprite width.
                        // Example: wall at x 5 with spriteWidth 1 gives 6.0. At x 6.02 with a 0.02
                        // step, 6.0 is not above 6.0, so the else branch snaps the enemy to 6.0
                        // and stops it.
                        if (transform.position.x - (Time.deltaTime * moveSpeed) > checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2f))
                        {
                            //Look for Player
                            if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, -transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                            {
                                // First sighting of the player starts a charge: it bursts sand,
                                // restarts the lerp from the current spot and aims at the left
                                // edge of the box, parent x minus 7, at chargeSpeed with a faster
                                // animation. The !playerFound test keeps a later sighting from
                                // restarting an active charge.
                                playerFound = true;
                                Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                                redAnim.Play("RedWalkLeft");
                                startPos = transform.position;
                                endPos = new Vector3(transform.parent.position.x - 7f, startPos.y, transform.position.z);
                                startTime = Time.time;
                                moveSpeed = chargeSpeed;
                                redAnim.speed = chargeAnimSpeed;
                            }

                            // Advances along whichever path is current, the planned dig or the
                            // charge just set up. LerpPosition may end the move by clearing
                            // allowMove and distance.
                            LerpPosition();

                            // The dig animation plays only while not charging, so it does not
                            // override the walk animation chosen at the sighting.
                            if (!playerFound) { redAnim.Play("DigLeft"); }
                        }
                        else
                        {
                            // Both branches snap the enemy onto the stop line and end the move,
                            // whether it has already crossed the line or is just short of it.
                            // distance 0 makes the next Update plan a new move.
                            if (transform.position.x < checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2f))
                            {
                                transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2f), transform.position.y, transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                            else
                            {
                                transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x + 0.5f + (spriteWidth / 2f), transform.position.y, transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                        }
                    }
                    else
                    {
                        // The probe hit something that is neither wall nor water, so it does not
                        // block; movement and the player search go on as on an open path.
                        if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, -transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                        {
                            playerFound = true;
                            Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                            redAnim.Play("RedWalkLeft");
                            startPos = transform.position;
                            endPos = new Vector3(transform.parent.position.x - 7f, startPos.y, transform.position.z);
                            startTime = Time.time;
                            moveSpeed = chargeSpeed;
                            redAnim.speed = chargeAnimSpeed;
                        }

                        LerpPosition();

                        if (!playerFound) { redAnim.Play("DigLeft"); }
                    }
                }
                else
                {
                    // Nothing within raycastSize ahead, so the path is open.
                    if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, -transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                    {
                        playerFound = true;
                        Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                        redAnim.Play("RedWalkLeft");
                        startPos = transform.position;
                        endPos = new Vector3(transform.parent.position.x - 7f, startPos.y, transform.position.z);
                        startTime = Time.time;
                        moveSpeed = chargeSpeed;
                        redAnim.speed = chargeAnimSpeed;
                    }
                    LerpPosition();

                    if (!playerFound) { redAnim.Play("DigLeft"); }
                }
            }
            // Mirror of the left block with the sign reversed: the stop line is the hit x minus
            // 0.5 minus half the sprite width, and a charge aims at parent x plus 7.
            if (direction[curDirection] == "right")
            {
                if (Physics.Raycast(transform.position, transform.right, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position - new Vector3(0f, spriteHeight * 0.4f, 0f), transform.right, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position + new Vector3(0f, spriteHeight * 0.4f, 0f), transform.right, out checkMovement, raycastSize, checkLayer))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water")) {
                        // Moving right is allowed only while the next position stays below the
                        // stop line. With a wall at x 5 and spriteWidth 1 the line is 4.0.
                        if (transform.position.x + (Time.deltaTime * moveSpeed) < checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2f))
                        {
                            //Look for Player
                            if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                            {
                                playerFound = true;
                                Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                                redAnim.Play("RedWalkRight");
                                startPos = transform.position;
                                endPos = new Vector3(transform.parent.position.x + 7f, startPos.y, transform.position.z);
                                startTime = Time.time;
                                moveSpeed = chargeSpeed;
                                redAnim.speed = chargeAnimSpeed;
                            }

                            LerpPosition();

                            if (!playerFound) { redAnim.Play("DigRight"); }
                        }
                        else
                        {
                            if(transform.position.x > checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2f))
                            {
                                transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2f), transform.position.y, transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                            else
                            {
                                transform.position = new Vector3(checkMovement.collider.gameObject.transform.position.x - 0.5f - (spriteWidth / 2f), transform.position.y, transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                        }
                    }
                    else
                    {
                        if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                        {
                            playerFound = true;
                            Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                            redAnim.Play("RedWalkRight");
                            startPos = transform.position;
                            endPos = new Vector3(transform.parent.position.x + 7f, startPos.y, transform.position.z);
                            startTime = Time.time;
                            moveSpeed = chargeSpeed;
                            redAnim.speed = chargeAnimSpeed;
                        }

                        LerpPosition();

                        if (!playerFound) { redAnim.Play("DigRight"); }
                    }
                }
                else
                {
                    if (Physics.SphereCast(transform.position + playerSearchOffset, playerSearchRadius, transform.right, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                    {
                        playerFound = true;
                        Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                        redAnim.Play("RedWalkRight");
                        startPos = transform.position;
                        endPos = new Vector3(transform.parent.position.x + 7f, startPos.y, transform.position.z);
                        startTime = Time.time;
                        moveSpeed = chargeSpeed;
                        redAnim.speed = chargeAnimSpeed;
                    }
                    
                    LerpPosition();

                    if (!playerFound) { redAnim.Play("DigRight"); }
                }
            }
            // Vertical moves offset the side rays by 0.4 of the sprite width instead of the
            // height. They look for the player with a plain ray from the centre, not the offset
            // sphere cast used on horizontal moves.
            if (direction[curDirection] == "up")
            {
                if (Physics.Raycast(transform.position, transform.up, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position - new Vector3(spriteWidth * 0.4f, 0f, 0f), transform.up, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position + new Vector3(spriteWidth * 0.4f, 0f, 0f), transform.up, out checkMovement, raycastSize, checkLayer))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water")) {
                        if (transform.position.y + (Time.deltaTime * moveSpeed) < checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2f))
                        {
                            //Look for Player
                            if (Physics.Raycast(transform.position, transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                            {
                                // A charge upward aims at the top of the box, parent y plus 4,
                                // keeping the current x.
                                playerFound = true;
                                Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                                redAnim.Play("RedWalkUp");
                                startPos = transform.position;
                                endPos = new Vector3(startPos.x, transform.parent.position.y + 4f, transform.position.z);
                                startTime = Time.time;
                                moveSpeed = chargeSpeed;
                                redAnim.speed = chargeAnimSpeed;
                            }

                            LerpPosition();

                            if (!playerFound) { redAnim.Play("DigUp"); }
                        }
                        else
                        {
                            if(transform.position.y > checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2f))
                            {
                                transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2f), transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                            else
                            {
                                transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y - 0.5f - (spriteHeight / 2f), transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                        }
                    }
                    else
                    {
                        if (Physics.Raycast(transform.position, transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                        {
                            playerFound = true;
                            Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                            redAnim.Play("RedWalkUp");
                            startPos = transform.position;
                            endPos = new Vector3(startPos.x, transform.parent.position.y + 4f, transform.position.z);
                            startTime = Time.time;
                            moveSpeed = chargeSpeed;
                            redAnim.speed = chargeAnimSpeed;
                        }

                        LerpPosition();

                        if (!playerFound) { redAnim.Play("DigUp"); }
                    }
                }
                else
                {
                    if (Physics.Raycast(transform.position, transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                    {
                        playerFound = true;
                        Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                        redAnim.Play("RedWalkUp");
                        startPos = transform.position;
                        endPos = new Vector3(startPos.x, transform.parent.position.y + 4f, transform.position.z);
                        startTime = Time.time;
                        moveSpeed = chargeSpeed;
                        redAnim.speed = chargeAnimSpeed;
                    }

                    LerpPosition();

                    if (!playerFound) { redAnim.Play("DigUp"); }
                }
            }
            // Mirror of the up block: the stop line is the hit y plus 0.5 plus half the sprite
            // height, and a charge aims at parent y minus 4.
            if (direction[curDirection] == "down")
            {
                if (Physics.Raycast(transform.position, -transform.up, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position - new Vector3(spriteWidth * 0.4f, 0f, 0f), -transform.up, out checkMovement, raycastSize, checkLayer) ||
                    Physics.Raycast(transform.position + new Vector3(spriteWidth * 0.4f, 0f, 0f), -transform.up, out checkMovement, raycastSize, checkLayer))
                {
                    if (checkMovement.collider.gameObject.CompareTag("Wall") || checkMovement.collider.gameObject.CompareTag("Water")) {
                        // Example: floor obstacle at y -3 with spriteHeight 1 gives a stop line of
                        // -2.0. At y -1.99 with a 0.02 step, -2.01 is not above -2.0, so the enemy
                        // snaps to -2.0.
                        if (transform.position.y - (Time.deltaTime * moveSpeed) > checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2f))
                        {
                            //Look for Player
                            if (Physics.Raycast(transform.position, -transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                            {
                                playerFound = true;
                                Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                                redAnim.Play("RedWalkDown");
                                startPos = transform.position;
                                endPos = new Vector3(startPos.x, transform.parent.position.y - 4f, transform.position.z);
                                startTime = Time.time;
                                moveSpeed = chargeSpeed;
                                redAnim.speed = chargeAnimSpeed;
                            }

                            LerpPosition();

                            if (!playerFound) { redAnim.Play("DigDown"); }
                        }
                        else
                        {
                            if(transform.position.y < checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2f))
                            {
                                transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2f), transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                            else
                            {
                                transform.position = new Vector3(transform.position.x, checkMovement.collider.gameObject.transform.position.y + 0.5f + (spriteHeight / 2f), transform.position.z);
                                distance = 0;
                                allowMove = false;
                            }
                        }
                    }
                    else
                    {
                        if (Physics.Raycast(transform.position, -transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                        {
                            playerFound = true;
                            Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                            redAnim.Play("RedWalkDown");
                            startPos = transform.position;
                            endPos = new Vector3(startPos.x, transform.parent.position.y - 4f, transform.position.z);
                            startTime = Time.time;
                            moveSpeed = chargeSpeed;
                            redAnim.speed = chargeAnimSpeed;
                        }

                        LerpPosition();

                        if (!playerFound) { redAnim.Play("DigDown"); }
                    }
                }
                else
                {
                    if (Physics.Raycast(transform.position, -transform.up, out checkMovement, 15f, checkLayer) && checkMovement.collider.CompareTag("Player") && !playerFound)
                    {
                        playerFound = true;
                        Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
                        redAnim.Play("RedWalkDown");
                        startPos = transform.position;
                        endPos = new Vector3(startPos.x, transform.parent.position.y - 4f, transform.position.z);
                        startTime = Time.time;
                        moveSpeed = chargeSpeed;
                        redAnim.speed = chargeAnimSpeed;
                    }

                    LerpPosition();

                    if (!playerFound) { redAnim.Play("DigDown"); }
                }
            }
        }
    }

    /// <summary>
    /// Places the enemy along the straight path from startPos to endPos by elapsed time and ends
    /// the move once the path is done. Only x and y are lerped; z is kept.
    /// </summary>
    private void LerpPosition()
    {
        Vector2 start = startPos;
        Vector2 end = endPos;

        // The fraction is elapsed time divided by the time the whole path takes, which is its
        // length divided by moveSpeed. Example: a 2 unit dig at walkSpeed 1 gives 0.5 after 1
        // second. A 10 unit charge at chargeSpeed 3 passes 1 after about 3.33 seconds.
        travelDist = ((Time.time - startTime) / Vector2.Distance(start, end)) * moveSpeed;

        // Vector2.Lerp clamps its fraction to 0..1, so the enemy never goes past endPos even when
        // travelDist exceeds 1.
        Vector2 newPosition = Vector2.Lerp(start, end, travelDist);

        gameObject.transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);

        // Past the end it snaps exactly onto endPos, clears distance and stops moving, so
        // DestinationControl plans the next move on the following Update. If the path has zero
        // length the division gives a non-finite value.
        if (travelDist > 1)
        {
            gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
            distance = 0;
            allowMove = false;
        }
    }

    /// <summary>
    /// Flips movement on or off rather than setting it, so two calls restore the previous state. A
    /// later DestinationControl plan sets allowMove back to true.
    /// </summary>
    public void AllowMovement()
    {
        allowMove = !allowMove;
    }

    /// <summary>
    /// Plans the next move once the previous one has ended, and returns the enemy to digging. It
    /// picks a random length and direction, turns back if the move would leave the box around the
    /// parent, and records the start, end and start time for LerpPosition.
    /// </summary>
    private void DestinationControl()
    {
        // distance is cleared to 0 by the ends of moves in FixedUpdate and LerpPosition, and in
        // OnEnable, so planning happens once per finished move rather than every frame.
        if (distance == 0 && !walking) {
            redAnim.speed = 1;
            moveSpeed = walkSpeed;

            // A charge that has just ended throws up sand again as the enemy returns to digging,
            // and playerFound is cleared so it can spot the player anew.
            if (playerFound)
            {
                Instantiate(sandBurst, transform.position + new Vector3(0f, -0.5f, -1f), Quaternion.Euler(270f, 0f, 0f));
            }
            playerFound = false;

            // Random.Range with ints excludes the upper bound: distance is 1, 2 or 3 and
            // curDirection is 0 to 3.
            distance = Random.Range(1, 4);
            curDirection = Random.Range(0, 4);

            if (direction[curDirection] == "right")
            {
                // The box around the parent spans ±7 on x and ±4 on y. Example with parent x 0: at
                // x 6 with distance 2, the end 8 is past 7, so the move is turned left. Only the
                // chosen axis is checked, and the reversed move is not checked again.
                if (gameObject.transform.position.x + distance > transform.parent.position.x + 7f)
                {
                    curDirection = 1;
                }
            }
            else if ((direction[curDirection] == "left"))
            {
                if (gameObject.transform.position.x - distance < transform.parent.position.x - 7f)
                {
                    curDirection = 0;
                }
            }
            else if ((direction[curDirection] == "up"))
            {
                if (gameObject.transform.position.y + distance > transform.parent.position.y + 4f)
                {
                    curDirection = 3;
                }
            }
            else if ((direction[curDirection] == "down"))
            {
                if (gameObject.transform.position.y - distance < transform.parent.position.y - 4f)
                {
                    curDirection = 2;
                }
            }

            // The sign comes from the index parity: (-1)^curDirection is +1 for 0 (right) and 2
            // (up) and -1 for 1 (left) and 3 (down). Example: distance 3 with curDirection 1 gives
            // xPos -3 and yPos 0.
            if (direction[curDirection] == "right" || direction[curDirection] == "left")
            {
                xPos = (int)(distance * Mathf.Pow(-1f, curDirection));
                yPos = 0;
            }
            if (direction[curDirection] == "up" || direction[curDirection] == "down")
            {
                xPos = 0;
                yPos = (int)(distance * Mathf.Pow(-1f, curDirection));
            }
            // Resetting startTime here restarts LerpPosition's clock at 0 for the new move.
            startPos = gameObject.transform.position;
            startTime = Time.time;
            endPos = startPos + new Vector3(xPos, yPos, 0f);

            // Movement only starts once the new endpoints are stored, so FixedUpdate never lerps
            // toward a half-built target.
            allowMove = true;
        }
    }

    /// <summary>
    /// Takes damage from two sources with different rules and starts the invulnerability flash. The
    /// death check happens later in Update.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Flame hurts only while charging and ignores invulnerability, so it can land on every
        // trigger entry; the amount comes from the UI script's strength value.
        if(other.CompareTag("DragonFlame") && playerFound)
        {
            redCurHealth -= itemScript.GetStrength();
            enemyHurtSFX.Play();
            invulnTimer = invulnLength;
        }
        else if(other.CompareTag("DragonProjectile"))
        {
            // A projectile costs exactly 1 health and is ignored during invulnerability. It is
            // destroyed either way, so it cannot hit again.
            if (invulnTimer <= 0)
            {
                redCurHealth--; enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }

            Destroy(other.gameObject);
        }
    }

    /// <summary>
    /// Returns true whenever the current speed is anything but chargeSpeed, so it is false only
    /// while charging. If walkSpeed equals chargeSpeed it is always false.
    /// </summary>
    public bool IsDigging()
    {
        if(moveSpeed != chargeSpeed)
        {
            return true;
        }
        return false;
    }
}
