using UnityEngine;
[System.Serializable]
public class ScreenSpecs
{
    //Biome list: Shop, Castle, Forest, Cave, Snow, Graveyard, Volcano, Universal, Lake
    public string biome;
    public Texture2D layout;
    //Possible Specialties: Normal, Spawn, Fairy, Freebie, FireLock, JumpLock, Win. Maze has nothing set at first, but is set later
    public string specialty;
    /// <summary>
    /// -1 marks a door not yet assigned; OpenDoors leaves that side fully walled.
    /// </summary>
    public int doorUp = -1;
    public int doorLeft = -1;
    public int doorRight = -1;
    public int doorDown = -1;
}
