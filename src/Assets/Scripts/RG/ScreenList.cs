using UnityEngine;

/// <summary>
/// Plain data holder that stores the constructor arguments unchanged, with no range or null checks.
/// </summary>
public class ScreenList {

    // A list is a collection of data spawned to act as a master copy of
    // what is currently spawned. We can pass this back to the Room Managers

    public GameObject ThatScreen;
    public int xPos;
    public int yPos;
    public int rightDoor;
    public int leftDoor;
    public int topDoor;
    public int bottomDoor;

    // What elements does the current screen have?
    public ScreenList (GameObject ThisScreen,
                       int curX,
                       int curY,
                       int rightNum,
                       int leftNum,
                       int topNum,
                       int bottomNum)
    {

        // Declare all class attributes to the list entry.
        ThatScreen = ThisScreen;
        xPos = curX;
        yPos = curY;
        rightDoor = rightNum;
        leftDoor = leftNum;
        topDoor = topNum;
        bottomDoor = bottomNum;
    }
}
