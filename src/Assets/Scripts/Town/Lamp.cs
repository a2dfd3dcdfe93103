/*
 * Switches between unlit and lit sprites. DragonFlame lights the lamp, and unless beginLit is set,
 * any camera movement puts it out again. Scenes without a TestMovement force beginLit, so there
 * the lamp starts lit and stays lit.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
    [SerializeField] private GameObject unlitSprite;
    [SerializeField] private GameObject litSprite;
    private bool shining;
    private Camera camObj;
    private Vector3 camPosition;
    [SerializeField] private bool beginLit;

    private void Start()
    {
        camObj = Camera.main;
        camPosition = camObj.transform.position;

        if (FindObjectOfType<TestMovement>() == null)
            beginLit = true;

        // When beginLit is false, the sprites keep their scene state until the first camera move
        // or the first flame.
        if (beginLit == true)
        {
            shining = true;
            litSprite.SetActive(true);
            unlitSprite.SetActive(false);
        }
    }

    private void Update()
    {
        if (beginLit == false)
        {
            if (camPosition != camObj.transform.position)
            {
                camPosition = camObj.transform.position;
                shining = false;
                unlitSprite.SetActive(true);
                litSprite.SetActive(false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("DragonFlame") && shining == false)
        {
            shining = true;
            litSprite.SetActive(true);
            unlitSprite.SetActive(false);
        }
    }
}
