/*
 * Shows one tutorial hint at a time, moving from movement, to firing, to jumping, to a timed final
 * hint as the inventory reports bushes burned, being over water and a barrier broken. Each frame
 * it runs the current hint's rule to pick a target alpha and dims that target while enemies or the
 * player overlap the hint area. It then fades a shared colour toward the target and applies it to
 * every border sprite and the current text. It deactivates itself on game over.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    [SerializeField] private GameObject[] BorderSprites;
    [SerializeField] private GameObject[] TutorialTexts;
    private List<SpriteRenderer> borderAlpha = new List<SpriteRenderer>();
    /// <summary>
    /// Parallel to TutorialTexts and indexed by curTutorial, so it needs an entry for each of the
    /// four hints.
    /// </summary>
    private List<TextMesh> textAlpha = new List<TextMesh>();

    [SerializeField] private float moveDelay = 5.0f;
    [SerializeField] private float tutorialDelay = 5.0f;
    [SerializeField] private float fadeSpeed = 1.0f;

    /// <summary>
    /// The number of enemies and players inside this trigger, counted by the enter and exit
    /// handlers below.
    /// </summary>
    private int enemyOverlap;
    private float delayTimer;
    private int curTutorial = 0;
    private bool hasMoved = false;
    private bool hasAttacked = false;
    private bool hasJumped = false;
    /// <summary>
    /// setAlpha is the target opacity; curAlpha.a is the displayed opacity, which AlphaControl
    /// moves toward it.
    /// </summary>
    private float setAlpha = 0.0f;
    private Color curAlpha;
    private string fadeDirection = "Idle";
    private UIScript inventory;
    
    private Camera camObj;
    private Vector3 camPos;
    private int curLevel;
    private TestMovement playerScript;

    private void Awake()
    {
        for (int i = 0; i < TutorialTexts.Length; i++)
        {
            TutorialTexts[i].GetComponent<Renderer>().sortingLayerName = "UI";
        }
        playerScript = FindObjectOfType<TestMovement>();
    }

    private void Start()
    {
        curLevel = ProgressManager.Instance.CurrentLevel();
        inventory = FindObjectOfType<UIScript>();
        camObj = Camera.main;
        
        for (int i = 0; i < BorderSprites.Length; i++)
        {
            borderAlpha.Add(BorderSprites[i].GetComponent<SpriteRenderer>());
        }

        for (int i = 0; i < TutorialTexts.Length; i++)
        {
            textAlpha.Add(TutorialTexts[i].GetComponent<TextMesh>());
        }

        curAlpha = Color.white;
        curAlpha.a = setAlpha;
    }

    /// <summary>
    /// Order matters: the hint index and target alpha are settled before the fade step, and the
    /// colour is written last.
    /// </summary>
    private void Update()
    {
        if (playerScript.IsGameOver())
        {
            gameObject.SetActive(false);
        }
        OverlapControl();
        ChooseTutorial();
        if (curTutorial == 0)
        {
            MoveTutorial();
        }
        else if (curTutorial == 1)
        {
            FireTutorial();
        }
        else if (curTutorial == 2)
        {
            JumpTutorial();
        }
        else if (curTutorial == 3)
        {
            ThunderTutorial();
        }
        AlphaControl();
        SetAlpha();
    }

    private void OverlapControl()
    {
        // Only a showing hint is dimmed, to 0.5 while anything overlaps. A camera move since the
        // last check resets the count and restores full opacity.
        if (setAlpha > 0)
        {
            if (enemyOverlap < 0)
            {
                enemyOverlap = 0;
            }
            else if (enemyOverlap > 0)
            {
                setAlpha = 0.5f;
            }
            else
            {
                setAlpha = 1.0f;
            }

            if (camPos != camObj.transform.position)
            {
                camPos = camObj.transform.position;
                enemyOverlap = 0;
                setAlpha = 1.0f;
            }
        }
    }

    private void ChooseTutorial()
    {
        if (curTutorial == 0)
        {
            if (inventory.BurnBushes())
            {
                curTutorial++;
            }
        }
        else if (curTutorial == 1)
        {
            if (inventory.OverWater())
            {
                curTutorial++;
            }
        }
        else if (curTutorial == 2)
        {
            if (inventory.BarrierBroken())
            {
                curTutorial++;
            }
        }
    }

    private void MoveTutorial()
    {
        // The move hint only appears on level 1, after moveDelay seconds pass without any WASD or
        // arrow key.
        if (curLevel == 1)
        {
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) ||
            Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow) ||
            Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow))
            {
                hasMoved = true;
            }

            // delayTimer keeps counting here and is shared with the later hints; JumpTutorial
            // zeroes it.
            delayTimer += Time.deltaTime;
            if (delayTimer > moveDelay && hasMoved == false)
            {
                if (setAlpha == 0)
                {
                    setAlpha = 1;
                }
            }
            else if (hasMoved)
            {
                setAlpha = 0;
            }
        }
    }

    private void FireTutorial()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            hasAttacked = true;
        }

        if (hasAttacked == false)
        {
            if (setAlpha == 0)
            {
                setAlpha = 1;
            }
        }
        else
        {
            setAlpha = 0;
        }
    }

    private void JumpTutorial()
    {
        if (Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.Slash))
        {
            hasJumped = true;
        }

        if (hasJumped == false)
        {
            if (setAlpha == 0)
            {
                setAlpha = 1;
            }
        }
        else
        {
            // Zeroing delayTimer once the player jumps gives ThunderTutorial a fresh timer when
            // the hint index advances.
            delayTimer = 0.0f;
            setAlpha = 0;
        }
    }

    private void ThunderTutorial()
    {
        // The final hint shows until delayTimer reaches tutorialDelay, then hides for good.
        if (delayTimer < tutorialDelay)
        {
            if (setAlpha == 0)
            {
                setAlpha = 1;
            }
            delayTimer += Time.deltaTime;
        }
        else
        {
            setAlpha = 0;
        }
    }

    private void AlphaControl()
    {
        // Fades move by fadeSpeed alpha per second. With fadeSpeed 1, a fade from 0 to 1 takes
        // about a second, and the clamp below stops it exactly on the target.
        if (curAlpha.a < setAlpha)
        {
            fadeDirection = "Increase";
        }
        else if (curAlpha.a > setAlpha)
        {
            fadeDirection = "Decrease";
        }
        else
        {
            fadeDirection = "Idle";
        }

        if (fadeDirection == "Increase")
        {
            curAlpha.a += Time.deltaTime * fadeSpeed;
        }
        else if (fadeDirection == "Decrease")
        {
            curAlpha.a -= Time.deltaTime * fadeSpeed;
        }

        if ((fadeDirection == "Increase" && curAlpha.a > setAlpha) ||
            (fadeDirection == "Decrease" && curAlpha.a < setAlpha))
        {
            curAlpha.a = setAlpha;
            fadeDirection = "Idle";
        }
    }

    private void SetAlpha()
    {
        if (setAlpha == 0 && curAlpha.a != 0 && fadeDirection == "Idle")
        {
            curAlpha.a = 0;
        }

        // The borders and the text share one colour, which is written only when it differs from
        // the current text's colour.
        if (textAlpha[curTutorial].color != curAlpha)
        {
            for (int i = 0; i < borderAlpha.Count; i++)
            {
                borderAlpha[i].color = curAlpha;
            }
            textAlpha[curTutorial].color = curAlpha;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Both enemies and the player count as overlaps, and each enter must be matched by an exit
        // for the count to return to zero.
        if (other.CompareTag("Enemy") || other.CompareTag("Player"))
        {
            enemyOverlap++;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("Player"))
        {
            enemyOverlap--;
        }
    }
}
