using UnityEngine;

/// <summary>
/// Flies in diagonal hops of random length, rests, then hops again. Height, shadow and animation
/// speed all follow landSpeedMod, which is 0 on the ground and 1 at full height.
/// </summary>
public class LockeBehavior : MonoBehaviour
{
    [SerializeField]
    private float LockeSpeed = 3; //Keeps track of Locke's speed
    [SerializeField]
    private GameObject LockeShadow; //Keeps track of Locke's shadow
    private float distance; //Determines how far Locke flies before resting
    private int xDirection; //Determines horizantal direction
    private int yDirection; //Determines vertical direction
    [SerializeField]
    private float restDuration = 3; //Determines how long Locke rests
    private float restTimer; //Determines how long Locke has rested
    private bool resting; //Determines if Locke's resting or not
    private float distCopy; //Keeps track of the original distance
    private float landSpeedMod; //Used for its shadow mechanic
    private Animator flightAnim; //Animator object
    [SerializeField]
    private int lockeMaxHealth = 2; //Locke's max health
    private int lockeCurHealth; //Locke's current health
    private UIScript itemScript; //Retrieves item information for damage calculations
    private AudioSource enemyHurtSFX; //Points to an audio file
    private bool titleCheck; //Determines if this is the title scene
    private TestMovement playerScript; //Points to player movement script
    [SerializeField]
    private GameObject DeathFX; //Effect given when Locke dies
    private Collider objCollider; //Points to Locke's SphereCollider
    private BoxCollider lockeCollision; //Points to Locke's BoxCollider
    
    //Retrieves certain components
    void Start()
    {
        if (FindObjectOfType<TestMovement>() == null)
        {
            titleCheck = true;
        }
        
        else
        {
            playerScript = FindObjectOfType<TestMovement>();
        }
        
        flightAnim = gameObject.GetComponent<Animator>();
        itemScript = FindObjectOfType<UIScript>();
        
        if(FindObjectOfType<TestMovement>() != null)
        {
          enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
        }

        objCollider = GetComponent<Collider>();
        lockeCollision = GetComponent<BoxCollider>();
    }
    
    //Resets Locke's values upon being called
    private void OnEnable()
    {
        // This is -1 raised to 0 or 1, so each axis direction is +1 or -1 at random.
        xDirection = (int)Mathf.Pow(-1, Random.Range(0,2));
        yDirection = (int)Mathf.Pow(-1, Random.Range(0,2));

        restTimer = restDuration; //Ressets Locke's rest timer
        // The integer overload is used, so the hop length is 5 to 10 and counts down in seconds of
        // flight.
        distance = Random.Range(5,11); //Reassigns Locke's distance
        distCopy = distance; //Resets original distance copy
        restTimer = restDuration; //Resets rest timer
        resting = false; //Resets resting
        lockeCurHealth = lockeMaxHealth; //Resets Locke's health

    }
    
    //Used for Locke's movement
    void Update()
    {
        if(resting == true)
        {
            if(restTimer > 0)
            {
                restTimer -= Time.deltaTime;
                landSpeedMod = 0;
            }

            else
            {
                restTimer = restDuration;
                resting = false;
                distance = Random.Range(5,11);
                distCopy = distance;
            }
        }

        else if(distance < 0)
        {
            resting = true;
        }
            
        else
        {
            //Used for Locke's land proximity mechanic
            if(distance > distCopy - 2)
            {
                // Take-off ramps over the first 2 seconds of a hop and landing over the last 2.
                // With distCopy 8 and distance 7 the mod is 0.5. Once distance drops below 2 it
                // falls linearly to 0.
                landSpeedMod = (distCopy - distance)/2;
            }
            
            else if(distance < 2)
            {
                landSpeedMod = distance/2;
            }

            else if(distance <= 0)
            {
                landSpeedMod = 0;
            }

            else
            {
                landSpeedMod = 1;
            }

            flightAnim.speed = landSpeedMod;

            //Movement speed to be used
            distance -= Time.deltaTime;
            transform.position += transform.right * xDirection * Time.deltaTime * LockeSpeed * landSpeedMod;
            transform.position += transform.up * yDirection * Time.deltaTime * LockeSpeed * landSpeedMod;
        }

        // Each axis bounces independently off a 14 by 8 area around the parent. Only the direction
        // flips; position is not clamped.
        if(gameObject.transform.position.x < transform.parent.position.x - 7)
        {
            xDirection = 1;
        }

        if(gameObject.transform.position.x > transform.parent.position.x + 7)
        {
            xDirection = -1;
        }
        
        if(gameObject.transform.position.y < transform.parent.position.y - 4)
        {
            yDirection = 1;
        }
        
        if(gameObject.transform.position.y > transform.parent.position.y + 4)
        {
            yDirection = -1;
        }

        if(titleCheck == true)
        {
            // On the title screen Locke is kept out of the inner 10.5 by 6.5 region. Both
            // differences are negative, so the larger one marks the nearer edge, and only that
            // axis is turned outward.
            if(Mathf.Abs(transform.localPosition.x) < 5.25f && Mathf.Abs(transform.localPosition.y) < 3.25f)
            {
                if((Mathf.Abs(transform.localPosition.x) - 5.25f) >= (Mathf.Abs(transform.localPosition.y) - 3.25f))
                {
                    if(transform.localPosition.x > 0)
                    {
                        xDirection = 1;
                    }

                    else
                    {
                        xDirection = -1;
                    }
                }

                else
                {
                    if(transform.localPosition.y > 0)
                    {
                        yDirection = 1;
                    }

                    else
                    {
                        yDirection = -1;
                    }
                }
            }
        }


        //Handles physical death
        if(lockeCurHealth < 1)
        {
            // Death is checked here rather than in OnTriggerEnter. Health is refilled by OnEnable
            // on the next activation.
            itemScript.DropHeart(gameObject);
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }
        
        //Used for Locke's shadow mechanic
        transform.position = new Vector3(transform.position.x, transform.position.y, ( - 4.5f * landSpeedMod) + 0.5f);
        // Height maps z from 0.5 on the ground to -4 at full flight, while the shadow drops 0.5
        // below the body as it rises.
        LockeShadow.transform.localPosition = new Vector3(0, 0 - 0.5f * landSpeedMod, 0.05f);

        if(titleCheck == false)
        {
            if(playerScript.IsJumping())
            {
                // While the player jumps, the box is shifted down by the player's current jump
                // height. It returns to -0.0625 once the jump ends.
                lockeCollision.center = new Vector3(0, -0.0625f - playerScript.CurrentHeight(), 0);
            }

            else if(lockeCollision.center.y != -0.0625f)
            {
                lockeCollision.center = new Vector3(0, -0.0625f, 0);
            }

        }

    }

    //Checks if it makes contact with the dragon's flame
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("DragonFlame"))
        {
            lockeCurHealth --;
            enemyHurtSFX.Play();
        }

        else if(other.CompareTag("DragonProjectile"))
        {
            lockeCurHealth --;
            enemyHurtSFX.Play();
            Destroy(other.gameObject);
        }

        // Contact only hurts a jumping, non-invulnerable player while Locke is more than halfway
        // airborne.
        if(other.CompareTag("Player") && landSpeedMod > 0.5f && playerScript.IsJumping() && !playerScript.IsInvuln())
        {
            playerScript.GetHurt(objCollider);
        }
    }
}
