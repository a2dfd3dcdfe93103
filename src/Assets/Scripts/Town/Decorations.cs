/*
 * Scenery that reacts to DragonFlame while its primary sprite's renderer is enabled. Each hit
 * advances it from PrimarySprite to SecondarySprite to DestroyedSprite, and stages that are not
 * assigned are skipped. A heart is requested from UIScript at whichever stage is last, if
 * canDropHeart is set.
 */
using UnityEngine;

public class Decorations : MonoBehaviour
{
    [SerializeField] private GameObject PrimarySprite;
    [SerializeField] private GameObject SecondarySprite;
    [SerializeField] private GameObject DestroyedSprite;
    [SerializeField] private bool canDropHeart = true;
    private UIScript itemScript;
    private SpriteRenderer decoRend;

    private void Awake()
    {
        itemScript = FindObjectOfType<UIScript>();
        decoRend = PrimarySprite.GetComponent<SpriteRenderer>();
    }

    void OnTriggerEnter(Collider other)
    {
        // decoRend.enabled is the component flag, which stays true after PrimarySprite is
        // deactivated, so later hits still pass this check.
        if (other.CompareTag("DragonFlame") && decoRend.enabled == true)
        {
            if (PrimarySprite.activeSelf == true)
            {
                if (SecondarySprite != null)
                {
                    PrimarySprite.SetActive(false);
                    SecondarySprite.SetActive(true);

                    if (DestroyedSprite == null && canDropHeart == true)
                    {
                        itemScript.DropHeart(this.gameObject);
                    }
                }
                else
                {
                    // With no second stage, the heart drop and the removal of the whole object
                    // happen on the first hit.
                    if (canDropHeart == true)
                    {
                        itemScript.DropHeart(this.gameObject);
                    }
                    Destroy(this.gameObject);
                }
            }
            else if (SecondarySprite.activeSelf == true && DestroyedSprite != null)
            {
                // Reached only when a destroyed stage exists. With a secondary sprite but no
                // destroyed sprite, later hits do nothing.
                SecondarySprite.SetActive(false);
                DestroyedSprite.SetActive(true);

                if (canDropHeart == true)
                {
                    itemScript.DropHeart(this.gameObject);
                }
            }
        }
    }
}
