/*
 * Drives an enemy that stays dormant behind a statue until the player comes within wakeDistance.
 * It then fades in, takes the Enemy tag and wanders in one- or two-unit steps. Update handles
 * waking, death and the red hit flash. DestinationControl picks each step's direction and end
 * point, and FixedUpdate slides toward it through LerpPosition until the step ends and clears
 * distance so a new step can be chosen. The direction array and curDirection are shared by
 * movement, animation names and the checks in OnTriggerEnter that block some hits depending on the
 * current facing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EyemottBehavior : MonoBehaviour
{

    [SerializeField] private float moveSpeed = 1f;

    private int distance = 0;
    /// <summary>
    /// Indexed by curDirection; Awake fills it as 0 Right, 1 Left, 2 Up, 3 Down. That order drives
    /// the sign calculation in DestinationControl and also builds the animation state names.
    /// </summary>
    private string[] direction = new string[4];
    private int curDirection = 3;
    private bool walking = false;
    private bool allowMove = false;

    private RaycastHit checkMovement;
    [SerializeField] private float spriteWidth = 1f;
    [SerializeField] private float spriteHeight = 1f;
    [SerializeField] private float raycastSize = 1f;

    private Animator EyemottAnim;
    private int xPos;
    private int yPos;

    private Vector3 startPos;
    private Vector3 endPos;
    private float startTime;
    private float travelDist;

    [SerializeField] private int EyemottMaxHealth = 2;
    private int EyemottCurHealth;

    public bool playerDetected = false;
    private bool waking = false;
    [SerializeField] private GameObject statue;

    private GameObject player;

    private float curAlpha = 0f;
    /// <summary>
    /// Fade-in fraction computed by LerpAlpha; Update treats any value above 0.005 as fully awake.
    /// </summary>
    public float wakingProgress = 0f;
    [SerializeField] private float alphaSpeed = 1f;
    [SerializeField] private float wakeDistance = 1.5f;
    [SerializeField] private float invulnLength = 0.25f;
    private float alphaTime;
    private SpriteRenderer objRend;

    private UIScript itemScript;

    private SpriteMask sMask;

    [SerializeField] private GameObject ShieldSFXObj;
    private AudioSource shieldAudio;

    private AudioSource enemyHurtSFX;

    [SerializeField] private float AgroDistance = 3f;

    [SerializeField] private GameObject DeathFX;

    /// <summary>
    /// Counts down from invulnLength after a hit. While positive it blocks projectile damage and
    /// drives the white-red-white flash in Update.
    /// </summary>
    private float invulnTimer;
    private SpriteRenderer enemyRend;

    void Awake()
    {
        objRend = GetComponent<SpriteRenderer>();
        EyemottAnim = GetComponent<Animator>();
        // Without a TestMovement in the scene the component disables itself, and player and
        // enemyHurtSFX stay unset.
        if (FindObjectOfType<TestMovement>() != null)
        {
            // The hurt sound is taken from the first child of the MusicController object.
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
            player = FindObjectOfType<TestMovement>().gameObject;
        } else
        {
            GetComponent<EyemottBehavior>().enabled = false;
        }
        direction[0] = "Right";
        direction[1] = "Left";
        direction[2] = "Up";
        direction[3] = "Down";

        itemScript = FindObjectOfType<UIScript>();

        sMask = GetComponent<SpriteMask>();

        shieldAudio = ShieldSFXObj.GetComponent<AudioSource>();

        enemyRend = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Each activation starts as a statue tagged Wall with an invisible sprite, and every
        // waking and movement field is reset so the enemy wakes and moves from scratch.
        tag = "Wall";
        statue.SetActive(true);
        playerDetected = false;
        wakingProgress = 0;
        waking = false;
        EyemottCurHealth = EyemottMaxHealth;
        distance = 0;
        walking = false;
        allowMove = false;
        playerDetected = false;
        curAlpha = 0f;
        alphaTime = 0f;
        sMask.enabled = false;
        invulnTimer = 0f;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
        objRend.color = new Color(255, 255, 255, 0);
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 objPos = transform.position;
        Vector2 playerPos = player.transform.position;
        if (!playerDetected)
        {
            // Once waking is set, the fade keeps going even if the player steps back out of range.
            if (Vector2.Distance(objPos,playerPos) < wakeDistance || waking)
            {
                if (!waking)
                {
                    // Records the fade start only on the first waking frame, because LerpAlpha
                    // measures elapsed time from it.
                    alphaTime = Time.time;
                }
                waking = true;
                sMask.enabled = true;
                // With alphaSpeed 1, wakingProgress passes 0.005 about 1.275 seconds after waking
                // starts (0.005 × 255). At that point the sprite is revealed, the statue hidden
                // and the tag switched to Enemy.
                if (wakingProgress > 0.005f)
                {
                    curAlpha = 255;
                    objRend.color = new Color(255, 255, 255, 255);
                    statue.SetActive(false);
                    waking = false;
                    playerDetected = true;
                    gameObject.tag = "Enemy";
                } else
                {
                    LerpAlpha();
                }
            } else if (!playerDetected)
            {
                objRend.color = new Color(255, 255, 255, 0);
            }
        }
        if (playerDetected)
        {
            DestinationControl();
        }
        // At zero health a heart is dropped, the death effect is spawned at z 0 and the object
        // deactivates.
        if (EyemottCurHealth < 1)
        {
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX,new Vector3(transform.position.x,transform.position.y,0),DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }
        if (invulnTimer > 0)
        {
            invulnTimer -= Time.deltaTime;
            // value runs from 2 down to 0 as the timer drains, and folding values above 1 gives a
            // tent shape. With invulnLength 0.25, a timer of 0.25 gives white, 0.125 gives full
            // red, and near 0 gives white again.
            float value = invulnTimer / invulnLength * 2;
            if (value > 1)
            {
                value = 2 - value;
            }
            enemyRend.color = Color.Lerp(Color.white, Color.red, value);
        } else if (invulnTimer != 0)
        {
            invulnTimer = 0;
        }
    }

    private void FixedUpdate()
    {
        if (allowMove)
        {
            // The state name is built from the facing, for example EyemottMoveUp.
            EyemottAnim.Play("EyemottMove" + direction[curDirection]);
            LerpPosition();
        }
    }

    private void LerpAlpha()
    {

        // Elapsed time since waking began, divided by 255 and scaled by alphaSpeed.
        wakingProgress = ((Time.time - alphaTime) / 255 * alphaSpeed);
        curAlpha = Mathf.Lerp(0f, 255f, wakingProgress);
        objRend.color = new Color(255, 255, 255, curAlpha);
    }

    private void LerpPosition()
    {
        Vector2 origin = startPos;
        Vector2 destination = endPos;
        // t reaches 1 once elapsed time equals the step length divided by moveSpeed, so a 2-unit
        // step at moveSpeed 1 takes 2 seconds. Vector2.Lerp clamps t, so the position holds at the
        // end point.
        travelDist = (Time.time - startTime) / Vector2.Distance(origin, destination) * moveSpeed;
        Vector2 newPos = Vector2.Lerp(origin, destination, travelDist);
        gameObject.transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
        // Snapping to endPos and zeroing distance ends the step, and DestinationControl only picks
        // a new step when distance is 0.
        if (travelDist > 1)
        {
            gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
            distance = 0;
            allowMove = false;
        }
    }

    public void AllowMovement()
    {
        // Flips the flag rather than setting it, so each call reverses the current movement state.
        allowMove = !allowMove;
    }

    

    private void DestinationControl()
    {
        if (distance == 0 && !walking)
        {
            // Random.Range with int arguments excludes the upper bound, so the step is 1 or 2
            // units.
            distance = Random.Range(1,3);
            List<int> directionList = new List<int>();
            directionList.Add(0);
            directionList.Add(1);
            directionList.Add(2);
            directionList.Add(3);
            Vector2 objPos = transform.position;
            Vector2 playerPos = player.transform.position;
            float distanceX = playerPos.x - objPos.x;
            float distanceY = playerPos.y - objPos.y;
            float distanceToPlayer = Vector2.Distance(objPos, playerPos);
            // Each bound check drops the direction that would carry localPosition past ±7 on x or
            // ±4 on y; for example, x 6.5 with a 2-unit step drops Right. Otherwise, when the
            // player is farther than AgroDistance, the direction leading away from the player on
            // that axis is dropped. List<int>.Remove deletes by value, and at most one horizontal
            // and one vertical entry can go, so at least two remain for the random pick.
            if (transform.localPosition.x + distance > 7)
            {
                directionList.Remove(0);
            } else if (distanceToPlayer > AgroDistance)
            {
                if (distanceX > 0)
                {
                    directionList.Remove(1);
                }
            }
            if (transform.localPosition.x - distance < -7)
            {
                directionList.Remove(1);
            } else if (distanceToPlayer > AgroDistance)
            {
                if (distanceX < 0)
                {
                    directionList.Remove(0);
                }
            }
            if (transform.localPosition.y + distance > 4)
            {
                directionList.Remove(2);
            } else if (distanceToPlayer > AgroDistance)
            {
                if (distanceY > 0)
                {
                    directionList.Remove(3);
                }
            }
            if (transform.localPosition.y - distance < -4)
            {
                directionList.Remove(3);
            } else if (distanceToPlayer > AgroDistance)
            {
                if (distanceY < 0)
                {
                    directionList.Remove(2);
                }
            }
            curDirection = directionList[Random.Range(0, directionList.Count)];
            if ((direction[curDirection] == "Right") || (direction[curDirection] == "Left"))
            {
                // (-1)^curDirection is +1 for indices 0 and 2 and -1 for 1 and 3, so Right and Up
                // move positive and Left and Down move negative. A 2-unit Left step gives xPos -2.
                xPos = (int)(distance * Mathf.Pow(-1,curDirection));
                yPos = 0;
            } else if ((direction[curDirection] == "Up") || (direction[curDirection] == "Down"))
            {
                xPos = 0;
                yPos = (int)(distance * Mathf.Pow(-1, curDirection));
            }
            // endPos is built from the world position, while the bounds above use localPosition.
            startPos = gameObject.transform.position;
            startTime = Time.time;
            endPos = startPos + (new Vector3(xPos, yPos, 0));
            // Setting allowMove hands the step to FixedUpdate.
            allowMove = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Hits are ignored while the enemy is still a statue.
        if (playerDetected)
        {
            // Fire named for the direction opposite the current facing only plays the shield sound
            // and does no damage.
            if (other.name == "DragonFireRight" && direction[curDirection] == "Left" || (other.name == "DragonFireLeft" && direction[curDirection] == "Right") || (other.name == "DragonFireUp" && direction[curDirection] == "Down") || (other.name == "DragonFireDown" && direction[curDirection] == "Up"))
            {
                shieldAudio.Play();
            }
            else if (other.CompareTag("DragonFlame"))
            {
                // Flame damage scales with the strength reported by UIScript and is not gated by
                // invulnTimer.
                EyemottCurHealth -= itemScript.GetStrength();
                enemyHurtSFX.Play();
                invulnTimer = invulnLength; // Make immune to damage.
            }
            else if (other.CompareTag("DragonProjectile"))
            {
                // The projectile's z rotation, rounded to whole degrees, is paired with a facing,
                // and matching pairs are blocked with the shield sound.
                if ((Mathf.Round(other.transform.eulerAngles.z) == 0 && direction[curDirection] == "Down") || (Mathf.Round(other.transform.eulerAngles.z) == 90 && direction[curDirection] == "Right") || (Mathf.Round(other.transform.eulerAngles.z) == 180 && direction[curDirection] == "Up") || (Mathf.Round(other.transform.eulerAngles.z) == 270 && direction[curDirection] == "Left"))
                {
                    shieldAudio.Play();
                }
                else
                {
                    if (invulnTimer <= 0)
                    {
                        EyemottCurHealth--;
                        enemyHurtSFX.Play();
                        invulnTimer = invulnLength;
                    }
                }
                // The projectile is destroyed whether it was blocked or dealt damage.
                Destroy(other.gameObject);
            }
        }
    }
}
