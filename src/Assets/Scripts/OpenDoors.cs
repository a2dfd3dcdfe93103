using UnityEngine;

/// <summary>
/// Turns the door codes GenerateMap holds for this screen into gaps by disabling wall pieces. It
/// runs once in Start, so later code changes are not reflected.
/// </summary>
public class OpenDoors : MonoBehaviour
{
    //Screen's identification number
    [SerializeField] private int screenNum;
    //Prefab walls for all 4 sides of the screen
    [SerializeField] private GameObject[] TopWalls;
    [SerializeField] private GameObject[] BottomWalls;
    [SerializeField] private GameObject[] LeftWalls;
    [SerializeField] private GameObject[] RightWalls;
    private GenerateMap mapValues;
    private void Start()
    {
        // GenerateMap must already hold door codes for screenNum when this Start runs. Each branch
        // below queries again, so the value must not change between calls.
        mapValues = FindObjectOfType<GenerateMap>();
        //Open the doors on the top of the screen
        //(0 means no doors, 1 means only a left door, 2 means only a center door, 3 means only a right door
        //4 means both left and center doors, 5 means left and right, 6 means center and right,
        //7 means all three doors, 8 means the whole side is open, and 9 means multiple doors
        if (mapValues.GetUpDoors(screenNum) == 1)
        {
            // Top and bottom slot layout: 0-2 is the left door, 5-7 the center door and 10-12 the
            // right door. Slots 3-4 and 8-9 stay as wall unless code 8 opens the whole side. Code
            // 0 and any unlisted value, including an unset -1, leave every wall in place.
            for (int i = 0; i < 3; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 2)
        {
            for (int i = 5; i < 8; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 3)
        {
            for (int i = 10; i < 13; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 4)
        {
            for (int i = 0; i < 3; i++)
            {
                TopWalls[i].SetActive(false);
            }
            for (int i = 5; i < 8; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 5)
        {
            for (int i = 0; i < 3; i++)
            {
                TopWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 6)
        {
            for (int i = 5; i < 8; i++)
            {
                TopWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 7)
        {
            for (int i = 0; i < 3; i++)
            {
                TopWalls[i].SetActive(false);
            }
            for (int i = 5; i < 8; i++)
            {
                TopWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 8)
        {
            // Code 8 also clears the pillar slots 3-4 and 8-9.
            for (int i = 0; i < 13; i++)
            {
                TopWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetUpDoors(screenNum) == 9)
        {
            // Code 9 opens only the center gap and enables slot 13, so TopWalls needs at least 14
            // entries.
            for (int i = 5; i < 8; i++)
            {
                TopWalls[i].SetActive(false);
            }
            TopWalls[13].SetActive(true);
        }

        //Open the doors on the bottom of the screen
        //(0 means no doors, 1 means only a left door, 2 means only a center door, 3 means only a right door
        //4 means both left and center doors, 5 means left and right, 6 means center and right,
        //7 means all three doors, 8 means the whole side is open, and 9 means multiple doors
        if (mapValues.GetDownDoors(screenNum) == 1)
        {
            // The bottom side uses the same slot layout and codes as the top.
            for (int i = 0; i < 3; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 2)
        {
            for (int i = 5; i < 8; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 3)
        {
            for (int i = 10; i < 13; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 4)
        {
            for (int i = 0; i < 3; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            for (int i = 5; i < 8; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 5)
        {
            for (int i = 0; i < 3; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 6)
        {
            for (int i = 5; i < 8; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 7)
        {
            for (int i = 0; i < 3; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            for (int i = 5; i < 8; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            for (int i = 10; i < 13; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 8)
        {
            for (int i = 0; i < 13; i++)
            {
                BottomWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetDownDoors(screenNum) == 9)
        {
            for (int i = 5; i < 8; i++)
            {
                BottomWalls[i].SetActive(false);
            }
            // As on top, code 9 needs a slot 13 in BottomWalls.
            BottomWalls[13].SetActive(true);
        }

        //Open the doors on the left of the screen
        //(0 means no doors, 1 means only a top door, 2 means only a center door, 3 means only a bottom door
        //4 means top and bottom doors, 5 means a full large door, and 6 means multiple doors
        if (mapValues.GetLeftDoors(screenNum) == 1)
        {
            // Side walls use a different layout: 0-1 is the top door, 2-4 the center door and 5-6
            // the bottom door. Codes only go up to 6.
            for (int i = 0; i < 2; i++)
            {
                LeftWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetLeftDoors(screenNum) == 2)
        {
            for (int i = 2; i < 5; i++)
            {
                LeftWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetLeftDoors(screenNum) == 3)
        {
            for (int i = 5; i < 7; i++)
            {
                LeftWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetLeftDoors(screenNum) == 4)
        {
            for (int i = 0; i < 2; i++)
            {
                LeftWalls[i].SetActive(false);
            }
            for (int i = 5; i < 7; i++)
            {
                LeftWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetLeftDoors(screenNum) == 5)
        {
            //Full size door, open all 7 doors
            for (int i = 0; i < 7; i++)
            {
                // The sides have no pillar slots, so opening 0-6 matches opening all three doors.
                LeftWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetLeftDoors(screenNum) == 6)
        {
            for (int i = 2; i < 5; i++)
            {
                LeftWalls[i].SetActive(false);
            }
            // Code 6 opens the center and enables slot 7, so LeftWalls needs at least 8 entries.
            LeftWalls[7].SetActive(true);
        }

        //Open the doors on the right of the screen
        //(0 means no doors, 1 means only a top door, 2 means only a center door, 3 means only a bottom door
        //4 means top and bottom doors, 5 means a full large door, and 6 means multiple doors
        if (mapValues.GetRightDoors(screenNum) == 1)
        {
            // The right side uses the same layout and codes as the left.
            for (int i = 0; i < 2; i++)
            {
                RightWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetRightDoors(screenNum) == 2)
        {
            for (int i = 2; i < 5; i++)
            {
                RightWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetRightDoors(screenNum) == 3)
        {
            for (int i = 5; i < 7; i++)
            {
                RightWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetRightDoors(screenNum) == 4)
        {
            for (int i = 0; i < 2; i++)
            {
                RightWalls[i].SetActive(false);
            }
            for (int i = 5; i < 7; i++)
            {
                RightWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetRightDoors(screenNum) == 5)
        {
            for (int i = 0; i < 7; i++)
            {
                RightWalls[i].SetActive(false);
            }
        }
        else if (mapValues.GetRightDoors(screenNum) == 6)
        {
            for (int i = 2; i < 5; i++)
            {
                RightWalls[i].SetActive(false);
            }
            // As on the left, code 6 needs a slot 7 in RightWalls.
            RightWalls[7].SetActive(true);
        }
    }
}
