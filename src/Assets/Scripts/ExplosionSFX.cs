/*
 * Lets a sound effect play to its end on its own, then removes its object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExplosionSFX : MonoBehaviour
{
  AudioSource curAudio;

  void Start()
  {
    // Detaching from the parent means destroying the parent no longer destroys this object and
    // cuts the sound short.
    transform.SetParent(null);
    curAudio = GetComponent<AudioSource>();
  }

  void Update()
  {
    // The check is skipped while time is frozen, so a sound stopped during a pause does not remove
    // the object.
    if(Time.timeScale > 0)
    {
      if (!curAudio.isPlaying)
      {
        Destroy(gameObject);
      }
    }
  }
}
