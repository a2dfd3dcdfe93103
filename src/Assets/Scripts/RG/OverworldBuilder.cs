/*
 * Builds a random overworld once, in Awake, by placing prefab screens on a grid of cells and
 * recording layout choices that other scripts read through the static instance and the getters.
 * Every placement moves the shared curX/curY cursor and turns it into world coordinates with
 * UpdatePosition before instantiating. The ocean layout and beach flags, castle, four structures
 * on distinct sides, desert and forest zones with per-section flags, and finally a river are
 * produced in that order. The river walk depends on the lake's side and cell, so it must run after
 * GenerateStructure(Lake). A nonzero curSeed makes a run repeatable.
 */
using UnityEngine;

public class OverworldBuilder : MonoBehaviour {

    /// <summary>
    /// Set in Awake; other scripts reach this instance through it to read the generated layout.
    /// </summary>
    public static OverworldBuilder overworldCreator;

    /// <summary>
    /// One flag per beach slot; GenerateOceanVariance fills at most 20 of them, so the size caps
    /// howMany.
    /// </summary>
    private bool[] oceanVariance = new bool[20];

    private int oceanSetup;
    /// <summary>
    /// -20 is a marker for "no deep-sea position chosen yet"; GenerateOceanVariance replaces it
    /// only when the marker is still there.
    /// </summary>
    private int deepSea = -20;
    private bool spawningRiver = true;

    private int exitLeft;
    private int exitBottom;
    private int exitRight;
    private int exitTop;

    /// <summary>
    /// Grid cursor shared by every generator. Each one overwrites it, so nothing relies on its
    /// value between calls except the river walk within itself.
    /// </summary>
    private int curX;
    private int curY;
    private float xPos;
    private float yPos;
    private GameObject NewScreen;

    [SerializeField] [Tooltip("What are the dimensions of the screens?")]
    private int screenHeight = 11;
    [SerializeField] [Tooltip("What are the dimensions of the screens?")]
    private int screenWidth = 17;

    // Structure Prefabs
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject Castle;
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject Town;
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject Graveyard;
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject Tower;
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject Lake;
    [SerializeField] [Tooltip("Place the appropriate screen here.")]
    private GameObject River;

    // Structure Generation Variables
    private int townAreaNum;
    private int graveyardAreaNum;
    private int towerAreaNum;
    private int lakeAreaNum;
    private int lakeX;
    private int lakeY;

    /// <summary>
    /// River state: topRiver means the river reached the lake from above; sideRiver means it left a
    /// top approach sideways and must rejoin a fixed column.
    /// </summary>
    private bool topRiver = false;
    private bool sideRiver = false;

    /// <summary>
    /// Eight section flags per zone. Index 0 is always true, and later indices may depend on
    /// earlier ones.
    /// </summary>
    private bool[] zoneOneSections = new bool[8];
    private bool[] zoneTwoSections = new bool[8];
    private bool[] zoneThreeSections = new bool[8];
    private bool[] zoneFourSections = new bool[8];

    private int desertZone;
    private int forestZone;

    // Desert & Forest Sprite Prefabs
    [SerializeField] [Tooltip("")]
    private GameObject Desert;
    [SerializeField] [Tooltip("")]
    private GameObject Forest;

    // Parents for structure and River objects

    [SerializeField] [Tooltip("")]
    private GameObject StructuresParent;
    [SerializeField] [Tooltip("")]
    private GameObject RiverParent;

    
    // Debug Code for setting a specific seed
    public int curSeed;

    /// <summary>
    /// The order matters: the seed must be set before any Random call, the structure calls fill the
    /// side numbers that later calls exclude, and the river reads lakeX, lakeY and lakeAreaNum.
    /// </summary>
    private void Awake() {
        // Zero leaves Unity's default random state, so each run differs.
        if (curSeed != 0)
        {
            Random.InitState(curSeed);
        }
        overworldCreator = this;
        GenerateOceanZone();
        GenerateCastleZone();
        GenerateStructure(Town, 0, 0);
        GenerateStructure(Graveyard, 0, 1);
        GenerateStructure(Tower, 1, 0);
        GenerateStructure(Lake, 0, 0);
        GenerateBiomes();
        GenerateBiomeVariance();
        GenerateRiver();
    }

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // GetKey is true on every frame the key is held, so the scene reloads for as long as R is
        // down.
        if (Input.GetKey(KeyCode.R)) {
            // Restart the scene for ease of generation testing
            UnityEngine.SceneManagement.SceneManager.LoadScene("RG V0.2");
        }
    }

    /// <summary>
    /// Converts the 1-based cell in curX/curY to the centre of that screen. Integer division makes
    /// the half-screen 8 and 5; for example curX 10, curY 12 gives xPos 8 + 9*17 = 161 and yPos 5 +
    /// 11*11 = 126.
    /// </summary>
    private void UpdatePosition() {
        xPos = (screenWidth / 2) + (curX - 1) * screenWidth;
        yPos = (screenHeight / 2) + (curY - 1) * screenHeight;
    }

    private void GenerateOceanZone() {
        // Integer Random.Range excludes its upper bound, so this yields 1 to 5. Setups 1 and 5
        // make the same call, as do 2 and 4; the number itself is exposed through
        // GetOceanPlacement.
        oceanSetup = Random.Range(1, 6);
        if (oceanSetup == 1) { // Solution setup
            GenerateOceanVariance(15, true);
        }
        else if (oceanSetup == 2) { // Missing left bottom corner
            GenerateOceanVariance(10, false);
        }
        else if (oceanSetup == 3) { // Expanded edge from bottom left corner
            GenerateOceanVariance(20, true);
        }
        else if (oceanSetup == 4) { // Missing right bottom corner
            GenerateOceanVariance(10, false);
        }
        else { // Normal setup
            GenerateOceanVariance(15, true);
        }
    }

    private int beachNormalizer;
    private void GenerateOceanVariance(int howMany, bool deepSeaNeeded) {
        // Only the first call can pick a deep-sea start, and only if the setup asks for one. The
        // start is at most howMany - 4, so the three-slot run it produces ends by index howMany -
        // 2.
        if (deepSea == -20) {
            if (deepSeaNeeded) {
                deepSea = Random.Range(0, (howMany - 3));
            } 
        }
        for (int i = 0; i < howMany; i++) {

            // Each slot draws 1 to 5; a 2 starts a two-slot beach pair. The draw is skipped on the
            // last slot, so a pair never runs past howMany.
            int randomNum = Random.Range(1, 6);

            if (randomNum == 2 && i < howMany - 1) {
                beachNormalizer = 2;
            }

            // beachNormalizer set to 2 marks this slot and the next before dropping to 0 and
            // below. deepSea falls by one per slot, so slots deepSea, deepSea+1 and deepSea+2 are
            // set. For example, a start of 4 marks slots 4, 5 and 6; when no start was chosen, the
            // value starts at -20 and never enters the 0 to -2 window.
            if (beachNormalizer > 0 || (deepSea <= 0 && deepSea >= -2)) {
                oceanVariance[i] = true;
            }

            deepSea--;
            beachNormalizer--;
        }
    }

    public int GetOceanPlacement() {
        return oceanSetup;
    }

    public bool GetOceanVariance(int whichBeach) {
        // whichBeach is 1-based: 1 reads slot 0 and 20 reads slot 19.
        return oceanVariance[whichBeach - 1];
    }

    private void GenerateCastleZone() {
        // Castle cell is x 9 to 12 and y 11 to 14, since the upper bounds are exclusive.
        curX = Random.Range(9, 13);
        curY = Random.Range(11, 15);

        UpdatePosition();
        NewScreen = Instantiate(Castle, new Vector3(xPos, yPos, 0), transform.rotation);
        NewScreen.transform.parent = StructuresParent.transform;
    }

    private void GenerateStructure(GameObject structure, int xVariance, int yVariance) {
        int randomSide = 0;
        // Rerolls until the side is unused. Side numbers start at 0, so the first call excludes
        // nothing, and after Town, Graveyard and Tower have taken three distinct sides, Lake can
        // only get the fourth.
        while (randomSide == 0 || randomSide == townAreaNum || randomSide == graveyardAreaNum || randomSide == towerAreaNum) {
            randomSide = Random.Range(1, 5);
        }
        // Sides 1 and 2 are the upper-left and upper-right bands (y 10 to 16), and 3 and 4 the
        // lower bands (y 4 to 6). The variances widen x on both ends and raise the top y; for
        // example, Tower with xVariance 1 on side 1 gets x 3 to 6.
        if (randomSide == 1) {
            curX = Random.Range(4 - xVariance, 6 + xVariance);
            curY = Random.Range(10, 17 + yVariance);
        }
        else if (randomSide == 2) {
            curX = Random.Range(16 - xVariance, 18 + xVariance);
            curY = Random.Range(10, 17 + yVariance);
        }
        else if (randomSide == 3) {
            curX = Random.Range(4 - xVariance, 9 + xVariance);
            curY = Random.Range(4, 7 + yVariance);
        }
        else if (randomSide == 4) {
            curX = Random.Range(13 - xVariance, 18 + xVariance);
            curY = Random.Range(4, 7 + yVariance);
        }

        UpdatePosition();
        NewScreen = Instantiate(structure, new Vector3(xPos, yPos, 0), transform.rotation);
        NewScreen.transform.parent = StructuresParent.transform;

        // The lake's cell is kept because GenerateRiver steers toward it.
        if (structure == Lake) {
            lakeX = curX;
            lakeY = curY;
        }

        // Records the side so later calls skip it; the Castle is not part of this exclusion.
        if (structure == Town) {
            townAreaNum = randomSide;
        }
        else if (structure == Graveyard) {
            graveyardAreaNum = randomSide;
        }
        else if (structure == Tower) {
            towerAreaNum = randomSide;
        }
        else if (structure == Lake) {
            lakeAreaNum = randomSide;
        }
    }

    private void GenerateBiomes() {
        desertZone = Random.Range(1, 5);
        // forestZone starts at 0, so the loop always draws at least once and ends with a zone from
        // 1 to 4 different from the desert.
        while (forestZone == 0 || forestZone == desertZone) {
            forestZone = Random.Range(1, 5);
        }
    }

    public int GetForestZone() {
        return forestZone;
    }

    public int GetDesertZone() {
        return desertZone;
    }

    private void GenerateBiomeVariance() {
        // Two coins are drawn on every pass, even when a branch ignores them, so this method
        // always consumes 32 draws and a seeded run stays aligned for the river.
        for (int i = 0; i < 8; i++) {
            int randomGenOne = Random.Range(0, 2);
            int randomGenTwo = Random.Range(0, 2);
            if (i == 0) {
                zoneOneSections[i] = true;
                zoneTwoSections[i] = true;
            }
            else if (i < 6) {
                if (randomGenOne == 1) {
                    zoneOneSections[i] = true;
                }
                if (randomGenTwo == 1) {
                    zoneTwoSections[i] = true;
                }
            }
            else if (i >= 6) {
                // Sections 6 and 7 of zones one and two can only appear when section 5 did.
                if (zoneOneSections[5] && randomGenOne == 1)
                    zoneOneSections[i] = true;
                if (zoneTwoSections[5] && randomGenTwo == 1)
                    zoneTwoSections[i] = true;
            }
        }

        for (int i = 0; i < 8; i++) {
            int randomGenOne = Random.Range(0, 2);
            int randomGenTwo = Random.Range(0, 2);
            if (i == 0) {
                zoneThreeSections[i] = true;
                zoneFourSections[i] = true;
            }
            else if (i < 5) {
                if (randomGenOne == 1) {
                    zoneThreeSections[i] = true;
                }
                if (randomGenTwo == 1) {
                    zoneFourSections[i] = true;
                }
            }
            else if (i < 7) {
                // In zones three and four, sections 5 and 6 depend on section 3, and section 7 on
                // section 4.
                if (zoneThreeSections[3] && randomGenOne == 1) {
                    zoneThreeSections[i] = true;
                }
                if (zoneFourSections[3] && randomGenTwo == 1) {
                    zoneFourSections[i] = true;
                }
            }
            else if (i == 7) {
                if (zoneThreeSections[4] && randomGenOne == 1) {
                    zoneThreeSections[i] = true;
                }
                if (zoneFourSections[4] && randomGenTwo == 1) {
                    zoneFourSections[i] = true;
                }
            }
        }


        // These clears run after the random fill, so they override it for specific desert/forest
        // pairings; zones 1 and 3 in either order clear zone one's section 7 and zone three's
        // section 1.
        if ((desertZone == 1 && forestZone == 3)
            || (desertZone == 3 && forestZone == 1)) {
            zoneOneSections[7] = false;
            zoneThreeSections[1] = false;
        }
        if ((desertZone == 2 && forestZone == 4)
            || (desertZone == 4 && forestZone == 2)) {
            zoneTwoSections[7] = false;
            zoneFourSections[1] = false;
        }
        if ((desertZone == 3 && forestZone == 4)) {
            zoneThreeSections[2] = false;
            zoneThreeSections[5] = false;
        }
        if ((desertZone == 4 && forestZone == 3)) {
            zoneFourSections[2] = false;
            zoneFourSections[5] = false;
        }
    }

    /// <summary>
    /// Unlike GetOceanVariance, these take a 0-based index from 0 to 7.
    /// </summary>
    public bool GetBiomeOneVariance(int sectNum) {
        return zoneOneSections[sectNum];
    }
    public bool GetBiomeTwoVariance(int sectNum) {
        return zoneTwoSections[sectNum];
    }
    public bool GetBiomeThreeVariance(int sectNum) {
        return zoneThreeSections[sectNum];
    }
    public bool GetBiomeFourVariance(int sectNum) {
        return zoneFourSections[sectNum];
    }

    public GameObject GetForest() {
        return Forest;
    }
    public GameObject GetDesert() {
        return Desert;
    }
    

    private void GenerateRiver() {
        // The river starts on row 20 at a random column from 1 to 20. Its tiles sit at z -1, apart
        // from the structures at z 0.
        curY = 20;
        curX = Random.Range(1, 21);
        UpdatePosition();
        NewScreen = Instantiate(River, new Vector3(xPos, yPos, -1), transform.rotation);
        NewScreen.transform.parent = RiverParent.transform;

        curY--;

        // Row 19: moves sideways one cell per tile until a step lowers curY. With the lake on side
        // 1, a start at x 6 or less steers to lakeX and sets topRiver; otherwise it moves to
        // column 7. Side 2 mirrors this around columns 14 and 15. Lower lakes send it to column 7
        // or 14; for example, a start at 12 lays 12 and 13, then drops at 14.
        while (curY == 19) {
            UpdatePosition();
            NewScreen = Instantiate(River, new Vector3(xPos, yPos, -1), transform.rotation);
            NewScreen.transform.parent = RiverParent.transform;

            if (lakeAreaNum == 1) {
                if (curX <= 6) {
                    if (curX < lakeX) {
                        curX++;
                    }
                    else if (curX > lakeX) {
                        curX--;
                    }
                    else {
                        curY--;
                    }
                    topRiver = true;
                }
                else if (curX > 7) {
                    curX--;
                }
                else {
                    curY--;
                }
            }
            else if (lakeAreaNum == 2) {
                if (curX >= 15) {
                    if (curX < lakeX) {
                        curX++;
                    }
                    else if (curX > lakeX) {
                        curX--;
                    }
                    else {
                        curY--;
                    }
                    topRiver = true;
                }
                else if (curX < 14) {
                    curX++;
                }
                else {
                    curY--;
                }
            }
            else {
                if (curX <= 10) {
                    if (curX < 7) {
                        curX++;
                    }
                    else if (curX > 7) {
                        curX--;
                    }
                    else {
                        curY--;
                    }
                }
                else if (curX < 14) {
                    curX++;
                }
                else if (curX > 14) {
                    curX--;
                }
                else {
                    curY--;
                }
            }
        }

        // Rows 18 to 9 lead the river past an upper lake. Steps of 2 or 4 cells lay no tile on the
        // cells passed over.
        while (curY < 19 && curY > 8) {
            UpdatePosition();
            NewScreen = Instantiate(River, new Vector3(xPos, yPos, -1), transform.rotation);
            NewScreen.transform.parent = RiverParent.transform;

            if (lakeAreaNum == 1) {
                if (!sideRiver) {
                    // Arriving at column 7 without topRiver, the river descends to the lake's row,
                    // moves left to lakeX + 2, then jumps two left and two down, below the lake.
                    if (!topRiver && curY > lakeY && curX != lakeX) {
                        curY--;
                    }
                    // Branch WEST TO EAST ALONG BOTTOM OF POND
                    else if (!topRiver && curY == lakeY && curX > lakeX + 2) { // go 2 blocks left
                        curX--;
                    }
                    else if (!topRiver && curY == lakeY && curX == lakeX + 2) {
                        curX -= 2;
                        curY -= 2;
                    }
                    // Branch NORTH TO SOUTH ALONG LEFT OF POND

                    else if (topRiver && curY > lakeY + 2) {
                        curY--;
                    }
                    else if (topRiver && curY == lakeY + 2) {
                        // Coming from above, the river stops two rows over the lake and either
                        // jumps straight 4 rows down or shifts 2 right and 2 down and sets
                        // sideRiver.
                        int randomChoice = Random.Range(1, 3);
                        if (randomChoice == 1) {
                            // Changes to building passage to the right
                            sideRiver = true;
                            curX += 2;
                            curY -= 2;
                        }
                        else {
                            curY -= 4;
                        }

                    }
                    else if (curY < lakeY) {
                        curY--;
                    }
                }
                else {
                    // After a side shift, the river moves right to column 7 and then only
                    // descends.
                    if (curX < 7) {
                        curX++;
                    }
                    else {
                        curY--;
                    }
                }
            }
            else if (lakeAreaNum == 2) {
                if (!sideRiver) {
                    if (!topRiver && curY > lakeY && curX != lakeX) {
                        curY--;
                    }
                    else if (!topRiver && curY == lakeY && curX < lakeX - 2) {
                        curX++;
                    }
                    else if (!topRiver && curY == lakeY && curX == lakeX - 2) {
                        curX += 2;
                        curY -= 2;
                    }
                    // Branch NORTH TO SOUTH ALONG RIGHT OF POND
                    else if (topRiver && curY > lakeY + 2) {
                        curY--;
                    }
                    else if (topRiver && curY == lakeY + 2) {
                        int randomChoice = Random.Range(1, 3);
                        if (randomChoice == 1) {
                            sideRiver = true;
                            curX -= 2;
                            curY -= 2;
                        }
                        else {
                            curY -= 4;
                        }
                    }
                    else if (curY < lakeY) {
                        curY--;
                    }
                }
                else {
                    if (curX > 14) {
                        curX--;
                    }
                    else {
                        curY--;
                    }
                }
            }
            else {
                // Lakes on sides 3 and 4 are below this band, so the river simply descends.
                curY--;
            }
        }

        // Row 8 gathers the river toward the middle. An upper lake aims it at column 10 or 11; for
        // lower lakes, each step can run both of the following independent blocks.
        while (curY == 8) {
            UpdatePosition();
            NewScreen = Instantiate(River, new Vector3(xPos, yPos, -1), transform.rotation);
            NewScreen.transform.parent = RiverParent.transform;
            if (lakeAreaNum < 3) {
                if (curX < 10) {
                    curX++;
                }
                else if (curX > 11) {
                    curX--;
                }
                else {
                    curY--;
                }
            }

            // Lake on side 3: from left of column 9 it steers to lakeX, then either descends with
            // topRiver when more than two rows above the lake or jumps 4 rows. From the right it
            // moves left to column 10 and drops.
            if (lakeAreaNum == 3) {
                if (curX < 9) {
                    if (curX > lakeX) {
                        curX--;
                    }
                    else if (curX < lakeX) {
                        curX++;
                    }
                    else if (curY > lakeY + 2) {
                        topRiver = true;
                        curY--;
                    }
                    else {
                        curY -= 4;
                    }
                }
                if (curX > 10) {
                    curX--;
                }
                else if (curX == 10) {
                    curY--;
                }
            }
            // Lake on side 4 mirrors side 3 around columns 11 and 12.
            if (lakeAreaNum == 4) {
                if (curX > 12) {
                    if (curX > lakeX) {
                        curX--;
                    }
                    else if (curX < lakeX) {
                        curX++;
                    }
                    else if (curY > lakeY + 2) {
                        topRiver = true;
                        curY--;
                    }
                    else {
                        curY -= 4;
                    }
                }
                if (curX < 11) {
                    curX++;
                }
                else if (curX == 11) {
                    curY--;
                }
            }
        }
        // Rows 7 to 1 continue until the cursor leaves the 1 to 20 column range or reaches row 0.
        // An upper lake means a straight descent.
        while (curY < 8 && curY > 0 && curX < 21 && curX > 0) {
            UpdatePosition();
            NewScreen = Instantiate(River, new Vector3(xPos, yPos, -1), transform.rotation);
            NewScreen.transform.parent = RiverParent.transform;

            if (lakeAreaNum < 3) {
                curY--;
            }
            if (lakeAreaNum == 3) {
                if (curY < lakeY) {
                    curY--;
                }
                else if (curY == lakeY && curX < lakeX) {
                    curX--;
                }
                // Branch WEST TO EAST ALONG BOTTOM OF POND
                else if (!topRiver && curY > lakeY) {
                    curY--;
                }
                else if (!topRiver && curY == lakeY && curX > lakeX + 2) {// go 2 blocks left
                    curX--;
                }
                else if (!topRiver && curY == lakeY && curX == lakeX + 2) {
                    // Reaching lakeX + 2 on the lake's row, a coin picks either a 4-cell jump left
                    // or a 2-left, 2-down jump.
                    int randomChoice = Random.Range(1, 3);
                    if (randomChoice == 1) {
                        curX -= 4;
                    }
                    else {
                        curX -= 2;
                        curY -= 2;
                    }
                }
                // Branch NORTH TO SOUTH ALONG LEFT OF POND

                else if (topRiver && curY > lakeY + 2) {
                    curY--;
                }
                else if (topRiver && curY == lakeY + 2) {
                    int randomChoice = Random.Range(1, 3);
                    if (randomChoice == 1) {
                        curY -= 4;
                    }
                    else {
                        curX -= 2;
                        curY -= 2;
                    }

                }
            }
            // Lake on side 4 mirrors the side-3 rules with x directions reversed.
            if (lakeAreaNum == 4) {
                if (curY < lakeY) {
                    curY--;
                }
                else if (curY == lakeY && curX > lakeX) {
                    curX++;
                }
                else if (!topRiver && curY > lakeY) {
                    curY--;
                }
                else if (!topRiver && curY == lakeY && curX < lakeX - 2) {
                    curX++;
                }
                else if (!topRiver && curY == lakeY && curX == lakeX - 2) {
                    int randomChoice = Random.Range(1, 3);
                    if (randomChoice == 1) {
                        curX += 4;
                    }
                    else {
                        curX += 2;
                        curY -= 2;
                    }
                }
                else if (topRiver && curY > lakeY + 2) {
                    curY--;
                }
                else if (topRiver && curY == lakeY + 2) {
                    int randomChoice = Random.Range(1, 3);
                    if (randomChoice == 1) {
                        curY -= 4;
                    }
                    else {
                        curX += 2;
                        curY -= 2;
                    }

                }
            }
        }
    }
}
