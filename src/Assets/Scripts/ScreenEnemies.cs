/*
 * Spawns the enemies for one screen from its layout texture and hides them whenever the camera is
 * elsewhere. Start fetches the layout and biome for screenNum from GenerateMap, rewires some color
 * mappings by the level's fire and jump biomes, then scans every pixel and instantiates matching
 * prefabs as children. Their start positions are saved so that Update can put each enemy back and
 * deactivate it when the camera leaves or the player's health reaches 0, and can reactivate the
 * enemies once the camera returns.
 */
using UnityEngine;

public class ScreenEnemies : MonoBehaviour
{
    Vector3[] enemyPositions;
    int enemyCount;
    [SerializeField] private int screenNum;
    [SerializeField] private ColorToPrefab[] colorMappings;
    private Texture2D chosenLayout;
    private GenerateMap worldGen;
    private string screenBiome;
    private bool spawnOneAirmaster;
    private bool spawnOneFinno;
    private Camera camObj;
    private UIScript inventory;
    private bool checkOnce;
    private bool titleCheck;
    [SerializeField] GameObject nPrefab;
    // Start is called before the first frame update
    void Start()
    {
        // No TestMovement in the scene marks a title screen, where Update skips all camera and
        // health checks.
        if (FindObjectOfType<TestMovement>() == null)
        {
            titleCheck = true;
        }
        inventory = FindObjectOfType<UIScript>();
        camObj = Camera.main;
        worldGen = FindObjectOfType<GenerateMap>();
        chosenLayout = worldGen.GetLayout(screenNum);
        screenBiome = worldGen.GetBiome(screenNum);
        if (worldGen.GetJumpBiome() == "Swamp") 
        {
            // Slot 21 takes the prefab of slot 7, 9 or 11 by jump biome, and slot 20 takes that of
            // slot 13, 15 or 17 by fire biome; any other biome name leaves the serialized prefab
            // in place.
            colorMappings[21].prefab = colorMappings[7].prefab;
        } 
        else if (worldGen.GetJumpBiome() == "Volcano")
        {
            colorMappings[21].prefab = colorMappings[9].prefab;
        } 
        else if (worldGen.GetJumpBiome() == "Graveyard")
        {
            colorMappings[21].prefab = colorMappings[11].prefab;
        }

        if (worldGen.GetFireBiome() == "Forest")
        {
            colorMappings[20].prefab = colorMappings[13].prefab;
        }
        else if (worldGen.GetFireBiome() == "Snow")
        {
            colorMappings[20].prefab = colorMappings[15].prefab;
        }
        else if (worldGen.GetFireBiome() == "Cave")
        {
            colorMappings[20].prefab = colorMappings[17].prefab;
        }

        // Only on level 1's Freebie screen do slots 0 to 5 all spawn nPrefab.
        if (ProgressManager.Instance.CurrentLevel() == 1 && worldGen.GetSpecialty(screenNum) == "Freebie") 
        {
            for (int i = 0; i < 6; i++)
            {
                colorMappings[i].prefab = nPrefab;
            }
        }
        GenerateEnemies();
        //Save the enemies' starting positions
        enemyCount = gameObject.transform.childCount;
        enemyPositions = new Vector3[enemyCount];
        for(int i = 0; i < enemyCount; i++)
        {
            enemyPositions[i] = gameObject.transform.GetChild(i).gameObject.transform.position;
        }
    }

    void Update()
    {
        // The offset's z copies the camera's own z, so only x and y are compared: the camera
        // counts as on this screen when it sits 1.3 units to its left, and Unity's Vector3 ==
        // allows a tiny tolerance.
        if (!titleCheck)
        {
            //If this isn't the current screen or the player is dead, disable and reset enemies
            if (camObj.transform.position != gameObject.transform.position + new Vector3(-1.3f, 0f, camObj.transform.position.z)
                    || inventory.GetHealth() <= 0)
            {
                for (int i = 0; i < enemyCount; i++)
                {
                    gameObject.transform.GetChild(i).gameObject.SetActive(false);
                    gameObject.transform.GetChild(i).gameObject.transform.position = enemyPositions[i];
                }
                // The reset repeats every frame while the camera is off screen; checkOnce lets the
                // reactivation below run only once per return.
                checkOnce = true;
            }
            //Reactivate enemies once this is the current screen again
            else if (camObj.transform.position == gameObject.transform.position + new Vector3(-1.3f, 0f, camObj.transform.position.z)
                 && checkOnce)
            {
                for (int i = 0; i < enemyCount; i++)
                {
                    gameObject.transform.GetChild(i).gameObject.SetActive(true);
                }
                checkOnce = false;
            }
        }
    }
    void GenerateEnemies()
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
        Color pixel = chosenLayout.GetPixel(x, y);
        if (pixel.a == 0)
        {
            //The pixel is fully transparent, so do nothing
            return;
        }

        //Loop through color mappings for a color match
        foreach (ColorToPrefab colorMapping in colorMappings)
        {
            //First if statement ensures we don't spawn anything if it's the wrong biome
            if (screenBiome == colorMapping.biome || colorMapping.biome == "Universal")
            {
                // A pixel can match several mappings, and each match spawns on its own roll. The
                // spawn point shifts by (-7, -4), so pixel (7, 4) lands on this screen's position
                // and pixel (0, 0) lands 7 units left and 4 below.
                if (colorMapping.color.Equals(pixel))
                {
                    //Generate position of prefab to generate
                    Vector3 spawnPosition = new Vector3(gameObject.transform.position.x + x - 7, gameObject.transform.position.y + y - 4, 0);
                    if (worldGen.GetSpecialty(screenNum) != "Win") //The win screen has no enemies
                    {
                        // In the Castle biome only the first Airmaster and the first Finno are
                        // allowed; the flags are never set elsewhere, so other biomes can spawn
                        // several.
                        if (colorMapping.prefab.name != "Airmaster" || !spawnOneAirmaster)
                        {
                            if (colorMapping.prefab.name != "Finno" || !spawnOneFinno)
                            {
                                // Random.Range on floats includes both ends, so a chance of 1
                                // always spawns and 0.5 spawns about half the time.
                                if (Random.Range(0.0f, 1.0f) <= colorMapping.chance)
                                {
                                    //Instantiate prefab at position of image pixel
                                    GameObject instanceObject = Instantiate(colorMapping.prefab, spawnPosition + colorMapping.prefab.transform.position, Quaternion.identity, transform);
                                    // Renaming drops the "(Clone)" suffix that Unity adds, so the
                                    // instance keeps the prefab's name.
                                    instanceObject.name = colorMapping.prefab.name;
                                    if (colorMapping.prefab.name == "Airmaster" && screenBiome == "Castle")
                                    {
                                        spawnOneAirmaster = true;
                                    }
                                    if (colorMapping.prefab.name == "Finno" && screenBiome == "Castle")
                                    {
                                        spawnOneFinno = true;
                                    }
                                }
                            }
                            
                        }
                    }   
                }
            }
        }
    }
}
