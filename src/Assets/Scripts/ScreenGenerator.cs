using UnityEngine;

/// <summary>
/// Builds one screen's tiles from its layout pixels. Unlike ScreenEnemies, it applies only exact
/// biome matches, never "Universal".
/// </summary>
public class ScreenGenerator : MonoBehaviour
{
    [SerializeField] private ColorToPrefab[] colorMappings;
    private Texture2D chosenLayout;
    private GenerateMap worldGen;
    private string screenBiome;
    [SerializeField] private int screenNum;
    // Start is called before the first frame update
    void Start()
    {
        worldGen = FindObjectOfType<GenerateMap>();
        //Grab the specific texture and biome for this screen
        chosenLayout = worldGen.GetLayout(screenNum);
        screenBiome = worldGen.GetBiome(screenNum);
        GenerateScreen();
    }

    void GenerateScreen()
    {
        //Loop through texture and generate tiles based on pixel colors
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
            //First if statement ensures we don't spawn tiles if it's the wrong biome
            if (screenBiome == colorMapping.biome && colorMapping.color.Equals(pixel))
            {
                //Generate position of prefab to generate
                Vector3 spawnPosition = new Vector3(gameObject.transform.position.x + x - 7, gameObject.transform.position.y + y - 4, 0);
                // Mappings with no prefab are skipped.
                if (colorMapping.prefab != null)
                {
                    // The player mapping never instantiates anything. On the Spawn screen it moves
                    // the existing player, adding the pixel position to its current position.
                    if (colorMapping.prefab.GetComponent<TestMovement>() != null) //If this is the player, instantiate special tile
                    {
                        if (worldGen.GetSpecialty(screenNum) == "Spawn") 
                        {
                            GameObject instanceObject = FindObjectOfType<TestMovement>().gameObject;
                            instanceObject.transform.position += spawnPosition;
                        }
                    }
                    else if (Random.Range(0.0f, 1.0f) <= colorMapping.chance) //Otherwise spawn prefab base off chance, if the prefab is not null
                    {
                        //Instantiate prefab at position of image pixel
                        GameObject instanceObject = Instantiate(colorMapping.prefab, spawnPosition + colorMapping.prefab.transform.position, Quaternion.identity, transform);
                        instanceObject.name = colorMapping.prefab.name;
                    }
                }
            }
        }
    }
}
