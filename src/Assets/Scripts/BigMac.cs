/*
 * A boss that hops between four local points at distance 3 (up, right, down, left), switching
 * between a Jumping state and an Idle state. While jumping, it moves linearly from prevDestination
 * to nextDestination, raises its sprite on a rise-and-fall arc, shrinks its shadow, moves its
 * collider with the sprite and is untagged; on landing it snaps to the target, is tagged Enemy
 * again and waits idleLength. Hits only lower health while not jumping, and once health is zero
 * during Idle it releases LilMac1 and LilMac2 and deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class BigMac : MonoBehaviour {
    [SerializeField]
    private float idleLength = 1.5f;
    [SerializeField]
    private float jumpHeight = 2f;
    [SerializeField]
    private float jumpTimeLength = 1.5f;
    [SerializeField]
    private int maxHealth = 10;
    [SerializeField]
    private GameObject BigMacSprite;
    private SpriteRenderer bigMacRend;
    [SerializeField]
    private GameObject Shadow;
    private Vector2 prevDestination;
    private Vector2 nextDestination;
    private Vector2 jumpVector;
    private string curState = "Jumping";
    private string curAnim;
    private float idleTimer;
    private float jumpTimer;
    private int curHealth;
    private Animator bigMacAnim;
    private UIScript itemScript;
    private BoxCollider bigMacCollider;
    private Vector3 colliderOffset;
    [SerializeField]
    private GameObject LilMac1;
    [SerializeField]
    private GameObject LilMac2;
    [SerializeField]
    private Vector2 startDestination;
    /// <summary>
    /// Jump targets in local space, visited in list order and wrapping back to the start.
    /// </summary>
    private List<Vector2> jumpDestinations = new List<Vector2>();
    //Enemy flicker controls
    private AudioSource enemyHurtSFX;
    [SerializeField]
    private float invulnLength = .25f;
    private float invulnTimer;
    private SpriteRenderer enemyRend;
    // Start is called before the first frame update
    private void Start() {
        // The hurt sound is the AudioSource on the first child of the MusicController object.
        enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        jumpDestinations.Add(new Vector2(0f, 3f));
        jumpDestinations.Add(new Vector2(3f, 0f));
        jumpDestinations.Add(new Vector2(0f, -3f));
        jumpDestinations.Add(new Vector2(-3f, 0f));
        // The first jump runs from the placed position to startDestination.
        prevDestination = transform.localPosition;
        nextDestination = startDestination;
        curHealth = maxHealth;
        itemScript = FindObjectOfType<UIScript>();
        bigMacAnim = BigMacSprite.GetComponent<Animator>();
        bigMacRend = BigMacSprite.GetComponent<SpriteRenderer>();
        jumpTimer = 0f;
        idleTimer = 0f;
        bigMacCollider = GetComponent<BoxCollider>();
        colliderOffset = bigMacCollider.center;

        jumpVector = nextDestination - prevDestination;
        // The sprite is flipped when moving right, and the jump animation is the upward one only
        // for a positive y move.
        if(jumpVector.x > 0f) {
            bigMacRend.flipX = true;
        } else {
            bigMacRend.flipX = false;
        }
        if(jumpVector.y <= 0f) {
            curAnim = "BigMacJumpingDown";
        } else {
            curAnim = "BigMacJumpingUp";
        }

        enemyRend = BigMacSprite.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update() {
        if (curState == "Jumping") {
            JumpState();

        } else if (curState == "Idle") {
            IdleState();
        }

        //Enemy invuln timer
        if (invulnTimer > 0f) {
            invulnTimer -= Time.deltaTime;

            // Folds the remaining invulnerability time into a 0-1-0 tint curve; with invulnLength
            // 0.25, a timer of 0.1875 gives 1.5, folded to 0.5, and a timer of 0.125 gives 1, the
            // fullest red tint.
            float flickerRatio = (invulnTimer / invulnLength) * 2f;
            if (flickerRatio > 1f) {
                flickerRatio = 2f - flickerRatio;
            }
            enemyRend.color = Color.Lerp(Color.white, new Color(1f, .5f, .5f), flickerRatio);

        } else if (invulnTimer != 0f) {
            invulnTimer = 0f;
        }
    }

    private void JumpState() {
        jumpTimer += Time.deltaTime;
        if (jumpTimer >= jumpTimeLength) {
            // Landing snaps to the exact target with the same 0.2 y offset used in flight and
            // resets the sprite and collider to ground level.
            transform.localPosition = new Vector3(nextDestination.x, nextDestination.y + .2f, transform.position.z);
            BigMacSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
            bigMacCollider.center = colliderOffset;
            transform.tag = "Enemy";
            jumpTimer = 0f;
            if(jumpVector.y <= 0f) {
                curAnim = "BigMacLandingDown";
            } else {
                curAnim = "BigMacLandingUp";
            }
            bigMacAnim.Play(curAnim);
            curState = "Idle";
            Shadow.SetActive(false);
        } else {
            // Ground position is a straight line between points; height follows a triangle, e.g.
            // with jumpTimeLength 1.5 and jumpHeight 2, the sprite is 1 unit up at 0.375 seconds
            // and 2 units up at 0.75 seconds.
            float ratio = jumpTimer / jumpTimeLength;
            Vector2 newDestination = prevDestination + (jumpVector * ratio);
            transform.localPosition = new Vector3(newDestination.x, newDestination.y + .2f, transform.position.z);
            float verticalRatio;
            if (ratio <= .5f) {
                verticalRatio = (jumpTimer) / (jumpTimeLength / 2f);
            } else {
                verticalRatio = (jumpTimeLength - jumpTimer) / (jumpTimeLength / 2f);
            }
            BigMacSprite.transform.localPosition = new Vector3(0f, jumpHeight * verticalRatio, 0f);

            Vector3 shadowScale = Shadow.transform.localScale;
            // The shadow is (0.5, 0.15) on the ground and shrinks as the sprite rises.
            Shadow.transform.localScale = new Vector3(.5f - (verticalRatio / 2f), .15f - (verticalRatio / 6f), shadowScale.z);
            // Keeps the hitbox on the airborne sprite rather than on the ground point.
            bigMacCollider.center = colliderOffset + BigMacSprite.transform.localPosition;
        }
    }

    private void IdleState() {
        // Death is handled only while Idle; the two children are moved to this object's parent
        // first so they stay active when this object is deactivated.
        if (curState == "Idle" && curHealth <= 0) {
            LilMac1.transform.parent = transform.parent;
            Vector2 pos = LilMac1.transform.position;
            LilMac1.transform.position = new Vector3(pos.x, pos.y, 0f);
            LilMac1.SetActive(true);

            LilMac2.transform.parent = transform.parent;
            Vector2 pos2 = LilMac2.transform.position;
            LilMac2.transform.position = new Vector3(pos2.x, pos2.y, 0f);
            LilMac2.SetActive(true);

            gameObject.SetActive(false);

        } else {
            idleTimer += Time.deltaTime;
            if (idleTimer >= idleLength) {
                prevDestination = nextDestination;
                int nextPoint = 0;
                // Finds the index of the point just reached and takes the next one, wrapping from
                // the last to the first; a start point that is not in the list leads to index 0,
                // (0, 3).
                for (int i = 0; i < jumpDestinations.Count; i++) {
                    if (nextDestination == jumpDestinations[i]) {
                        nextPoint = i + 1;
                        if (nextPoint >= jumpDestinations.Count) {
                            nextPoint = 0;
                        }
                    }
                }
                nextDestination = jumpDestinations[nextPoint];

                jumpVector = nextDestination - prevDestination;
                if (jumpVector.x > 0f) {
                    bigMacRend.flipX = true;
                } else {
                    bigMacRend.flipX = false;
                }
                if (jumpVector.y <= 0f) {
                    curAnim = "BigMacJumpingDown";
                } else {
                    curAnim = "BigMacJumpingUp";
                }
                bigMacAnim.Play(curAnim);
                idleTimer = 0f;
                curState = "Jumping";
                Shadow.SetActive(true);
                // Untagged while airborne, so tag checks for Enemy do not match during a jump.
                transform.tag = "Untagged";
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("DragonFlame")) {
            // Flame hits count even during invulnerability and restart the flicker; projectile
            // hits count only once it has run out, but the projectile is always destroyed.
            if (curState != "Jumping") {
                curHealth--;
            }
            enemyHurtSFX.Play();
            invulnTimer = invulnLength;

        } else if (other.CompareTag("DragonProjectile")) {
            if (invulnTimer <= 0f) {
                if (curState != "Jumping") {
                    curHealth--;
                }
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }
            Destroy(other.gameObject);
        }
    }
}
