/*
 * Sets an object's z from its y every time y changes, or once after enabling, as zBase + (y +
 * offset + yOffset) / 100, so a higher y gives a larger z. Certain object names pick fixed offsets
 * or base values.
 */
using UnityEngine;

public class ZRepositioning : MonoBehaviour {

    private float zBase;

    private float prevYPos;
    private RedPoogBehaviorV2 diggitScript;
    private float largeSpriteOffset;

    [SerializeField] private float yOffset;

    private bool setInitialPos;

    // Start is called before the first frame update
    void Start() {
        if (transform.name == "MegaMac") {
            largeSpriteOffset = -1.3f;
        }

        for (int i = 1; i < 5; i++) {
            if (transform.name == "BigMac" + i) {
                largeSpriteOffset = -0.3f;
            }
        }

        zBase = transform.position.z;

        if (transform.name == "Jack" || transform.name == "PumpkinLanternals") {
            zBase = 0;
        }

        if (transform.name == "Diggit") {
            diggitScript = GetComponent<RedPoogBehaviorV2>();
        }
    }

    void OnEnable() {
        setInitialPos = true;
    }

    // Update is called once per frame
    void Update() {
        // For example, zBase 0, y 2, and zero offsets give z 0.02.
        if (prevYPos != transform.position.y || setInitialPos) {
            float currentOffset = largeSpriteOffset;
            if (diggitScript != null && diggitScript.IsDigging()) {
                currentOffset = 0.25f;
            }

            if (gameObject.name == "Jack") {
                // Jack's offset lifts its local y up to at least 0.4 in the formula.
                if (transform.localPosition.y < 0.4f)
                    currentOffset = 0.4f - transform.localPosition.y;
            }

            prevYPos = transform.position.y;
            transform.position = new Vector3(transform.position.x, prevYPos,
                zBase + (prevYPos + currentOffset + yOffset) / 100);
        }
        // Cleared after the first pass, so later frames update only when y moves.
        setInitialPos = false;
    }
}
