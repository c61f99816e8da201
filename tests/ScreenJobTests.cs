/*
 * Drives the library's example scene through a Play harness and checks screen behaviour end to
 * end. Each test loads the "screens" scene with LoadScreens and taps buttons by their path under
 * Screens/UI. Between taps it advances frames or waits on a condition. It then asserts which
 * screens are open, fade state and alpha, list item layout and text, or lines written to the log.
 * Each test owns its own Play inside a using block.
 */
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screen library's jobs, run from its example scene.
/// </summary>
public class ScreenJobTests
{
    /// <summary>
    /// Path prefix for every screen and button the tests address; screen and child names are
    /// appended to it.
    /// </summary>
    private const string UI = "Screens/UI/";

    private static Play LoadScreens()
    {
        Play play = new Play();
        play.Load("screens");
        // Advances one frame after loading, before any test taps or reads screen state.
        play.Frames(1);
        return play;
    }

    [Fact]
    public void NavigationOpensClosesStepsAndHonoursLocks()
    {
        using (Play play = LoadScreens())
        {
            Assert.True(Play.Open(UI + "Home"));
            play.Do("tap " + UI + "Home/NextButton");
            Assert.True(Play.Open(UI + "Second"));
            // Next replaces Home rather than opening over it, and Previous brings Home back while
            // closing Second.
            Assert.False(Play.Open(UI + "Home"));
            play.Do("tap " + UI + "Second/PreviousButton");
            Assert.True(Play.Open(UI + "Home"));
            Assert.False(Play.Open(UI + "Second"));

            play.Do("tap " + UI + "Home/LockedButton");
            // Tapping the locked button leaves Locked closed and Home still open, so a blocked
            // switch changes nothing.
            Assert.False(Play.Open(UI + "Locked"));
            Assert.True(Play.Open(UI + "Home"));

            play.Do("tap " + UI + "Home/PanelButton");
            // Panel opens alongside Home without closing it.
            Assert.True(Play.Open(UI + "Panel") && Play.Open(UI + "Home"));
            play.Do("tap " + UI + "Panel/CloseButton");
            Assert.False(Play.Open(UI + "Panel"));
        }
    }

    [Fact]
    public void FadingScreenFadesInAndOutAndASkipCompletes()
    {
        using (Play play = LoadScreens())
        {
            ScreenBase faded = Play.Get<ScreenBase>(UI + "Faded");
            CanvasGroup group = faded.GetComponent<CanvasGroup>();
            play.Do("tap " + UI + "Home/FadeButton");
            // Two frames into the fade the screen is still opening, with an alpha strictly between
            // 0.01 and 0.99.
            play.Frames(2);
            Assert.Equal(ScreenState.opening, faded.GetState());
            Assert.InRange(group.alpha, 0.01f, 0.99f);
            play.Until(() => faded.GetState() == ScreenState.open);
            Assert.Equal(1f, group.alpha);

            play.Do("tap " + UI + "Faded/BackButton");
            play.Frames(2);
            // During the fade out, Faded still counts as open and Home has not opened yet, so Home
            // waits for the closing fade to end.
            Assert.True(Play.Open(UI + "Faded"));
            Assert.False(Play.Open(UI + "Home"));
            play.Until(() => Play.Open(UI + "Home"));
            Assert.False(Play.Open(UI + "Faded"));

            // Both taps go in one Do call, and the skip ends the fade at once: the screen is open
            // at full alpha with no extra frames.
            play.Do("tap " + UI + "Home/FadeButton", "tap " + UI + "Faded/SkipButton");
            Assert.Equal(ScreenState.open, faded.GetState());
            Assert.Equal(1f, group.alpha);
        }
    }

    [Fact]
    public void LinkedScreensFollowTheirLayer()
    {
        using (Play play = LoadScreens())
        {
            play.Do("tap " + UI + "Home/PanelButton");
            Assert.True(Play.Open(UI + "Hint"));
            play.Do("tap " + UI + "Panel/FooterButton");
            Assert.True(Play.Open(UI + "Footer"));
            play.Do("tap " + UI + "Panel/CloseButton");
            // Closing Panel also closes Hint and Footer, which were opened with it.
            Assert.False(Play.Open(UI + "Hint"));
            Assert.False(Play.Open(UI + "Footer"));

            play.Do("tap " + UI + "Home/NoteButton");
            Assert.True(Play.Open(UI + "Note"));
            play.Do("tap " + UI + "Home/NextButton");
            // Moving from Home to Second closes Note.
            Assert.False(Play.Open(UI + "Note"));
        }
    }

    [Fact]
    public void ListIsFilledFromDataAndAnItemExpands()
    {
        using (Play play = LoadScreens())
        {
            play.Do("tap " + UI + "Home/ListButton");
            play.Frames(1);
            string content = UI + "List/Scroll/Content/";
            // Items stack downward from 0. The first ItemA is 100 high, so ItemB sits at -100.
            // ItemB is 150 high, so the second ItemA (the #1 clone) sits at -250. That last item
            // is 100 high, giving a content height of 350.
            Assert.Equal(-100f, Play.Get<RectTransform>(content + "ItemB(Clone)").anchoredPosition.y);
            Assert.Equal(-250f, Play.Get<RectTransform>(content + "ItemA(Clone)#1").anchoredPosition.y);
            Assert.Equal(350f, Play.Get<RectTransform>(UI + "List/Scroll/Content").sizeDelta.y);
            Assert.Equal("Bob", Play.Get<Text>(content + "ItemB(Clone)/Name").text);
            Assert.Equal("80", Play.Get<Text>(content + "ItemB(Clone)/Score").text);
            Assert.Equal("moon", Play.Get<Image>(content + "ItemB(Clone)/Icon").sprite.name);

            play.Do("tap " + content + "ItemA(Clone)");
            // Waits for the tapped first item to grow from 100 to 200, then runs one more frame so
            // the list re-lays out and ItemB moves from -100 to -200.
            play.Until(() => Play.Get<RectTransform>(content + "ItemA(Clone)").sizeDelta.y == 200f);
            play.Frames(1);
            Assert.Equal(-200f, Play.Get<RectTransform>(content + "ItemB(Clone)").anchoredPosition.y);
        }
    }

    [Fact]
    public void QuitAndURLButtons()
    {
        using (Play play = LoadScreens())
        {
            // The URL and quit buttons are observed only as lines in play.Log.
            play.Do("tap " + UI + "Home/URLButton", "tap " + UI + "Home/QuitButton");
            Assert.Contains("(opens url) https://example.com/", play.Log);
            Assert.Contains("(application quits)", play.Log);
        }
    }
}
