/*
 * A boss that fastens onto the player: while the animator is in JackWaking it sits at the player's
 * position plus an offset and fades in its sprite and a solid background over wakingLength, then
 * plays JackBiting. Each time the animator reports JackBitten, one cycle is counted; the harder
 * variant bites again at once except on its last cycle, and otherwise the wake and fade-in start
 * over. After totalCycles cycles, the background fades out over wakingLength and the object
 * deactivates. HitBoxManager keeps only the collider that matches the current sprite active.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BossGrimmick : MonoBehaviour {
    [SerializeField]
    private bool harderVariant;
    [SerializeField]
    private float wakingLength = 2f;
    [SerializeField]
    private float bitingLength = 1f;
    [SerializeField]
    private GameObject[] ObjColliders = new GameObject[3];
    [SerializeField]
    private int totalCycles = 3;
    [SerializeField]
    private GameObject solidBackground;
    [SerializeField]
    private Sprite[] potentialSprites = new Sprite[3];
    private Animator objAnim;
    private SpriteRenderer objRend;
    private SpriteRenderer bgRend;
    private TestMovement playerMovement;
    private Transform PlayerObj;
    private Vector3 playerOffset = new Vector3(0f, .5f, .05f);
    private string curState = "Waking";
    private float wakingTimer;
    private float bitingTimer;
    private bool isWaking;
    private UIScript itemScript;
    [SerializeField]
    private GameObject CollidersParent;
    private Sprite curSprite;
    private int curCycle;
    private Vector3 playerStartPos;

    private void Awake() {
        objAnim = GetComponent<Animator>();
        objRend = GetComponent<SpriteRenderer>();
        bgRend = solidBackground.GetComponent<SpriteRenderer>();
        itemScript = FindObjectOfType<UIScript>();
        playerMovement = FindObjectOfType<TestMovement>();
        PlayerObj = playerMovement.transform;
    }

    private void OnEnable() {
        wakingTimer = wakingLength;
        bitingTimer = bitingLength;
        playerStartPos = PlayerObj.position;
        // Re-enabling the object restarts the cycle count and both timers.
        curCycle = 0;
    }
    private void Update() {
        HitBoxManager();
        Color objAlpha = objRend.color;
        Color newAlpha = bgRend.color;
        if(curCycle >= totalCycles) {
            // Fade-out alpha equals wakingTimer / wakingLength, e.g. with wakingLength 2 and 0.5
            // seconds left it is 0.25.
            newAlpha.a = 1f - ((wakingLength - wakingTimer) / wakingLength);
            wakingTimer -= Time.deltaTime;
            if(wakingTimer < 0f) {
                gameObject.SetActive(false);
            }
        } else {
            if (objAnim.GetCurrentAnimatorStateInfo(0).IsName("JackWaking")) {
                transform.position = PlayerObj.position + playerOffset;
                if (!CollidersParent.activeSelf) {
                    CollidersParent.SetActive(true);
                }

                // Fade-in ratio rises from 0 to 1; the background fades only if it is not already
                // opaque, so it stays solid across later cycles.
                objAlpha.a = (wakingLength - wakingTimer) / wakingLength;
                if(newAlpha.a != 1f) {
                    newAlpha.a = (wakingLength - wakingTimer) / wakingLength;
                }
                wakingTimer -= Time.deltaTime;
                if(wakingTimer < 0f) {
                    objAlpha.a = 1f;
                    newAlpha.a = 1f;
                    wakingTimer = wakingLength;
                    objAnim.Play("JackBiting");
                }
            } else if (objAnim.GetCurrentAnimatorStateInfo(0).IsName("JackBitten")) {
                // Only the harder variant, and only before its final cycle, bites again directly
                // at the player's current position with just the first collider active.
                if(harderVariant && curCycle < totalCycles - 1) {
                    ObjColliders[1].SetActive(false);
                    ObjColliders[2].SetActive(false);
                    transform.position = PlayerObj.position + playerOffset;
                    objAnim.Play("JackBiting");
                    ObjColliders[0].SetActive(true);
                } else {
                    // Otherwise the sprite is hidden and the waking fade starts again, with all
                    // colliders turned off.
                    objAlpha.a = 0f;
                    objAnim.Play("JackWaking");
                    CollidersParent.SetActive(false);
                }
                curCycle++;
            }
        }
        objRend.color = objAlpha;
        bgRend.color = newAlpha;
    }

    //Controls which hitbox for which sprites
    private void HitBoxManager() {
        // Runs only when the sprite changes; ObjColliders[i] is active exactly when the sprite
        // equals potentialSprites[i], so potentialSprites needs at least as many entries as
        // ObjColliders.
        if(curSprite != objRend.sprite) {
            curSprite = objRend.sprite;
            for (int i = 0; i < ObjColliders.Length; i++) {
                if(curSprite == potentialSprites[i]) {
                    ObjColliders[i].SetActive(true);
                } else {
                    ObjColliders[i].SetActive(false);
                }
            }
        }
    }
}
