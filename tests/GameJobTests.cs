using System;
using System.Globalization;
using System.Linq;
using GARDEREL.Tech.GPSControl;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, each run from the example's game scene against the backend stand-in.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// Path prefix of the map screen; child paths are appended to it, so it keeps its trailing
    /// slash.
    /// </summary>
    private const string Map = "Game/UI/Map/";
    /// <summary>
    /// A degree of latitude spans about 111 km, so 0.000045° puts a player about 5 m north of the
    /// scene origin.
    /// </summary>
    private const float North5m = Scenes.OriginLatitude + 0.000045f;

    /// <summary>
    /// Null whenever the dialog screen is not active, so Assert.Null on it means no dialog was
    /// shown.
    /// </summary>
    private static string DialogTitle
    {
        get { return Play.Open("Game/UI/Dialog") ? Play.Get<Text>("Game/UI/Dialog/Title").text : null; }
    }

    [Fact]
    public void StartConnectsRestoresSettingsTracksAndOpensMapAndCallToAction()
    {
        using (Play play = new Play())
        {
            // Stored before the scene loads, so the scene can restore it when it starts.
            PlayerPrefs.SetFloat("setting_range", 42f);
            PlayerPrefs.Save();
            play.Load("game");

            // Checked before any frame has run, so the range must already be restored while the
            // scene loads.
            Assert.Equal(42f, GameLoop.Instance.GameSettingsHandler.Range);
            Assert.True(GPSTracker.TrackingEnabled);
            // The screens open only after the first frame, so they are checked after it.
            play.Frames(1);
            Assert.True(Play.Open("Game/UI/Map"));
            Assert.True(Play.Open("Game/UI/CallToAction"));
            Assert.False(Play.Open("Game/UI/Tutorial"));
            play.Until(() => GameLoop.Instance.GameSettingsHandler.SettingsLoaded);
            Assert.True(GameLoop.Instance.CheckConnectionHandler.HasConnection);
            Assert.Null(DialogTitle);
        }
    }

    [Fact]
    public void OnboardingPagesTheTutorialAndContinuesOnlyWhenAgreed()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Frames(1);
            // The play button of the call to action leads into the tutorial when no user is
            // stored.
            play.Do("tap Game/UI/CallToAction/PlayButton");
            Assert.True(Play.Open("Game/UI/Tutorial/Page1"));
            Assert.False(Play.Open("Game/UI/CallToAction"));

            // Each swipe moves 200 to the left and not up or down; the six frames let the page
            // changes settle before Page3 is checked.
            play.Do("swipe -200 0", "swipe -200 0", "swipe -200 0");
            play.Frames(6);
            Assert.True(Play.Open("Game/UI/Tutorial/Page3"));
            // A swipe to the right with a small vertical drift of 10 still counts as a page
            // change, one page back.
            play.Do("swipe 200 10");
            play.Frames(2);
            Assert.True(Play.Open("Game/UI/Tutorial/Page2"));
            Assert.False(Play.Open("Game/UI/Tutorial/Page3"));

            // The tutorial's continue button leads to the agreement, and more info swaps the
            // summary for the full text.
            play.Do("tap Game/UI/Tutorial/ContinueButton", "tap Game/UI/Agreement/MoreInfoButton");
            Assert.True(Play.Open("Game/UI/Agreement/FullText"));
            Assert.False(Play.Open("Game/UI/Agreement/Summary"));
            Assert.Equal("Back", Play.Get<Text>("Game/UI/Agreement/MoreInfoButton/Label").text);
            // Continue does nothing until the agreement toggle is on.
            play.Do("tap Game/UI/Agreement/ContinueButton");
            Assert.False(Play.Open("Game/UI/Register"));
            // Two taps leave the toggle off again, and the button must then not be interactable.
            play.Do("tap Game/UI/Agreement/AgreeToggle", "tap Game/UI/Agreement/AgreeToggle");
            Assert.False(Play.Get<Button>("Game/UI/Agreement/ContinueButton").interactable);
            // A third tap turns the toggle on, and only now does continue open registration.
            play.Do("tap Game/UI/Agreement/AgreeToggle", "tap Game/UI/Agreement/ContinueButton");
            Assert.True(Play.Open("Game/UI/Register"));
        }
    }

    [Fact]
    public void CallToActionClosesForAStoredUser()
    {
        using (Play play = new Play())
        {
            // The backend already knows this user and the prefs hold its id, so play must skip the
            // tutorial.
            play.LoadRegistered();
            play.Frames(1);
            play.Do("tap Game/UI/CallToAction/PlayButton");
            Assert.False(Play.Open("Game/UI/CallToAction"));
            Assert.False(Play.Open("Game/UI/Tutorial"));
        }
    }

    [Fact]
    public void RegisterKeepsTheIdAndFollowsTheGender()
    {
        using (Play play = new Play())
        {
            // Decimals now print with a comma, so any number the game formats with the current
            // culture would break the backend's parsing.
            play.DecimalComma();
            play.Load("game");
            play.Do("gps 52.0910 5.1220");
            play.Until(() => GameLoop.Instance.CheckConnectionHandler.HasConnection);
            // Opened directly, without going through the tutorial and agreement.
            Play.Get<ScreenBase>("Game/UI/Register").Open();
            play.Do("tap Game/UI/Register/RegisterButton");
            Assert.True(Play.Open("Game/UI/Register"));

            play.Do("type Game/UI/Register/NameField Alice", "tap Game/UI/Register/FemaleToggle", "tap Game/UI/Register/RegisterButton");
            Assert.False(Play.Open("Game/UI/Register"));
            Assert.Equal("female_human", Play.Get<Image>(Map + "PlayerIcon").sprite.name);
            // The id is empty until the backend's answer to CreateNewUser has arrived.
            play.Until(() => GameLoop.Instance.UserDataHandler.UserId != string.Empty);
            // The prefs file holds one entry per line as name, type tag and value, separated by
            // tabs; s is the tag for a string.
            Assert.Contains("userId\ts\t" + GameLoop.Instance.UserDataHandler.UserId, play.PrefsFile);
            Assert.Contains("\"userName\":\"Alice\"", play.Post("/GetNearbyPlayers", ("userId", GameLoop.Instance.UserDataHandler.UserId)));
            // Exactly one CreateNewUser request is expected: the attempt with an empty name must
            // not post one.
            Assert.Single(play.Log.Split('\n'), line => line.StartsWith("POST /CreateNewUser"));
        }
    }

    [Fact]
    public void FixesMoveTheUserAreSentCountedAndCheckedAgainstThePlayArea()
    {
        using (Play play = new Play())
        {
            play.DecimalComma();
            string id = play.LoadRegistered();
            play.Until(() => GameLoop.Instance.GameSettingsHandler.SettingsLoaded);
            LocationTracker tracker = GameLoop.Instance.LocationTracker;

            play.Do("gps 52.0910 5.1220");
            play.Frames(1);
            Vector2 first = GameLoop.Instance.GameWorldManager.GetGamePos(52.0910f, 5.1220f);
            // The first fix places the user at once: position and target are the same, with no
            // movement towards it.
            Assert.True(tracker.UserGamePosition == first && first.x > 0 && first.y > 0);
            Assert.True(tracker.IsWithinPlayRange);
            // The first fix inside the play range marks the user active on the backend.
            play.UntilLogged("POST /SetUserState userId=" + id + " state=true");
            // The latitude must appear as 52.091 with a dot, even though the culture set above
            // uses a comma.
            Assert.Contains("POST /AddGPSLocation gps={\"latitude\": 52.091,", play.Log);

            // A later fix only moves the target. The shown position then follows it over several
            // frames.
            play.Do("gps 52.0912 5.1225");
            play.Frames(1);
            Assert.True(tracker.UserGamePosition != tracker.UserTargetPosition);
            play.Until(() => tracker.UserGamePosition == tracker.UserTargetPosition);
            float walked = GPSTracker.WorldDistance(52.0910f, 5.1220f, 52.0912f, 5.1225f);
            // The distance walked must match the world distance between the two fixes to two
            // decimals.
            Assert.Equal(walked, GameLoop.Instance.UserStatisticHandler.distanceWalked, 2);

            // About 0.109° north of the first fix, roughly 12 km, which is outside the play range.
            play.Do("gps 52.2 5.1220");
            play.Frames(1);
            Assert.False(tracker.IsWithinPlayRange);
            Assert.Equal("Too far away!", DialogTitle);
        }
    }

    [Fact]
    public void ServerSettingsAreSavedAndTheRunningRoundIsShown()
    {
        // The data file's Range value is replaced by 25 before this run's backend starts.
        using (Play play = new Play(("Range", "25")))
        {
            play.LoadRegistered();
            play.Until(() => GameLoop.Instance.GameSettingsHandler.SettingsLoaded);
            // The setting sent by the server is saved under its prefs key with the float tag f.
            Assert.Contains("setting_range\tf\t25", play.PrefsFile);
            Assert.Equal(3000f, GameLoop.Instance.GameSettingsHandler.WorldInteractableRadius);
            Assert.Equal("Still going!", DialogTitle);
            Assert.True(GameLoop.Instance.GameRoundHandler.RoundActive);
            play.Frames(1);
            // The radius circle spans twice the range: a range of 25 gives 50 by 50.
            Assert.True(Play.Get<RectTransform>(Map + "RadiusCircle").sizeDelta == new Vector2(50, 50));
        }
    }

    [Fact]
    public void NearbyPlayersAreAddedDrawnAndRemoved()
    {
        using (Play play = new Play())
        {
            play.DecimalComma();
            string id = play.LoadRegistered();
            // Bob stands 0.0001° north of the origin, about 11.1 m.
            play.NewPlayer("Bob", Scenes.OriginLatitude + 0.0001f);
            play.Post("/SetUserRole", ("userId", id), ("role", "1"));
            // Invariant formatting keeps the command's numbers in dot form under the comma
            // culture.
            play.Do("gps " + Scenes.OriginLatitude.ToString(CultureInfo.InvariantCulture) + " " + Scenes.OriginLongitude.ToString(CultureInfo.InvariantCulture));

            string bob = Map + "World/Players/AreaPlayer(Clone)";
            // The marker can appear before it has moved to its place, so the wait is for its
            // height to pass 11.
            play.Until(() => Play.Open(bob) && Play.Get<RectTransform>(bob).anchoredPosition.y > 11f);
            Assert.Equal(1, GameLoop.Instance.UserDataHandler.UserRole);
            Assert.Equal("Bob", Play.Get<Text>(bob + "/NameTag/Name").text);
            Assert.EndsWith("_human", Play.Get<Image>(bob + "/Image").sprite.name);
            // Precision 0 compares whole numbers: 11.1 m north must give a height that rounds to
            // 11.
            Assert.Equal(11.1f, Play.Get<RectTransform>(bob).anchoredPosition.y, 0);

            // Marking Bob inactive on the backend must remove his marker and his entry from the
            // list.
            play.Post("/SetUserState", ("userId", GameLoop.Instance.OtherPlayersManager.OtherPlayers[0].Id), ("state", "false"));
            play.Until(() => !Play.Open(bob));
            Assert.Empty(GameLoop.Instance.OtherPlayersManager.OtherPlayers);

            // Polls that find no connection or whose request fails keep the polling going.
            GameLoop.Instance.CheckConnectionHandler.HasConnection = false;
            // A timer of zero makes the poll fire on the next frame, while HasConnection is false.
            DataGetter.Instance.timer = 0;
            play.Frames(1);
            GameLoop.Instance.CheckConnectionHandler.HasConnection = true;
            // While the game's API host points at a holding port, the poll is forced again. That
            // request hangs and is then dropped, and the earlier hosts are restored.
            play.DropRequests("game-api.example", () => DataGetter.Instance.timer = 0);
            play.NewPlayer("Zed");
            // Frames of one second each run out the polling timer quickly; Zed appears only if
            // polling continued after the failures.
            play.Until(() => GameLoop.Instance.OtherPlayersManager.OtherPlayers.Count == 1, 1);
            Assert.Contains("PostError: Cannot connect", play.Log);
        }
    }

    [Fact]
    public void AZombieInRangeIsTrackedAndReportedAsAContact()
    {
        using (Play play = new Play())
        {
            string id = play.LoadRegistered();
            play.Until(() => GameLoop.Instance.GameSettingsHandler.SettingsLoaded);
            // Zed is in role 1 (a zombie) and Bob in the default role 0, both about 5 m north.
            string zed = play.NewPlayer("Zed", North5m, role: 1);
            string bob = play.NewPlayer("Bob", North5m);
            play.Do("gps " + Scenes.OriginLatitude.ToString(CultureInfo.InvariantCulture) + " " + Scenes.OriginLongitude.ToString(CultureInfo.InvariantCulture));

            ZombieInRangeAlert alert = UnityEngine.Object.FindObjectOfType<ZombieInRangeAlert>();
            // Both are equally close, but only Zed may be counted as within range.
            play.Until(() => alert.WithinRange != null && alert.WithinRange.Count == 1 && GameLoop.Instance.OtherPlayersManager.OtherPlayers.Count == 2);
            Assert.Equal(zed, alert.WithinRange[0].Id);
            play.UntilLogged("POST /AddInfection infectionData={ \"contactId\": \"" + zed + "\", \"userid\": \"" + id + "\"");
            Assert.DoesNotContain("\"contactId\": \"" + bob + "\"", play.Log);

            // 0.01° north is about 1.1 km, out of range, so the list must empty.
            play.MovePlayer(zed, Scenes.OriginLatitude + 0.01f, Scenes.OriginLongitude);
            play.Until(() => alert.WithinRange.Count == 0);
        }
    }

    [Fact]
    public void RoleChangesShowDialogsIconsColoursAndNames()
    {
        using (Play play = new Play())
        {
            string id = play.LoadRegistered();
            play.Until(() => GameLoop.Instance.GameSettingsHandler.SettingsLoaded);
            Image icon = Play.Get<Image>(Map + "PlayerIcon");
            Image zombifying = Play.Get<Image>(Map + "PlayerIcon/Zombifying");

            play.Post("/SetUserRole", ("userId", id), ("role", "2"));
            play.Until(() => GameLoop.Instance.UserDataHandler.UserRole == 2);
            Assert.Equal("Infected!", DialogTitle);
            Assert.Equal("male_infected", icon.sprite.name);
            Assert.True(zombifying.enabled);
            // A fill between 0 and 0.5 shows the zombifying bar has started and is still running.
            play.Until(() => zombifying.fillAmount > 0f && zombifying.fillAmount < 0.5f);
            Assert.Equal("Infected", Play.Get<Text>(Map + "RoleBanner/RoleName").text);
            // The colours are compared as strings, and the banner may still be fading, so the test
            // waits until they match.
            play.Until(() => Play.Get<Image>(Map + "RoleBanner").color.ToString() == UserPlayer.Instance.RoleColors[2].ToString());

            play.Post("/SetUserRole", ("userId", id), ("role", "1"));
            play.Until(() => GameLoop.Instance.UserDataHandler.UserRole == 1);
            Assert.Equal("Zombified!", DialogTitle);
            Assert.Contains("(phone vibrates)", play.Log);
            Assert.Equal("male_zombie", icon.sprite.name);
            Assert.False(zombifying.enabled);
            Assert.Equal("Zombie", Play.Get<Text>(Map + "RoleBanner/RoleName").text);
        }
    }

    [Fact]
    public void BeingInfectedShowsTheBarAndEscapingIsTold()
    {
        // The backend's in-range time is set to 2 for this run.
        using (Play play = new Play(("InRangeTime", "2")))
        {
            string id = play.LoadRegistered();
            string zed = play.NewPlayer("Zed", role: 1);
            play.Until(() => GameLoop.Instance.UserDataHandler.Initialized);
            // Posted as Zed's phone would report a contact with this user.
            play.Post("/AddInfection", ("infectionData", "{ \"contactId\": \"" + zed + "\", \"userid\": \"" + id + "\"}"));

            play.Until(() => GameLoop.Instance.UserDataHandler.BeingInfected);
            Assert.True(Play.Open(Map + "InfectingBar/Infecting"));
            Assert.Equal("Zombies approach!", DialogTitle);
            Assert.Contains("(phone vibrates)", play.Log);
            RectTransform bar = Play.Get<RectTransform>(Map + "InfectingBar/Infecting/Bar");
            // A scale below 0.9 shows the bar is shrinking while the infection runs.
            play.Until(() => bar.localScale.x < 0.9f);

            // With nothing renewing the contact, the infection must end and the user must be told
            // of the escape.
            play.Until(() => !GameLoop.Instance.UserDataHandler.BeingInfected);
            Assert.False(Play.Open(Map + "InfectingBar/Infecting"));
            Assert.Equal("Escaped!", DialogTitle);
        }
    }

    [Fact]
    public void MessagesAreListedAndStayAfterAnEmptyUpdate()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            // The backend's data holds two messages, and both arrive on start.
            play.Until(() => GameLoop.Instance.MessageList.messages.Count == 2);
            MessageNotification notification = Play.Get<MessageNotification>(Map + "MessagesButton");
            Assert.True(notification.NewMessage);

            play.Frames(1);
            play.Do("tap " + Map + "MessagesButton");
            Assert.False(notification.NewMessage);
            Assert.Equal("Hi there\nHave fun", Play.Get<Text>("Game/UI/Messages/Scroll/Content/MessageObject(Clone)/Text").text);
            // #1 addresses the second sibling with the same clone name.
            Assert.Equal("Watch out", Play.Get<Text>("Game/UI/Messages/Scroll/Content/MessageObject(Clone)#1/Title").text);
            Assert.Equal("Zombies have been seen near the church, at 10:30", Play.Get<Text>("Game/UI/Messages/Scroll/Content/MessageObject(Clone)#1/Text").text);

            // Zeroing the long timer forces the slower poll, which asks for the message after the
            // last one seen.
            DataGetter.Instance.longTimer = 0;
            play.UntilLogged("POST /GetMessage messageId=2");
            // The frames give the empty answer time to be handled before the counts are checked.
            play.Frames(30);
            Assert.Equal(2, GameLoop.Instance.MessageList.messages.Count);
            play.Do("tap Game/UI/Messages/CloseButton", "tap " + Map + "MessagesButton");
            play.Frames(1);
            // Reopening the list must not add the messages' objects again.
            Assert.Equal(2, Play.Find("Game/UI/Messages/Scroll/Content").transform.childCount);
            Assert.DoesNotContain("Exception", play.Log);

            // After a restart the messages seen before light nothing.
            PlayerPrefs.Save();
            // The reload uses the same prefs file, so the id of the last message seen survives.
            play.Load("game");
            play.Until(() => GameLoop.Instance.MessageList.messages.Count == 2);
            Assert.False(Play.Get<MessageNotification>(Map + "MessagesButton").NewMessage);
            Assert.Equal(2, PlayerPrefs.GetInt("messageId"));
        }
    }

    [Fact]
    public void POIsAreShownAndUpdatedByName()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            // The backend's data holds two points of interest.
            play.Until(() => POIHandler.Instance.poiItems.Count == 2);
            string church = Map + "World/Background/POIs/POIItem(Clone)/Image";
            Assert.Equal("church", Play.Get<Image>(church).sprite.name);
            Assert.True(Play.Get<RectTransform>(church).anchoredPosition == new Vector2(25, -40));
            Assert.True(Play.Get<RectTransform>(church).sizeDelta == new Vector2(40, 40));
            Assert.Equal("Church", Play.Get<Text>(church + "/Label/Name").text);
            // The image turns with the map, and only its label keeps itself upright.
            Assert.False(Play.Get<KeepRotation>(church).enabled);
            Assert.True(Play.Get<KeepRotation>(church + "/Label").enabled);
            Assert.Equal("poi", Play.Get<Image>(Map + "World/Background/POIs/POIItem(Clone)#1/Image").sprite.name);

            // A second fetch of the same points must update them by name and not add copies.
            DataGetter.Instance.GetPOIs();
            // A split into three parts means two GetPOIs requests have been logged.
            play.Until(() => play.Log.Split("POST /GetPOIs").Length == 3);
            play.Frames(5);
            Assert.Equal(2, POIHandler.Instance.poiItems.Count);
        }
    }

    [Fact]
    public void DevMenuAddsAPOIAtTheUsersPosition()
    {
        using (Play play = new Play())
        {
            play.LoadRegistered();
            play.Until(() => GameLoop.Instance.CheckConnectionHandler.HasConnection);
            play.Do("gps 52.0910 5.1220");
            play.Frames(1);
            // With a name but no image name, adding the point keeps the menu open.
            play.Do("tap " + Map + "DevMenuButton", "type Game/UI/DevMenu/NameField Well", "tap Game/UI/DevMenu/AddPOIButton");
            Assert.True(Play.Open("Game/UI/DevMenu"));

            play.Do("type Game/UI/DevMenu/ImageNameField well", "tap Game/UI/DevMenu/AddPOIButton");
            Assert.False(Play.Open("Game/UI/DevMenu"));
            play.UntilLogged("POST /AddPOI");
            Vector2 at = GameLoop.Instance.GameWorldManager.GetGamePos(52.0910f, 5.1220f);
            // The new point is stored at the user's game position, formatted with invariant
            // numbers so the text matches the backend's.
            Assert.Contains(FormattableString.Invariant($"{{\"name\":\"Well\",\"imageName\":\"well\",\"x\":{at.x},\"y\":{at.y}}}"), play.Post("/GetPOIs"));
        }
    }

    [Fact]
    public void MapIsDownloadedAndRecentredFarAway()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            RawImage map = Play.Get<RawImage>(Map + "World/Background");
            play.Until(() => map.texture != null);
            Assert.Equal(64, map.texture.width);

            play.Do("gps 52.0910 5.1220");
            play.Frames(3);
            // The background is shifted by minus the user's position, so the user stays at the
            // centre.
            Assert.True(Play.Get<RectTransform>(Map + "World/Background").anchoredPosition == -GameLoop.Instance.LocationTracker.UserGamePosition);
            // About 0.03° north, roughly 3.3 km. This fix recentres the world on itself, resets
            // the target to zero and downloads the map again.
            play.Do("gps 52.1207 5.1214");
            play.Frames(1);
            Assert.Equal(52.1207f, GameLoop.Instance.GameWorldManager.GameLatitude);
            Assert.True(GameLoop.Instance.LocationTracker.UserTargetPosition == Vector2.zero);
            // Three parts mean two map downloads: the first and the one after recentring.
            play.Until(() => play.Log.Split("GET /maps/api/staticmap").Length == 3);
        }
    }

    [Fact]
    public void PauseAndResumeSetTheUserState()
    {
        using (Play play = new Play())
        {
            string id = play.LoadRegistered();
            play.Until(() => GameLoop.Instance.CheckConnectionHandler.HasConnection);
            play.Do("gps 52.0910 5.1220");
            play.UntilLogged("POST /SetUserState userId=" + id + " state=true");
            play.Do("pause");
            play.UntilLogged("POST /SetUserState userId=" + id + " state=false");
            // Another user's query must no longer list this player once it is paused.
            play.Until(() => !play.Post("/GetNearbyPlayers", ("userId", "someone")).Contains(id));
            play.Do("resume");
            // Three parts mean two state=true posts: the first fix and the resume.
            play.Until(() => play.Log.Split("state=true").Length == 3);
        }
    }

    [Fact]
    public void DraggingTurnsTheMapWhileLabelsStayUpright()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Until(() => POIHandler.Instance.poiItems.Count == 2);
            // A drag of 100 upwards over the world turns it by 20 degrees, as the assertions below
            // expect.
            play.Do("drag " + Map + "World 0 100");
            play.Frames(60);
            Assert.Equal(20f, Play.Find(Map + "World").transform.eulerAngles.z, 1);
            string church = Map + "World/Background/POIs/POIItem(Clone)/Image";
            Assert.Equal(20f, Play.Find(church).transform.eulerAngles.z, 1);
            // The label cancels the map's turn and stays at 0 degrees.
            Assert.Equal(0f, Play.Find(church + "/Label").transform.eulerAngles.z, 1);
        }
    }

    [Fact]
    public void GPSTesterShowsTheFixAndItsTime()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Frames(1);
            play.Do("tap " + Map + "GPSTestButton");
            play.Frames(1);
            // Before any fix the tester reports that location is still starting.
            Assert.Equal("Initializing", Play.Get<Text>("Game/UI/GPSTest/Status").text);
            play.Do("gps 52.1 5.2");
            play.Frames(1);
            play.Do("tap Game/UI/GPSTest/PollButton");
            play.Frames(1);
            Assert.Equal("Running", Play.Get<Text>("Game/UI/GPSTest/Status").text);
            Assert.Equal("52.1", Play.Get<Text>("Game/UI/GPSTest/Latitude").text);
            Assert.Equal("5.2", Play.Get<Text>("Game/UI/GPSTest/Longitude").text);
            // Only the date is compared, because the time depends on when the fix was taken.
            Assert.Equal(DateTime.Now.Date, DateTime.Parse(Play.Get<Text>("Game/UI/GPSTest/Timestamp").text).Date);
        }
    }

    [Fact]
    public void TappingTheHiddenSpotEnoughTimesClearsThePrefs()
    {
        using (Play play = new Play())
        {
            play.LoadRegistered();
            play.Frames(1);
            // Four taps are not enough: the stored user must survive them, and the fifth clears
            // the prefs.
            for (int i = 0; i < 4; i++)
            {
                play.Do("tap " + Map + "ResetSpot");
            }
            Assert.Contains("userId", play.PrefsFile);
            play.Do("tap " + Map + "ResetSpot");
            Assert.DoesNotContain("userId", play.PrefsFile);
        }
    }

    [Fact]
    public void PushNotificationsReachTheManagersHandler()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Frames(1);
            // The notification handler must be a method declared on the manager, which shows the
            // manager registered it.
            Assert.Equal(typeof(OneSignalManager), OneSignal.Handler.Method.DeclaringType);
            play.Do("notify openScreen=Messages");
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void DialogShowsItsOptionsAndAnOptionClosesIt()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Frames(1);
            ScreenDialog.OpenDialog("Title", "Body", new ScreenDialogOption { Text = "Yes" }, new ScreenDialogOption { Text = "No" });
            Assert.Equal("Body", Play.Get<Text>("Game/UI/Dialog/Message").text);
            Assert.Equal("No", Play.Get<Text>("Game/UI/Dialog/Option2/Label").text);
            play.Do("tap Game/UI/Dialog/Option2");
            Assert.False(Play.Open("Game/UI/Dialog"));

            // Without options the dialog shows a single OK option, which lets it be closed.
            ScreenDialog.OpenDialog("Alone", "No options");
            Assert.True(Play.Open("Game/UI/Dialog/Option1"));
            Assert.False(Play.Open("Game/UI/Dialog/Option2"));
            Assert.Equal("OK", Play.Get<Text>("Game/UI/Dialog/Option1/Label").text);
        }
    }
}
