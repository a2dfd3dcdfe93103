using UnityEngine;

/// <summary>
/// Serializable so lists of these can be edited in the inspector. chance defaults to 1.
/// </summary>
[System.Serializable]
public class ColorToPrefab
{
    public string biome;
    public Color color;
    public GameObject prefab;
    public float chance = 1f;
}
