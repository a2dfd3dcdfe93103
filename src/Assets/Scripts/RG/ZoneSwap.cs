using UnityEngine;

/// <summary>
/// Does all its work once, in Start. Depending on curPhase, the object is removed, replaced by
/// another prefab, or left in place.
/// </summary>
public class ZoneSwap : MonoBehaviour
{
    /// <summary>
    /// Prefab used in Mountain Variance. Random.Range(0, 2) on ints returns 0 or 1, so about half
    /// the objects become this prefab and the rest are simply destroyed. The copy is placed at z =
    /// 0 whatever this object's z.
    /// </summary>
    [SerializeField]
    [Tooltip("")]
    private GameObject ZoneSpawning;
    /// <summary>
    /// Each replacement is parented to this object's parent, so it takes this object's place in the
    /// hierarchy.
    /// </summary>
    private GameObject NewScreen;
    /// <summary>
    /// In Ocean Placement the object survives only when this equals the builder's value. In Ocean
    /// Variance it is the key passed to the query.
    /// </summary>
    [SerializeField]
    [Tooltip("")]
    private int oceanPlacement;
    /// <summary>
    /// Only 1 to 4 reach a biome query. The value is also compared against the forest and desert
    /// zones.
    /// </summary>
    [SerializeField]
    [Tooltip("")]
    private int zoneNum;
    [SerializeField]
    [Tooltip("")]
    private int sectionNum;
    /// <summary>
    /// Must match one of the four phase strings exactly. Any other value, including the empty
    /// default, leaves the object untouched.
    /// </summary>
    [SerializeField]
    [Tooltip("")]
    private string curPhase = string.Empty;

    // Use this for initialization
    void Start()
    {
        // If the current phase is mountain variance...
        if (curPhase == "Mountain Variance")
        {
            // Pick a random number to determine whether this is a mountain.
            int is_Mountain = Random.Range(0, 2);
            // Grab the x position of this object.
            float xPos = gameObject.transform.position.x;
            // Grab the y position of this object.
            float yPos = gameObject.transform.position.y;

            // Should this room be destroyed?
            if (is_Mountain == 0)
            {
                // Destroy me.
                Destroy(gameObject);
            }

            // Otherwise, this should be a mountain.
            else
            {
                // Make this into a mountain.
                NewScreen = Instantiate(ZoneSpawning, new Vector3(xPos, yPos, 0), gameObject.transform.rotation);
                // Keep the hierarchy looking clean.
                NewScreen.transform.parent = transform.parent;

                // Then, destroy yourself.
                Destroy(gameObject);
            }
        }

        // If the current phase is the ocean placement...
        if (curPhase == "Ocean Placement")
        { 
            // should this room be destroyed?
            if (OverworldBuilder.overworldCreator.GetOceanPlacement() != oceanPlacement)
            {
                // Destroy me!
                Destroy(gameObject);
            }
        }

        // If the current phase is the Ocean variance...
        if (curPhase == "Ocean Variance")
        {
            // IF you are not a section that qualifies to be water...
            if (!OverworldBuilder.overworldCreator.GetOceanVariance(oceanPlacement))
            {
                // Destroy me!
                Destroy(gameObject);
            }
        }

        // If the current phase is Biome Placement
        if (curPhase == "Biome Placement")
        {
            // if this is the first zone...
            if (zoneNum == 1)
            {
                // If you match up with the section...
                if (OverworldBuilder.overworldCreator.GetBiomeOneVariance(sectionNum))
                {
                    // Swap your biome and spawn it.
                    SwapBiome();
                }
            }

            // if this is the second zone...
            else if (zoneNum == 2)
            {
                // If you match up with the section...
                if (OverworldBuilder.overworldCreator.GetBiomeTwoVariance(sectionNum))
                {
                    // Swap your biome and spawn it.
                    SwapBiome();
                }
            }

            // if this is the third zone...
            else if (zoneNum == 3)
            {
                // If you match up with the section...
                if (OverworldBuilder.overworldCreator.GetBiomeThreeVariance(sectionNum))
                {
                    // Swap your biome and spawn it.
                    SwapBiome();
                }
            }

            // if this is the fourth zone...
            else if (zoneNum == 4)
            {
                // If you match up with the section...
                if (OverworldBuilder.overworldCreator.GetBiomeFourVariance(sectionNum))
                {
                    // Swap your biome and spawn it.
                    SwapBiome();
                }
            }
        }
    }


    /// <summary>
    /// Forest is tested first, so it wins if both zones equal zoneNum. If neither matches, the
    /// object stays.
    /// </summary>
    private void SwapBiome()
    {
        // If the biome is the forest biome...
        if (OverworldBuilder.overworldCreator.GetForestZone() == zoneNum)
        {
            // Swap this object with a forest.
            NewScreen = Instantiate(OverworldBuilder.overworldCreator.GetForest(), transform.position, transform.rotation);
            // Keep the hierarchy looking clean.
            NewScreen.transform.parent = transform.parent;

            // Destroy yourself.
            Destroy(gameObject);
        }
        // If the biome is the desert biome...
        else if (OverworldBuilder.overworldCreator.GetDesertZone() == zoneNum)
        {
            // Swap this object with a desert.
            NewScreen = Instantiate(OverworldBuilder.overworldCreator.GetDesert(), transform.position, transform.rotation);
            // Keep the hierarchy looking clean.
            NewScreen.transform.parent = transform.parent;

            // Destroy yourself.
            Destroy(gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
