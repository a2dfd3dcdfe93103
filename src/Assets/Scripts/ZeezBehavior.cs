/*
 * An enemy that sleeps invisibly until touched by a Light trigger. It then chases the player one
 * unit at a time along whichever axis is farther off, and turns to the other axis when a wall
 * blocks the way. The curState string runs Sleeping, then Pathfinding, then Walking, and back to
 * Pathfinding; a Stop state retries pathfinding on the next frame. Damage, the red flash and death
 * work as in the other enemies, and OnEnable resets everything for reactivation.
 */
using UnityEngine;

public class ZeezBehavior : MonoBehaviour
{
  private Vector3 playerPos;
  private Vector3 xDir;
  private Vector3 yDir;
  private string axisPriority;
  [SerializeField] private float moveSpeed = 2.5f;
  [SerializeField] private float raycastSize = 0.5f;
  private RaycastHit checkObstacles;

  private Vector3 startPos;
  private float startTime;
  private Vector3 endPos;
  private float travelDist;

  [SerializeField] private int maxHealth = 4;
  [SerializeField] private float invulnLength = 0.25f;
  private int curHealth;

  /// <summary>
  /// This field is not read or written anywhere here, and neither is checkDarkOnce apart from its
  /// reset.
  /// </summary>
  private GameObject DarknessHere;
  private bool checkDarkOnce;

  private string curState = "Sleeping";
  [SerializeField] private GameObject Snoring;

  UIScript inventory;
  GameObject PlayerObj;
  Animator objAnim;
  SpriteRenderer zeezRend;
  SpriteMask zeezMask;

  AudioSource enemyHurtSFX;

  [SerializeField] private GameObject DeathFX;
  private float invulnTimer;
  SpriteRenderer enemyRend;

  void Awake()
  {
    inventory = FindObjectOfType<UIScript>();
    PlayerObj = FindObjectOfType<TestMovement>().gameObject;
    objAnim = GetComponent<Animator>();
    zeezRend = GetComponent<SpriteRenderer>();
    zeezMask = GetComponent<SpriteMask>();
    // The hurt sound is the first child of the MusicController object, so that object must exist
    // when this Awake runs.
    enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();

    curHealth = maxHealth;
    enemyRend = GetComponent<SpriteRenderer>();
  }

  void OnEnable()
  {
    checkDarkOnce = false;

    curHealth = maxHealth;
    curState = "Sleeping";
    Snoring.SetActive(true);

    invulnTimer = 0;
    enemyRend = GetComponent<SpriteRenderer>();
    enemyRend.color = Color.white;

    // While sleeping, the sprite is fully transparent and its mask is off.
    var tempColor = zeezRend.color;
    tempColor.a = 0;
    zeezRend.color = tempColor;
    zeezMask.enabled = false;
  }

  void Update()
  {
    if(curState != "Sleeping")
    {
      // The sprite is made opaque and the mask enabled once, on the first frame after waking.
      if(zeezRend.color.a != 1)
      {
        var tempColor = zeezRend.color;
        tempColor.a = 1;
        zeezRend.color = tempColor;
        zeezMask.enabled = true;
      }
    }

    // Death drops a heart, spawns DeathFX at z 0, and deactivates the object instead of destroying
    // it.
    if(curHealth < 1)
    {
      inventory.DropHeart(gameObject);
      Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
      gameObject.SetActive(false);
    }

    if(curState == "Sleeping")
    {

    }
    else
    {
      if(curState == "Pathfinding")
      {
        playerPos = PlayerObj.transform.position;
        if(playerPos.x < transform.position.x)
        {
          xDir = -transform.right;
        }
        else
        {
          xDir = transform.right;
        }
        if(playerPos.y < transform.position.y)
        {
          yDir = -transform.up;
        }
        else
        {
          yDir = transform.up;
        }

        // The axis with the larger gap to the player goes first; if the gaps are equal, Y is
        // chosen.
        if(Mathf.Abs(playerPos.x - transform.position.x) > Mathf.Abs(playerPos.y - transform.position.y))
        {
          axisPriority = "X";

        }
        else
        {
          axisPriority = "Y";
        }
        // Only bit 8 is set, so the raycasts only see layer 8.
        int layerMask = 0b0000000100000000;
        if(axisPriority == "X")
        {
          // If the preferred axis is blocked by a wall within raycastSize, the other axis is
          // tried. If both are blocked, the state becomes Stop.
          if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, layerMask))
          {
            if (checkObstacles.collider.gameObject.CompareTag("Wall"))
            {
              axisPriority = "Y";
              if(Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, layerMask))
              {
                if (checkObstacles.collider.gameObject.CompareTag("Wall"))
                {
                  curState = "Stop";
                }
              }
            }
          }
        }
        else if (axisPriority == "Y")
        {
          if (Physics.Raycast(transform.position, yDir, out checkObstacles, raycastSize, layerMask))
          {
            if (checkObstacles.collider.gameObject.CompareTag("Wall"))
            {
              axisPriority = "X";
              if (Physics.Raycast(transform.position, xDir, out checkObstacles, raycastSize, layerMask))
              {
                if (checkObstacles.collider.gameObject.CompareTag("Wall"))
                {
                  curState = "Stop";
                }
              }
            }
          }
        }
        if(axisPriority == "X" && curState == "Pathfinding")
        {
          // SetNewPath records a one-unit step from the current position. The animation follows
          // from the chosen direction.
          SetNewPath(xDir);
          if(xDir == transform.right)
          {
            objAnim.Play("ZeezWalkRight");
          }
          else
          {
            objAnim.Play("ZeezWalkLeft");
          }
          curState = "Walking";
        }
        else if(axisPriority == "Y" && curState == "Pathfinding")
        {
          SetNewPath(yDir);
          if(yDir == transform.up)
          {
            objAnim.Play("ZeezWalkUp");
          }
          else
          {
            objAnim.Play("ZeezWalkDown");
          }
          curState = "Walking";
        }
      }
      if(curState == "Walking")
      {
        Vector2 startingPos = startPos;
        Vector2 endingPos = endPos;
        // This is the fraction of the step completed so far. For a one-unit step with moveSpeed
        // 2.5, it reaches 1 after 0.4 s.
        travelDist = ((Time.time - startTime) / Vector2.Distance(startingPos, endingPos)) * moveSpeed;

        Vector2 curPos = Vector2.Lerp(startingPos, endingPos, travelDist);
        gameObject.transform.position = new Vector3(curPos.x, curPos.y, transform.position.z);
        // Lerp clamps at 1; the position is snapped to endPos before the next step is planned from
        // there.
        if (travelDist > 1)
        {
          gameObject.transform.position = new Vector3(endPos.x, endPos.y, transform.position.z);
          curState = "Pathfinding";
        }
      }
      else if(curState == "Stop")
      {
        // Stop lasts one frame, so a blocked enemy checks again every frame.
        curState = "Pathfinding";
      }
    }

    if (invulnTimer > 0)
    {
      invulnTimer -= Time.deltaTime;
      // The flash rises from white to red at mid-time, then returns to white.
      float flickerSpeed = invulnTimer / invulnLength * 2f;
      if (flickerSpeed > 1)
      {
        flickerSpeed = 2 - flickerSpeed;
      }
      enemyRend.color = Color.Lerp(Color.white, Color.red, flickerSpeed);
    }
    else if (invulnTimer != 0)
    {
      invulnTimer = 0;
    }
  }

  void SetNewPath(Vector3 direction)
  {
      startPos = gameObject.transform.position;
      startTime = Time.time;
      // transform.right and transform.up are unit length, so each step is exactly one unit.
      endPos = startPos + direction;
      curState = "Walking";
  }

  void OnTriggerEnter(Collider other)
  {
    // While asleep, flames and projectiles have no effect, and projectiles are not destroyed.
    if(curState != "Sleeping")
    {
      if(other.CompareTag("DragonFlame"))
      {
        // Flame hits ignore invulnTimer, so every flame contact deals the player's strength in
        // damage.
        curHealth -= inventory.GetStrength();
        enemyHurtSFX.Play();
        invulnTimer = invulnLength;
      }
      else if(other.CompareTag("DragonProjectile"))
      {
        if (invulnTimer <= 0)
        {
          curHealth--;
          enemyHurtSFX.Play();
          invulnTimer = invulnLength;
        }
        Destroy(other.gameObject);
      }
    }
    // Only a Light touch while Snoring is active wakes the enemy, so waking happens once per
    // activation.
    if(other.CompareTag("Light") && Snoring.activeSelf)
    {
      Snoring.SetActive(false);
      curState = "Pathfinding";
    }
  }
}
