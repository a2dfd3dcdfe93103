/*
 * Moves a small enemy in timed jumps: it mostly hops in place and, every few jumps, hops one unit
 * diagonally inside a fixed box. It also takes damage from the player's flames and projectiles.
 * Update interpolates each jump over jumpTimeLength, and each landing calls Targeting to choose
 * the next jump vector and animation. flee, set while overlapping an Enemy-tagged trigger, forces
 * a diagonal hop every time. When no active LilMac or BigMac remains, the boss music ends and the
 * win screen unlocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class LilMac : MonoBehaviour
{
    [SerializeField] private GameObject LilMacSprite;
    #region Finalized Assets

    [SerializeField] private GameObject Shadow;
    private string curAction = "Jump";
    private string curAnim;
    private string curXDir = "Right";
    private string curYDir = "Down";
    private Vector2 prevDestination;
    private Vector2 nextDestination;
    private Vector2 jumpVector;
    [SerializeField] private int maxHops = 2;
    private List<Vector2> potentialDestinations = new List<Vector2>();
    private int hopCount;
    [SerializeField] private float jumpHeight = 1f;
    [SerializeField] private float jumpTimeLength = 3f;
    private float jumpTimer;
    private bool flee = false;
    [SerializeField] private int maxHealth = 4;
    private int curHealth;
    /// <summary>
    /// Stays true until the first landing, so the enemy cannot be hurt during its opening jump.
    /// </summary>
    private bool tempInvincibility = true;
    private Animator lilMacAnim;
    private UIScript itemScript;
    private SpriteRenderer lilMacRend;
    private BoxCollider lilMacCollider;
    private Vector3 colliderOffset;
    private Transform playerTransform;
    private AudioSource enemyHurtSFX;
    #endregion
    [SerializeField] private GameObject DeathFX;
    [SerializeField] private float invulnLength = 0.25f;
    private float invulnTimer = 0f;
    private SpriteRenderer enemyRend;

    void Start()
    {
        itemScript = FindObjectOfType<UIScript>();
        lilMacAnim = LilMacSprite.GetComponent<Animator>();
        playerTransform = FindObjectOfType<TestMovement>().transform;
        lilMacRend = LilMacSprite.GetComponent<SpriteRenderer>();
        lilMacCollider = GetComponent<BoxCollider>();
        colliderOffset = lilMacCollider.center;
        enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        curHealth = maxHealth;
        // Starting one above maxHops makes the first Targeting call, which increments the count
        // first, take the diagonal branch.
        hopCount = maxHops + 1;

        //Structure
        Targeting();
        enemyRend = LilMacSprite.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        //Checking for Death
        if (curHealth <= 0)
        {
            // The rest of this frame still runs after SetActive(false). The search below only
            // finds active objects, so this enemy no longer counts.
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0f), DeathFX.transform.rotation);
            gameObject.SetActive(false);
            if (FindObjectOfType<LilMac>() == null && FindObjectOfType<BigMac>() == null)
            {
                FindObjectOfType<MusicController>().BossDefeated();
                foreach (ThunderLock thunderLock in FindObjectsOfType<ThunderLock>()) thunderLock.UnlockWinScreen();
            }
        }

        //Jumping Movement
        jumpTimer += Time.deltaTime;

        //Targeting Movement, Actualization, Looping
        if (jumpTimer >= jumpTimeLength)
        {
            // Landing snaps to the planned destination and clears the sprite's and collider's jump
            // offsets before the next jump is planned.
            transform.localPosition = new Vector3(nextDestination.x, nextDestination.y, transform.position.z);
            LilMacSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
            lilMacCollider.center = colliderOffset;
            jumpTimer = 0f;
            tempInvincibility = false;
            Targeting();
        }
        else
        {
            //Position Lerping
            float interpolationRatio = jumpTimer / jumpTimeLength;
            // The height ratio goes 0→1→0 over a jump. With jumpTimeLength 3, timers of 0.75 and
            // 2.25 both give 0.5, half of jumpHeight. The ground position moves linearly along
            // jumpVector.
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

            // During flight the ground position sits 0.2 above the straight line; the landing snap
            // removes that offset.
            transform.localPosition = new Vector3(jumpPos.x, jumpPos.y + .2f, transform.position.z);
            // The sprite rises inside its parent while the shadow shrinks from 1 by 1 on the
            // ground to 0.5 by about 0.83 at the peak.
            LilMacSprite.transform.localPosition = new Vector3(0f, jumpHeight * spriteInterpolationRatio, 0f);

            //Shadow Scale Animation
            Shadow.transform.localScale = new Vector3(1f - spriteInterpolationRatio / 2, 1f - spriteInterpolationRatio / 6, Shadow.transform.localScale.z);

            // The trigger box follows the sprite's height, so hits register where the enemy is
            // drawn.
            lilMacCollider.center = colliderOffset + LilMacSprite.transform.localPosition;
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

    private void Targeting()
    {
        hopCount++;
        // hopCount is zero after each diagonal hop. With maxHops 2, the next two calls (counts 1
        // and 2) hop in place, and the third (count 3) picks a diagonal again.
        prevDestination = transform.localPosition;

        //Found Player
        if (hopCount <= maxHops && flee == false)
        {
            jumpVector = new Vector2(0f, 0f);
        }
        //Did Not Find Player
        else
        {
            // Rebuilds the four diagonal unit steps, then drops any that would land outside x from
            // -7 to 5 or y from -2 to 2.
            while (potentialDestinations.Count > 0)
            {
                potentialDestinations.Remove(potentialDestinations[0]);
            }

            potentialDestinations.Add(new Vector2(-1f, 1f));
            potentialDestinations.Add(new Vector2(1f, 1f));
            potentialDestinations.Add(new Vector2(1f, -1f));
            potentialDestinations.Add(new Vector2(-1f, -1f));

            for (int i = potentialDestinations.Count - 1; i > -1; i--)
            {
                if (transform.localPosition.x + potentialDestinations[i].x <= 5f &&
                    transform.localPosition.x + potentialDestinations[i].x >= -7f &&
                    transform.localPosition.y + potentialDestinations[i].y <= 2f &&
                    transform.localPosition.y + potentialDestinations[i].y >= -2f)
                {
                    continue;
                }
                else
                {
                    potentialDestinations.Remove(potentialDestinations[i]);
                }
            }

            if (potentialDestinations.Count > 1)
            {
                // When the player is within 2 units on both axes, the diagonal pointing into the
                // player's quadrant is removed, so the enemy hops away or sideways. This step is
                // skipped if only one option is left.
                Vector2 playerPos = playerTransform.position;
                float deltaX = playerPos.x - transform.position.x;
                float deltaY = playerPos.y - transform.position.y;
                bool xBias = false;
                if (deltaX < 0f)
                {
                    xBias = true;
                }

                bool yBias = false;
                if (deltaY < 0f)
                {
                    yBias = true;
                }

                for (int i = 0; i < potentialDestinations.Count; i++)
                {
                    bool curPotentialX = false;
                    bool curPotentialY = false;

                    if (potentialDestinations[i].x < 0f)
                    {
                        curPotentialX = true;
                    }

                    if (potentialDestinations[i].y < 0f)
                    {
                        curPotentialY = true;
                    }

                    if (xBias == curPotentialX && yBias == curPotentialY && Mathf.Abs(deltaX) < 2f && Mathf.Abs(deltaY) < 2f)
                    {
                        potentialDestinations.Remove(potentialDestinations[i]);
                    }
                }
            }

            // flipX is set for rightward jumps, and the vertical direction selects the
            // LilMacJumpUp or LilMacJumpDown clip.
            jumpVector = potentialDestinations[UnityEngine.Random.Range(0, potentialDestinations.Count)];

            if (jumpVector.x <= 0f)
            {
                lilMacRend.flipX = false;
            }
            else
            {
                lilMacRend.flipX = true;
            }

            if (jumpVector.y <= 0f)
            {
                curYDir = "Down";
            }
            else
            {
                curYDir = "Up";
            }
            hopCount = 0;
        }

        // In-place hops keep jumpVector at zero and reuse the last curYDir, so they replay the
        // previous jump clip.
        nextDestination = prevDestination + jumpVector;
        lilMacAnim.Play("LilMacJump" + curYDir);
    }

    void OnTriggerEnter(Collider other)
    {
        // Hits are ignored until the first landing. Flame damage equals itemScript.GetStrength()
        // and ignores the flash timer. A projectile deals 1 only once the flash has ended, but is
        // destroyed either way.
        if (!tempInvincibility)
        {
            if (other.CompareTag("DragonFlame"))
            {
                curHealth -= itemScript.GetStrength();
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

    /// <summary>
    /// flee stays true while any Enemy-tagged collider overlaps and clears on exit, so crowded
    /// enemies keep making diagonal hops.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            flee = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            flee = true;
        }
    }
}
