using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleFadesInCyclesCardsAndStartsTheGameOnReturn()
    {
        Play.Start(0);
        var fade = Play.Find("ScreenFade").GetComponent<SpriteRenderer>();
        Host.Seconds(1.1f);
        Assert.Equal(0f, fade.color.a);
        Assert.False(Play.Find("PressStart").activeSelf);

        Host.Seconds(3.1f);
        Assert.Equal(10f, Play.Find("TitleScroll").transform.localPosition.y);
        Assert.True(Play.Find("PressStart").activeSelf);

        Host.Tap(KeyCode.Return);
        Host.Seconds(1.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Host.QuitRequested);
        Play.Clean();
    }

    [Fact]
    public void EscapeFadesOutAndAsksToQuit()
    {
        Play.Start(0);
        Host.Seconds(1.1f);
        Host.Tap(KeyCode.Escape);
        Host.Seconds(0.5f);
        Assert.False(Host.QuitRequested);
        Host.Seconds(0.6f);
        Assert.True(Host.QuitRequested);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
