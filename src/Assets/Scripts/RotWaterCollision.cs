/*
 * Turns splash particles on while this object overlaps at least one Water trigger, and off
 * otherwise. The overlaps are tracked as a counter that enter and exit events change.
 */
using UnityEngine;

public class RotWaterCollision : MonoBehaviour
{
  [SerializeField] private GameObject WaterSplash;
  /// <summary>
  /// Counting overlaps keeps the splash on when the object leaves one water trigger while still
  /// inside another.
  /// </summary>
  private int waterCount;

  ParticleSystem waterParticles;
  private float curEmissions;
  [SerializeField] private float maxEmissions = 100f;

  void OnEnable()
  {
    waterCount = 0;
    waterParticles = WaterSplash.GetComponent<ParticleSystem>();
    var emissionModule = waterParticles.emission;
    // This applies whatever curEmissions held from before, which is 0 on first activation.
    emissionModule.rateOverTime = curEmissions;
  }

  void Update()
  {
    var emissionModule = waterParticles.emission;
    // The rate is set to maxEmissions only on the switch from 0, and is cleared whenever the count
    // is 0.
    if (waterCount > 0 && curEmissions == 0)
    {
      curEmissions = maxEmissions;
    }
    else if (waterCount == 0)
    {
      curEmissions = 0;
    }
    else if (waterCount < 0)
    {
      // A negative count, from more exits than enters, is clamped back to 0.
      waterCount = 0;
    }
    emissionModule.rateOverTime = curEmissions;
  }

  void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Water"))
    {
      waterCount += 1;
    }
  }

  void OnTriggerExit(Collider other)
  {
    if (other.CompareTag("Water"))
    {
      waterCount -= 1;
    }
  }
}
