/*
 * An enemy that bounces diagonally until the player touches it. It is then knocked away, pauses
 * while releasing one acid spawn, and goes back to bouncing. It takes damage from dragon flames
 * and projectiles, flashing red for a short time after each hit. The curState string controls
 * everything in this order: Spin, then Knockback, then Burst, then Spin again. All values are
 * reset in OnEnable, so the object can be reactivated after its death deactivates it.
 */
using UnityEngine;

public class RotBehavior : MonoBehaviour
{
  [SerializeField] private float moveSpeed = 2f;
  /// <summary>
  /// This is the cast distance used by the sphere casts in Update.
  /// </summary>
  private float raycastSize = 0.05f;
  private string curState = "Spin";

  private Vector3 xDir;
  private Vector3 yDir;
  private RaycastHit checkObstacles;

  //For Knockback
  private Vector3 knockbackDir;
  [SerializeField] private float knockbackLength = 0.1f;
  [SerializeField] private float knockbackSpeed = 2f;
  private float knockbackTimer;
  private float stunTimer;
  [SerializeField] private float stunLength = 3f;

  [SerializeField] private GameObject AcidObj;
  [SerializeField] private float burstDelay = 1.5f;
  /// <summary>
  /// This ensures only one AcidObj is spawned per Burst phase.
  /// </summary>
  private bool burstOnce;

  //Hit Checks
  [SerializeField] private int maxHealth = 4;
  [SerializeField] private float invulnLength = 0.25f;
  private int curHealth;

  Animator objAnim;
  UIScript itemScript;

  [SerializeField] private GameObject BounceObj;
  AudioSource bouncePlayer;

  AudioSource enemyHurtSFX;
  TestMovement playerScript;
  private float invulnTimer;
  SpriteRenderer enemyRend;

  /// <summary>
  /// This holds the flame that last hit, so a single flame object deals damage only once while it
  /// stays active.
  /// </summary>
  GameObject CurFlame;

  [SerializeField] private GameObject DeathFX;

  void Start()
  {
    objAnim = GetComponent<Animator>();
    itemScript = FindObjectOfType<UIScript>();
    bouncePlayer = BounceObj.GetComponent<AudioSource>();

    // The hurt sound and player reference are only found when a TestMovement exists; otherwise
    // they stay unset.
    if(FindObjectOfType<TestMovement>() != null)
    {
      enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
      playerScript = FindObjectOfType<TestMovement>();
    }

    enemyRend = GetComponent<SpriteRenderer>();
  }

  void OnEnable()
  {
    curHealth = maxHealth;

    xDir = transform.right;
    yDir = transform.up;
    // Each axis flips with a 50% chance, so movement starts along one of four diagonals.
    if(Random.Range(0, 2) == 0)
    {
      xDir *= -1f;
    }
    if(Random.Range(0, 2) == 0)
    {
      yDir *= -1f;
    }
    curState = "Spin";
    knockbackDir = new Vector3(0f, 0f, 0f);
    knockbackTimer = knockbackLength;

    stunTimer = stunLength;
    burstOnce = false;

    invulnTimer = 0;
    // The renderer is fetched again here because OnEnable can run before Start on the first
    // activation.
    enemyRend = GetComponent<SpriteRenderer>();
    enemyRend.color = Color.white;
  }

  void Update()
  {
    // On death the enemy asks UIScript to drop a heart, spawns DeathFX at z 0, and deactivates
    // instead of being destroyed.
    if(curHealth <= 0)
    {
      itemScript.DropHeart(gameObject);
      Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
      gameObject.SetActive(false);
    }


    // Bits 8 and 9 are set, so the casts only hit objects on layers 8 and 9.
    int layerMask = 0b0000001100000000;

    if(curState == "Spin")
    {
      // xDir and yDir are each unit length, so the diagonal speed is about 1.41 times moveSpeed.
      transform.position += (xDir + yDir) * Time.deltaTime * moveSpeed;
      // Each axis is checked on its own, so hitting a wall flips only that axis's direction; the
      // other axis keeps going.
      if (Physics.SphereCast(transform.position, 0.5f, xDir, out checkObstacles, raycastSize, layerMask))
      {
        if (checkObstacles.collider.gameObject.CompareTag("Wall"))
        {
          xDir *= -1;
        }
      }
      if (Physics.SphereCast(transform.position, 0.5f, yDir, out checkObstacles, raycastSize, layerMask))
      {
        if (checkObstacles.collider.gameObject.CompareTag("Wall"))
        {
          yDir *= -1;
        }
      }
      // This is a backstop: moving more than 7 units in x or 4 in y from the parent forces the
      // direction back toward the middle.
      if(gameObject.transform.position.x < transform.parent.position.x - 7f)
      {
        xDir = transform.right;
      }
      if(gameObject.transform.position.x > transform.parent.position.x + 7f)
      {
        xDir = -transform.right;
      }
      if(gameObject.transform.position.y < transform.parent.position.y - 4f)
      {
        yDir = transform.up;
      }
      if(gameObject.transform.position.y > transform.parent.position.y + 4f)
      {
        yDir = -transform.up;
      }
    }
    else if(curState == "Knockback")
    {
      bool checkWall = false;
      if (Physics.SphereCast(transform.position, 0.5f, knockbackDir, out checkObstacles, raycastSize, layerMask))
      {
        if (checkObstacles.collider.gameObject.CompareTag("Wall"))
        {
          checkWall = true;
        }
      }
      // Hitting a wall ends knockback early, and both ways of ending it reset the direction and
      // timer the same way.
      if(checkWall)
      {
        knockbackDir = new Vector3(0f, 0f, 0f);
        knockbackTimer = knockbackLength;
        curState = "Burst";
      }

      else if(knockbackTimer > 0)
      {
        transform.position += knockbackDir * Time.deltaTime * knockbackSpeed;

        knockbackTimer -= Time.deltaTime;
      }
      else
      {
        knockbackDir = new Vector3(0f, 0f, 0f);
        knockbackTimer = knockbackLength;
        curState = "Burst";
      }
    }
    else if(curState == "Burst")
    {
      stunTimer -= Time.deltaTime;
      Vector2 myPos = transform.position;
      // With the defaults (stunLength 3, burstDelay 1.5), acid appears 1.5 s into the burst, and
      // spinning resumes at 3 s.
      if(stunTimer < stunLength - burstDelay && !burstOnce)
      {
        Instantiate(AcidObj, new Vector3(myPos.x, myPos.y, AcidObj.transform.position.z), AcidObj.transform.rotation);
        burstOnce = true;
      }
      if(stunTimer <= 0)
      {
        curState = "Spin";
        burstOnce = false;
        stunTimer = stunLength;
        GetComponent<Animator>().Play("RotSpin");
      }
    }

    if (invulnTimer > 0)
    {
      invulnTimer -= Time.deltaTime;
      // This gives a triangle wave. With invulnLength 0.25, the timer at 0.25 gives 0 (white), at
      // 0.125 gives 1 (full red), and at 0 gives white again.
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

    if(CurFlame != null)
    {
      // Once the remembered flame is deactivated, the next flame can cause damage again.
      if(!CurFlame.activeSelf)
      {
        CurFlame = null;
      }
    }
  }

  void OnTriggerEnter(Collider other)
  {
    if(other.CompareTag("DragonFlame"))
    {
      // Flame hits check CurFlame rather than invulnTimer, so a different flame can deal damage
      // during the flash.
      if(CurFlame == null)
      {
        CurFlame = other.gameObject;
        // Flame damage equals the player's strength from UIScript; a projectile removes exactly 1.
        curHealth -= itemScript.GetStrength();
        enemyHurtSFX.Play();
        invulnTimer = invulnLength;
      }
    }
    else if(other.CompareTag("DragonProjectile"))
    {
      if (invulnTimer <= 0)
      {
        curHealth--;
        enemyHurtSFX.Play();
        invulnTimer = invulnLength;
      }
      // The projectile is destroyed even when it does no damage during invulnerability.
      Destroy(other.gameObject);
    }
    if (other.CompareTag("Wall"))
    {
      float xReading = other.transform.position.x - gameObject.transform.position.x;
      float yReading = other.transform.position.y - gameObject.transform.position.y;
      // The wall's offset on the larger axis decides the bounce. For example, a wall at (+2, +1)
      // relative to the enemy turns xDir to -right. If the offsets are equal in size but not both
      // zero, neither direction changes.
      if (Mathf.Abs(xReading) > Mathf.Abs(yReading) && xReading > 0)
      {
        xDir = -transform.right;
      }
      else if (Mathf.Abs(xReading) > Mathf.Abs(yReading) && xReading < 0)
      {
        xDir = transform.right;
      }
      else if (Mathf.Abs(xReading) < Mathf.Abs(yReading) && yReading > 0)
      {
        yDir = -transform.up;
      }
      else if ((Mathf.Abs(xReading) < Mathf.Abs(yReading) && yReading < 0) || (xReading == 0 && yReading == 0))
      {
        yDir = transform.up;
      }
    }
  }

  void OnTriggerStay(Collider other)
  {
    if (other.CompareTag("Player"))
    {
      // Knockback only starts from Spin, while no knockback direction is set, and only while the
      // player is not jumping.
      if (curState == "Spin" && knockbackDir == new Vector3(0f, 0f, 0f) && !playerScript.IsJumping())
      {
        float xReading = other.transform.position.x - gameObject.transform.position.x;
        float yReading = other.transform.position.y - gameObject.transform.position.y;
        curState = "Knockback";
        GetComponent<Animator>().Play("RotPause");
        bouncePlayer.Play();

        // The enemy is pushed along the larger offset axis, away from the player. For example, a
        // player at (+2, +1) relative to it gives a knockback direction of -right.
        if (Mathf.Abs(xReading) > Mathf.Abs(yReading) && xReading > 0)
        {
          knockbackDir = -transform.right;
        }
        else if (Mathf.Abs(xReading) > Mathf.Abs(yReading) && xReading < 0)
        {
          knockbackDir = transform.right;
        }
        else if (Mathf.Abs(xReading) < Mathf.Abs(yReading) && yReading > 0)
        {
          knockbackDir = -transform.up;
        }
        else if ((Mathf.Abs(xReading) < Mathf.Abs(yReading) && yReading < 0) || (xReading == 0 && yReading == 0))
        {
          knockbackDir = transform.up;
        }
      }
    }
  }
}
