/*
 * Moves an enemy around a fixed Left, Down, Right, Up cycle and handles the damage it takes from
 * the player's fire and projectiles. Update picks the current heading and calls LeftyMovement,
 * which moves the enemy and may advance the heading and its animation. OnTriggerEnter reads the
 * same heading to decide whether a hit hurts or only plays the shield sound. OnEnable resets
 * health, heading and tint, and death deactivates the object rather than destroying it, so the
 * enemy can be enabled again.
 */
using UnityEngine;

public class LeftyBehavior : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 0.5f; //Lefty's speed
    private RaycastHit checkMovement; //Used to check if path is free
    /// <summary>
    /// Besides steering Update, this string is the suffix of the animator state names ("Lefty" +
    /// direction). Any value other than the four used below stops all movement.
    /// </summary>
    private string direction = "Left"; //Current direction Lefty is going
    [SerializeField]
    private float raycastSize = 0.5f; //The radius of the tile checker
    private Animator leftyAnim; //Animator object
    private int curHealth; //Keeps track of current health
    [SerializeField]
    private int maxHealth = 3; //Keeps track of max health
    private UIScript itemScript; //Retrieves item information for damage calculations
    [SerializeField]
    private GameObject ShellAudioPlayer; //Points to an audio player
    private AudioSource shieldAudio; //Points to an audio file
    private AudioSource enemyHurtSFX; //Points to an audio file
    [SerializeField]
    private GameObject DeathFX; //Particle effect given off upon Lefty's death
    [SerializeField]
    private float invulnLength = 0.25f; //Temporary invulnerability after getting hurt
    /// <summary>
    /// Only the projectile branch of OnTriggerEnter checks this timer. DragonFire hits still deal
    /// damage and reset it.
    /// </summary>
    private float invulnTimer; //Ticks down to Lefty regaining his invulnerability
    private SpriteRenderer enemyRend; //Used for temporary flashing after taking damage
    
    //Variables that are set upon creation
    private void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();
        leftyAnim = GetComponent<Animator>();
        enemyRend = GetComponent<SpriteRenderer>();
    }
    
    //Resets Lefty's values upon creation
    private void OnEnable()
    {
      direction = "Left";
      curHealth = maxHealth;
      leftyAnim.Play("Lefty" + direction);
      shieldAudio = ShellAudioPlayer.GetComponent<AudioSource>();

      // The hurt sound is only looked up when a TestMovement exists in the scene.
      if(FindObjectOfType<TestMovement>() != null)
      {
          enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
      }

      invulnTimer = 0;
      enemyRend = GetComponent<SpriteRenderer>();
      enemyRend.color = Color.white;

    }
    
    //Determines current movement
    void Update()
    {
        // Each heading hands LeftyMovement the next one in the cycle, so every turn is the same
        // quarter turn.
        if(direction == "Left")
        {
            LeftyMovement(-transform.right, "Down");
        }
        
        else if(direction == "Down")
        {
            LeftyMovement(-transform.up, "Right");
        }
        
        else if(direction == "Right")
        {
            LeftyMovement(transform.right, "Up");
        }
        
        else if(direction == "Up")
        {
            LeftyMovement(transform.up, "Left");
        }




      if(invulnTimer > 0)
      {
          invulnTimer -= Time.deltaTime;
          // The factor rises and then falls back. With invulnLength 0.25, a timer of 0.1875 gives
          // 1.5, which folds to 0.5; a timer of 0.125 gives 1, which is full red; 0.0625 gives 0.5
          // again.
          float enemyFlash = (invulnTimer / invulnLength) * 2;

          if(enemyFlash > 1)
          {
              enemyFlash = 2 - enemyFlash;
          }

          enemyRend.color = Color.Lerp(Color.white, Color.red, enemyFlash);
      }

      else if(invulnTimer != 0)
      {
          invulnTimer = 0;
      }

    }
    
    //Switches Lefty's direction if he hits a wall
    private void LeftyMovement(Vector3 curDirection, string nextDirection)
    {
        // The enemy moves first and is checked afterwards, so any overshoot past a bound is
        // snapped back below.
        transform.position += curDirection * Time.deltaTime * moveSpeed;
        
        // This is a mask over layers 8 and 9 (256 | 512 = 768), so the raycast only sees colliders
        // on those layers.
        int wallCheck = (1 << 8) | (1 << 9);
        bool switchDir = false;


        //Checks for left/right boundaries
        if(direction == "Right" && gameObject.transform.position.x >= transform.parent.position.x + 7)
        {
            transform.position = new Vector3(transform.parent.position.x + 7, transform.position.y, transform.position.z);
            switchDir = true;
        }

        else if(direction == "Left" && gameObject.transform.position.x <= transform.parent.position.x - 7)
        {
            transform.position = new Vector3(transform.parent.position.x - 7, transform.position.y, transform.position.z);
            switchDir = true;
        }

        //Checks for up/down boundaries
        else if(direction == "Up" && gameObject.transform.position.y >= transform.parent.position.y + 4)
        {
            transform.position = new Vector3(transform.position.x, transform.parent.position.y + 4, transform.position.z);
            switchDir = true;
        }

        else if(direction == "Down" && gameObject.transform.position.y <= transform.parent.position.y - 4)
        {
            transform.position = new Vector3(transform.position.x, transform.parent.position.y - 4, transform.position.z);
            switchDir = true;
        }

        //Shoots a raycast upon moving
        else if(Physics.Raycast(transform.position, curDirection, out checkMovement, raycastSize, wallCheck))
        {
            switchDir = true;
        }
        

        if(switchDir == true)
        {
            direction = nextDirection;
            leftyAnim.Play("Lefty" + nextDirection);
        }
    }
    
    //Detects upon contacting an object
    private void OnTriggerEnter(Collider other)
    {
      
      // && binds tighter than ||, so each fire name pairs only with its own heading test. Damage
      // comes from itemScript.GetStrength().
      if(other.name == "DragonFireRight" && direction != "Right" || other.name == "DragonFireLeft" && direction != "Left" || other.name == "DragonFireUp" && direction != "Up" || other.name == "DragonFireDown" && direction != "Down")
      {  
              curHealth -= itemScript.GetStrength();
              enemyHurtSFX.Play();
              invulnTimer = invulnLength;

              // The death sequence drops a heart, spawns DeathFX at z 0, then deactivates the
              // enemy.
              if(curHealth <= 0)
              {
                  curHealth = maxHealth;
                  itemScript.DropHeart(gameObject);
                  Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
                  gameObject.SetActive(false);
              }
      }

      else if(other.CompareTag("DragonFlame"))
      {
          shieldAudio.Play();
      }

      // This is a separate if, not an else, so any DragonProjectile is handled here whatever the
      // fire check above decided.
      if(other.CompareTag("DragonProjectile"))
      {
          // The rounded z rotations 0, 90, 180 and 270 pair with Up, Left, Down and Right. Any
          // other angle fails every test and plays the shield sound.
          if(Mathf.Round(other.transform.rotation.eulerAngles.z) == 0 && direction != "Up" || Mathf.Round(other.transform.rotation.eulerAngles.z) == 90 && direction != "Left" || Mathf.Round(other.transform.rotation.eulerAngles.z) == 180 && direction != "Down" || Mathf.Round(other.transform.rotation.eulerAngles.z) == 270 && direction != "Right")
          {
              // A projectile deals 1 damage and does nothing while the invulnerability timer runs.
              if(invulnTimer <= 0)
              {
                  curHealth--;
                  enemyHurtSFX.Play();
                  invulnTimer = invulnLength;
              }
          }

          else
          {
              shieldAudio.Play();
          }

          if(curHealth <= 0)
          {
              curHealth = maxHealth;
              itemScript.DropHeart(gameObject);
              Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
              gameObject.SetActive(false);
          }

          // The projectile is destroyed whether it hurt the enemy or was shielded.
          Destroy(other.gameObject);
      }
    }
}
