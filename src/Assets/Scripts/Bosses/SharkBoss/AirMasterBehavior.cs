/*
 * Runs a flying boss that perches beside its arena and waits until the player has stood still
 * inside the arena bounds for a delay, then dives straight at them. Touching the player captures
 * and carries them. Once the boss leaves the arena, it drops a captured player back at their start
 * point with damage and snowball resets, then glides down to a random perch and watches again. The
 * state and facing strings also choose the animator clip each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirMasterBehavior : MonoBehaviour
{
    private string curState = "Watch";
    private string curAnim;
    private string curDir = "Right";

    private Vector3 leftPerch;
    private Vector3 rightPerch;
    private Vector3 playerStartPos;
    private Vector3 targetPos;
    [SerializeField] private float targetDelay = 5.0f;
    private float targetTimer;

    [SerializeField] private GameObject SpriteObj;
    private Vector3 targetDirection;
    [SerializeField] private float hoverHeight = 0.5f;
    [SerializeField] private float hoverSpeed = 0.5f;
    [SerializeField] private float flightSpeed = 7.0f;

    private GameObject PlayerObj;
    private SpriteRenderer airmasterSprite;
    private Animator objAnim;
    private TestMovement playerMovement;
    private UIScript itemScript;

    /// <summary>
    /// Filled once in Start from the children of the grandparent's second child that have a
    /// Snowball, and reset whenever a captured player is dropped.
    /// </summary>
    private List<Snowball> SnowballScripts = new List<Snowball>();
    /// <summary>
    /// Set when no TestMovement exists. The boss then stays in Watch, so the branches that use the
    /// player never run.
    /// </summary>
    bool titleCheck = false;

    private void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();

        objAnim = SpriteObj.GetComponent<Animator>();
        airmasterSprite = SpriteObj.GetComponent<SpriteRenderer>();
        // The perches sit 7.5 units left or right of the parent and 4.5 units above it, and the
        // landing glide aims for them.
        leftPerch = transform.parent.position + new Vector3(-7.5f, 4.5f, transform.position.z);
        rightPerch = transform.parent.position + new Vector3(7.5f, 4.5f, transform.position.z);
        playerMovement = FindObjectOfType<TestMovement>();
        if (FindObjectOfType<TestMovement>() != null)
        {
            PlayerObj = playerMovement.gameObject;
        }
        else
        {
            titleCheck = true;
        }
    }

    private void Start()
    {
        GameObject obj = transform.parent.parent.GetChild(1).gameObject;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            if (obj.transform.GetChild(i).GetComponent<Snowball>() != null)
            {
                SnowballScripts.Add(obj.transform.GetChild(i).GetComponent<Snowball>());
            }
        }
    }

    private void OnEnable()
    {
        if (titleCheck == false)
        {
            playerStartPos = PlayerObj.transform.position;
            targetPos = playerStartPos;
            targetTimer = targetDelay;
        }

        if (Random.Range(0, 2) == 0)
        {
            transform.position = leftPerch;
            curDir = "Right";
        }
        else
        {
            transform.position = rightPerch;
            curDir = "Left";
        }
        SpriteObj.transform.localPosition = new Vector3(0,0,-0.05f);
        curState = "Watch";
    }

    private void Update()
    {
        if (curDir == "Left")
        {
            airmasterSprite.flipX = true;
        }
        else
        {
            airmasterSprite.flipX = false;
        }

        // targetPos follows the player while they move, and each move restarts the countdown, so
        // the dive needs the player to stay put for targetDelay seconds.
        if (curState == "Watch" && titleCheck == false)
        {
            if (targetPos != playerMovement.transform.position)
            {
                targetPos = playerMovement.transform.position;
                targetTimer = targetDelay;
            }
            else
            {
                targetTimer -= Time.deltaTime;
                if (targetTimer <= 0)
                {
                    // The dive only starts if the player is within 7 units horizontally and 4
                    // vertically of the parent. Otherwise the timer stays expired and this check
                    // repeats every frame.
                    if (targetPos.x < transform.parent.position.x+ 7)
                    {
                        if (targetPos.x > transform.parent.position.x - 7)
                        {
                            if (targetPos.y < transform.parent.position.y + 4)
                            {
                                if (targetPos.y > transform.parent.position.y - 4)
                                {
                                    // The direction is fixed at launch, so the flight is a
                                    // straight line that does not follow the player afterwards.
                                    targetDirection = (targetPos - transform.position).normalized;
                                    curState = "Fly";
                                }
                            }
                        }
                    }
                }
            }
        }

        if (curState == "Fly")
        {
            // The sprite first rises to hoverHeight and snaps back if it overshoots. The body only
            // starts moving once the sprite sits exactly at that height.
            if (SpriteObj.transform.localPosition.y < hoverHeight)
            {
                SpriteObj.transform.localPosition += (transform.up) * Time.deltaTime * hoverSpeed;
            }
            else if(SpriteObj.transform.localPosition.y > hoverHeight)
            {
                SpriteObj.transform.localPosition = transform.up * hoverHeight;
            }
            else
            {
                transform.position += new Vector3(targetDirection.x, targetDirection.y, 0) * flightSpeed * Time.deltaTime;

                if (playerMovement.IsCaptured())
                {
                    PlayerObj.transform.position = transform.position - transform.forward;
                }

                // Moving more than 11 units horizontally or 8 vertically from the parent ends the
                // flight, and curDir Null marks the one-time reset done in Landing.
                if (Mathf.Abs(transform.localPosition.x) > 11 || Mathf.Abs(transform.localPosition.y) > 8)
                {
                    curState = "Landing";
                    curDir = "Null";
                }
            }
        }

        if (curState == "Landing")
        {
            // The Null branch runs in the same frame that Fly set it and replaces curDir, so
            // AnimationControl never sees Null.
            if (curDir == "Null")
            {
                if (playerMovement.IsCaptured())
                {
                    for (int i = 0; i < SnowballScripts.Count; i++)
                    {
                        SnowballScripts[i].ResetPositions();
                    }
                    playerMovement.CapturePlayer(false);
                    PlayerObj.transform.position = playerStartPos;
                    itemScript.TakeDamage();
                    playerMovement.DamageBlink();
                }
                SpriteObj.transform.localPosition = new Vector3(0, 0, -0.05f);
                if (Random.Range(0, 2) == 0)
                {
                    // The boss starts 5 units out and 5 above a perch and moves 1 unit per second
                    // inward and down on each axis. This brings it to the perch's x as its y
                    // reaches the perch height, after about 5 seconds, if the transform is
                    // unrotated.
                    transform.position = leftPerch + new Vector3(-5,5,0);
                    targetPos = leftPerch;
                    curDir = "Right";
                }
                else
                {
                    transform.position = rightPerch + new Vector3(5,5,0);
                    targetPos = rightPerch;
                    curDir = "Left";
                }
            }

            if (curDir == "Right")
            {
                transform.position += (transform.right - transform.up) * Time.deltaTime;
            }
            else
            {
                transform.position += (-transform.right - transform.up) * Time.deltaTime;
            }

            if (transform.position.y <= targetPos.y)
            {
                transform.position = new Vector3(targetPos.x, targetPos.y, transform.position.z);
                SpriteObj.transform.localPosition = new Vector3(0, 0, -0.05f);
                curState = "Watch";
            }
        }
        AnimationControl();
    }

    private void AnimationControl()
    {
        // Landing reuses the Fly clips, so clip names read like AirmasterFlyRight.
        string testState = curState;
        if (curState == "Landing")
        {
            testState = "Fly";
        }

        // Play is only called when the name changes, so a clip is not restarted every frame.
        if (curAnim != ("Airmaster" + testState + curDir))
        {
            curAnim = ("Airmaster" + testState + curDir);
            objAnim.Play(curAnim);
        }
    }

    /// <summary>
    /// Any contact with the player sets capture, whatever the state; Fly and Landing then carry and
    /// release the player.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerMovement.CapturePlayer(true);
        }
    }
}
