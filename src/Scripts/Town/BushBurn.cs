using UnityEngine;

public class BushBurn : MonoBehaviour
{
    private UIScript inventory;

    // Start is called before the first frame update
    void Start()
    {
      inventory = FindObjectOfType<UIScript>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Burns only when UIScript.BurnBushes() allows it for this flame hit.
        if(other.CompareTag("DragonFlame") && inventory.BurnBushes())
        {
            Destroy(this.gameObject);
        }
    }
}
