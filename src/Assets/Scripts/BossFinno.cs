/*
 * A boss that loops through Hidden, Surfacing, PreAttack, PostAttack and Diving on a countdown,
 * advancing at most one state per frame. Its sprite is visible from Surfacing through Diving, but
 * its collider is on only from PreAttack through PostAttack, so it can be hit only then. It fires
 * one projectile on entering PostAttack. OnEnable resets state and health, and the object
 * deactivates once health reaches zero.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class BossFinno : MonoBehaviour {
    [SerializeField]
    private int finnoMaxHealth = 2;
    [SerializeField]
    private float surfacingLength = 1f;
    [SerializeField]
    private float preAttackLength = 1.5f;
    [SerializeField]
    private float postAttackLength = 1.5f;
    [SerializeField]
    private float divingLength = 1f;
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    private Vector2 hiddenLength;
    private string curState = "Hidden";
    private int finnoCurHealth;
    private Animator finnoAnim;
    private SpriteRenderer finnoRend;
    private BoxCollider finnoCollider;
    private UIScript itemScript;
    //Randomly generated
    private float timer;
    //SFX
    private AudioSource enemyHurtSFX;

    private void Awake() {
        itemScript = FindObjectOfType<UIScript>();

        finnoRend = GetComponent<SpriteRenderer>();
        finnoCollider = GetComponent<BoxCollider>();
        finnoAnim = GetComponent<Animator>();

        enemyHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(0).GetComponent<AudioSource>();
    }

    private void OnEnable() {
        finnoAnim.Play("GoldFiskDive");
        curState = "Hidden";
        finnoRend.enabled = false;
        finnoCollider.enabled = false;
        finnoCurHealth = finnoMaxHealth;
        // The hidden time is random, between hiddenLength.x and hiddenLength.y seconds.
        timer = Random.Range(hiddenLength.x, hiddenLength.y);
    }

    // Update is called once per frame
    private void Update() {
        timer -= Time.deltaTime;
        if(timer <= 0f) {
            if (curState == "Hidden") {
                curState = "Surfacing";
                finnoRend.enabled = true;
                timer = surfacingLength;

            } else if (curState == "Surfacing") {
                curState = "PreAttack";
                finnoAnim.Play("GoldFiskSurface");
                finnoCollider.enabled = true;
                timer = preAttackLength;

            } else if (curState == "PreAttack") {
                curState = "PostAttack";
                Vector3 pos = new Vector3(transform.position.x, transform.position.y, projectile.transform.position.z);
                // Quaternion.Euler(0, 0, 0) is the identity, so the projectile takes this object's
                // rotation and parent, and its z comes from the projectile prefab.
                Instantiate(projectile, pos, transform.rotation * Quaternion.Euler(0f, 0f, 0f), transform.parent);
                timer = postAttackLength;

            } else if (curState == "PostAttack") {
                curState = "Diving";
                finnoAnim.Play("GoldFiskDive");
                finnoCollider.enabled = false;
                timer = divingLength;

            } else if (curState == "Diving") {
                curState = "Hidden";

                finnoRend.enabled = false;
                timer = Random.Range(hiddenLength.x, hiddenLength.y);
            }
        }

        if(finnoCurHealth <= 0) {
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("DragonFlame")) {
            // Flame damage scales with the player's strength, while projectiles always take away 1
            // health and are destroyed.
            finnoCurHealth -= itemScript.GetStrength();
            enemyHurtSFX.Play();

        } else if (other.CompareTag("DragonProjectile")) {
            finnoCurHealth--;
            enemyHurtSFX.Play();
            Destroy(other.gameObject);
        }
    }
}
