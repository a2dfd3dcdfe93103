using System.Linq;
using UnityEngine;
using Xunit;

public class HintTests
{
    static TextMesh Hint => Play.Find("TutorialText").GetComponent<TextMesh>();

    [Fact]
    public void MoveHintComesAfterIdlingAndFireHintStaysUntilSpace()
    {
        Play.Start(1, 4);
        Host.Seconds(4.5f);
        Assert.Equal(0f, Hint.color.a);
        Host.Seconds(1.6f);
        Assert.Equal("Use arrow keys or WASD to move.", Hint.text);
        Assert.True(Hint.color.a > 0.5f);
        Host.Tap(KeyCode.A);
        Host.Seconds(1.2f);
        Assert.True(Hint.color.a < 0.01f);

        Object.FindObjectOfType<UIScript>().FireMedal();
        Host.Seconds(2f);
        Assert.Equal("Use space bar to breathe fire!", Hint.text);
        Assert.True(Hint.color.a > 0.99f);
        Host.Tap(KeyCode.Space);
        Host.Seconds(1.2f);
        Assert.True(Hint.color.a < 0.01f);
        Play.Clean();
    }

    [Fact]
    public void UpgradeHintShowsOnceAndTheBoxHidesAtGameOver()
    {
        Play.Start(1, 4);
        Host.Tap(KeyCode.A);
        var ui = Object.FindObjectOfType<UIScript>();
        ui.HeartMedal();
        Host.Seconds(1.5f);
        Assert.Equal("Health up!", Hint.text);
        Assert.True(Hint.color.a > 0.99f);
        Host.Seconds(3f);
        Assert.True(Hint.color.a < 0.01f);

        for (int i = 0; i < 8; i++) ui.TakeDamage();
        Host.Seconds(4f);
        Assert.False(Play.Find("Tutorial").activeSelf);
    }

    [Fact]
    public void OnlyTheCurrentScreenAndItsNeighboursStayOn()
    {
        Play.Start(1, 4);
        Host.Frame();
        var player = Play.Player.transform.position;
        int col = (int)System.Math.Round(player.x / 17), row = (int)System.Math.Round(-player.y / 11);
        foreach (GameObject screen in Host.Objects().Where(g => System.Text.RegularExpressions.Regex.IsMatch(g.name, @"^Screen\d+$")))
        {
            Vector3 p = screen.transform.position;
            int distance = Mathf.Abs((int)System.Math.Round(p.x / 17) - col) + Mathf.Abs((int)System.Math.Round(-p.y / 11) - row);
            Assert.Equal(distance <= 1, screen.activeSelf);
        }
        Play.Clean();
    }
}
