/*
 * Copies the renderer's current sprite into the sprite mask on enable and again in LateUpdate,
 * after animation has run. This way the mask's shape follows an animated sprite's frames while the
 * mask is enabled.
 */
using UnityEngine;

public class SpriteMaskAnim : MonoBehaviour
{
    private SpriteRenderer sRend;
    private SpriteMask sMask;

    private void Awake()
    {
        sRend = GetComponent<SpriteRenderer>();
        sMask = GetComponent<SpriteMask>();
    }

    private void OnEnable()
    {
        if(sMask.enabled == true)
        {
            sMask.sprite = sRend.sprite;
        }
    }

    private void LateUpdate()
    {
        if(sMask.enabled == true)
        {
            sMask.sprite = sRend.sprite;
        }
    }
}
