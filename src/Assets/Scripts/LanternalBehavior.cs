/*
 * Controls a hovering enemy that patrols along one axis until it touches the player, then cycles
 * through Vanish, Track and Attack with no return to patrol. In Move it turns around at local x of
 * plus or minus 7, local y of plus or minus 4, or a layer-8 wall, pausing in Idle at each turn,
 * while the child sprite bobs on its own. Touching the player in Move or Idle hides the sprite,
 * hurts the player and starts Vanish. Track then places it 2.5 units beside the player, Attack
 * dashes 5 units, and Vanish follows again. Only OnEnable returns it to Move and resets its timers
 * and health.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanternalBehavior : MonoBehaviour
{
    //public variables
    [SerializeField]
    private float moveSpeed = 1.0f;
    [SerializeField]
    private float idleLength = 1.0f;
    [SerializeField]
    private float vanishLength = 2.0f;
    [SerializeField]
    private float trackLength = 2.0f;
    [SerializeField]
    private float attackDelay = 0.5f;
    [SerializeField]
    private float attackSpeed = 7.0f;
    [SerializeField]
    private int maxHealth = 6;

    //private variables
    private string curState = "Move";
    private RaycastHit checkObstacles;
    private Vector3 curDirection;
    private float idleTimer;
    [SerializeField]
    private GameObject LanternalSprite;
    private Animator LanternalAnim;
    private int blockCount;
    private GameObject PlayerObj;
    private TestMovement moveScript;
    private float hoverSpeed = 0.1f;
    /// <summary>
    /// Holds +1 or -1 and flips at each end of the bobbing range in Update.
    /// </summary>
    private int hoverDir = -1;
    private Collider objCollider;
    [SerializeField]
    private GameObject teleParticleA;
    [SerializeField]  
    private GameObject teleParticleB;
    private float vanishTimer;
    private Vector3 playerPos;
    private float trackTimer;
    /// <summary>
    /// Teleport effect spawned when Vanish ends; Track waits for it to become null, meaning
    /// destroyed, before showing the sprite and running trackTimer.
    /// </summary>
    private GameObject curParticle;
    /// <summary>
    /// True once Track has chosen curDirection for the current cycle; cleared on entering Attack.
    /// </summary>
    private bool tracking;
    private float attackTimer;
    private Vector3 attackDestination;
    private int curHealth;
    private UIScript itemScript;

    void Awake()
    {
        // Without a TestMovement, PlayerObj and moveScript stay null; playerPos then keeps its
        // default value and OnTriggerEnter ignores contact.
        if(FindObjectOfType<TestMovement>() != null)
        {
            PlayerObj = FindObjectOfType<TestMovement>().gameObject;
            moveScript = PlayerObj.GetComponent<TestMovement>();
        }
        LanternalAnim = LanternalSprite.GetComponent<Animator>();
        objCollider = GetComponent<Collider>();
        itemScript = FindObjectOfType<UIScript>();
    }

    private void OnEnable()
    {
        LanternalAnim = LanternalSprite.GetComponent<Animator>();
        // CheckInitialSurroundings only adds to blockCount, so it must be zeroed before each call.
        blockCount = 0;
        CheckInitialSurroundings();
        curState = "Move";
        LanternalSprite.SetActive(true);
        tracking = false;
        idleTimer = idleLength;
        vanishTimer = vanishLength;
        trackTimer = trackLength;
        attackTimer = attackDelay;
        curHealth = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        if(curHealth <= 0)
        {
            gameObject.SetActive(false);
        }
        if(PlayerObj != null)
        {
            playerPos = PlayerObj.transform.position;
        }
        // The sprite drifts at hoverSpeed between the body's y and 0.0625 below it; at 0.1 units
        // per second each sweep takes about 0.625 s.
        LanternalSprite.transform.position += transform.up*Time.deltaTime*hoverDir*hoverSpeed;
        if(LanternalSprite.transform.position.y < transform.position.y-0.0625f)
        {
            hoverDir = 1;
        }
        else if(LanternalSprite.transform.position.y > transform.position.y)
        {
            hoverDir = -1;
        }
        if(curState == "Move")
        {   
            // Only layer 8 is probed here, and only Wall-tagged hits turn it around.
            int layerMask = 1 << 8;
            transform.position += curDirection*Time.deltaTime*moveSpeed;
            
            // Past a positive limit it turns to the negative direction of the same axis, and past
            // a negative limit to the positive one, pausing in Idle either way; for example, local
            // x 7.01 while moving right becomes moving left.
            if(transform.localPosition.x > 7.0f || transform.localPosition.y > 4.0f)
            {
                if(curDirection.x != 0)
                {
                    curDirection = -transform.right;
                }
                else
                {
                    curDirection = -transform.up;
                }
                curState = "Idle";
            }
            else if(transform.localPosition.x < -7.0f || transform.localPosition.y < -4.0f)
            {
                if(curDirection.x != 0)
                {
                    curDirection = transform.right;
                }
                else
                {
                    curDirection = transform.up;
                }
                curState = "Idle";
            }
            else if(Physics.Raycast(transform.position, curDirection, out checkObstacles, 0.5f, layerMask))
            {
                if(checkObstacles.collider.gameObject.CompareTag("Wall"))
                {
                    curDirection *= -1f;
                    curState = "Idle";
                }
            }
        }
        if(curState == "Idle")
        {
            idleTimer -= Time.deltaTime;
            // After idleLength it resumes Move and plays the hooded clip for the new direction;
            // Vector3 == compares approximately, so the transform axes still match.
            if(idleTimer < 0)
            {
                idleTimer = idleLength;
                curState = "Move";
                if(curDirection == transform.right)
                {
                    LanternalAnim.Play("HoodedRight");
                }
                else if(curDirection == -transform.right)
                {
                    LanternalAnim.Play("HoodedLeft");
                }
                else if(curDirection == transform.up)
                {
                    LanternalAnim.Play("HoodedUp");
                }
                else if(curDirection == -transform.up)
                {
                    LanternalAnim.Play("HoodedDown");
                }
            }
        }
        if(curState == "Vanish")
        {
            // When the vanish delay ends, the teleport effect is spawned here, and Track then
            // moves it beside the player.
            vanishTimer -= Time.deltaTime;
            if(vanishTimer < 0)
            {
                vanishTimer = vanishLength;
                curState = "Track";
                curParticle = Instantiate(teleParticleB, transform.position, teleParticleB.transform.rotation); 
            }
        }
        if(curState == "Track")
        {
            if(!tracking)
            {
                bool left = true;
                bool right = true;
                bool top = true;
                bool down = true;

                // Drops any side whose spot, the player position minus 2.5 times curDirection,
                // would lie at or beyond the parent plus or minus 7 in x or 4 in y. For example,
                // with parent x 0 and player x 5, the spot right of the player at x 7.5 is
                // dropped.
                if(playerPos.x >= transform.parent.position.x + 7.0f-2.5f)
                {
                    right = false;
                }
                if(playerPos.x <= transform.parent.position.x - 7.0f+2.5f)
                {
                    left = false;
                }
                if(playerPos.y >= transform.parent.position.y + 4.0f-2.5f)
                {
                    top = false;
                }
                if(playerPos.y <= transform.parent.position.y - 4.0f+2.5f)
                {
                    down = false;
                }

                // Each entry points from its spot back toward the player, so the dash runs through
                // the player's last tracked position. The player cannot be past both horizontal
                // limits or both vertical limits at once, so at least two entries always remain.
                List<Vector3> directions = new List<Vector3>();
                if(right == true) 
                {
                    directions.Add(-transform.right);
                }
                if(left == true) 
                {
                    directions.Add(transform.right);
                }
                if(top == true) 
                {
                    directions.Add(-transform.up);
                }
                if(down == true) 
                {
                    directions.Add(transform.up);
                }
                curDirection = directions[Random.Range(0, directions.Count)];

                tracking = true;
            }
            // Once the teleport effect has been destroyed, the sprite reappears unhooded and
            // facing curDirection.
            if(LanternalSprite.activeSelf == false && curParticle == null)
            {
                LanternalSprite.SetActive(true);
                if(curDirection == transform.right)
                {
                    LanternalAnim.Play("UnhoodedRight");
                }
                else if(curDirection == -transform.right)
                {
                    LanternalAnim.Play("UnhoodedLeft");
                }
                else if(curDirection == transform.up)
                {
                    LanternalAnim.Play("UnhoodedUp");
                }
                else if(curDirection == -transform.up)
                {
                    LanternalAnim.Play("UnhoodedDown");
                }
            }
            // Until that happens the effect, not the body, follows the player, and trackTimer does
            // not count down.
            if(curParticle != null)
            {
                curParticle.transform.position = new Vector3(playerPos.x, playerPos.y,transform.position.z) + curDirection*-2.5f;
            }
            else{
                trackTimer -= Time.deltaTime;
                transform.position = new Vector3(playerPos.x, playerPos.y,transform.position.z)+curDirection*-2.5f;
            }
            if(trackTimer < 0)
            {
                trackTimer = trackLength;
                curState = "Attack";
                tracking = false;
            }
        }
        if(curState == "Attack")
        {
            // While attackDelay runs out, the target is refreshed to 5 units ahead every frame, so
            // the dash starts from the final tracked spot.
            if(attackTimer <= 0) 
            {
                transform.position += curDirection*Time.deltaTime*attackSpeed;
                // The dash ends once the position reaches the target along curDirection; for
                // example, from x 2 going right the target is x 7, after which it vanishes again.
                if((curDirection == transform.right && transform.position.x >= attackDestination.x)
                || (curDirection == -transform.right && transform.position.x <= attackDestination.x)
                || (curDirection == transform.up && transform.position.y >= attackDestination.y)
                || (curDirection == -transform.up && transform.position.y <= attackDestination.y))
                { 
                    // Resetting attackDelay here gives the next cycle a full wait.
                    attackTimer = attackDelay;
                    Instantiate(teleParticleA, transform.position, teleParticleA.transform.rotation); 
                    LanternalSprite.SetActive(false);
                    curState = "Vanish";
                }
            }
            else
            {
                attackTimer -= Time.deltaTime;
                attackDestination = transform.position + curDirection*5.0f;
            }
        }
    }
    /// <summary>
    /// Faces toward local x 0 horizontally, meaning right unless local x is positive. If walls lie
    /// within 1 unit on both sides, it switches to vertical, facing up unless local y is positive.
    /// </summary>
    private void CheckInitialSurroundings()
    {
        int layerMask = 1 << 8;
        curDirection = transform.right;
        LanternalAnim.Play("HoodedRight");
        if(transform.localPosition.x > 0)
        {
            curDirection *= -1;
            LanternalAnim.Play("HoodedLeft");
        }
        if(Physics.Raycast(transform.position,transform.right, out checkObstacles, 1f, layerMask))
        {
            if(checkObstacles.collider.gameObject.CompareTag("Wall"))
            {
                blockCount++;
            }
        }
        if(Physics.Raycast(transform.position,-transform.right, out checkObstacles, 1f, layerMask))
        {
            if(checkObstacles.collider.gameObject.CompareTag("Wall"))
            {
                blockCount++;
            }
        }
        if(blockCount == 2)
        {
            curDirection = transform.up;
            LanternalAnim.Play("HoodedUp");
            if(transform.localPosition.y > 0)
            {
                curDirection *= -1;
                LanternalAnim.Play("HoodedDown");
            }
        }
    }

    private void OnTriggerEnter(Collider other) 
    {
        // Contact needs a player script, the Move or Idle state and a player who is not in a
        // grave; player invulnerability skips only the damage, not the vanish.
        if(moveScript != null)
        {
            if(curState == "Move" || curState == "Idle")
            {
                if(other.CompareTag("Player") && !moveScript.IsInGrave()) 
                {
                    Instantiate(teleParticleA, transform.position, teleParticleA.transform.rotation); 
                    LanternalSprite.SetActive(false);
                    curState = "Vanish";
                    LanternalSprite.tag = "Enemy";
                    if(!moveScript.IsInvuln()) 
                    {
                        moveScript.GetHurt(objCollider);
                    }
                }
            }
        }
        // Flame damage applies only in Attack, including the wait before the dash; Update
        // deactivates the object once health reaches zero.
        if(curState == "Attack" && other.CompareTag("DragonFlame")) 
        {
            curHealth -= itemScript.GetStrength();
        }
    }
}
