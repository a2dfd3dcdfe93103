/*
 * A pickup that passes the medal named by itemName to UIScript when the player touches it, then
 * plays the shared medal sound and removes itself. The matching uses exact string comparisons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetItem : MonoBehaviour
{
  [SerializeField] private string itemName;
  UIScript inventory;

  AudioSource medalAudio;

  void Awake()
  {
    inventory = FindObjectOfType<UIScript>();
    // The sound comes from the AudioSource on the MedalSFXLocator object, so it keeps playing
    // after this pickup is destroyed.
    medalAudio = FindObjectOfType<MedalSFXLocator>().GetComponent<AudioSource>();
  }

  void OnTriggerEnter(Collider other)
  {
    if(other.CompareTag("Player"))
    {
      // Pickups are ignored once health has reached 0.
      if(inventory.GetHealth() > 0)
      {
        if(itemName == "FireMedal")
        {
          inventory.FireMedal();
        }
        else if(itemName == "WaterMedal")
        {
          inventory.WaterMedal();
        }
        else if(itemName == "ThunderMedal")
        {
          inventory.ThunderMedal();
        }
        else if(itemName == "ShieldMedal")
        {
          // The shield, sword and ranged medals also remove the scene object named
          // "HeartMedal(Clone)".
          inventory.ShieldMedal();
          Destroy(GameObject.Find("HeartMedal(Clone)"));
        }
        else if(itemName == "SwordMedal")
        {
          inventory.SwordMedal();
          Destroy(GameObject.Find("HeartMedal(Clone)"));
        }
        else if(itemName == "RangedMedal")
        {
          inventory.RangedMedal();
          Destroy(GameObject.Find("HeartMedal(Clone)"));
        }
        else if(itemName == "HeartMedal")
        {
          inventory.HeartMedal();
          // Taking the heart medal removes the FireUpgrades object instead.
          Destroy(FindObjectOfType<FireUpgrades>().gameObject);
        }
        else if(itemName == "Thunder2A")
        {
          // The number and letter are passed straight to UIScript to identify which piece of the
          // broken thunder medal this is.
          inventory.BrokenThunderMedal(2, "A");
        }
        else if(itemName == "Thunder2B")
        {
          inventory.BrokenThunderMedal(2, "B");
        }
        else if(itemName == "Thunder3A")
        {
          inventory.BrokenThunderMedal(3, "A");
        }
        else if(itemName == "Thunder3B")
        {
          inventory.BrokenThunderMedal(3, "B");
        }
        else if(itemName == "Thunder3C")
        {
          inventory.BrokenThunderMedal(3, "C");
        }
        // An itemName that matches no case still plays the sound and consumes the pickup, without
        // granting anything.
        medalAudio.Play();
        Destroy(gameObject);
      }
    }
  }
}
