using UnityEngine;
using UnityEngine.SceneManagement;

//Uses color between 4 levels to make the background 
//have consistent color across map
public class BGColor : MonoBehaviour {
    [SerializeField]
    private ColorToPrefab[] biomeColors;
    [SerializeField]
    private GameObject FGBlackScreen;
    //0 is upper-left
    //1 is upper-right
    //2 is lower-left
    //3 is lower-right
    //LERP on x if expression1 == expression2
    //LERP on y if expression3 == expression4
    private Color[] quadrantColors = new Color[4];
    private Vector3 prevCameraPos;
    //Tells what quadrant
    private int curQuadrant = -1;
    private Camera camObj;

    private void Awake() {
        if (SceneManager.GetActiveScene().buildIndex == 1) {
            FGBlackScreen.SetActive(true);
        }
    }
    // Start is called before the first frame update
    private void Start() {
        camObj = GetComponent<Camera>();
        GenerateMap map = FindObjectOfType<GenerateMap>();
        // Biomes with no matching entry leave that quadrant at the default clear black. With
        // duplicate entries, the last match wins.
        for (int i = 0; i < 4; i++) {
            string curBiome = map.GetQuadrantBiomes(i);
            for (int b = 0; b < biomeColors.Length; b++) {
                if (curBiome == biomeColors[b].biome) {
                    quadrantColors[i] = biomeColors[b].color;
                }
            }
        }
    }

    // Update is called once per frame
    private void Update() {
        // Colours are only recomputed when the camera has moved since the last frame.
        if (prevCameraPos != transform.position) {
            prevCameraPos = transform.position;
            if (transform.position.y >= -11f) {
                // Maps x from 15.8 to 32.6 onto 0 to 1, so x = 24.2 gives 0.5. Color.Lerp clamps
                // values outside that range.
                float lerpValue = (transform.position.x - 15.8f) / 16.8f;
                camObj.backgroundColor = Color.Lerp(quadrantColors[0], quadrantColors[1], lerpValue);
            } else if (transform.position.y <= -22f) {
                float lerpValue = (transform.position.x - 15.8f) / 16.8f;
                camObj.backgroundColor = Color.Lerp(quadrantColors[2], quadrantColors[3], lerpValue);
            } else if(transform.position.x <= 15.8f) {
                // Maps y from -11 down to -22 onto 0 to 1, so y = -16.5 gives 0.5.
                float lerpValue = (transform.position.y + 11f) / -11f;
                camObj.backgroundColor = Color.Lerp(quadrantColors[0], quadrantColors[2], lerpValue);
            } else if (transform.position.x >= 32.6f) {
                float lerpValue = (transform.position.y + 11f) / -11f;
                camObj.backgroundColor = Color.Lerp(quadrantColors[1], quadrantColors[3], lerpValue);
            }
        }
    }
}
