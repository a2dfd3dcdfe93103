/*
 * Flips up to the first three listed sprites horizontally on a coin toss at start, using this
 * object alone when the list is empty.
 */
using UnityEngine;

public class InvertSprite : MonoBehaviour
{
    [SerializeField] private GameObject[] spriteObj;

    // Start is called before the first frame update
    private void Start()
    {
        if(spriteObj.Length == 0)
        {
            spriteObj = new GameObject[1];
            spriteObj[0] = this.gameObject;
        }

        // Integer Random.Range excludes the maximum, so 0 and 1 are equally likely. Entries past
        // the third are never flipped.
        if (Random.Range(0, 2) == 0)
        {
            spriteObj[0].GetComponent<SpriteRenderer>().flipX = true;
            if (spriteObj.Length > 1)
            {
                spriteObj[1].GetComponent<SpriteRenderer>().flipX = true;
            }
            if (spriteObj.Length > 2)
            {
                spriteObj[2].GetComponent<SpriteRenderer>().flipX = true;
            }
        }
    }
}
