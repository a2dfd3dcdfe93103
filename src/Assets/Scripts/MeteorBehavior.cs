using UnityEngine;

/// <summary>
/// Rises until 10 units above the camera, then reappears 11 units above the player's position at
/// that moment and falls onto a fixed target marker.
/// </summary>
public class MeteorBehavior : MonoBehaviour
{
    [SerializeField]
    private float speed = 1; //Speed of the meteor
    [SerializeField]
    private GameObject MeteorSprite; //Sprite to be used in attack
    [SerializeField]
    private GameObject Target; //Impact location of the meteor
    [SerializeField]
    private GameObject Explosion; //Explosion to be played upon impact
    private GameObject PlayerObj; //Player object to retrieve the character's current position
    private string curState = "Launch"; //Retrieves the current state of the meteor
    private Camera camObj; //Used for keeping the meteor's position relative
    private Vector3 camPos; //Used to tell when the attack ends

    //Retrieves player character object
    private void Start()
    {
        if(FindObjectOfType<TestMovement>() != null)
        {
            PlayerObj = FindObjectOfType<TestMovement>().gameObject;
        }
    }

    //Anchors the meteor to the camera
    private void OnEnable()
    {
        // The camera position captured on activation; any camera movement afterwards removes the
        // meteor.
        camObj = Camera.main;
        camPos = camObj.transform.position;
    }

    //Handles the meteor's state
    void Update()
    {
      //Destroys the meteor if the camera moves
      if(camPos != camObj.transform.position)
      {
          // Destroy takes effect at the end of the frame, so the rest of Update still runs once.
          Destroy(gameObject);
      }

      //Used for launching the meteor
      if(curState == "Launch")
      {
          MeteorSprite.transform.position += transform.up * Time.deltaTime * speed;

          //Handles specific placement at the top of the screen
          if(MeteorSprite.transform.position.y >= camPos.y + 10)
          {
              // Without a player there is nothing to aim at, so the meteor is removed rather than
              // falling.
              if(PlayerObj != null)
                {
                  Target.SetActive(true);
                  // The landing spot is locked in here; later player movement does not change
                  // where it lands.
                  Target.transform.position = new Vector3(PlayerObj.transform.position.x, PlayerObj.transform.position.y, Target.transform.position.z);
                  MeteorSprite.transform.position = new Vector3(Target.transform.position.x, Target.transform.position.y + 11, MeteorSprite.transform.position.z);
                  MeteorSprite.transform.Rotate(0, 0, 180);
                  curState = "Fall";
              }
              
              else
              {
                  Destroy(gameObject);
              }

          }

      }
        
      //Used for falling back down
      else if(curState == "Fall")
        {
          if(PlayerObj != null)
          {
              MeteorSprite.transform.position -= transform.up * Time.deltaTime * speed; //Adjusts position on the screen
              
              //Handles explosion placement at the player's position
              if(MeteorSprite.transform.position.y <= Target.transform.position.y)
              {
                  // The explosion keeps its prefab z and is placed on the target, not at the
                  // sprite's last position.
                  Vector3 explosionLoc = new Vector3(Target.transform.position.x, Target.transform.position.y, Explosion.transform.position.z);
                  Instantiate(Explosion, explosionLoc, Explosion.transform.rotation);
                  Destroy(gameObject);
              }
          }

          else
          {
              Destroy(gameObject);
          }
        }
    }
}
