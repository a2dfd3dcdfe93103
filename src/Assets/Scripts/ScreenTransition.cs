/*
 * A trigger that, when the player enters it, slides the camera one screen in a fixed direction and
 * moves the player one unit the same way. Start turns the direction string into offsets.
 * OnTriggerEnter records start and end positions and takes control away from the player. Update
 * then calls LerpScreen each frame until the camera's lerp factor passes 1, snaps the camera to
 * its end position and gives control back.
 */
using UnityEngine;

public class ScreenTransition : MonoBehaviour
{
    [SerializeField] private string whatDirection;
    private int xPos;
    private int yPos;
    private int playerX;
    private int playerY;
    [SerializeField] private GameObject camObj;
    private Vector3 startPos;
    private Vector3 endPos;
    [SerializeField] private float speed = 10.0f;
    [SerializeField] private float playerSpeed = 10.0f;
    private float startTime;
    private float distToGo;
    private bool moveScreen;

    private TestMovement playerMovement;

    private Vector3 playerStart;

    private Vector3 playerEnd;
    private float travelDist;

    void Start()
    {
        playerMovement = FindObjectOfType<TestMovement>();

        // The camera shifts 17 units horizontally or 11 vertically per transition, while the
        // player shifts only one unit. Any other string leaves all offsets at zero.
        if (whatDirection == "down")
        {
            yPos = -11;
            playerY = -1;
        }
        else if (whatDirection == "up")
        {
            yPos = 11;
            playerY = 1;
        }
        else if (whatDirection == "left")
        {
            xPos = -17;
            playerX = -1;
        }
        else if (whatDirection == "right")
        {
            xPos = 17;
            playerX = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (moveScreen == true)
        {
            playerMovement.ScreenMoving(true);
            LerpScreen();
            // distToGo is the camera's lerp factor. With speed 10 over a 17-unit path it passes 1
            // after 1.7 seconds. The camera is then snapped to endPos and the moving flag is
            // cleared.
            if (distToGo > 1f)
            {
                camObj.transform.position = endPos;
                moveScreen = false;
                playerMovement.ScreenMoving(false);
                playerMovement.AllowMovement(true);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Entry is ignored while IsCaptured returns true. Start points come from the current
        // camera and player positions, so transitions chain from wherever the last one ended.
        if (other.CompareTag("Player") && playerMovement.IsCaptured() == false)
        {
            moveScreen = true;
            startPos = camObj.transform.position;
            startTime = Time.time;
            endPos = startPos + new Vector3(xPos, yPos, 0f);
            playerMovement.AllowMovement(false);
            playerStart = playerMovement.gameObject.transform.position;
            playerEnd = playerStart + new Vector3(playerX, playerY, 0f);
        }
    }

    void LerpScreen()
    {
        // Each factor is elapsed time divided by path length, times a speed, so both move at a
        // constant rate in units per second. The player's one-unit path at playerSpeed 10 finishes
        // in 0.1 seconds.
        travelDist = ((Time.time - startTime) / Vector3.Distance(playerStart, playerEnd)) * playerSpeed;
        playerMovement.gameObject.transform.position = Vector3.Lerp(playerStart, playerEnd, travelDist);
        distToGo = ((Time.time - startTime) / Vector3.Distance(startPos, endPos)) * speed;
        camObj.transform.position = Vector3.Lerp(startPos, endPos, distToGo);
    }
}
