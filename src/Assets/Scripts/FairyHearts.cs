/*
 * A hearts effect that stays centred on the player, spins, grows, then shrinks until it destroys
 * itself. Nothing changes while Time.timeScale is zero.
 */
using UnityEngine;

public class FairyHearts : MonoBehaviour
{
  Transform playerTransform;
  bool grow = true;

  // Start is called before the first frame update
  void Start()
  {
    playerTransform = FindObjectOfType<TestMovement>().gameObject.transform;
  }

  // Update is called once per frame
  void Update()
  {
    if(Time.timeScale != 0)
    {

      // Only x and y follow the player; the effect keeps its own z depth.
      transform.position = new Vector3(playerTransform.position.x, playerTransform.position.y, transform.position.z);
      // Rotates 3 degrees clockwise per frame, so the spin speed depends on the frame rate.
      transform.Rotate(0f, 0f, -3f);
      // Once the scale passes 2.5, grow stays false for good, so the effect only shrinks from then
      // on.
      if (transform.localScale.x > 2.5f)
      {
        grow = false;
      }
      if (grow)
      {
        // Scale changes by 3 units per second. For example, starting at scale 1, it passes 2.5
        // after about 0.5 s, then takes about 0.83 s more to drop below 0.
        transform.localScale += new Vector3(Time.deltaTime, Time.deltaTime, 0) * 3;
      }
      else
      {
        transform.localScale -= new Vector3(Time.deltaTime, Time.deltaTime, 0) * 3;
      }
      if (transform.localScale.x < 0)
      {
        Destroy(gameObject);
      }
    }
  }
}
