/*
 * Checks when the tutorial hint in TutorialText appears, changes and fades, and which screens stay
 * switched on around the player. Each test starts scene 1 with a fixed seed through Play, runs
 * frames and reads the TextMesh's text and alpha. The tests also give medals and deal damage by
 * calling UIScript directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HintTests
{
    /// <summary>
    /// Looked up again on each use, because every test starts a fresh scene.
    /// </summary>
    static TextMesh Hint => Play.Find("TutorialText").GetComponent<TextMesh>();

    [Fact]
    public void MoveHintComesAfterIdlingAndFireHintStaysUntilSpace()
    {
        Play.Start(1, 4);
        // At 4.5 idle seconds the hint is still invisible, and by 6.1 seconds the move hint is up,
        // so it appears between those two times.
        Play.Seconds(4.5f);
        Assert.Equal(0f, Hint.color.a);
        Play.Seconds(1.6f);
        Assert.Equal("Use arrow keys or WASD to move.", Hint.text);
        Assert.True(Hint.color.a > 0.5f);
        // One frame of A counts as moving, and the hint has faded within 1.2 seconds.
        Play.Tap(KeyCode.A);
        Play.Seconds(1.2f);
        Assert.True(Hint.color.a < 0.01f);

        // The fire hint stays fully opaque after 2 seconds without input. It only fades once Space
        // is tapped.
        Object.FindObjectOfType<UIScript>().FireMedal();
        Play.Seconds(2f);
        Assert.Equal("Use space bar to breathe fire!", Hint.text);
        Assert.True(Hint.color.a > 0.99f);
        Play.Tap(KeyCode.Space);
        Play.Seconds(1.2f);
        Assert.True(Hint.color.a < 0.01f);
        Play.Clean();
    }

    [Fact]
    public void UpgradeHintShowsOnceAndTheBoxHidesAtGameOver()
    {
        Play.Start(1, 4);
        Play.Tap(KeyCode.A);
        var ui = Object.FindObjectOfType<UIScript>();
        ui.HeartMedal();
        Play.Seconds(1.5f);
        Assert.Equal("Health up!", Hint.text);
        Assert.True(Hint.color.a > 0.99f);
        Play.Seconds(3f);
        Assert.True(Hint.color.a < 0.01f);

        // Eight hits reach zero health and end the game. Four seconds later the whole Tutorial box
        // is inactive, not just transparent.
        for (int i = 0; i < 8; i++) ui.TakeDamage();
        Play.Seconds(4f);
        Assert.False(Play.Find("Tutorial").activeSelf);
        Play.Clean();
    }

    [Fact]
    public void OnlyTheCurrentScreenAndItsNeighboursStayOn()
    {
        Play.Start(1, 14); // the spawn screen is (0,0)
        Host.Frame();
        var player = Play.Player.transform.position;
        // Converts a position to a grid cell. Screens are 17 units apart in x and 11 in y, with
        // rows growing downward, so (34, -11) gives column 2, row 1.
        int col = (int)System.Math.Round(player.x / 17), row = (int)System.Math.Round(-player.y / 11);
        foreach (GameObject screen in Host.Objects().Where(g => System.Text.RegularExpressions.Regex.IsMatch(g.name, @"^Screen\d+$")))
        {
            Vector3 p = screen.transform.position;
            // Manhattan distance in cells. A screen must be active exactly when it is the player's
            // cell or shares an edge with it, so diagonal screens are off.
            int distance = Mathf.Abs((int)System.Math.Round(p.x / 17) - col) + Mathf.Abs((int)System.Math.Round(-p.y / 11) - row);
            Assert.Equal(distance <= 1, screen.activeSelf);
        }
        Play.Clean();
    }
}
