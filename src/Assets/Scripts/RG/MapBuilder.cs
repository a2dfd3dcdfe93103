using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the whole grid in Awake, one room per cell, left to right along a row and rows from
/// bottom to top. screenInfo therefore holds the room at (x, y) at index (y - 1) * mapWidth + (x -
/// 1). Rooms sit one world unit apart at (x, y), except the first, which spawns where the builder
/// was placed. The start point lands on a random whole cell from (1, 1) to (mapWidth, mapHeight).
/// </summary>
public class MapBuilder : MonoBehaviour
{
    // A singleton for the Map Builder.
    public static MapBuilder mapBuilder;

    // Arrays used for storing a list of all potential rooms as well as
    // what corners of the screen will have doors.

    [SerializeField]
    [Tooltip("Place all of the room prefabs here.")]
    private GameObject[] PotentialScreens;

    [SerializeField]
    [Tooltip("Place the prefabs for the room with no doors here.")]
    private GameObject DeadRoom;
    [SerializeField]
    [Tooltip("Place the start point prefab here.")]
    private GameObject StartLocation;

    // What are this map's dimensions?
    [SerializeField]
    [Tooltip("What are this map's dimensions?")]
    private int mapWidth = 16;
    /// <summary>
    /// Both sizes must be at least 1. The default 16 by 8 makes 128 rooms.
    /// </summary>
    [SerializeField]
    [Tooltip("What are this map's dimensions?")]
    private int mapHeight = 8;

    ///////////////////////////////////////////////////////

    // The following variables are used to keep track of
    // which rooms are which as well as tracking where
    // the next room should spawn.
    //////////////////////////////////////////////////////

    // Declare integers for storing values of each room's doors.
    private int leftNum, bottomNum, rightNum, topNum;

    // Start the map at screen 1,1
    private int curX = 1;
    private int curY = 1;

    // A game object used to keep track of each room spawned.
    private GameObject NewScreen;

    // A boolean made to declare when the map is finished.
    private bool finishedSpawning;

    // A list made to pass into the Room Manager.
    private List<ScreenList> screenInfo = new List<ScreenList>();

    // Called before Start(), sets all of the rooms on the map before
    // the game begins.
    private void Awake()
    {
        // Set the map builder singleton to this.
        mapBuilder = this;

        // Spawn the starting point of the game.
        Instantiate(StartLocation, new Vector2(Random.Range(1, mapWidth + 1), Random.Range(1, mapHeight + 1)), transform.rotation);

        // Until the builder has passed the last row...
        while (curY <= mapHeight)
        {
            // Place down the next required room.
            BuildMap();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // This IF statement should not be in a major build.
        // It was added to avoid waiting for Unity to reload
        // while testing rooms.

        // IF R is pressed,
        // THEN restart the scene.
        if (Input.GetKey(KeyCode.R))
        {
            // Restart the scene.
            SceneManager.LoadScene("RG V0.1");
        }
    }

    // What are the steps to building the map?
    private void BuildMap()
    {
        // If Map building hasn't finished yet, 
        // do the following steps:
        if (finishedSpawning == false)
        {
            // Select a room at random from the list of prefabs.
            SpawnScreen(PotentialScreens[Random.Range(0, PotentialScreens.Length)]);

            // Then, if the new screen is not null.
            if (NewScreen != null)
            {
                // check if the map is finished.
                CheckScreen();

            }
        }
    }

    // When spawning a screen, select a room randomly and give it doors.
    private void SpawnScreen(GameObject SpawnThisScreen)
    {
        // Create the newly selected room at this location.
        NewScreen = Instantiate(SpawnThisScreen, transform.position, transform.rotation);
        // Give the new room this object's parent (keeps it organized rather than just throwing the object everywhere).
        NewScreen.transform.parent = transform.parent;

        // IF youre on the leftmost side of the grid
        if (curX == 1)
        {

            // THEN this room doesn't have a left door.
            NewScreen.GetComponent<RoomManager>().leftDoor = 0;
        }

        // Otherwise ELSE it shares the previous room's right door.
        else
        {
            // The room just saved is the left neighbour, so the shared wall gets the same door
            // value on both sides.
            NewScreen.GetComponent<RoomManager>().leftDoor = screenInfo[screenInfo.Count - 1].rightDoor;
        }
        // Set the leftDoor int.
        leftNum = NewScreen.GetComponent<RoomManager>().leftDoor;

        // IF youre on the rightmost side of the grid
        if (curX == mapWidth)
        {
            // THEN it doesn't have a right door.
            NewScreen.GetComponent<RoomManager>().rightDoor = 0;
        }
        // Otherwise, pick the right door at random.
        else
        {
            // Integer Range leaves out its upper bound: 0 to 5 here, 0 to 8 for the top door. Edge
            // rooms get 0 for no door.
            NewScreen.GetComponent<RoomManager>().rightDoor = Random.Range(0, 6);
        }
        // Set the rightDoor int.
        rightNum = NewScreen.GetComponent<RoomManager>().rightDoor;

        // IF youre on the bottom side of the grid
        if (curY == 1)
        {
            // THEN it doesn't have a bottom door.
            NewScreen.GetComponent<RoomManager>().bottomDoor = 0;
        }
        // Otherwise, match the top door of the room below.
        else
        {
            // The room below was added mapWidth entries earlier. With width 16, room (3, 2) is
            // added as entry 18, and entry 2 is room (3, 1).
            NewScreen.GetComponent<RoomManager>().bottomDoor = screenInfo[screenInfo.Count - mapWidth].topDoor;
        }
        // Set the bottomDoor int.
        bottomNum = NewScreen.GetComponent<RoomManager>().bottomDoor;

        // IF youre on the topmost side of the grid
        if (curY == mapHeight)
        {
            // THEN this room has no top door.
            NewScreen.GetComponent<RoomManager>().topDoor = 0;
        }
        // Otherwise, pick the top door at random.
        else
        {
            NewScreen.GetComponent<RoomManager>().topDoor = Random.Range(0, 9);
        }
        // Set the topDoor int.
        topNum = NewScreen.GetComponent<RoomManager>().topDoor;
    }

    // Check whether the next room is ready to spawn or not.
    private void CheckScreen()
    {
        // Every spawned room is saved, so each BuildMap call advances one cell and the loop in
        // Awake ends after mapWidth * mapHeight calls.
        SaveAndAdvance();
    }

    // After the room is checked and is valid, save this room to a list,
    // Then, move to the next room destination.
    private void SaveAndAdvance()
    {
        // Place this room in the list that the Room Manager can see.
        screenInfo.Add(new ScreenList(NewScreen, curX, curY, rightNum, leftNum, topNum, bottomNum));

        // Increment to the next destination.
        curX += 1;
        // If this is the last iteration on the row...
        if (curX > mapWidth)
        {
            // ...restart at the left of the map...
            curX = 1;
            // ... and move up a level.
            curY++;

            // If this is the last iteration at all
            if (curY > mapHeight)
            {
                // Map is done!
                finishedSpawning = true;
            }
        }
        // Set the position of the next room destination.
        transform.position = new Vector2(curX, curY);
    }

    // Let other objects get this bool, as other classes will need this,
    // and it shouldnt be left open to be changed!
    public bool AreRoomsSpawned()
    {
        // This is already true once this builder's Awake has run, so other objects can rely on it
        // from their Start.
        return (finishedSpawning);
    }
}
