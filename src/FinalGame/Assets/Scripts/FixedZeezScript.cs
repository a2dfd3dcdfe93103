/*
 * Controls an enemy that sleeps hidden until the Darkness object it sits in fades or is disabled.
 * It then chases the player one unit at a time along the axis with the larger gap. Update is a
 * string-keyed state machine: Sleeping waits for the wake condition, Pathfinding picks an axis and
 * raycasts it for walls, SetNewPath fixes the one-unit target, and Walking lerps there before
 * returning to Pathfinding. OnTriggerStay records the Darkness object while asleep, and
 * OnTriggerEnter applies damage only once awake.
 */
using UnityEngine;

public class FixedZeezScript : MonoBehaviour
{

    [SerializeField] private float moveSpeed = 2.5f; 
    
    private string curState = "Sleeping";
    private Vector3 playerPos;
    private Vector3 xDir;
    private Vector3 yDir;
    private string axisPriority;

    [SerializeField] private float raycastSize = 0.5f;

    private RaycastHit checkObstacles;

    private Vector3 startPos;
    private float startTime;
    private Vector3 endPos;
    private float travelDist;
    [SerializeField] private int maxHealth = 4;
    private int curHealth;
    private GameObject DarknessHere;
    /// <summary>
    /// Lets a Zeez that never touched Darkness spend one sleeping frame waiting for OnTriggerStay
    /// before it wakes.
    /// </summary>
    private bool checkDarkOnce;

    [SerializeField] private GameObject Snoring;

    private UIScript inventory;

    private GameObject PlayerObj;

    private Animator objAnim;

    private SpriteRenderer zeezRend;

    // Start is called before the first frame update
    void Start()
    {
        inventory = FindObjectOfType<UIScript>();
        PlayerObj = FindObjectOfType<TestMovement>().gameObject;
        objAnim = GetComponent<Animator>();
        zeezRend = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        checkDarkOnce = false;
        curHealth = maxHealth;
        curState = "Sleeping";
        Snoring.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

        // Alpha is kept at 0 while asleep and 1 otherwise; the exact comparisons only skip
        // rewriting the color when it already matches.
        if (curState == "Sleeping" && zeezRend.color.a == 1)
        {
            var c = zeezRend.color;
            c.a = 0;
            zeezRend.color = c;
        } else if (curState != "Sleeping" && zeezRend.color.a != 1)
        {
            var c = zeezRend.color;
            c.a = 1;
            zeezRend.color = c;
        }

        // Death drops a heart and deactivates the object without spawning any effect.
        if (curHealth < 1)
        {
            inventory.DropHeart(gameObject);
            gameObject.SetActive(false);
        }

        if (curState == "Sleeping")
        {
            if (DarknessHere != null)
            {
                // Wakes once the recorded Darkness is deactivated or its alpha is no longer
                // exactly 1.
                if (DarknessHere.activeSelf == false || DarknessHere.GetComponent<SpriteRenderer>().color.a != 1)
                {
                    Snoring.SetActive(false);
                    curState = "Pathfinding";
                }
            } else
            {
                // With no Darkness recorded, the first sleeping frame only sets checkDarkOnce and
                // the second one wakes it.
                if (checkDarkOnce)
                {
                    Snoring.SetActive(false);
                    curState = "Pathfinding";
                }
            }
            checkDarkOnce = true;
            // Returning early skips all movement while asleep.
            return;
        }
        else if (curState == "Pathfinding")
        {
            playerPos = PlayerObj.transform.position;
            if (playerPos.x < transform.position.x)
            {
                // transform.right and transform.up are unit vectors, so each step toward the
                // player is one unit along the object's own axes.
                xDir = -transform.right;
            }
            else
            {
                xDir = transform.right;
            }
            if (playerPos.y < transform.position.y)
            {
                yDir = -transform.up;
            }
            else
            {
                yDir = transform.up;
            }
            // The axis with the larger gap wins, and ties go to Y; a player 3 units right and 1 up
            // gives X.
            if (Mathf.Abs(playerPos.x - transform.position.x) >
                Mathf.Abs(playerPos.y - transform.position.y))
            {
                axisPriority = "X";
            }
            else
            {
                axisPriority = "Y";
            }
            // Only colliders on layer 8 within raycastSize are tested.
            int mask = 1 << 8;
            if (axisPriority == "X")
            {
                if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, mask))
                {
                    if (checkObstacles.collider.gameObject.CompareTag("Wall"))
                    {
                        axisPriority = "Y"; //If path is blocked, attempt to head towards other axis.
                        if (Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, mask))
                        {
                            if (checkObstacles.collider.gameObject.CompareTag("Wall")) // If both paths are blocked, stop.
                            {
                                curState = "Stop";
                            }
                        }
                    }
                }
            } else if (axisPriority == "Y")
            {
                if (Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, mask))
                {
                    if (checkObstacles.collider.gameObject.CompareTag("Wall"))
                    {
                        axisPriority = "X";
                        if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, mask))
                        {
                            if (checkObstacles.collider.gameObject.CompareTag("Wall")) // If both paths are blocked, stop.
                            {
                                curState = "Stop";
                            }
                        }
                    }
                }
            }
            // Walking is entered in the same frame, so the lerp below starts at once with
            // travelDist 0.
            if (axisPriority == "X" && curState == "Pathfinding")
            {
                SetNewPath(xDir);
                if (xDir == transform.right)
                {
                    objAnim.Play("ZeezWalkRight");
                } else
                {
                    objAnim.Play("ZeezWalkLeft");
                }
                curState = "Walking";
            }
            else if (axisPriority == "Y" && curState == "Pathfinding")
            {
                SetNewPath(yDir);
                if (yDir == transform.up)
                {
                    objAnim.Play("ZeezWalkUp");
                }
                else
                {
                    objAnim.Play("ZeezWalkDown");
                }
                curState = "Walking";
            }
        }
        if (curState == "Walking")
        {
            Vector2 origin = startPos;
            Vector2 destination = endPos;
            // Each step is one unit, so at moveSpeed 2.5 it takes 0.4 seconds. Afterwards
            // Pathfinding re-aims at the player's current position.
            travelDist = (Time.time - startTime) / Vector2.Distance(origin, destination) * moveSpeed;
            Vector2 newPos = Vector2.Lerp(origin, destination, travelDist);
            gameObject.transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
            if (travelDist > 1)
            {
                gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
                curState = "Pathfinding";
            }
        } else if (curState == "Stop")
        {
            curState = "Pathfinding";
        }
    }

    void SetNewPath(Vector3 direction)
    {
        startPos = gameObject.transform.position;
        startTime = Time.time;
        // direction comes from Pathfinding as a unit axis, so endPos is exactly one unit away.
        endPos = startPos + direction;
        curState = "Walking";
    }

    private void OnTriggerEnter(Collider other)
    {
        // While asleep it takes no damage, and projectiles pass through without being destroyed.
        if (curState != "Sleeping")
        {
            if (other.CompareTag("DragonFlame"))
            {
                // No invulnerability window applies here, so every trigger entry counts.
                curHealth -= inventory.GetStrength();
            }
            else if (other.CompareTag("DragonProjectile"))
            {
                curHealth--;
                Destroy(other.gameObject);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Only the first Darkness touched while asleep is kept.
        if (other.CompareTag("Darkness") && curState == "Sleeping")
        {
            if (DarknessHere == null)
            {
                DarknessHere = other.gameObject;
            }
        }
    }
}
