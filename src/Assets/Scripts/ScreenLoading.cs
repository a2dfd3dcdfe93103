/*
 * Keeps active each listed screen whose grid cell is the given cell or one step away in a row or
 * column, and deactivates every other screen. The loop runs only when the requested cell differs
 * from the last one passed in.
 */
using UnityEngine;

public class ScreenLoading : MonoBehaviour
{
    [SerializeField] private ScreenPositions[] Screens;

    /// <summary>
    /// Starts at (-1, -1), so the first call with any non-negative cell always refreshes the
    /// screens.
    /// </summary>
    private Vector2 curScreenPos = new Vector2(-1, -1);

    public void GetScreenPos(int screenX, int screenY)
    {
        if (curScreenPos.x != screenX || curScreenPos.y != screenY)
        {
            curScreenPos = new Vector2(screenX ,screenY);
            for (int i = 0; i < Screens.Length; i++)
            {
                int curCol = Mathf.Abs(Screens[i].screenColumn - screenX);
                int curRow = Mathf.Abs(Screens[i].screenRow - screenY);
                // Manhattan distance: a screen at column 3, row 2 checked against cell (2, 2)
                // gives 1 and stays active, while a diagonal neighbour gives 2 and is hidden.
                if (curCol + curRow > 1)
                {
                    Screens[i].ScreenObj.SetActive(false);
                }
                else
                {
                    Screens[i].ScreenObj.SetActive(true);
                }
            }
        }
    }
}

[System.Serializable]
public class ScreenPositions
{
    public GameObject ScreenObj;
    public int screenColumn;
    public int screenRow;
}
