/*
 * Refills the player's health through UIScript and spawns HealingHearts each time this object is
 * re-enabled, but only if health is below the maximum.
 */
using UnityEngine;

public class FairyHeal : MonoBehaviour
{
  [SerializeField] private GameObject HealingHearts;

  UIScript health;
  private bool startBuffer;

  void Awake()
  {
    health = FindObjectOfType<UIScript>();
  }

  void OnEnable()
  {
    // startBuffer is false on the very first enable, so the object's initial activation never
    // heals.
    if(startBuffer)
    {

      // At full health nothing happens, so no hearts effect is spawned.
      if (health.GetHealth() < health.GetMaxHealth())
      {
        health.RefreshHealth();
        Instantiate(HealingHearts);
      }
    }
    startBuffer = true;

  }
}
