/*
 * Drives a boss that rises out of the ground, hovers and bounces across the arena, then sinks away
 * to hand the fight to other objects before rising again. Update first lets PhaseManager advance
 * curPhase from the value in curState, then runs the handler for that state. Spawn leads to Hover,
 * Hover to Plunge, and Plunge to Hide. Hide has no handler, so the boss stays parked until
 * PhaseManager sets Spawn again. Trigger hits lower health, and health thresholds in HoverState
 * decide when the boss leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class JackBehavior : MonoBehaviour
{
    [SerializeField] private GameObject PumpkinLanternals;
    [SerializeField] private float spawnSpeed = 1f;
    [SerializeField] private float baseYPos = 1.5f;
    [SerializeField] private float yHoverRange = 0.5f;
    [SerializeField] private float xHoverRange = 6.5f;
    [SerializeField] private float yHoverSpeed = 1f;
    [SerializeField] private float xHoverSpeed = 2f;
    private Vector3 curXHoverDir;
    private Vector3 curYHoverDir;
    private float curXHoverSpeed;
    [SerializeField] private GameObject JackShadow;
    private Vector3 baseShadowPos;
    /// <summary>
    /// With the defaults, the first retreat comes at 25 health, after 10 counted hits, and the
    /// second at 10 health, after 15 more; hits only count while invincible is false.
    /// </summary>
    [SerializeField] private int maxHealth = 35;
    private int curHealth;
    private UIScript itemScript;
    [SerializeField] private GameObject KravenObj;
    [SerializeField] private GameObject GrimJack1;
    [SerializeField] private GameObject GrimJack2;
    [SerializeField] private GameObject LanternalAssistants;
    [SerializeField] private float transitionDelay = 1f;
    private float transitionTimer;
    private Vector3 startPos;
    [SerializeField] private GameObject DeathParticle;
    private MusicController musicPlayer;
    private AudioSource enemyHurtSFX;
    [SerializeField] private float invulnLength = 0.25f;
    private TestMovement playerScript;
    private BoxCollider jackCollision;
    private float invulnTimer;
    private SpriteRenderer enemyRend;

    /// <summary>
    /// States are compared as exact strings; any value other than Spawn, Hover or Plunge matches no
    /// handler, so Update moves nothing.
    /// </summary>
    private string curState = "Spawn";
    private int curPhase = 0;
    /// <summary>
    /// Starts true so hits do nothing until SpawnState finishes the first rise.
    /// </summary>
    private bool invincible = true;

    void OnEnable()
    {
        // The hurt sound is the AudioSource on the first child of the MusicController object, the
        // same source the other enemies here use.
        enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        musicPlayer = FindObjectOfType<MusicController>();
        musicPlayer.BossMusic();

        // Every ThunderLock in the scene is told to lock the boss room each time this object is
        // enabled.
        List<ThunderLock> thunderLocks = new List<ThunderLock>();
        thunderLocks.AddRange(FindObjectsOfType<ThunderLock>());
        for (int i = 0; i < thunderLocks.Count; i++)
        {
            thunderLocks[i].LockBossRoom();
        }

        // Clearing the timer and the tint here means a boss enabled again mid-flash starts back at
        // plain white.
        invulnTimer = 0f;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
    }

    void Start()
    {
        // This local start height is where PlungeState stops sinking before each hand-off.
        startPos = transform.localPosition;
        itemScript = FindObjectOfType<UIScript>();
        curXHoverDir = transform.right;
        curYHoverDir = transform.up;
        baseShadowPos = JackShadow.transform.localPosition;
        curHealth = maxHealth;
        curXHoverSpeed = xHoverSpeed;
        transitionTimer = transitionDelay;
        playerScript = FindObjectOfType<TestMovement>();
        jackCollision = GetComponent<BoxCollider>();
        enemyRend = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Runs before the state handlers, so a Hide or a finished helper seen this frame already
        // selects the next state.
        PhaseManager();

        //Movement Micromanagement
        if (curState == "Spawn")
        {
            SpawnState();
        }
        else if (curState == "Hover")
        {
            HoverState();
        }
        else if (curState == "Plunge")
        {
            PlungeState();
        }

        // While the player is airborne, the box collider is lowered by the player's current
        // height. Once the player is grounded, its center goes back to zero, so the collider's
        // resting center is taken to be the origin.
        if (playerScript.IsJumping())
        {
            jackCollision.center = new Vector3(0f, -playerScript.CurrentHeight(), 0f);
        }
        else if (jackCollision.center.y != 0f)
        {
            jackCollision.center = new Vector3(0f, 0f, 0f);
        }

        if (invulnTimer > 0f)
        {
            invulnTimer -= Time.deltaTime;
            // Maps the remaining time to a 0→1→0 ramp. With invulnLength 0.25, a timer of 0.1875
            // gives 1.5, folded to 0.5; 0.125 gives full red at 1; 0.0625 gives 0.5 again.
            float flashValue = invulnTimer / invulnLength * 2f;
            if (flashValue > 1f)
            {
                flashValue = 2f - flashValue;
            }

            enemyRend.color = Color.Lerp(Color.white, Color.red, flashValue);
        }
        else if (invulnTimer != 0f)
        {
            // The timer can step below zero on its last frame; setting it to zero keeps this
            // branch from running again.
            invulnTimer = 0f;
        }
    }

    /// <summary>
    /// Phases 0 and 2 are Jack's own fights, phases 1 and 3 wait for GrimJack1 and GrimJack2 to
    /// deactivate, and phase 4 is the last fight. A helper that was just activated reads as active,
    /// and the phases that wait for Hide start in Spawn, so at most one step happens per frame.
    /// </summary>
    private void PhaseManager()
    {
        //Phase Switchers
        if (curPhase == 0 && curState == "Hide")
        {
            curPhase = 1;
            GrimJack1.SetActive(true);
        }

        // The helper deactivating itself is the only signal read; Jack then rises again and
        // LanternalAssistants are switched on.
        if (curPhase == 1 && !GrimJack1.activeSelf)
        {
            curPhase = 2;
            curState = "Spawn";
            LanternalAssistants.SetActive(true);
        }

        if (curPhase == 2 && curState == "Hide")
        {
            curPhase = 3;
            GrimJack2.SetActive(true);
        }

        if (curPhase == 3 && !GrimJack2.activeSelf)
        {
            curPhase = 4;
            curState = "Spawn";
        }
    }

    private void SpawnState()
    {
        // The rise waits while PumpkinLanternals is active.
        if (!PumpkinLanternals.activeSelf)
        {
            transform.position += transform.up * Time.deltaTime * spawnSpeed;

            //Stopping at Base Pos.
            if (transform.localPosition.y > baseYPos)
            {
                // The overshoot is clamped to baseYPos, and from here the boss is tagged Enemy and
                // can take damage.
                transform.localPosition = new Vector3(transform.localPosition.x, baseYPos, transform.localPosition.z);
                curState = "Hover";
                transform.tag = "Enemy";
                invincible = false;

                // KravenObj is switched on by the first rise and is not switched off here.
                if (KravenObj.activeSelf == false)
                {
                    KravenObj.SetActive(true);
                }
            }
        }
    }

    private void HoverState()
    {
        // lerp records, before this frame's move, whether the boss is heading toward x = 0: moving
        // right while at or left of 0, or moving left while at or right of 0. Together with the
        // position after the move, it shows when the boss has just crossed the center.
        bool lerp = false;
        bool snap = false;

        if (curXHoverSpeed != 0f)
        {
            if (curXHoverDir == transform.right)
            {
                if (transform.localPosition.x <= 0f)
                {
                    lerp = true;
                }
                else
                {
                    lerp = false;
                }
            }
            else if (curXHoverDir == -transform.right)
            {
                if (transform.localPosition.x >= 0f)
                {
                    lerp = true;
                }
                else
                {
                    lerp = false;
                }
            }
        }


        // Vertical bobbing keeps running even after curXHoverSpeed is set to zero for a hand-off.
        transform.position += (curYHoverDir * yHoverSpeed + curXHoverDir * curXHoverSpeed) * Time.deltaTime;

        //Managing Y Hover Direction
        if (transform.localPosition.y > yHoverRange + baseYPos)
        {
            // y bounces between baseYPos minus and plus yHoverRange (1.0 to 2.0 with the
            // defaults), and x between -6.5 and 6.5. A direction flips only after its limit is
            // passed, so the boss can overshoot by one frame's step.
            curYHoverDir = -transform.up;
        }
        else if (transform.localPosition.y < -yHoverRange + baseYPos)
        {
            curYHoverDir = transform.up;
        }

        //Managing X Hover Direction
        if (transform.localPosition.x > xHoverRange)
        {
            curXHoverDir = -transform.right;
        }
        else if (transform.localPosition.x < -xHoverRange)
        {
            curXHoverDir = transform.right;
        }

        //Positioning the Shadow
        Vector3 diffYPosition = new Vector3(0f, transform.localPosition.y - baseYPos, 0f);
        // The shadow moves opposite to the height offset: 0.3 above baseYPos puts the shadow 0.3
        // below its resting spot.
        JackShadow.transform.localPosition = baseShadowPos - diffYPosition;

        //Grim1 and Grim2 going to attacks
        if ((curHealth <= 25 && curPhase == 0) || (curHealth <= 10 && curPhase == 2))
        {
            // At 25 health in phase 0, or 10 in phase 2, the boss becomes immune and hovers until
            // it next crosses x = 0. There it is snapped to the center and its x speed set to
            // zero, which starts the countdown below. For example, a move from x = -0.05 to 0.08
            // sets x to 0.
            invincible = true;
            if (lerp)
            {
                Vector3 savedYPos = transform.localPosition;
                if (curXHoverDir == transform.right)
                {
                    if (transform.localPosition.x > 0f)
                    {
                        curXHoverSpeed = 0f;
                        transform.localPosition = new Vector3(0f, savedYPos.y, savedYPos.z);
                    }
                }

                if (curXHoverDir == -transform.right)
                {
                    if (transform.localPosition.x < 0f)
                    {
                        curXHoverSpeed = 0f;
                        transform.localPosition = new Vector3(0f, savedYPos.y, savedYPos.z);
                    }
                }
            }
        }
        else if (curHealth <= 0)
        {
            // Death is only reached when the threshold branch does not apply, so it happens in
            // phase 4. It spawns the particle, disables the boss, ends the boss music and unlocks
            // the win screen on every ThunderLock.
            Instantiate(DeathParticle, transform.position, transform.rotation);
            gameObject.SetActive(false);
            musicPlayer.BossDefeated();
            foreach (ThunderLock thunderLock in FindObjectsOfType<ThunderLock>()) thunderLock.UnlockWinScreen();
        }

        if (curXHoverSpeed == 0f)
        {
            // After transitionDelay seconds parked at the center, the boss switches to Plunge,
            // drops the Enemy tag, restores its x speed for the next hover and returns the shadow
            // to its resting spot.
            transitionTimer -= Time.deltaTime;
            if (transitionTimer <= 0f)
            {
                transitionTimer = transitionDelay;
                curXHoverSpeed = xHoverSpeed;
                curState = "Plunge";
                transform.tag = "Untagged";
                JackShadow.transform.localPosition = baseShadowPos;
            }
        }
    }

    private void PlungeState()
    {
        // Descends at spawnSpeed until it falls below startPos.y, then is clamped there and set to
        // Hide, which PhaseManager reads next frame.
        transform.position -= transform.up * Time.deltaTime * spawnSpeed;

        //Stopping at Start Pos.
        if (transform.localPosition.y < startPos.y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, startPos.y, transform.localPosition.z);
            curState = "Hide";
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("DragonFlame"))
        {
            // Hits count only while the boss is off center or hovering while vulnerable, so flames
            // pass without effect while it is parked at x = 0. Off center but invincible, the
            // sound and flash still play without any damage.
            if (Mathf.Abs(transform.localPosition.x) > 0f || (curState == "Hover" && invincible == false))
            {

                if (!invincible)
                {
                    // Flame hits are not gated by invulnTimer, so each new flame contact removes
                    // one health.
                    curHealth -= 1;
                }
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }
        }

        if (other.CompareTag("DragonProjectile"))
        {
            if (Mathf.Abs(transform.localPosition.x) > 0f || (curState == "Hover" && invincible == false))
            {
                // A projectile damages only once the flash has ended, yet it is destroyed whenever
                // the position check passes.
                if (invulnTimer <= 0f)
                {
                    if (!invincible)
                    {
                        curHealth -= 1;
                    }
                    enemyHurtSFX.Play();
                    invulnTimer = invulnLength;
                }
                Destroy(other.gameObject);
            }
        }

        // Contact hurts the player only while the boss hovers and the player is jumping and not
        // already invulnerable; the boss passes its own collider to GetHurt.
        if (other.CompareTag("Player") && curState == "Hover" && playerScript.IsJumping() == true && playerScript.IsInvuln() == false)
        {
            playerScript.GetHurt(GetComponent<Collider>());
        }
    }


}
