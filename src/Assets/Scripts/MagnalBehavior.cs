using UnityEngine;

/// <summary>
/// Each cycle erupts, then makes attacksPerCycle throws, each preceded by attackDelay. One more
/// attackDelay follows before hiding for idleLength. With the defaults that is 6 seconds of delays
/// and 3 of idle.
/// </summary>
public class MagnalBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject Projectile; //Projectile to be thrown
    [SerializeField]
    private float idleLength = 3; //How long Magnal is hidden for
    [SerializeField]
    private float attackDelay = 1.5f; //How long Magnal waits between throws
    [SerializeField]
    private int attacksPerCycle = 3; //How many times he attacks per cycle
    private string curState = "Idle"; //Tells what's currently happening
    private float stateTimer; //Timer for how long current state lasts
    private int attacksThisCycle; //Current state of attacks
    private Animator objAnim; //Magnal's animator component
    
    //Finds the animator component
    private void Start()
    {
        objAnim = GetComponent<Animator>();
    }

    //Resets values to default
    private void OnEnable()
    {
      // The first cycle starts after half the idle time.
      stateTimer = idleLength / 2;
      attacksThisCycle = 0;
      curState = "Idle";
    }

    //Changes Magnal's current state
    void Update()
    {
        stateTimer -= Time.deltaTime;

        if(stateTimer <= 0)
        {
            //Prepares attack
            if(curState == "Idle")
            {
                objAnim.Play("MagnalErupt");
                stateTimer = attackDelay;
                curState = "Delay";
            }
            
            //Launches attack
            else if(curState == "Delay" && attacksThisCycle < attacksPerCycle)
            {
                // stateTimer is not reset here, so the throw happens on the next frame.
                curState = "Attack";
            }
            
            //Creates the projectile
            else if(curState == "Attack")
            {
                Instantiate(Projectile, new Vector3(transform.position.x, transform.position.y, Projectile.transform.position.z), Projectile.transform.rotation);
                attacksThisCycle ++;
                stateTimer = attackDelay;
                curState = "Delay";
            }

            //Resets to idle
            else if(curState == "Delay" && attacksThisCycle >= attacksPerCycle)
            {
                attacksThisCycle = 0;
                objAnim.Play("MagnalIdle");
                stateTimer = idleLength;
                curState = "Idle";
            }
        }
    }
}
