/*
 * Holds progress that must outlast a scene load: max health, strength, the ranged and block
 * unlocks, the level number, and lists of biome, boss and medal names still unused. One object is
 * kept as the static Instance, and later copies destroy themselves. Other code reads and writes
 * these values through plain getters and setters, and removes names from the lists as levels use
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressManager : MonoBehaviour
{
    public static ProgressManager Instance;

    //Useful Data Members between Stages (Health, Map options)
    private int maxHealth = 6;
    private bool rangedAttack;
    private bool blockProjectiles;
    private int curStrength = 1;
    private int curLevel = 1;
    
    [SerializeField] private List<string> remainingStartBiomes = new List<string>();
    [SerializeField] private List<string> remainingFireBiomes = new List<string>();
    [SerializeField] private List<string> remainingJumpBiomes = new List<string>();
    [SerializeField] private List<string> remainingBosses = new List<string>();
    [SerializeField] private List<string> remainingMedals = new List<string>();
    private void Awake()
    {
        // The first object to wake becomes Instance, and it survives scene loads only when it
        // wakes in the scene with build index 1.
        if (Instance == null)
        {
            Instance = this;
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (Instance != this)
        {
            //ProgressManager.instance already exists, (you left the gamespace and came back), kill this
            Destroy(gameObject); //Kills whatever this script is attached to

        }
    }
    void Start()
    {
        // Clears any leftover AudioListener.pause when this object starts.
        AudioListener.pause = false;
    }
    public int CurrentLevel()
    {
        return this.curLevel;
    }
    public void LevelComplete()
    {
        curLevel++;
    }
    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made by the caller change this
    /// manager's state.
    /// </summary>
    public List<string> GetRemainingStartBiomes()
    {
        return remainingStartBiomes;
    }
    public List<string> GetRemainingFireBiomes()
    {
        return remainingFireBiomes;
    }
    public List<string> GetRemainingJumpBiomes()
    {
        return remainingJumpBiomes;
    }
    public List<string> GetRemainingBosses()
    {
        return remainingBosses;
    }
    public List<string> GetRemainingMedals()
    {
        return remainingMedals;
    }
    public void ElementsUsed(string start, string fire, string jump, string boss)
    {
        // List.Remove drops only the first matching name and does nothing if the name is absent,
        // so a name listed twice survives one use.
        remainingStartBiomes.Remove(start);
        remainingFireBiomes.Remove(fire);
        remainingJumpBiomes.Remove(jump);
        remainingBosses.Remove(boss);
    }
    public void MedalUsed(string chosenMedal)
    {
        remainingMedals.Remove(chosenMedal);
    }
    public int GetMaxHealth()
    {
        return maxHealth;
    }
    public bool HasRanged()
    {
        return rangedAttack;
    }
    public bool HasBlock()
    {
        return blockProjectiles;
    }
    public int GetStrength()
    {
        return curStrength;
    }
    public void SetMaxHealth(int health)
    {
        maxHealth = health;
    }
    public void SetRanged(bool ranged)
    {
        rangedAttack = ranged;
    }
    public void SetBlock(bool block)
    {
        blockProjectiles = block;
    }
    public void SetStrength(int strength)
    {
        curStrength = strength;
    }
}
