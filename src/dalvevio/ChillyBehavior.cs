/*
 * Turns an enemy toward the player every frame. When a ray or sphere cast in that direction finds
 * the player, the enemy switches to a gust state and plays a looping wind sound. The state and
 * facing are passed each frame to TestMovement.WindBlowing. CheckForPlayer sets curState and
 * windDirection as side effects, so Update resets curState to Look first and a gust lasts only
 * while the player is detected.
 */
using UnityEngine;

public class ChillyBehavior : MonoBehaviour
{
    private string curState = "Look";
    [SerializeField]
    private float raycastSize = 1f;
    private RaycastHit checkMovement;
    private string facing = "Down";
    [SerializeField]
    private float windSpeed = 4f;
    private Vector3 windDirection;
    private bool canPlayerMove = true;

    private GameObject PlayerObj;
    private TestMovement moveScript;
    private Animator objAnim;
    private AudioSource windSFX;
    // Start is called before the first frame update
    void Start()
    {
        if (FindObjectOfType<TestMovement>() != null)
        {
            PlayerObj = FindObjectOfType<TestMovement>().gameObject;
            moveScript = PlayerObj.GetComponent<TestMovement>();
        }
        else
        {GetComponent<ChillyBehavior>().enabled = false; }
        objAnim = GetComponent<Animator>();
        windSFX = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        string prevState = curState;
        Vector3 prevWindDir = windDirection;

        // Faces the player along whichever axis has the larger gap; a tie counts as vertical.
        if (Mathf.Abs(transform.position.x - PlayerObj.transform.position.x) > Mathf.Abs(transform.position.y - PlayerObj.transform.position.y))
        {
            if (transform.position.x > PlayerObj.transform.position.x)
            {
                facing = "Left";
            }
            else
            {
                facing = "Right";
            }
        }
        else
        {
            if (transform.position.y < PlayerObj.transform.position.y)
            {
                facing = "Up";
            }
            else
            {
                facing = "Down";
            }
        }

        curState = "Look";
        if (facing == "Left")
        {
            CheckForPlayer(checkMovement, -transform.right);
        }
        else if (facing == "Right")
        {
            CheckForPlayer(checkMovement, transform.right);
        }
        else if (facing == "Up")
        {
            CheckForPlayer(checkMovement, transform.up);
        }
        else if (facing == "Down")
        {
            CheckForPlayer(checkMovement, -transform.up);
        }

        // Clearing loop lets a clip that is already playing finish and then stop, rather than
        // cutting it off.
        if (curState != "Gust")
        {
            windSFX.loop = false;
        }
        objAnim.Play("Chilly" + curState + facing);
        

        
        //WIND PUSH MECHANIC
        moveScript.WindBlowing(curState, facing);
    }

    private void CheckForPlayer(RaycastHit hitInfo, Vector3 whichWay)//SEES IF PLAYER IS FACING THIS OBJECT
    {
        int mask = (1 << 8) | (1 << 10);
        Vector3 raycastOffset = new Vector3(0f, 0f, 0f);
        bool greaterRange = false;

        // When the player is sliding across the wind's path, a thin ray shifted in the slide
        // direction replaces the centered sphere cast. The shift is .45 for vertical wind and .25
        // for horizontal wind.
        if (whichWay == transform.up || whichWay == -transform.up)
        {
            if (moveScript.IsSliding() == "Left")
            {
                raycastOffset = new Vector3(-.45f, 0f, 0f);
                greaterRange = true;
            }
            else if (moveScript.IsSliding() == "Right")
            {
                raycastOffset = new Vector3(.45f, 0f, 0f);
                greaterRange = true;
            }
        }
        if (whichWay == transform.right || whichWay == -transform.right)
        {
            if (moveScript.IsSliding() == "Up")
            {
                raycastOffset = new Vector3(0f, .25f, 0f);
                greaterRange = true;
            }
            else if (moveScript.IsSliding() == "Down")
            {
                raycastOffset = new Vector3(0f, -.25f, 0f);
                greaterRange = true;
            }
        }


        if (greaterRange)
        {
            if (Physics.Raycast(transform.position + raycastOffset, whichWay, out hitInfo, raycastSize, mask) && hitInfo.collider.gameObject.CompareTag("Player"))
            {
                windDirection = whichWay;
                curState = "Gust";

                // The clip is started only if it is not already playing, so a continuing gust does
                // not restart the sound each frame.
                if (!windSFX.isPlaying)
                {
                    windSFX.Play();
                    windSFX.loop = true;
                }
            }
        }
        else
        {
            // Default detection sweeps a sphere of radius .25 over raycastSize along the facing,
            // so the player can be caught slightly off the center line.
            if (Physics.SphereCast(transform.position, .25f, whichWay, out hitInfo, raycastSize, mask) && hitInfo.collider.gameObject.CompareTag("Player"))
            {
                windDirection = whichWay;
                curState = "Gust";

                if (!windSFX.isPlaying)
                {
                    windSFX.Play();
                    windSFX.loop = true;
                }
            }
        }
    }
}
