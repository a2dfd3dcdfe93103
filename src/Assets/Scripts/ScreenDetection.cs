/*
 * When a trigger tagged Screen is entered, turns that object's position into grid coordinates and
 * sends them to ScreenLoading.
 */
using UnityEngine;

public class ScreenDetection : MonoBehaviour
{
    private ScreenLoading screenManager;
    // Start is called before the first frame update
    void Start()
    {
        screenManager = FindObjectOfType<ScreenLoading>();
    }

    private void OnTriggerEnter(Collider other)
    {
        int x = 0;
        int y = 0;
        if (other.CompareTag("Screen"))
        {
            // For example, a screen at (34, -22) gives (2, 2); the int cast truncates toward zero.
            x = (int)(other.transform.position.x / 17);
            y = (int)(other.transform.position.y / -11);
            screenManager.GetScreenPos(x, y);
        }
    }
}
