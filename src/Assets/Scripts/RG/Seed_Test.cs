using UnityEngine;

public class Seed_Test : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update() {
        // Logs one unseeded roll, then two runs of three rolls (1-9), each after reseeding with
        // 123. Both runs print the same numbers.
        if (Input.GetKeyDown(KeyCode.S)) {
            Debug.Log("" + Random.Range(1, 10));
            Random.InitState(123);
            Debug.Log("" + Random.Range(1, 10));
            Debug.Log("" + Random.Range(1, 10));
            Debug.Log("" + Random.Range(1, 10));
            Random.InitState(123);
            Debug.Log("" + Random.Range(1, 10));
            Debug.Log("" + Random.Range(1, 10));
            Debug.Log("" + Random.Range(1, 10));
        }
        
    }
}
