/*
 * Runs an enemy that teleports to a random Water-tagged tile and stays there for stationaryTime
 * seconds. During that time it surfaces to become hittable, fires one projectile halfway through
 * and dives again before relocating. Update drives the cycle from a countdown timer,
 * ChooseLocation supplies the next tile from a screen object found in Awake, and OnTriggerEnter
 * applies damage that only sticks while surfaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinnoBehavior : MonoBehaviour
{
    private Vector3 destination;
    private float timer;
    private Animator finnoAnim;
    [SerializeField] [Tooltip("How long will the enemy stay above water?")] private float stationaryTime = 5f;
    [SerializeField] [Tooltip("Place the Finno Projectile prefab here")] private GameObject projectile;

    [SerializeField] [Tooltip("How many hits does it take to defeat this enemy?")] private int finnoMaxHealth = 2;
    private int finnoCurHealth;

    private UIScript itemScript;

    private AudioSource enemyHurtSFX;
    private bool moving = true;
    private bool invulnerable = true;
    private bool shootOnce = true;
    private bool titleCheck;

    [SerializeField] private GameObject DeathFX;

    [SerializeField] private float invulnLength = 0.25f;
    private float invulnTimer;
    private SpriteRenderer enemyRend;

    void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();
        // Water tiles are searched among the children of the second child of this object's
        // grandparent.
        screenManager = transform.parent.parent.GetChild(1).gameObject;
        finnoAnim = GetComponent<Animator>();
        if (FindObjectOfType<TestMovement>() != null)
        {
            enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        }
        else
        {
            // With no TestMovement present, titleCheck suppresses shooting and enemyHurtSFX stays
            // unset.
            titleCheck = true;
        }
        enemyRend = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        finnoAnim.Play("FinnoDive");
        finnoCurHealth = finnoMaxHealth;
        moving = true;
        invulnerable = true;
        shootOnce = true;
        invulnTimer = 0f;
        enemyRend = GetComponent<SpriteRenderer>();
        enemyRend.color = Color.white;
    }

    private GameObject screenManager;
    void Update()
    {
        if (moving)
        {
            ChooseLocation();
            transform.position = new Vector3(destination.x, destination.y, transform.position.z);
            moving = false;
            timer = stationaryTime;
        } else
        {
            timer -= Time.deltaTime;
            // With stationaryTime 5, it is submerged and invulnerable from 5 to 4 and below 1, and
            // surfaced from 4 to 1. It fires once on the first frame below 2.5. Submerging also
            // cancels any hit flash.
            if (timer > (stationaryTime - 1f))
            {
                finnoAnim.Play("FinnoDive");
                invulnerable = true;
                invulnTimer = 0;
                enemyRend.color = Color.white;
            } else if (timer < 1f)
            {
                finnoAnim.Play("FinnoDive");
                invulnerable = true;
                invulnTimer = 0;
                enemyRend.color = Color.white;
            } else if (timer < (stationaryTime/2) && shootOnce)
            {
                shootOnce = false;
                // The projectile keeps the prefab's own z and is parented to this enemy's parent.
                // Quaternion.Euler(0,0,0) is the identity, so it takes this enemy's rotation.
                Vector3 projPos = new Vector3(transform.position.x, transform.position.y, projectile.transform.position.z);
                if (!titleCheck)
                {
                    Instantiate(projectile, projPos, gameObject.transform.rotation * Quaternion.Euler(0, 0, 0), transform.parent);
                }
            } else
            {
                finnoAnim.Play("FinnoSurface");
                invulnerable = false;
            }
            // A negative timer triggers a new location and re-arms the single shot for the next
            // cycle.
            if (timer < 0f)
            {
                moving = true;
                shootOnce = true;
            }
        }
        // Health is refilled every frame while submerged, so a hit landing then, including a
        // projectile, is undone before the death check below. Only hits within one surfaced window
        // add up to a kill.
        if (invulnerable)
        {
            finnoCurHealth = finnoMaxHealth;
        }
        if (finnoCurHealth <= 0)
        {
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }
        if (invulnTimer > 0)
        {
            invulnTimer -= Time.deltaTime;
            // Same white-red-white tent flash as the timer drains from invulnLength to zero.
            float value = invulnTimer / invulnLength * 2;
            if (value > 1)
            {
                value = 2 - value;
            }
            enemyRend.color = Color.Lerp(Color.white, Color.red, value);
        }
        else if (invulnTimer != 0)
        {
            invulnTimer = 0;
        }
    }

    private void ChooseLocation()
    {
        List<GameObject> emptyWater = new List<GameObject>();
        for (int i = 0; i<screenManager.transform.childCount; i++)
        {
            if (screenManager.transform.GetChild(i).CompareTag("Water"))
            {
                emptyWater.Add(screenManager.transform.GetChild(i).gameObject);
            }
        }
        // With no Water tile under the screen object, the enemy deactivates itself.
        if (emptyWater.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        // The destination sits one unit lower on z than the chosen tile.
        destination = emptyWater[Random.Range(0, emptyWater.Count)].transform.position + new Vector3(0,0,-1);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Flame only counts while surfaced. Projectiles count regardless but are gated by
        // invulnTimer and always destroyed.
        if (other.CompareTag ("DragonFlame") && !invulnerable)
        {
            finnoCurHealth -= itemScript.GetStrength();
            enemyHurtSFX.Play();
            invulnTimer = invulnLength; // Make immune to damage.
        }
        else if (other.CompareTag ("DragonProjectile"))
        {
            if (invulnTimer <= 0)
            {
                finnoCurHealth--;
                enemyHurtSFX.Play();
                invulnTimer = invulnLength;
            }
            Destroy(other.gameObject);
        }
    }
}
