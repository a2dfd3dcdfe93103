/*
 * Keeps the player's health, medal powers and thunder-medal pieces, and shows them as UI objects.
 * Start loads saved progress from ProgressManager and hides unused shield-heart slots. Update
 * clamps health, redraws the 12 heart slots and awards the thunder medal once all pieces of a
 * level are collected. The medal methods set flags and show icons; shield, sword, ranged and heart
 * medals also write back to ProgressManager, and other scripts read the flags through the getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScript : MonoBehaviour {

    [SerializeField] private GameObject[] Hearts;
    private int curHealth;
    [SerializeField] private int maxHealth = 6;

    [SerializeField] private GameObject[] ShieldHearts;
    private int attackStrength = 1;

    [SerializeField] private bool burnBushes;
    [SerializeField] private bool overWater;
    [SerializeField] private bool accessBoss;
    [SerializeField] private bool attackUp;
    [SerializeField] private bool defenseUp;
    [SerializeField] private bool youWin;

    [SerializeField] private GameObject FireMedalUI;
    [SerializeField] private GameObject WaterMedalUI;
    [SerializeField] private GameObject ThunderMedalUI;
    [SerializeField] private GameObject SwordMedalUI;
    [SerializeField] private GameObject ShieldMedalUI;
    [SerializeField] private GameObject RangedMedalUI;

    [SerializeField] private GameObject HeartDrop;
    [SerializeField] private int heartDropChance = 20;

    private int thunder2Pieces;
    private int thunder3Pieces;
    private List<GameObject> ThunderPieces = new List<GameObject>();
    [SerializeField] private GameObject Thunder2A;
    [SerializeField] private GameObject Thunder2B;
    [SerializeField] private GameObject Thunder3A;
    [SerializeField] private GameObject Thunder3B;
    [SerializeField] private GameObject Thunder3C;

    [SerializeField] private GameObject Shatter1;
    [SerializeField] private GameObject Shatter2;
    // changed to true when the thunder medal is shattered
    private bool thunderShattered = false;

    [SerializeField] private GameObject HeartSFXObj;
    private AudioSource heartAudio;
    private AudioSource playerHurtSFX;

    /// <summary>
    /// Cached in Start from ProgressManager; ShatterMedal uses it.
    /// </summary>
    private int curLevel = 1;

    // Start is called before the first frame update
    void Start() {
        curLevel = ProgressManager.Instance.CurrentLevel();

        // Any level past the first starts with the fire and water medals.
        if (curLevel > 1) {
            burnBushes = true;
            FireMedalUI.SetActive(true);

            overWater = true;
            WaterMedalUI.SetActive(true);
        }

        if (ProgressManager.Instance.HasBlock()) {
            defenseUp = true;
            ShieldMedalUI.SetActive(true);
        }

        if (ProgressManager.Instance.GetStrength() > 1) {
            attackStrength = 2;
            SwordMedalUI.SetActive(true);
        }

        if (ProgressManager.Instance.HasRanged()) {
            attackUp = true;
            RangedMedalUI.SetActive(true);
        }

        maxHealth = ProgressManager.Instance.GetMaxHealth();

        // Listing all possible thunder medal pieces
        ThunderPieces.Add(Thunder2A);
        ThunderPieces.Add(Thunder2B);
        ThunderPieces.Add(Thunder3A);
        ThunderPieces.Add(Thunder3B);
        ThunderPieces.Add(Thunder3C);

        curHealth = maxHealth;

        // Rendering the default health bar based on maxHealth
        if (maxHealth < 12) {
            // Each two health above 6 uses one of three shield slots, so this hides slots 2 down
            // to (maxHealth - 6) / 2. For example, maxHealth 8 hides slots 2 and 1 and keeps 0;
            // maxHealth 6 hides all three.
            for (int i = 2; i >= (maxHealth - 6) / 2; i--) {
                ShieldHearts[i].SetActive(false);
            }
        }

        heartAudio = HeartSFXObj.GetComponent<AudioSource>();
        // The hurt sound is the AudioSource on the second child of the scene's MusicController, so
        // such an object must exist when Start runs.
        playerHurtSFX = FindObjectOfType<MusicController>().transform.GetChild(1).GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {
        // Clamping here also catches values set elsewhere, such as TakeDamage taking health below
        // 0.
        if (curHealth > maxHealth) {
            curHealth = maxHealth;
        } else if (curHealth < 0) {
            curHealth = 0;
        }

        for (int i = 0; i < curHealth; i++) {
            Hearts[i].SetActive(true);
        }

        // The heart array is assumed to have 12 slots; every slot from curHealth up is hidden.
        for (int i = curHealth; i < 12; i++) {
            Hearts[i].SetActive(false);
        }

        // The first piece being active acts as a once-only guard: the pieces are hidden right
        // after the medal is given, so the award does not repeat.
        if (thunder2Pieces >= 2 && ThunderPieces[0].activeSelf) {
            ThunderMedal();
            ThunderPieces[0].SetActive(false);
            ThunderPieces[1].SetActive(false);
        }

        if (thunder3Pieces >= 3 && ThunderPieces[2].activeSelf) {
            ThunderMedal();
            ThunderPieces[2].SetActive(false);
            ThunderPieces[3].SetActive(false);
            ThunderPieces[4].SetActive(false);
        }
    }

    public void FireMedal() {
        burnBushes = true;
        FireMedalUI.SetActive(true);
    }

    public void WaterMedal() {
        overWater = true;
        WaterMedalUI.SetActive(true);
    }

    public void ThunderMedal() {
        accessBoss = true;
        ThunderMedalUI.SetActive(true);
    }

    public void ShieldMedal() {
        defenseUp = true;
        ShieldMedalUI.SetActive(true);
        ProgressManager.Instance.SetBlock(defenseUp);
    }

    public void SwordMedal() {
        attackStrength = 2;
        SwordMedalUI.SetActive(true);
        ProgressManager.Instance.SetStrength(attackStrength);
    }

    public void RangedMedal() {
        attackUp = true;
        RangedMedalUI.SetActive(true);
        ProgressManager.Instance.SetRanged(attackUp);
    }

    public void HeartMedal() {
        maxHealth += 2;
        curHealth = maxHealth;

        // Shows (maxHealth - 6) / 2 shield slots; going from 6 to 8 shows slot 0.
        for (int i = 0; i < (maxHealth - 6) / 2; i++) {
            ShieldHearts[i].SetActive(true);
        }
        ProgressManager.Instance.SetMaxHealth(maxHealth);
    }

    public void Egg() {
        youWin = true;
        Debug.Log("YOU WIN!");
    }

    public void BrokenThunderMedal(int level, string medalPiece) {
        // Any level other than 2 counts toward level 3. Each call counts, including a repeat of
        // the same piece.
        if (level == 2) {
            thunder2Pieces++;
        }
        else {
            thunder3Pieces++;
        }

        for (int i = 0; i < ThunderPieces.Count; i++) {
            // Matches pieces by object name, for example level 3 and piece "B" look for
            // "UIThunder3B".
            if (ThunderPieces[i].name == "UIThunder" + level + medalPiece) {
                ThunderPieces[i].SetActive(true);
            }
        }
    }

    public bool BurnBushes() {
        return burnBushes;
    }

    public bool OverWater() {
        return overWater;
    }

    public bool BossAccess() {
        return accessBoss;
    }

    public bool BetterAttack() {
        return attackUp;
    }

    public bool BetterDefense() {
        return defenseUp;
    }

    public bool Winner() {
        return youWin;
    }

    public void TakeDamage() {
        curHealth--;
        // The sound plays only if health stays above zero; the Update clamp then lifts negatives
        // to 0.
        if (curHealth > 0) {
            playerHurtSFX.Play();
        }
    }

    public int GetHealth() {
        return curHealth;
    }

    public int GetMaxHealth() {
        return maxHealth;
    }

    public void RefreshHealth() {
        curHealth = maxHealth;
    }

    public int GetStrength() {
        return attackStrength;
    }

    public void GrabHeart() {
        if (curHealth < maxHealth) {
            curHealth++;
        }
        // The pickup sound plays even when health is already full.
        heartAudio.Play();
    }

    public void DropHeart(GameObject enemy) {
        int dropNum = Random.Range(0, 100);
        // Draws 0 to 99, so heartDropChance is a percentage: 20 drops on 20 of 100 values.
        if (dropNum < heartDropChance) {
            // Uses the enemy's x and y but the prefab's own z, and parents the heart to the
            // enemy's parent.
            Vector3 dropPos = new Vector3(enemy.transform.position.x, enemy.transform.position.y, HeartDrop.transform.position.z);
            Instantiate(HeartDrop, dropPos, transform.rotation, enemy.transform.parent);
        }
    }

    public void ShatterMedal() {
        accessBoss = false;
        // Boss access is lost at every level, but only levels below 3 swap in the shattered icon
        // and report the barrier as broken.
        if (curLevel < 3) {
            ThunderMedalUI.SetActive(false);
            Shatter2.SetActive(true);
            thunderShattered = true;
        }
    }

    public bool BarrierBroken() {
        return thunderShattered;
    }
}
