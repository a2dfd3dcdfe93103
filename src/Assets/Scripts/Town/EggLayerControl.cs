using UnityEngine;

public class EggLayerControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // On level 4 only, this sprite draws on the UI sorting layer.
        if (ProgressManager.Instance.CurrentLevel() == 4)
        {
            gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        }
    }
}
