/*
 * Manages one tile of darkness: a sprite tagged Darkness on layer 8. A Light trigger within 2
 * units hides it; a farther one dims it to lessDark alpha and clears its tag and layer. Unless
 * bossDarkness is set, a camera move after lighting restores full darkness through ResetShadows.
 * ResetShadows also dims edge tiles unless ignoreEdges is set. Scenes without a TestMovement
 * destroy the object.
 */
using UnityEngine;

public class Darkness : MonoBehaviour
{
    [SerializeField] private GameObject darkSprite;
    private Vector3 camPos;
    private Vector3 objPos;
    private Color fullDarkness;
    private Camera camObj;
    private SpriteRenderer darkRend;
    [SerializeField] private float lessDark = 0.5f;
    [SerializeField] private bool ignoreEdges;
    [SerializeField] private bool bossDarkness;
    private bool lit;

    // Start is called before the first frame update
    void Start()
    {
        if (FindObjectOfType<TestMovement>() == null)
        {
            // Destroy takes effect after this frame, so the rest of Start still runs.
            Destroy(this.gameObject);
        }

        darkRend = darkSprite.GetComponent<SpriteRenderer>();
        fullDarkness = darkRend.color;

        // The offset from the parent is computed once and drives edge dimming on every reset.
        objPos = transform.position - transform.parent.transform.position;
        camObj = Camera.main;
        ResetShadows();
    }

    // Update is called once per frame
    void Update()
    {
        if (bossDarkness == false)
        {
            // Resets only if lit; otherwise camPos is just updated, so a later reset compares
            // against the latest camera position.
            if (camPos != camObj.transform.position && lit == true)
            {
                ResetShadows();
            }
            else if (camPos != camObj.transform.position)
            {
                camPos = camObj.transform.position;
            }
        }
    }

    private void ResetShadows()
    {
        camPos = camObj.transform.position;
        darkSprite.SetActive(true);
        darkRend.color = fullDarkness;
        darkSprite.tag = "Darkness";
        darkSprite.layer = 8; // Darkness Layer

        if (ignoreEdges == false)
        {
            // Tiles offset 6 or more in x or 3 or more in y are dimmed, except the exact corners.
            // (6, 2) and (5, 3) are dimmed, (6, 3) and (-6, -3) stay fully dark, and (2, 1) stays
            // dark.
            if (Mathf.Abs(objPos.x) != 6 || Mathf.Abs(objPos.y) != 3)
            {
                if (Mathf.Abs(objPos.x) >= 6 || Mathf.Abs(objPos.y) >= 3)
                {
                    BrightenSlightly();
                }
            }
        }
        lit = false;
    }

    private void BrightenSlightly()
    {
        Color curColor = fullDarkness;
        curColor.a = lessDark;
        darkRend.color = curColor;
        darkSprite.tag = "Untagged";
        darkSprite.layer = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Light"))
        {
            Vector2 lightPos = other.transform.position;
            Vector2 darkPos = transform.position;
            // Distance is measured in 2D, ignoring z. A light 2 or more units away only dims; a
            // closer one hides the sprite entirely.
            if (Vector2.Distance(lightPos, darkPos) >= 2f)
            {
                BrightenSlightly();
            }
            else
            {
                darkSprite.SetActive(false);
            }
            // Marks the tile so the next camera move restores full darkness.
            lit = true;
        }
    }
}
