/*
 * Places the pickup for one screen at each pixel of its layout texture that equals itemPixel. The
 * item depends on the screen's specialty from GenerateMap and on the level held by
 * ProgressManager: level 1 chooses elemental medals by GetFirstMedal, and later levels use
 * Thunder3 variants. On a Fairy screen, Start first draws a random remaining medal name, maps it
 * to a prefab and removes it from ProgressManager's list, so the draw must happen before
 * GenerateItems runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenItems : MonoBehaviour
{
    [SerializeField]GameObject FireMedal;
    [SerializeField]GameObject WaterMedal;
    [SerializeField]GameObject ThunderMedal;
    [SerializeField]GameObject DragonEgg;
    [SerializeField]GameObject SwordMedal;
    [SerializeField]GameObject ShieldMedal;
    [SerializeField]GameObject RangedMedal;
    [SerializeField]GameObject HeartMedal;
    [SerializeField]GameObject Thunder2A;
    [SerializeField]GameObject Thunder2B;
    [SerializeField]GameObject Thunder3A;
    [SerializeField]GameObject Thunder3B;
    [SerializeField]GameObject Thunder3C;

    Vector3[] enemyPositions;
    int enemyCount;
    [SerializeField] private int screenNum;
    [SerializeField] private Color itemPixel;
    private Texture2D chosenLayout;
    private GenerateMap worldGen;
    private string chosenOptionalItem;
    private GameObject FairyItem;
    private bool fireUpgrade = true;

    private int curLevel = 1;
    // Start is called before the first frame update
    void Start()
    {
        // Without a ProgressManager, curLevel stays at its default of 1.
        if (ProgressManager.Instance != null)
        {
            curLevel = ProgressManager.Instance.CurrentLevel();
        }
        worldGen = FindObjectOfType<GenerateMap>();
        chosenLayout = worldGen.GetLayout(screenNum);
        if (worldGen.GetSpecialty(screenNum) == "Fairy")
        {
            List<string> RemainingMedals = ProgressManager.Instance.GetRemainingMedals();
            // The int overload of Random.Range excludes its upper bound, so with 3 names left the
            // index is 0, 1 or 2.
            chosenOptionalItem = RemainingMedals[Random.Range(0, RemainingMedals.Count)];

            if (chosenOptionalItem == "Sword")
            {
                FairyItem = SwordMedal;
            }
            else if (chosenOptionalItem == "Shield")
            {
                FairyItem = ShieldMedal;
            }
            else if (chosenOptionalItem == "Ranged")
            {
                FairyItem = RangedMedal;
            }
            // Removing the name means later Fairy screens draw only from the medals still left.
            ProgressManager.Instance.MedalUsed(chosenOptionalItem);
        }
        GenerateItems();
    }
    void GenerateItems()
    {
        //Loop through texture and generate items based on pixel colors
        for (int x = 0; x < chosenLayout.width; x++)
        {
            for (int y = 0; y < chosenLayout.height; y++)
            {
                GenerateTile(x, y);
            }
        }
    }
    void GenerateTile(int x, int y)
    {
        // In Unity, the == operator on Color compares with a small tolerance. As in the other
        // screen scripts, pixel (7, 4) maps to this screen's own position.
        if (chosenLayout.GetPixel(x, y) == itemPixel)
        {
            //Generate position of prefab to generate
            Vector3 spawnPosition = new Vector3(gameObject.transform.position.x + x - 7, gameObject.transform.position.y + y - 4, 0);
           
            // Freebie, FireLock and JumpLock hand out different medals on level 1. With a first
            // medal of Fire they give Fire, Water and Thunder; with Jump they give Water, Thunder
            // and Fire. Any other first medal spawns nothing.
            if (worldGen.GetSpecialty(screenNum) == "Freebie")
            {
                if (curLevel == 1)
                {
                    if (worldGen.GetFirstMedal() == "Fire")
                    {
                        Instantiate(FireMedal, spawnPosition + FireMedal.transform.position, Quaternion.identity, transform);
                    }
                    else if (worldGen.GetFirstMedal() == "Jump")
                    {
                        Instantiate(WaterMedal, spawnPosition + WaterMedal.transform.position, Quaternion.identity, transform);
                    }
                }
                else
                {
                    // From level 2 on, each of these three specialties gives its own Thunder3
                    // prefab: C, A and B.
                    Instantiate(Thunder3C, spawnPosition + Thunder3C.transform.position, Quaternion.identity, transform);
                }
            }
            else if (worldGen.GetSpecialty(screenNum) == "FireLock")
            {
                if (curLevel == 1)
                {
                    if (worldGen.GetFirstMedal() == "Fire")
                    {
                        Instantiate(WaterMedal, spawnPosition + WaterMedal.transform.position, Quaternion.identity, transform);
                    }
                    else if (worldGen.GetFirstMedal() == "Jump")
                    {
                        Instantiate(ThunderMedal, spawnPosition + ThunderMedal.transform.position, Quaternion.identity, transform);
                    }
                }
                else
                {
                    Instantiate(Thunder3A, spawnPosition + Thunder3A.transform.position, Quaternion.identity, transform);
                }
            }
            else if (worldGen.GetSpecialty(screenNum) == "JumpLock")
            {
                if (curLevel == 1)
                {
                    if (worldGen.GetFirstMedal() == "Fire")
                    {
                        Instantiate(ThunderMedal, spawnPosition + ThunderMedal.transform.position, Quaternion.identity, transform);
                    }
                    else if (worldGen.GetFirstMedal() == "Jump")
                    {
                        Instantiate(FireMedal, spawnPosition + FireMedal.transform.position, Quaternion.identity, transform);
                    }
                }
                else
                {
                    Instantiate(Thunder3B, spawnPosition + Thunder3B.transform.position, Quaternion.identity, transform);
                }
            }
            else if (worldGen.GetSpecialty(screenNum) == "Fairy")
            {
                // Only the first matching pixel gets the drawn medal, and every later one on this
                // screen gets a HeartMedal. Pixels are scanned column by column from x = 0 upward.
                if (fireUpgrade)
                {
                    fireUpgrade = false;
                    Instantiate(FairyItem, spawnPosition + SwordMedal.transform.position, Quaternion.identity, transform);
                }
                else
                {
                    Instantiate(HeartMedal, spawnPosition + ShieldMedal.transform.position, Quaternion.identity, transform);
                }
            }
            else if (worldGen.GetSpecialty(screenNum) == "Win")
            {
                // Every matching pixel on the Win screen gets its own DragonEgg.
                Instantiate(DragonEgg, spawnPosition + DragonEgg.transform.position, Quaternion.identity, transform);
            }
        }
    }
}
