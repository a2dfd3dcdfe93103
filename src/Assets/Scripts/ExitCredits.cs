/*
 * Fades the screen to black and then loads the scene at build index 0, once a key is pressed after
 * the BabyDragonFade object has been switched off. Start clears any existing ProgressManager
 * instance, and Update drives the fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitCredits : MonoBehaviour
{
  [SerializeField] private GameObject BabyDragonFade;
  [SerializeField] private float fadeSpeed = 1;
  private Color fadeOut = Color.black;
  private bool returnToTitle;

  SpriteRenderer fadeRend;

  // Start is called before the first frame update
  void Start()
  {
    if(ProgressManager.Instance != null)
    {
      // This runs as the credits scene starts, so no ProgressManager instance carries over past
      // this point.
      Destroy(ProgressManager.Instance);
    }
    // The colour starts fully transparent black and is written to the sprite only after the fade
    // begins.
    fadeOut.a = 0;

    fadeRend = GetComponent<SpriteRenderer>();
  }

  // Update is called once per frame
  void Update()
  {
    // Key presses are ignored while BabyDragonFade is still active.
    if(!BabyDragonFade.activeSelf && Input.anyKeyDown)
    {
      returnToTitle = true;
    }
    if(returnToTitle)
    {
      // Alpha rises by fadeSpeed per second; with the default of 1, the fade takes about one
      // second.
      fadeOut.a += Time.deltaTime * fadeSpeed;
      fadeRend.color = fadeOut;

      // The fade keeps running every frame until the scene changes, because returnToTitle is never
      // cleared.
      if(fadeOut.a >= 1)
      {
        SceneManager.LoadScene(0);
      }
    }
  }
}
