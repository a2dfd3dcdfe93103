/*
 * Times the title scene at build index 0 against its fade, scroll and input. About a second in,
 * the fade sprite must be fully transparent and PressStart still hidden. About four seconds in,
 * the scroll must rest at height 10 and the prompt must show. Return must load build index 1
 * without a quit request. Escape must raise the quit request between 0.5 and 1.1 seconds later,
 * while scene 0 stays active.
 */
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
        Play.Seconds(1.1f);
        Assert.Equal(0f, fade.color.a);
        Assert.False(Play.Find("PressStart").activeSelf);

        Play.Seconds(3.1f);
        Assert.Equal(10f, Play.Find("TitleScroll").transform.localPosition.y);
        Assert.True(Play.Find("PressStart").activeSelf);

        Play.Tap(KeyCode.Return);
        Play.Seconds(1.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Host.QuitRequested);
        Play.Clean();
    }

    [Fact]
    public void EscapeFadesOutAndAsksToQuit()
    {
        Play.Start(0);
        Play.Seconds(1.1f);
        Play.Tap(KeyCode.Escape);
        Play.Seconds(0.5f);
        Assert.False(Host.QuitRequested);
        Play.Seconds(0.6f);
        Assert.True(Host.QuitRequested);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Play.Clean();
    }
}
