/*
 * Shows one hint at a time as a text mesh framed by border sprites, fading them in and out
 * together. Start adds nine messages whose positions match the nine usedTutorials flags and
 * pre-marks flags for hints already earned on this level or by upgrades the player holds. Each
 * frame, Update counts down timer, ChooseTutorial picks the first unmet inventory condition whose
 * flag is still false, a per-hint method sets the target alpha newAlpha, and AlphaControl and
 * SetAlpha move the shown alpha toward it. The flags, timer, timerSet and newAlpha are shared by
 * all these steps, so their order inside Update matters.
 */
using System.Collections.Generic;
using UnityEngine;

public class BetterTutorials : MonoBehaviour {
    private List<string> dialogues = new List<string>();
    [SerializeField]
    private GameObject TutorialText;
    [SerializeField]
    private GameObject[] BorderSprites;
    /// <summary>
    /// Count of enemies or players inside this object's trigger; any positive value dims visible
    /// text to half alpha.
    /// </summary>
    private int enemyOverlap;
    [SerializeField]
    private float moveDelay = 5f;
    [SerializeField]
    private float tutorialLength = 3f;
    [SerializeField]
    private float controlsLength = 10f;
    private float timer;
    /// <summary>
    /// One flag per hint, at the same index as its message in dialogues; true means the hint is
    /// finished and will not be chosen again.
    /// </summary>
    private bool[] usedTutorials = new bool[9];
    private int curTutorial;
    [SerializeField]
    private float fadeSpeed = 1f;
    /// <summary>
    /// Target alpha that curAlpha fades toward; 0 hides, 0.5 is the dimmed value, 1 is fully shown.
    /// </summary>
    private float newAlpha;
    private string fadeDirection = "Idle";
    private Color curAlpha;
    private UIScript inventory;
    private TextMesh tutorialMesh;
    private Camera camObj;
    private Vector3 camPos;
    private int curLevel;
    private TestMovement playerScript;
    private List<SpriteRenderer> borderAlpha = new List<SpriteRenderer>();
    private int startingHealth;
    /// <summary>
    /// Whether timer has been armed for the current hint; a hint's length is loaded into timer only
    /// when this is false, and completing a hint clears it.
    /// </summary>
    private bool timerSet = true;

    private void Awake() {
        TutorialText.GetComponent<Renderer>().sortingLayerName = "UI";
        playerScript = FindObjectOfType<TestMovement>();
    }

    // Start is called before the first frame update
    private void Start() {
        //Generic movement tutorial
        dialogues.Add("Use arrow keys or WASD to move.");
        //Fire tutorial
        dialogues.Add("Use space bar to breathe fire!");
        //Jump tutorial
        dialogues.Add("Use the Z or ? keys to jump!");
        //Boss barrier tutorial
        dialogues.Add("Attack to disable magic barriers.");
        //Keymaster tutorial
        dialogues.Add("The magic medal shattered...");
        //Health powerup tutorial
        dialogues.Add("Health up!");
        //Strength powerup tutorial
        dialogues.Add("Extra damage to normal enemies!");
        //Defense powerup tutorial
        dialogues.Add("Block projectiles with fire!");
        //Attack powerup tutorial
        dialogues.Add("Ranged fire attack!");

        //Currently active level
        curLevel = ProgressManager.Instance.CurrentLevel();
        //Sets appropriate flags for this levels tutorials
        inventory = FindObjectOfType<UIScript>();
        camObj = Camera.main;
        for(int i = 0; i < BorderSprites.Length; i++) {
            borderAlpha.Add(BorderSprites[i].GetComponent<SpriteRenderer>());
        }

        tutorialMesh = TutorialText.GetComponent<TextMesh>();
        curAlpha = Color.white;
        // newAlpha is still 0 here, so the text and borders start fully transparent.
        curAlpha.a = newAlpha;
        // Baseline for the health-up hint, which fires once max health rises above this value.
        startingHealth = inventory.GetMaxHealth();
        // Initial countdown before the movement hint may appear.
        timer = moveDelay;

        //Already did the basics, so don't show them
        if(curLevel > 1) {
            usedTutorials[0] = true;
            usedTutorials[1] = true;
            usedTutorials[2] = true;
            usedTutorials[3] = true;
        }
        //If have the barrier key, who cares about boss barriers?
        if(curLevel == 3) {
            usedTutorials[4] = true;
        }
        // Upgrades already held at start are marked done so only newly gained ones show their
        // hint.
        if(inventory.GetStrength() > 1) {
            usedTutorials[6] = true;
        }
        //No longer with that useless old defense upgrade
        if (inventory.BetterDefense()) {
            usedTutorials[7] = true;
        }
        //No big whoop
        if (inventory.BetterAttack()) {
            usedTutorials[8] = true;
        }
        camPos = camObj.transform.position;
    }


    // Update is called once per frame
    private void Update() {
        if(timer > 0f) {
            timer -= Time.deltaTime;
        } else if(timer <= 0f && curTutorial > 0) {
            usedTutorials[curTutorial] = true;
            timerSet = false;
        }

        if(playerScript.IsGameOver()) {
            gameObject.SetActive(false);
        }

        OverlapControl();

        //Updates if camera moved
        if (camPos != camObj.transform.position) {
            camPos = camObj.transform.position;
            timer = 0f;
            enemyOverlap = 0;
        }

        ChooseTutorial();

        if (curTutorial == 0) {
            MoveTutorial();

        } else if (curTutorial == 1) {
            FireTutorial();

        } else if (curTutorial == 2) {
            JumpTutorial();

        } else if (curTutorial > 2) {
            TimedTutorial();
        }
        AlphaControl();
        SetAlpha();
    }

    private void OverlapControl() {
        // Only adjusts the target while text is showing, so a hidden hint is not made visible by
        // overlap changes.
        if(newAlpha > 0f) {
            // Clamps a count driven below zero by extra exit events.
            if (enemyOverlap < 0) {
                enemyOverlap = 0;

            } else if(enemyOverlap > 0) {
                newAlpha = .5f;

            } else {
                newAlpha = 1f;
            }
            //Updates if camera moved
            if (camPos != camObj.transform.position) {
                camPos = camObj.transform.position;
                enemyOverlap = 0;
                newAlpha = 1f;
                timer = 0f;
            }
        }
    }

    /// <summary>
    /// Conditions are tested in priority order 1 to 8 and the first whose hint is unfinished wins;
    /// if none match, curTutorial keeps its value, which starts at 0 for movement.
    /// </summary>
    private void ChooseTutorial() {
        if (inventory.BurnBushes() && !usedTutorials[1]) {
            curTutorial = 1;
            if (!timerSet) {
                timer = controlsLength;
                timerSet = true;
            }
            
        } else if (inventory.OverWater() && !usedTutorials[2]) {
            curTutorial = 2;
            if (!timerSet) {
                timer = controlsLength;
                timerSet = true;
            }
        } else if (inventory.BossAccess() && !usedTutorials[3]) {
            curTutorial = 3;
            if (!timerSet) {
                timer = tutorialLength;
                timerSet = true;
            }
        } else if (inventory.BarrierBroken() && !usedTutorials[4]) {
            // For the barrier hint, the previously chosen hint is marked finished before
            // curTutorial switches to 4, but only when no timer is armed.
            if (!timerSet) {
                usedTutorials[curTutorial] = true;
                timer = tutorialLength;
                timerSet = true;
            }
            curTutorial = 4;
        } else if (inventory.GetMaxHealth() > startingHealth && !usedTutorials[5]) {
            curTutorial = 5;
            if (!timerSet) {
                timer = tutorialLength;
                timerSet = true;
            }
        } else if (inventory.GetStrength() > 1 && !usedTutorials[6]) {
            curTutorial = 6;
            if (!timerSet) {
                timer = tutorialLength;
                timerSet = true;
            }
        } else if (inventory.BetterDefense() && !usedTutorials[7]) {
            curTutorial = 7;
            if (!timerSet) {
                timer = tutorialLength;
                timerSet = true;
            }
        } else if (inventory.BetterAttack() && !usedTutorials[8]) {
            curTutorial = 8;
            if (!timerSet) {
                timer = tutorialLength;
                timerSet = true;
            }
        }

        //Sets tutorial dialogue
        tutorialMesh.text = dialogues[curTutorial];
    }

    private void MoveTutorial() {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A)
            || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D)
            || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow)
            || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow)) {

            usedTutorials[0] = true;
            timerSet = false;
        }

        // The movement hint shows only after the delay has passed without any movement key; the
        // newAlpha == 0 guard keeps the half alpha that OverlapControl may have set.
        if (timer <= 0f && !usedTutorials[0]) {
            if(newAlpha == 0f) {
                newAlpha = 1f;
            }
            
        } else if(usedTutorials[0]) {
            newAlpha = 0f;
        }
    }

    private void FireTutorial() {
        if (Input.GetKey(KeyCode.Space)) {
            usedTutorials[1] = true;
            timerSet = false;
        }

        // Fire and jump hints show at once when chosen and hide as soon as their key is pressed.
        if (!usedTutorials[1]) {
            if (newAlpha == 0f) {
                newAlpha = 1f;
            }
        } else {
            timer = 0f;
            timerSet = false;
            newAlpha = 0f;
        }
    }

    private void JumpTutorial() {
        // Jumping accepts either Z or the slash key.
        if (Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.Slash)) {
            usedTutorials[2] = true;
            timerSet = false;
        }

        if (!usedTutorials[2]) {
            if (newAlpha == 0f) {
                newAlpha = 1f;
            }
        } else {
            timer = 0f;
            timerSet = false;
            newAlpha = 0f;
        }
    }

    private void TimedTutorial() {
        // Hints 3 to 8 stay up until Update marks them finished when their timer runs out.
        if (!usedTutorials[curTutorial]) {
            if (newAlpha == 0f) {
                newAlpha = 1f;
            }

        } else {
            newAlpha = 0f;
        }
    }

    private void AlphaControl() {
        // Moves curAlpha.a by deltaTime * fadeSpeed each frame; with fadeSpeed 1 at 60 frames per
        // second, each step is about 0.017, so a full fade takes about a second.
        if (curAlpha.a < newAlpha) {
            fadeDirection = "Increase";
        } else if (curAlpha.a > newAlpha) {
            fadeDirection = "Decrease";
        } else { 
            fadeDirection = "Idle";
        }

        if (fadeDirection == "Increase") {
            curAlpha.a += (Time.deltaTime * fadeSpeed);
        } else if (fadeDirection == "Decrease") {
            curAlpha.a -= (Time.deltaTime * fadeSpeed);
        }

        //Keeps alpha within 0 and newAlpha
        if ((fadeDirection == "Increase" && curAlpha.a > newAlpha)
            || (fadeDirection == "Decrease" && curAlpha.a < newAlpha)) {

            curAlpha.a = newAlpha;
            fadeDirection = "Idle";
        }
    }

    private void SetAlpha() {
        if(newAlpha == 0f && curAlpha.a != 0f && fadeDirection == "Idle") {
            curAlpha.a = 0f;
        }
        // curAlpha stays white in colour and only its alpha changes; renderers are written only
        // when the value differs from the mesh's current colour.
        if (tutorialMesh.color != curAlpha) {
            for(int i = 0; i < borderAlpha.Count; i++) {
                borderAlpha[i].color = curAlpha;
            }
            tutorialMesh.color = curAlpha;
        }
    }

    //Controls fade in/out if enemies inside labels
    private void OnTriggerEnter(Collider other) {
        if(other.CompareTag("Enemy") || other.CompareTag("Player")) {
            enemyOverlap++;
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Enemy") || other.CompareTag("Player")) {
            enemyOverlap--;
        }
    }
    private void OnTriggerStay(Collider other) {
        // Restores a positive count if an enter event was missed or the count was reset by a
        // camera move while something is still inside.
        if ((other.CompareTag("Enemy") || other.CompareTag("Player")) && enemyOverlap <= 0) {
            enemyOverlap = 1;
        }
    }
}
