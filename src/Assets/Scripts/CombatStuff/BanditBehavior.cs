/*
 * Drives a bandit enemy through a string-named state machine (Idle, TurnAround, Jump, Hide),
 * hopping by knight-move offsets inside a box around its parent. Targeting raycasts toward a
 * random offset from RefreshDestinations, rejects offsets ending on a wall and marks ones ending
 * on a leaf pile or bush for hiding. Idle turns the bandit one axis at a time to face the offset
 * before the Jump state carries it there. Trigger callbacks apply dragon damage, flush it out of
 * hiding or make it flee, and Update flashes it red while invulnerable and removes it when health
 * runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class BanditBehavior : MonoBehaviour
{
    /// <summary>
    /// One of "Idle", "TurnAround", "Jump" or "Hide"; Update tests these strings in order, so a
    /// state set in one block can run in a later block of the same frame.
    /// </summary>
    private string curState = "Idle";
    private string curAction = "Stand";
    [SerializeField]
    private float idleLength = 1.5f;
    private string curXDir = "Right";
    private string curYDir = "Down";
    [SerializeField]
    private GameObject BanditSprite;
    [SerializeField]
    private GameObject Shadow;
    private string curAnim;
    [SerializeField]
    private float hopHeight = 0.5f;
    [SerializeField]
    private float hopLength = 0.25f;
    [SerializeField]
    private float jumpHeight = 1f;
    [SerializeField]
    private float jumpSpeed = 3f;
    [SerializeField]
    private float hideLength = 3f;
    [SerializeField]
    private int maxHealth = 4;
    /// <summary>
    /// Set by Targeting when the chosen cell holds a hiding spot; read on landing to enter Hide.
    /// </summary>
    private bool hideUponLanding = false;

    private Vector3 prevPos;
    /// <summary>
    /// Holds a relative offset while Targeting and Idle choose a move, and an absolute position
    /// once a jump starts and after landing.
    /// </summary>
    private Vector3 nextDestination;
    private Vector3 jumpVector;
    private float idleTimer;
    private int changingAxis; //1 is x-axis, 2 is y-axis
    private string nextXDir;
    private string nextYDir;
    private float hopTimer;
    /// <summary>
    /// Makes Idle jump at once and TurnAround skip its hop animation; cleared when a jump starts or
    /// another bandit stops touching this one.
    /// </summary>
    private bool flee;
    /// <summary>
    /// Candidate knight-move offsets still open from the current position.
    /// </summary>
    private List<Vector3> potentialDestinations = new List<Vector3>();
    /// <summary>
    /// The last three positions seen by Update, newest first.
    /// </summary>
    private Vector2[] posTracking = new Vector2[3];
    /// <summary>
    /// False after each landing until Targeting finds a target with no wall on it.
    /// </summary>
    private bool canMove;
    private GameObject HidingSpot;
    private float hideTimer;
    private int curHealth;
    private Animator banditAnim;

    private UIScript itemScript;

    private AudioSource enemyHurtSFX;

    [SerializeField]
    private GameObject DeathFX;

    [SerializeField]
    private float invulnLength = 0.25f;
    private float invulnTimer = 0f;

    private SpriteRenderer enemyRend;

    private void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();
        banditAnim = BanditSprite.GetComponent<Animator>();
        // The hurt sound is looked up only when a TestMovement exists.
        if (FindObjectOfType<TestMovement>() != null)
        {
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        }
        enemyRend = BanditSprite.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Resets every piece of movement, hiding, health and flash state so a re-enabled bandit starts
    /// fresh at its current position.
    /// </summary>
    private void OnEnable()
    {
        curState = "Idle";
        curAction = "Stand";
        hideUponLanding = false;
        prevPos = transform.position;
        nextDestination = transform.position;
        jumpVector = new Vector3(0f, 0f, 0f);
        // With idleLength 1.5 the first wait falls between 0.75 and 3 seconds, so bandits do not
        // all move together.
        idleTimer = Random.Range((idleLength / 2f), idleLength * 2f);
        if (Random.Range(0, 2) == 0)
        {
            curXDir = "Right";
        }
        else
        {
            curXDir = "Left";
        }
        curYDir = "Down";
        changingAxis = 0;
        nextXDir = string.Empty;
        nextYDir = string.Empty;
        hopTimer = 0f;
        flee = false;
        canMove = false;
        HidingSpot = null;
        hideTimer = hideLength;
        curHealth = maxHealth;
        RefreshDestinations();
        // Names such as "BanditDownRightStand" are built from vertical facing, horizontal facing
        // and action.
        curAnim = "Bandit" + curYDir + curXDir + curAction;
        banditAnim.Play(curAnim);
        BanditSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
        Shadow.SetActive(false);
        invulnTimer = 0f;
        enemyRend = BanditSprite.GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
    }

    private void Update()
    {
        // Checked at the start of every Update, so damage from a trigger takes effect the next
        // frame.
        if (curHealth <= 0)
        {
            itemScript.DropHeart(this.gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0f), DeathFX.transform.rotation);
            this.gameObject.SetActive(false);
        }

        // Shifts the history so posTracking[0] == posTracking[2] means the bandit did not move
        // across the last three frames.
        posTracking[2] = posTracking[1];
        posTracking[1] = posTracking[0];
        posTracking[0] = transform.position;

        if (curState == "Idle")
        {
            if (canMove)
            {
                idleTimer -= Time.deltaTime;
                // Fleeing skips the rest of the wait and acts this frame.
                if (flee)
                {
                    idleTimer = 0f;
                }
                if (idleTimer <= 0f)
                {
                    idleTimer = idleLength;
                    // A positive x offset needs a Right facing and a negative one Left; y works
                    // the same with Up and Down. No offset has a zero component, so each axis
                    // either matches or needs a turn.
                    if ((nextDestination.x > 0f && curXDir != "Right") || (nextDestination.x < 0f && curXDir != "Left"))
                    { //jumping along the x-axis
                        if ((nextDestination.y > 0f && curYDir != "Up") || (nextDestination.y < 0f && curYDir != "Down"))
                        { //jumping along the y-axis
                            // Random.Range with ints excludes the upper bound, giving 1 or 2.
                            changingAxis = Random.Range(1, 3); //decide which axis to jump along
                        }
                        else
                        { //not jumping along the y-axis
                            changingAxis = 1;
                        }
                    }
                    else
                    { //not jumping along the x-axis
                        if ((nextDestination.y > 0f && curYDir != "Up") || (nextDestination.y < 0f && curYDir != "Down"))
                        { //jumping along the y-axis
                            changingAxis = 2;
                        }
                    }
                    // Only one axis turns per hop; after it the bandit returns to Idle, waits
                    // idleLength again and re-checks, so a two-axis mismatch takes two turn hops
                    // before the jump.
                    if (changingAxis == 1)
                    { //jumping along the x-axis
                        if (curXDir == "Right")
                        {
                            nextXDir = "Left";
                        }
                        else
                        {
                            nextXDir = "Right";
                        }
                        nextYDir = curYDir;
                        changingAxis = 0;
                        Shadow.SetActive(true);
                        curAction = "Jump";
                        curState = "TurnAround";
                    }
                    else if (changingAxis == 2)
                    { //jumping along the y-axis
                        if (curYDir == "Up")
                        {
                            nextYDir = "Down";
                        }
                        else
                        {
                            nextYDir = "Up";
                        }
                        nextXDir = curXDir;
                        changingAxis = 0;
                        Shadow.SetActive(true);
                        curAction = "Jump";
                        curState = "TurnAround";
                    }
                    else
                    { //jumping diagonally
                        // changingAxis is 0 here, meaning the facing already matches, so the
                        // stored offset becomes the jump vector and nextDestination becomes the
                        // absolute landing point.
                        prevPos = transform.position;
                        jumpVector = nextDestination;
                        nextDestination += transform.position;
                        Shadow.SetActive(true);
                        curAction = "Jump";
                        curState = "Jump";
                        flee = false;
                    }
                }
            } else
            {
                Targeting();
            }
        }

        if (curState == "TurnAround")
        { //first half of jump
            hopTimer += Time.deltaTime;
            // Fleeing flips the facing at once and forces hopTimer to hopLength, which falls
            // through to the landing branch this frame.
            if (flee)
            {
                curXDir = nextXDir;
                curYDir = nextYDir;
                hopTimer = hopLength;
            }
            // Height rises linearly to hopHeight at hopLength / 2; with hopLength 0.25 and
            // hopTimer 0.0625 the sprite sits at hopHeight / 2.
            if (hopTimer <= hopLength / 2f)
            {
                BanditSprite.transform.localPosition = new Vector3(0f, hopHeight * (hopTimer / (hopLength / 2f)), 0f);
            }
            else if (hopTimer < hopLength)
            { //second half of jump
                // The facing flips at the top of the hop, then the height falls back linearly.
                curXDir = nextXDir;
                curYDir = nextYDir;
                BanditSprite.transform.localPosition = new Vector3(0f, hopHeight * ((hopLength - hopTimer) / (hopLength / 2f)), 0f);
            }
            else
            {
                hopTimer = 0f;
                BanditSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
                Shadow.SetActive(false);
                curAction = "Stand";
                curState = "Idle";
            }

        }
        if (curState == "Jump")
        {
            transform.position += jumpVector * Time.deltaTime * jumpSpeed;
            // Progress is measured on x alone, which every offset changes. With prevPos.x 0,
            // destination x 2 and current x 0.5, progress is 1 - 1.5 / 2 = 0.25; since jumpVector
            // is the whole offset, the jump lasts about 1 / jumpSpeed seconds.
            float myProgress = 1f - ((nextDestination.x - transform.position.x) / (nextDestination.x - prevPos.x));
            if (myProgress < 0.5f)
            { //first half of jump
                // Height peaks at half of jumpHeight when progress reaches 0.5, then descends
                // symmetrically.
                BanditSprite.transform.localPosition = new Vector3(0f, jumpHeight * myProgress, 0f);
            }
            else if (myProgress < 1f)
            { //second half of jump
                BanditSprite.transform.localPosition = new Vector3(0f, jumpHeight * (1f - myProgress), 0f);
            }
            else
            {
                // Snaps onto the exact landing cell so the position-equality checks in Targeting
                // and RefreshDestinations keep working.
                transform.position = new Vector3(nextDestination.x, nextDestination.y, transform.position.z);
                BanditSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
                Shadow.SetActive(false);
                curAction = "Stand";
                RefreshDestinations();
                if (hideUponLanding && HidingSpot != null)
                {
                    curState = "Hide";
                    hideUponLanding = false;
                }
                else
                {
                    curState = "Idle";
                }
                // Forces the next Idle or Hide frame through Targeting to choose and vet a new
                // target.
                canMove = false;
            }
        }

        if (curState == "Hide")
        {
            // Until Targeting clears a move, the hide countdown does not run.
            if (canMove)
            {
                hideTimer -= Time.deltaTime;
                // Leaves hiding when the spot is gone or time runs out, with flee set so the next
                // move happens at once.
                if (HidingSpot == null || hideTimer <= 0f)
                {
                    flee = true;
                    curState = "Idle";
                    hideTimer = hideLength;
                }
            } else
            {
                Targeting();
            }
        }

        SetAnimation();

        if (invulnTimer > 0f)
        {
            invulnTimer -= Time.deltaTime;
            // The parameter runs from 2 down to 0 and is folded above 1, so colour goes white, to
            // full red at half time, back to white; with invulnLength 0.25 and 0.1875 left it is
            // 1.5, folded to 0.5.
            float colorParameter = invulnTimer / invulnLength * 2f;
            if (colorParameter > 1f)
            {
                colorParameter = 2f - colorParameter;
            }
            enemyRend.color = Color.Lerp(Color.white, Color.red, colorParameter);
        }
        else if (invulnTimer != 0f)
        {
            // Clears a negative remainder; Color.Lerp clamps its parameter, so the last frame
            // already drew white.
            invulnTimer = 0f;
        }
    }

    private void RefreshDestinations()
    {
        // Empties the list before refilling with all eight knight-move offsets.
        while (potentialDestinations.Count > 0)
        {
            potentialDestinations.Remove(potentialDestinations[0]);
        }
        potentialDestinations.Add(new Vector3(1f, 2f, 0f));
        potentialDestinations.Add(new Vector3(2f, 1f, 0f));
        potentialDestinations.Add(new Vector3(2f, -1f, 0f));
        potentialDestinations.Add(new Vector3(1f, -2f, 0f));
        potentialDestinations.Add(new Vector3(-1f, -2f, 0f));
        potentialDestinations.Add(new Vector3(-2f, -1f, 0f));
        potentialDestinations.Add(new Vector3(-2f, 1f, 0f));
        potentialDestinations.Add(new Vector3(-1f, 2f, 0f));
        // Walks backwards so removals do not skip entries. Drops offsets landing more than 7 from
        // the parent on x or 4 on y, and those landing exactly on the four corners; from parent +
        // (5, 3), (2, 1) hits the corner and (1, 2) leaves the y range.
        for (int i = potentialDestinations.Count - 1; i > -1; i--)
        {
            if (transform.position.x + potentialDestinations[i].x > transform.parent.position.x + 7f)
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position.x + potentialDestinations[i].x < transform.parent.position.x - 7f)
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position.y + potentialDestinations[i].y > transform.parent.position.y + 4f)
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position.y + potentialDestinations[i].y < transform.parent.position.y - 4f)
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position + potentialDestinations[i] == transform.parent.position + new Vector3(7f, 4f, transform.position.z - transform.parent.position.z))
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position + potentialDestinations[i] == transform.parent.position + new Vector3(7f, -4f, transform.position.z - transform.parent.position.z))
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position + potentialDestinations[i] == transform.parent.position + new Vector3(-7f, 4f, transform.position.z - transform.parent.position.z))
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
            else if (transform.position + potentialDestinations[i] == transform.parent.position + new Vector3(-7f, -4f, transform.position.z - transform.parent.position.z))
            {
                potentialDestinations.Remove(potentialDestinations[i]);
            }
        }
    }

    /// <summary>
    /// Reacts to another bandit, dragon flame and dragon projectiles when they first overlap.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Bandit")
        {
            // Touching another bandit mid-jump cancels the planned hide, so the landing ends in
            // Idle.
            if (curState == "Jump")
            {
                hideUponLanding = false;
            }
        }
        if (other.CompareTag("DragonFlame"))
        {
            // Flame flushes a hiding bandit out without damage.
            if (curState == "Hide")
            {
                HidingSpot = null;
                flee = true;
                curState = "Idle";
                hideTimer = hideLength;
            }
            else
            {
                // Flame damage equals the strength from UIScript and does not check invulnTimer,
                // unlike the projectile branch.
                curHealth -= itemScript.GetStrength();
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }

        }
        if (other.CompareTag("DragonProjectile"))
        {
            // Projectiles pass through a hiding bandit and are not destroyed.
            if (curState != "Hide")
            {
                if (invulnTimer <= 0f)
                {
                    curHealth -= 1;
                    enemyHurtSFX.Play();
                    invulnTimer = invulnLength;
                }
                // The projectile is destroyed even when invulnerability blocks its damage.
                Destroy(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping, pushing the bandit to move again.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Bandit")
        {
            // Two bandits overlapping while Idle keep fleeing until OnTriggerExit clears the flag.
            if (curState == "Idle")
            {
                flee = true;
                curState = "Idle";
                hideTimer = hideLength;
            }
        }
        if (other.CompareTag("Player"))
        {
            // A player touching the hiding spot drives the bandit out.
            if (curState == "Hide")
            {
                flee = true;
                curState = "Idle";
                hideTimer = hideLength;
            }
        }
        if (curState != "Hide")
        {
            if (other.name == "LeafPile" || other.name == "ForestBush")
            {
                // A non-hiding bandit standing still exactly on a leaf pile or bush is made to
                // leave it.
                if (posTracking[0] == posTracking[2])
                {
                    if ((Vector2)other.transform.position == (Vector2)transform.position)
                    {
                        flee = true;
                        curState = "Idle";
                        hideTimer = hideLength;
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Bandit")
        {
            // Ends the repeated fleeing caused by an overlapping bandit.
            flee = false;
        }
    }

    /// <summary>
    /// Either chooses a random offset from potentialDestinations or vets the current one; canMove
    /// only becomes true after a call that vets a target with no wall on it.
    /// </summary>
    private void Targeting()
    {
        // nextDestination equals the position on x and y after landing or a wall rejection, which
        // triggers picking a new offset.
        if(nextDestination.x != transform.position.x || nextDestination.y != transform.position.y)
        {
            // The offset doubles as the ray direction; the longest offset, (1, 2), is about 2.236
            // long, so 2.25 reaches its cell.
            RaycastHit[] allHits = Physics.RaycastAll(transform.position, nextDestination, 2.25f);
            bool wallHit = false;

            for (int i = 0; i < allHits.Length; i++)
            {
                // Only objects centred exactly on the target cell count.
                if (allHits[i].transform.position.x == transform.position.x + nextDestination.x)
                {
                    if (allHits[i].transform.position.y == transform.position.y + nextDestination.y)
                    {
                        if (allHits[i].transform.gameObject.name == "LeafPile" || allHits[i].transform.gameObject.name == "ForestBush")
                        {
                            HidingSpot = allHits[i].transform.gameObject;
                            hideUponLanding = true;
                        }
                        else if (allHits[i].transform.CompareTag("Wall"))
                        {
                            // A walled offset is dropped from the list and the target reset, so
                            // the next call picks another; when the list empties,
                            // RefreshDestinations refills all eight.
                            wallHit = true;
                            potentialDestinations.Remove(nextDestination);
                            nextDestination = transform.position;
                        }
                    }
                }
            }

            // A hiding spot on the cell still allows the move.
            if (!wallHit)
            {
                canMove = true;
            }
        } else
        {
            // Picks uniformly among the remaining offsets; Random.Range with ints excludes Count.
            if (potentialDestinations.Count > 0)
            {
                nextDestination = potentialDestinations[Random.Range(0, potentialDestinations.Count)];
            }
            else
            {
                RefreshDestinations();
            }
        }
    }

    /// <summary>
    /// Calls Play only when the wanted clip name changes, so the current clip is not restarted each
    /// frame; hiding shows only "BanditEyes".
    /// </summary>
    private void SetAnimation()
    {
        if (curState == "Hide")
        {
            if (curAnim != "BanditEyes")
            {
                curAnim = "BanditEyes";
                banditAnim.Play(curAnim);
            }
        }
        else
        {
            if (curAnim != "Bandit" + curYDir + curXDir + curAction)
            {
                curAnim = "Bandit" + curYDir + curXDir + curAction;
                banditAnim.Play(curAnim);
            }
        }
    }
}
