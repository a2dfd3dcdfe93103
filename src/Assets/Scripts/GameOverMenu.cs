/*
 * A three-entry game-over menu. On enable it resets the cursor and starts the death music. Each
 * frame it reads up and down keys to move a wrapping cursor, and reads confirm keys to load a
 * scene or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverMenu : MonoBehaviour
{
  private int cursorPos;
  private int prevPos;
  [SerializeField] private GameObject cursor;

  MusicController curMusic;

  void OnEnable()
  {
    // Both positions are reset so the menu always opens on the first entry, even when shown again.
    cursorPos = 0;
    prevPos = 0;
    cursor.transform.localPosition = new Vector3(0, 0, -1);

    curMusic = FindObjectOfType<MusicController>();
    // MusicController must exist in the scene, or this call fails.
    curMusic.DeathMusic();
  }

  void Update()
  {
    if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
    {
      cursorPos++;
    }
    if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
    {
      cursorPos--;
    }
    // The cursor wraps around: down from entry 2 goes to 0, and up from entry 0 goes to 2.
    if(cursorPos > 2)
    {
      cursorPos = 0;
    }
    else if(cursorPos < 0)
    {
      cursorPos = 2;
    }
    // The cursor object is only moved when the selection has actually changed.
    if(prevPos != cursorPos)
    {
      prevPos = cursorPos;

      // Each entry sits one unit lower than the one before; for example, entry 2 is at y = -2. z
      // stays at -1.
      cursor.transform.localPosition = new Vector3(0, (-1) * cursorPos, -1);
    }
    if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Slash))
    {
      // Entry 0 loads build index 1, entry 1 loads build index 0, and entry 2 quits the
      // application.
      if(cursorPos == 0)
      {
        SceneManager.LoadScene(1);
      }
      else if(cursorPos == 1)
      {
        SceneManager.LoadScene(0);
      }
      else if(cursorPos == 2)
      {
        Application.Quit();
      }
    }
  }
}
