/*
 * Runs the title screen with two independent fades. A full-screen overlay fades in from black at
 * start and back to black when Return or Escape is pressed. A title overlay repeatedly fades to
 * black, moves titleScroll to the next of four positions and fades back. Update reads input, then
 * advances ScreenAlphaControl and TitleControl each frame. Once the screen overlay reaches full
 * alpha, Escape quits the application and Return loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScript : MonoBehaviour
{
    [SerializeField] private GameObject screenFade;
    [SerializeField] private GameObject titleFade;
    private SpriteRenderer screenRend;
    private SpriteRenderer titleRend;
    private string curInput = "None";
    private string screenState = "FadeIn";
    /// <summary>
    /// Starts opaque black to match the colour Awake gives screenRend.
    /// </summary>
    private Color screenAlpha = Color.black;
    [SerializeField] private float screenFadeSpeed = 1f;
    private string titleState = "Idle";
    private Color titleAlpha = Color.black;
    [SerializeField] private float titleFadeSpeed = 1f;
    [SerializeField] private GameObject titleScroll;
    [SerializeField] private float[] titleTransitionDelays;
    private float titleTimer;
    private int curTitle;
    [SerializeField] private GameObject PressStart;

    private void Awake()
    {
        screenRend = screenFade.GetComponent<SpriteRenderer>();
        titleRend = titleFade.GetComponent<SpriteRenderer>();
        screenRend.color = Color.black;
        titleAlpha.a = 0;
        titleRend.color = titleAlpha;
    }

    private void Update()
    {
        // The FadeOut guard locks in the first key pressed, so the other key cannot change the
        // action during the fade.
        if(Input.GetKeyDown(KeyCode.Return) && screenState != "FadeOut")
        {
            curInput = "Return";
            screenState = "FadeOut";
        }
        if (Input.GetKeyDown(KeyCode.Escape) && screenState != "FadeOut")
        {
            curInput = "Escape";
            screenState = "FadeOut";
        }

        ScreenAlphaControl();
        TitleControl();
    }

    private void ScreenAlphaControl()
    {
        if (screenState == "FadeIn")
        {
            screenAlpha.a -= Time.deltaTime * screenFadeSpeed;
            if (screenAlpha.a <= 0f)
            {
                screenAlpha.a = 0f;
                screenState = "Idle";
            }
            screenRend.color = screenAlpha;
        }

        if (screenState == "FadeOut")
        {
            screenAlpha.a += Time.deltaTime * screenFadeSpeed;
            // Alpha is not clamped in this state, so it keeps rising past 1 while the chosen
            // action fires each frame.
            if (screenAlpha.a >= 1f)
            {
                if (curInput == "Escape")
                {
                    Application.Quit();
                }
                else if (curInput == "Return")
                {
                    SceneManager.LoadScene(1);
                }
            }
            screenRend.color = screenAlpha;
        }
    }
    
    private void TitleControl()
    {
        if(titleState == "Idle")
        {
            titleTimer += Time.deltaTime;
            // curTitle cycles 0 to 3, so titleTransitionDelays needs at least four entries. A
            // delay of 3 starts the fade after 3 seconds on that title.
            if(titleTimer >= titleTransitionDelays[curTitle])
            {
                titleTimer = 0f;
                titleState = "FadeOut";
            }
        }
        else if(titleState == "FadeOut")
        {
            titleAlpha.a += Time.deltaTime * titleFadeSpeed;
            if (titleAlpha.a >= 1f)
            {
                titleState = "FadeIn";
                curTitle += 1;
                // Wraps after the fourth title, back to the first.
                if(curTitle > 3)
                {
                    curTitle = 0;
                }
                Vector3 scrollPos = titleScroll.transform.localPosition;
                // Titles are 10 units apart on local y, so curTitle 2 puts the scroll at y = 20.
                // The move happens while the title overlay is at full alpha.
                titleScroll.transform.localPosition = new Vector3(scrollPos.x, curTitle * 10, scrollPos.z);
                // PressStart is shown after the first title change and stays on.
                if (PressStart.activeSelf == false)
                {
                    PressStart.SetActive(true);
                }
            }
            titleRend.color = titleAlpha;
        }
        else if (titleState == "FadeIn")
        {
            // Fade-in starts from wherever fade-out stopped, possibly slightly above 1, and is
            // clamped at 0.
            titleAlpha.a -= Time.deltaTime * titleFadeSpeed;
            if (titleAlpha.a <= 0f)
            {
                titleAlpha.a = 0f;
                titleState = "Idle";
            }
            titleRend.color = titleAlpha;
        }
    }
}
