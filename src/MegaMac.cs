/*
 * Runs a boss that stays hidden until MegaLeafPile is gone, then alternates idling with leaping at
 * the player. Once its health is gone, it hops toward its parent's position a set number of times
 * and then splits into four BigMac objects plus SupportingCast. Update dispatches on curState:
 * HideState starts the fight, IdleState plans each leap into prevDestination, nextDestination and
 * jumpVector, and JumpState plays the leap and clamps the boss to the arena. Player hits count in
 * every state except Hiding.
 */
using System.Collections.Generic;
using UnityEngine;

public class MegaMac : MonoBehaviour
{
    [SerializeField] private float idleLength = 1.5f;
    [SerializeField] private float jumpHeight = 2f;
    [SerializeField] private float maxJumpDistance = 3f;
    [SerializeField] private float jumpTimeLength = 1.5f;
    [SerializeField] private GameObject MegaMacSprite;
    [SerializeField] private int maxHealth = 15;
    [SerializeField] private int maxDeathHops = 4;
    #region Finalized Assets

    private Transform playerTransform;
    private Vector2 prevDestination;
    private Vector2 nextDestination;
    private Vector2 jumpVector;
    /// <summary>
    /// The states are Hiding, Jumping and Idle; any other string matches no handler.
    /// </summary>
    private string curState = "Hiding";
    private string curAnim;
    private SpriteRenderer megaMacRend;
    [SerializeField] private GameObject Shadow;
    private float idleTimer;
    private float jumpTimer;
    private int curHealth;
    private Animator megaMacAnim;
    private UIScript itemScript;
    [SerializeField] private GameObject MegaLeafPile;
    private BoxCollider megaMacCollider;
    private Vector3 colliderOffset;
    /// <summary>
    /// Counts landings made at zero or less health; reaching maxDeathHops triggers the split in
    /// IdleState.
    /// </summary>
    private int deathHops;
    [SerializeField] private GameObject BigMac1;
    [SerializeField] private GameObject BigMac2;
    [SerializeField] private GameObject BigMac3;
    [SerializeField] private GameObject BigMac4;
    [SerializeField] private GameObject SupportingCast;
    private MusicController musicPlayer;
    #endregion
    private AudioSource enemyHurtSFX;
    [SerializeField] private float invulnLength = 0.25f;
    private float invulnTimer = 0f;
    private SpriteRenderer enemyRend;


    void Start()
    {
        playerTransform = FindObjectOfType<TestMovement>().transform;
        prevDestination = transform.position;
        nextDestination = transform.position;
        curHealth = maxHealth;
        itemScript = FindObjectOfType<UIScript>();
        megaMacAnim = MegaMacSprite.GetComponent<Animator>();
        megaMacRend = MegaMacSprite.GetComponent<SpriteRenderer>();
        jumpTimer = 0f;
        idleTimer = 0f;
        megaMacCollider = GetComponent<BoxCollider>();
        colliderOffset = megaMacCollider.center;
        musicPlayer = FindObjectOfType<MusicController>();
        enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        enemyRend = MegaMacSprite.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (curState == "Hiding")
        {
            HideState();
        }
        else if (curState == "Jumping")
        {
            //Jump Movement
            JumpState();
        }
        else if (curState == "Idle")
        {
            //Start Idle Timer + interpolate jumps during normal mode
            IdleState();
        }

        //Invulnerability Stagger
        if (invulnTimer > 0f)
        {
            invulnTimer -= Time.deltaTime;
            float flashValue = invulnTimer / invulnLength * 2f;
            if (flashValue > 1f)
            {
                flashValue = 2f - flashValue;
            }

            enemyRend.color = Color.Lerp(Color.white, new Color(1f, 0.5f, 0.5f, 1f), flashValue);
        }
        else if (invulnTimer != 0f)
        {
            invulnTimer = 0f;
        }
    }

    private void HideState()
    {
        // Unity reports a destroyed object as equal to null, so this fires once the leaf pile is
        // destroyed, or at once if none is assigned.
        if (MegaLeafPile == null)
        {
            megaMacAnim.SetTrigger("BurnedLeaves");
            if (playerTransform.position.x > transform.position.x)
            {
                megaMacRend.flipX = true;
            }

            Shadow.SetActive(true);
            // The first Jumping pass has a zero jumpVector, with both destinations at the start
            // point, so the boss hops in place out of the pile before its first idle.
            curState = "Jumping";
            musicPlayer.BossMusic();
            List<ThunderLock> thunderLocks = new List<ThunderLock>();
            thunderLocks.AddRange(FindObjectsOfType<ThunderLock>());
            for (int i = 0; i < thunderLocks.Count; i++)
            {
                thunderLocks[i].LockBossRoom();
            }
        }
    }

    private void JumpState()
    {
        jumpTimer += Time.deltaTime;

        if (jumpTimer >= jumpTimeLength)
        {
            transform.position = new Vector3(nextDestination.x, nextDestination.y, transform.position.z);
            MegaMacSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
            megaMacCollider.center = colliderOffset;
            // The boss is tagged Enemy only while on the ground; IdleState clears the tag at
            // takeoff.
            transform.tag = "Enemy";
            jumpTimer = 0f;

            if (jumpVector.y <= 0f)
            {
                curAnim = "MegaMacLandingDown";
            }
            else
            {
                curAnim = "MegaMacLandingUp";
            }

            megaMacAnim.Play(curAnim);
            curState = "Idle";
            Shadow.SetActive(false);

            // Each landing at zero or less health adds a death hop.
            if (curHealth <= 0)
            {
                deathHops++;
            }
        }
        else
        {
            //Position Lerping
            float interpolationRatio = jumpTimer / jumpTimeLength;
            // Uses the same arc as the small hopper. With jumpTimeLength 1.5, timers of 0.375 and
            // 1.125 give ratio 0.5, a sprite height of 1 with jumpHeight 2.
            float spriteInterpolationRatio;
            if (interpolationRatio <= 0.5f)
            {
                spriteInterpolationRatio = jumpTimer / (jumpTimeLength / 2f);
            }
            else
            {
                spriteInterpolationRatio = (jumpTimeLength - jumpTimer) / (jumpTimeLength / 2f);
            }

            Vector2 jumpPos = prevDestination + jumpVector * interpolationRatio;

            transform.position = new Vector3(jumpPos.x, jumpPos.y, transform.position.z);
            // The shadow shrinks from 0.75 by 0.25 on the ground to 0.25 by about 0.083 at the
            // peak.
            MegaMacSprite.transform.localPosition = new Vector3(0f, jumpHeight * spriteInterpolationRatio, 0f);

            //Shadow Scale Animation
            Shadow.transform.localScale = new Vector3(.75f - spriteInterpolationRatio / 2, .25f - spriteInterpolationRatio / 6, Shadow.transform.localScale.z);

            megaMacCollider.center = colliderOffset + MegaMacSprite.transform.localPosition;

        }
        // The local position is held inside x from -5.5 to 5.5 and y from -2.7 to 4. Mid-flight,
        // the next frame recomputes the position from prevDestination, so the clamp lasts on the
        // landing frame, where nextDestination is then set to the clamped spot.
        Vector3 bossPos = transform.localPosition;

        //Locking the Boss in the Arena
        if (bossPos.y < -2.7f)
        {
            transform.localPosition = new Vector3(bossPos.x, -2.7f, bossPos.z);
        }
        if (bossPos.y > 4f)
        {
            transform.localPosition = new Vector3(bossPos.x, 4f, bossPos.z);
        }
        if (bossPos.x < -5.5f)
        {
            transform.localPosition = new Vector3(-5.5f, bossPos.y, bossPos.z);
        }
        if (bossPos.x > 5.5f)
        {
            transform.localPosition = new Vector3(5.5f, bossPos.y, bossPos.z);
        }

        //Keeping Track of Path When Taking Dmg
        if (curState != "Jumping")
        {
            nextDestination = transform.position;
        }
    }

    private void IdleState()
    {

        // Once deathHops reaches maxDeathHops, the four BigMac objects and SupportingCast are
        // enabled and the boss disables itself.
        if (deathHops >= maxDeathHops)
        {
            BigMac1.SetActive(true);
            BigMac2.SetActive(true);
            BigMac3.SetActive(true);
            BigMac4.SetActive(true);
            SupportingCast.SetActive(true);
            gameObject.SetActive(false);
        }

        if (curHealth <= 0)
        {
            // At zero health there is no idle wait. Each landing at once starts an uncapped leap
            // to the parent's position, and once the boss is there, later leaps have a zero
            // vector, so it hops in place until enough death hops are counted.
            prevDestination = nextDestination;
            nextDestination = transform.parent.position;
            jumpVector = nextDestination - prevDestination;
            transform.tag = "Untagged";

            if (nextDestination.x - prevDestination.x > 0f)
            {
                megaMacRend.flipX = true;
            }
            else
            {
                megaMacRend.flipX = false;
            }

            idleTimer = 0f;
            curState = "Jumping";
            Shadow.SetActive(true);

            if (jumpVector.y <= 0f)
            {
                curAnim = "MegaMacJumpingDown";
            }
            else
            {
                curAnim = "MegaMacJumpingUp";
            }
            megaMacAnim.Play(curAnim);
        }
        else
        {
            idleTimer += Time.deltaTime;
            if (idleTimer >= idleLength)
            {
                prevDestination = nextDestination;
                // Leaps straight at the player, capped at maxJumpDistance: a player 2 units away
                // is landed on, while one 5 units away gives a 3-unit leap toward them with the
                // default.
                Vector2 playerPos = playerTransform.position;
                Vector2 pastPos = transform.position;
                float playerDistance = Vector2.Distance(playerPos, pastPos);
                if (playerDistance <= maxJumpDistance)
                {
                    jumpVector = Vector3.Normalize(playerTransform.position - transform.position) * playerDistance;
                }
                else
                {
                    jumpVector = Vector3.Normalize(playerTransform.position - transform.position) * maxJumpDistance;
                }
                // Built from the previous destination, which JumpState reset to the landed
                // position.
                nextDestination += jumpVector;
                transform.tag = "Untagged";

                // The sprite faces right for rightward leaps, and the vertical direction selects
                // the Up or Down jumping clip, matched by the landing clip in JumpState.
                if (nextDestination.x - prevDestination.x > 0f)
                {
                    megaMacRend.flipX = true;
                }
                else
                {
                    megaMacRend.flipX = false;
                }

                idleTimer = 0f;
                curState = "Jumping";
                Shadow.SetActive(true);

                if (jumpVector.y <= 0f)
                {
                    curAnim = "MegaMacJumpingDown";
                }
                else
                {
                    curAnim = "MegaMacJumpingUp";
                }
                megaMacAnim.Play(curAnim);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Every flame contact costs one health, whatever the flash timer says. A projectile costs
        // one only after the flash ends but is always destroyed. Damage keeps applying below zero
        // health and during the death hops.
        if (curState != "Hiding")
        {
            if (other.CompareTag("DragonFlame"))
            {
                curHealth -= 1;
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }

            if (other.CompareTag("DragonProjectile"))
            {
                if (invulnTimer <= 0f)
                {
                    curHealth -= 1;
                    enemyHurtSFX.Play();
                    invulnTimer = invulnLength;
                }
                Destroy(other.gameObject);
            }
        }
    }
}
