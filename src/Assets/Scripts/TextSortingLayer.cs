/*
 * On Awake, moves each listed object's Renderer onto the sorting layer named UI.
 */
using UnityEngine;

public class TextSortingLayer : MonoBehaviour
{
    [SerializeField] private GameObject[] TextObj;

    void Awake()
    {
        for(int i = 0; i < TextObj.Length; i++)
        {
            TextObj[i].GetComponent<Renderer>().sortingLayerName = "UI";
        }
    }
}
