/*
 * Survives only a one-in-ten roll, and only in scenes without a TestMovement; otherwise it is
 * destroyed at start.
 */
using UnityEngine;

public class ShiftyEyes : MonoBehaviour
{
    void Start()
    {
        int randomNum = Random.Range(0, 10);
        if (randomNum > 0 || FindObjectOfType<TestMovement>() != null)
        {
            Destroy(this.gameObject);
        }
    }
}
