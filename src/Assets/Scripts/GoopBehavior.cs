/*
 * Drives a blob enemy that moves in one-unit steps. It waits, picks a random step, slides to it,
 * and takes damage from flame or projectile triggers. A large instance that dies with health
 * exactly zero spawns up to two copies of the smallGoop prefab, and each copy is sent one step in
 * a different open direction through SpawnDirection before its first Update. Small copies start in
 * Spawning, stay invulnerable until that first step ends, and destroy themselves when the camera
 * moves or when they are enabled again. Large instances are deactivated rather than destroyed, and
 * OnEnable restores their health and idle state so they can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoopBehavior : MonoBehaviour
{
    //public variables
    [SerializeField]
    private float idleLength = 1.0f;
    [SerializeField]
    private float moveSpeed = 3.0f;
    [SerializeField]
    private int maxHealth = 1;
    [SerializeField]
    private bool isSmall;

    //private variables
    private float idleTimer;
    private Vector3 newDestination;
    private Vector3 startPos;
    private float startTime;
    private float travelDist;
    /// <summary>
    /// Holds Spawning, Idle or Move, and Update compares it as a string, so any new state must
    /// match these spellings exactly.
    /// </summary>
    private string curState = "Idle";
    private RaycastHit checkObstacles;
    /// <summary>
    /// Length of the wall and water probe used when Idle picks a step.
    /// </summary>
    private float raycastSize = 0.5f;
    private int curHealth;
    [SerializeField]
    private GameObject smallGoop;
    private bool notYetDisabled = true;
    /// <summary>
    /// Set only for small goops in Start and cleared when a move finishes; while it is true,
    /// OnTriggerEnter ignores every hit.
    /// </summary>
    private bool invulnerable;
    private Transform camTransform;
    private UIScript itemScript;
    /// <summary>
    /// Holds Null, Left, Right, Up or Down; SpawnDirection writes it and the Spawning state reads
    /// it.
    /// </summary>
    private string startDirection = "Null";
    [SerializeField]
    private GameObject DeathFX;
    private Transform playerTransform;
    /// <summary>
    /// Camera position captured in Start for small goops; Update destroys them as soon as the
    /// camera is anywhere else.
    /// </summary>
    private Vector3 camPos;
    private AudioSource enemyHurtSFX;

    // Start is called before the first frame update
    void Start()
    {
        itemScript = FindObjectOfType<UIScript>();
        // playerTransform and enemyHurtSFX are assigned only when a TestMovement exists, and the
        // split logic and hit handling read them later.
        if(FindObjectOfType<TestMovement>() != null)
        {
            playerTransform = FindObjectOfType<TestMovement>().transform;   
            // The hurt sound comes from the AudioSource on the first child of the MusicController
            // object.
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        }
        camTransform = Camera.main.transform;
        // Small goops begin in Spawning so their first Update performs the push set by
        // SpawnDirection; large ones begin in Idle.
        if(isSmall)
        {
            curState = "Spawning";
        }
        else
        {
            curState = "Idle";
        }
        curHealth = maxHealth;
        idleTimer = idleLength;
        // Small goops cannot be hit until their spawn move completes, and they record the camera
        // position that bounds their lifetime.
        if(isSmall)
        {
            invulnerable = true;
        }
        if(isSmall)
        {
            camPos = camTransform.position;
        }
    }

    private void OnEnable()
    {
        // Instantiate runs OnEnable at once, so a small goop passes through here a single time
        // with notYetDisabled still true; being enabled a second time destroys it.
        if(isSmall == true)
        {
            if(notYetDisabled == false)
            {
                Destroy(gameObject);
            }
            notYetDisabled = false;
        }
        else
        {
            // Re-enabling a large goop after its death deactivation revives it at full health in
            // Idle.
            curHealth = maxHealth;
            idleTimer = idleLength;
            curState = "Idle";
        }
    }

    // Update is called once per frame
    void Update() 
    {
        if(isSmall) 
        {
            if(camPos != camTransform.position) 
            {
                Destroy(gameObject);
            }
        }
        // Death is handled only in Idle or for a small goop, so a large goop hit mid-move dies on
        // the frame after it reaches its destination.
        if(curHealth <= 0)
        {
            if(curState == "Idle" || isSmall == true) 
            {
                Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
                // Splitting needs health exactly zero. Overkill that drives health below zero, or
                // any small goop, only plays the effect and disappears.
                if(curHealth == 0 && !isSmall) 
                {
                    bool left = true;
                    bool right = true;
                    bool top = true;
                    bool down = true;
                    // Closes the side facing the player along the axis where the player is farther
                    // away. For example, with the player at (0,0) and the goop at (3,1), |dx| 3 >
                    // |dy| 1 and the player is to the left, so no child goes Left.
                    if(Mathf.Abs(playerTransform.position.x - transform.position.x) > Mathf.Abs(playerTransform.position.y - transform.position.y)) 
                    {
                        if(playerTransform.position.x < transform.position.x) 
                        {
                            left = false;
                        } 
                        else 
                        {
                            right = false;
                        }
                    } 
                    else 
                    {
                        if(playerTransform.position.y < transform.position.y) 
                        {
                            down = false;
                        } 
                        else 
                        {
                            top = false;
                        }
                    }

                    // Closes sides relative to the camera. With the camera at x 0, Right closes at
                    // x >= 8.3 and Left at x <= -5.7, because both limits are shifted by +1.3; Up
                    // and Down close at camera y plus or minus 4.
                    if(gameObject.transform.position.x >= camTransform.position.x + 7.0f + 1.3f) 
                    {
                        right = false;
                    }
                    if(gameObject.transform.position.x <= camTransform.position.x - 7.0f + 1.3f) 
                    {
                        left = false;
                    }
                    if(gameObject.transform.position.y >= camTransform.position.y + 4.0f) 
                    {
                        top = false;
                    }
                    if(gameObject.transform.position.y <= camTransform.position.y - 4.0f) 
                    {
                        down = false;
                    }

                    // The sphere casts look one unit out with a 0.25 radius and hit only layers 8
                    // and 9; a hit blocks a side only if it is tagged Wall or Water.
                    int layerMask = (1 << 8) | (1 << 9);
                    if(Physics.SphereCast(transform.position, 0.25f, transform.right, out checkObstacles, 1f, layerMask)) 
                    {
                        if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water")) 
                        {
                            right = false;
                        }
                    }
                    if(Physics.SphereCast(transform.position, 0.25f, -transform.right, out checkObstacles, 1f, layerMask)) 
                    {
                        if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water")) 
                        {
                            left = false;
                        }
                    }
                    if(Physics.SphereCast(transform.position, 0.25f, transform.up, out checkObstacles, 1f, layerMask)) 
                    {
                        if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water")) 
                        {
                            top = false;
                        }
                    }
                    if(Physics.SphereCast(transform.position, 0.25f, -transform.up, out checkObstacles, 1f, layerMask)) 
                    {
                        if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water")) 
                        {
                            down = false;
                        }
                    }
                    
                    // Open sides are collected in the fixed order Right, Left, Up, Down and then
                    // drawn without replacement, so the two children always take different
                    // directions; with one open side only one child spawns, and with none no child
                    // spawns.
                    List<string> spawnDirections = new List<string>();
                    if(right == true) 
                    {
                        spawnDirections.Add("Right");
                    }
                    if(left == true) 
                    {
                        spawnDirections.Add("Left");
                    }
                    if(top == true) 
                    {
                        spawnDirections.Add("Up");
                    }
                    if(down == true) 
                    {
                        spawnDirections.Add("Down");
                    }

                    string randDirection = "Null";
                    string randDirection2 = "Null";
                    if(spawnDirections.Count > 0) 
                    {
                        // The integer overload of Random.Range excludes its upper bound, so the
                        // index always falls inside the list.
                        randDirection = spawnDirections[Random.Range(0, spawnDirections.Count)];
                        spawnDirections.Remove(randDirection);
                    }
                    if(spawnDirections.Count > 0)
                    {
                        randDirection2 = spawnDirections[Random.Range(0, spawnDirections.Count)];
                        spawnDirections.Remove(randDirection2);
                    }

                    // Children take this goop's x and y but the prefab's own z.
                    Vector2 position2d = transform.position;
                    Vector3 spawnPosition = new Vector3(position2d.x, position2d.y, smallGoop.transform.position.z);

                    if(randDirection != "Null") 
                    {
                        GameObject newGoop = Instantiate(smallGoop, spawnPosition, smallGoop.transform.rotation);
                        newGoop.GetComponent<GoopBehavior>().SpawnDirection(randDirection);
                    }
                    if(randDirection2 != "Null") 
                    {
                        GameObject newGoop = Instantiate(smallGoop, spawnPosition, smallGoop.transform.rotation);
                        newGoop.GetComponent<GoopBehavior>().SpawnDirection(randDirection2);
                    }
                }
                if(isSmall) 
                {
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        // Spawning becomes a single move in startDirection; SetDestination switches the state to
        // Move, so this branch acts once, and with Null it goes straight to Idle.
        if(curState == "Spawning")
        {
            if(startDirection == "Null") 
            {
                curState = "Idle";
            }
            else if(startDirection == "Left") 
            {
                SetDestination(-transform.right);
            } 
            else if(startDirection == "Right") 
            {
                SetDestination(transform.right);
            } 
            else if(startDirection == "Up") 
            {
                SetDestination(transform.up);
            } 
            else if(startDirection == "Down") 
            {
                SetDestination(-transform.up);
            }
        }
        if(curState == "Idle")
        {
            // Counts down to the next step attempt. The timer is reset before the attempt, so a
            // rejected attempt simply waits another idleLength.
            idleTimer -= Time.deltaTime;

            if(idleTimer <= 0)
            {
                idleTimer = idleLength; 

                // The values 0 to 3 mean right, left, up and down; 4 is set below to mark a
                // rejected step.
                int direction = Random.Range(0, 4);
                Vector3 moveDir = new Vector3(0f,0f,0f);
                if(direction == 0) 
                {
                    moveDir = transform.right;
                }
                else if(direction == 1) 
                {
                    moveDir = -transform.right;
                }
                else if(direction == 2) 
                {
                    moveDir = transform.up;
                }
                else if(direction == 3) 
                {
                    moveDir = -transform.up;
                }
                int layerMask = (1 << 8) | (1 << 9);
                // A Wall or Water collider on layer 8 or 9 within raycastSize along the chosen
                // direction cancels the step.
                if(Physics.Raycast(transform.position, moveDir, out checkObstacles, raycastSize, layerMask)) 
                {
                    if(checkObstacles.collider.gameObject.CompareTag("Wall") || checkObstacles.collider.gameObject.CompareTag("Water")) 
                    {
                        direction = 4;
                    }
                }
                // Uses the same camera-relative limits as the split check, but tests only the
                // chosen direction.
                if(gameObject.transform.position.x >= camTransform.position.x + 7.0f + 1.3f && direction == 0)
                {
                    direction = 4;
                }
                if(gameObject.transform.position.x <= camTransform.position.x - 7.0f + 1.3f && direction == 1)
                {
                    direction = 4;
                }
                if(gameObject.transform.position.y >= camTransform.position.y + 4.0f && direction == 2)
                {
                    direction = 4;
                }
                if(gameObject.transform.position.y <= camTransform.position.y - 4.0f && direction == 3)
                {
                    direction = 4;
                }
                if(direction < 4) 
                {
                    SetDestination(moveDir);
                }
            }
        }

        if(curState == "Move")
        {
            Vector2 from = startPos;
            Vector2 to = newDestination;
            // travelDist is the fraction of the trip done: elapsed time times moveSpeed divided by
            // the trip length. With a one-unit trip and moveSpeed 3 it reaches 1 after about 0.33
            // s; Vector2.Lerp clamps the fraction, so the goop never overshoots the target.
            travelDist = ((Time.time - startTime) / Vector2.Distance(from, to)) * moveSpeed;

            Vector2 lerpPos = Vector2.Lerp(from, to, travelDist);

            gameObject.transform.position = new Vector3(lerpPos.x,lerpPos.y,transform.position.z);

            if(travelDist > 1f)
            {
                // Once the fraction passes 1, the position snaps to the exact target,
                // invulnerability ends and the state returns to Idle.
                gameObject.transform.position = new Vector3(to.x,to.y,transform.position.z);
                invulnerable = false;
                curState = "Idle";
            }
        }
    }

    /// <summary>
    /// Starts a move of moveDir from the current point and records the start time and position that
    /// the Move branch interpolates from; every caller passes a transform axis, so each move is one
    /// unit.
    /// </summary>
    private void SetDestination(Vector3 moveDir)
    {
        startPos = gameObject.transform.position;
        newDestination = transform.position + moveDir;
        startTime = Time.time;
        curState = "Move";
    }

    private void OnTriggerEnter(Collider other)
    {
        // Flame damage scales with UIScript.GetStrength, while a projectile deals 1 and is
        // destroyed; health may go below zero.
        if(!invulnerable)
        {
            if(other.CompareTag("DragonFlame"))
            {
                curHealth -= itemScript.GetStrength();
                enemyHurtSFX.Play();
            }
            else if(other.CompareTag("DragonProjectile"))
            {
                curHealth--;
                enemyHurtSFX.Play();
                Destroy(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Called by the parent goop on a newly created child; the Spawning state recognises Null,
    /// Left, Right, Up and Down.
    /// </summary>
    public void SpawnDirection(string whichWay) 
    {
        startDirection = whichWay;
    }
}
