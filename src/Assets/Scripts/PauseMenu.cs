/*
 * Runs a four-entry pause menu: W/S or the arrow keys move a cursor that wraps around, and Enter,
 * Space, Z or Slash picks the entry. Entry 0 resumes play, entries 1 and 2 load build scenes 1 and
 * 0 after removing the ProgressManager object, and entry 3 quits the application. Resuming and
 * loading both reset Time.timeScale to 1 and unpause the AudioListener.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    int cursorPos;
    int prevPos;
    [SerializeField] GameObject cursor;
    [SerializeField] GameObject PausePlayer;
    [SerializeField] AudioClip pauseSFX;
    [SerializeField] AudioClip cursorSFX;
    [SerializeField] AudioClip selectSFX;
    private AudioSource pauseAudio;
    private void Awake()
    {
        pauseAudio = PausePlayer.GetComponent<AudioSource>();
        // Lets the menu's own audio source keep playing while AudioListener.pause silences the
        // rest.
        pauseAudio.ignoreListenerPause = true;
    }
    void OnEnable()
    {
        // Each time the menu is shown, the cursor starts again on the first entry.
        cursorPos = 0;
        prevPos = 0;
        cursor.transform.localPosition = new Vector3(0f, 1f, -1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            cursorPos += 1;
        }
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            cursorPos -= 1;
        }
        // Wrapping makes Down on the last entry go to entry 0, and Up on entry 0 go to entry 3.
        if (cursorPos > 3)
        {
            cursorPos = 0;
        }
        else if (cursorPos < 0)
        {
            cursorPos = 3;
        }
        if (prevPos != cursorPos)
        {
            prevPos = cursorPos;
            // Entries are one unit apart, so positions 0 to 3 map to local y values of 1, 0, -1
            // and -2.
            cursor.transform.localPosition = new Vector3(0f, 1 - cursorPos, -1f);
        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Slash))
        {
            if (cursorPos == 0)
            {
                Time.timeScale = 1;
                AudioListener.pause = false;
                gameObject.SetActive(false);
            } 
            else if (cursorPos == 1)
            {
                Time.timeScale = 1;
                AudioListener.pause = false;
                // Destroying it means the next ProgressManager to wake sees the old Instance
                // compare equal to null under Unity's rules, and it takes over with fresh
                // progress.
                if (ProgressManager.Instance.gameObject != null)
                {
                    Destroy(ProgressManager.Instance.gameObject);
                }
                SceneManager.LoadScene(1);
            }
            else if (cursorPos == 2)
            {
                Time.timeScale = 1;
                AudioListener.pause = false;
                if (ProgressManager.Instance.gameObject != null)
                {
                    Destroy(ProgressManager.Instance.gameObject);
                }
                SceneManager.LoadScene(0);
            }
            else if (cursorPos == 3)
            {
                Application.Quit();
            }
        }
    }
}
