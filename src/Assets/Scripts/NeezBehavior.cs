using UnityEngine;

/// <summary>
/// Drifts straight toward the player with random jitter and dies to any flame or projectile hit. On
/// the title screen it chases the BeeHouseTracker object instead and never switches animation.
/// </summary>
public class NeezBehavior : MonoBehaviour
{
  [SerializeField]
  [Tooltip("The lower the number, the more it vibrates")]
  [Range(0.1f,100)]
  private float vibration = 3; //How much Neez vibrates in flight
  [SerializeField]
  private float speed = 0.035f;
  [SerializeField]
  private GameObject DeathFX; //Effect given when Neez dies
  private GameObject playerChar; //Retrieves player's exact position
  private Animator neezAnim; //Retrieves animator component later
  private string curAnim; //Used to control which animation is playing
  private bool newAnim; //Checks for new animations
  private AudioSource enemyHurtSFX; //Retrieves audio component later
  private bool titleNeez; //Used for the Title Screen this enemy is in

  void Start()
  {
      neezAnim = GetComponent<Animator>();
    
      if(FindObjectOfType<TestMovement>() != null)
      {
          playerChar = FindObjectOfType<TestMovement>().gameObject;
          // The hurt sound is only set when a player exists.
          enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
      }
      
      else
      {
          playerChar = FindObjectOfType<BeeHouseTracker>().gameObject;
          titleNeez = true;
          neezAnim.Play("FlyRight");
      }
  }

    //Handles Neez's movement towards the player
    void Update() //Update is called once per frame
    {
        // Skips movement and animation switching while time is paused.
        if(Time.timeScale != 0)
        {
            if(!titleNeez)
            {
                if(playerChar.transform.position.x < transform.position.x)
                {
                    if(curAnim != "FlyLeft")
                    {
                        newAnim = true;
                        curAnim = "FlyLeft";
                    }
                }
                
                else
                {
                    if(curAnim != "FlyRight")
                    {
                        newAnim = true;
                        curAnim = "FlyRight";
                    }
                }
                
                // Play is only called when the facing changes, so the animation is not restarted
                // every frame.
                if(newAnim == true)
                {
                    newAnim = false;
                    neezAnim.Play(curAnim);
                }
            }
            
            
            //Movement behavior
            Vector3 enemyMovement;
            
            enemyMovement = Vector3.MoveTowards(transform.position, playerChar.transform.position, speed * Time.deltaTime);
            // z is kept, so only x and y approach the target.
            transform.position = new Vector3(enemyMovement.x, enemyMovement.y, transform.position.z);

            // The integer overload gives -10 to 10, so one frame's offset is at most 10 /
            // vibration * deltaTime. At vibration 3 and 60 fps that is about 0.056 units, against
            // roughly 0.0006 of chase. A lower vibration gives larger jitter.
            float genVibrationX = Random.Range(-10, 11) / vibration * Time.deltaTime;
            float genVibrationY = Random.Range(-10, 11) / vibration * Time.deltaTime;

            transform.position += new Vector3(genVibrationX, genVibrationY, 0);
        }
    }

    //Handles Neez's death upon being hit
    private void OnTriggerEnter(Collider other)
    {
        // There is no health, so a single hit kills.
        if(other.CompareTag("DragonFlame") || other.CompareTag("DragonProjectile"))
        {
            enemyHurtSFX.Play();
            Instantiate(DeathFX, new Vector3(transform.position.x, transform.position.y, 0), DeathFX.transform.rotation);
            gameObject.SetActive(false);
        }
    }

}
