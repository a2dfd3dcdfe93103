/*
 * Runs a hidden biter tied to its parent's position. While the player stands exactly on the
 * parent's x and y, it fades itself and a backing sprite in over wakingLength and then bites.
 * Biting holds the player at the position recorded in OnEnable and calls ExitGrave every frame.
 * After bitingLength it deals one hit through UIScript and TestMovement and returns to Waking.
 */
using UnityEngine;

public class GrimmickBehavior : MonoBehaviour
{
    //public variables
    [SerializeField]
    private float wakingLength = 2.0f;
    [SerializeField]
    private float bitingLength = 1.0f;

    //private variables
    private float wakingTimer;
    private bool isWaking;
    private string curState = "Waking";
    private GameObject PlayerObj;
    [SerializeField]
    private GameObject solidBackground;
    private Vector3 playerStartPos;
    private float bitingTimer;
    private Animator objAnim;
    private SpriteRenderer objRend;
    private SpriteRenderer bgRend;
    private TestMovement playerMovement;
    private UIScript itemScript;

    private void Awake()
    {
        objAnim = GetComponent<Animator>();
        objRend = GetComponent<SpriteRenderer>();
        bgRend = solidBackground.GetComponent<SpriteRenderer>();
        itemScript = FindObjectOfType<UIScript>();
        playerMovement = FindObjectOfType<TestMovement>();
        if(FindObjectOfType<TestMovement>() != null){
            PlayerObj = playerMovement.gameObject;
        }
        else 
        {
            // Without a player this component cannot run, so it deactivates and destroys itself.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        wakingTimer = wakingLength;
        bitingTimer = bitingLength;
        // Recorded on each enable; Biting pulls the player back here, not to the parent's
        // position.
        playerStartPos = PlayerObj.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // This uses exact float equality, so the player must sit precisely on the parent's x and
        // y.
        if(PlayerObj.transform.position.x == transform.parent.transform.position.x && PlayerObj.transform.position.y == transform.parent.transform.position.y){
            isWaking = true;
        }else{
            isWaking = false;
        }
        if(curState == "Waking")
        {
            Color objClr = objRend.color;
            Color bgClr = bgRend.color;

            if(isWaking)
            {
                if(wakingTimer <= wakingLength)
                {
                    // Alpha rises as the timer drains: with wakingLength 2 and 0.5 s left, alpha
                    // is 0.75.
                    objClr.a = (wakingLength-wakingTimer)/wakingLength;
                    bgClr.a = (wakingLength-wakingTimer)/wakingLength;
                    wakingTimer -= Time.deltaTime;
                }
                if(wakingTimer < 0)
                {
                    objClr.a = 1f;
                    bgClr.a = 1f;
                    wakingTimer = wakingLength;
                    curState = "Biting";
                    objAnim.Play("GrimmickBiting");
                }
            }
            else
            {
                // Stepping off resets both the fade and the timer, so waking must start over.
                objClr.a = 0f;
                bgClr.a = 0f;
                wakingTimer = wakingLength;
            }
            objRend.color = objClr; 
            bgRend.color = bgClr;
        }
        if(curState == "Biting")
        {
            bitingTimer -= Time.deltaTime;
            PlayerObj.transform.position = playerStartPos;
            playerMovement.ExitGrave();
            
            if(bitingTimer < 0)
            {
                bitingTimer = bitingLength;
                curState = "Waking";
                itemScript.TakeDamage();
                playerMovement.DamageBlink();
                objAnim.Play("GrimmickWaking");
            }
        }
    }
}
