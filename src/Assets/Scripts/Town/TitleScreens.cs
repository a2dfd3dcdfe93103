/*
 * A serializable pairing of a biome name with a layout texture, editable as a field of another
 * component.
 */
using UnityEngine;

[System.Serializable]
public class TitleScreens
{
    public string biome;
    public Texture2D layout;
}
