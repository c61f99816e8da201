/*
 * Runs the admin and game scenes end to end. Each test opens a Play in a using block, loads a
 * scene, and waits with Until for conditions on objects looked up by path. Post sends requests to
 * the game's server by path, and Do drives taps, held keys and GPS fixes. The first two tests
 * follow data from the server into the admin view and from an admin tap back into the player's own
 * game. The last two count frames to check camera movement and GPS tracking.
 */
using GARDEREL.Tech.GPSControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The admin view's jobs, and GPS tracking as the game and its tester use it.
/// </summary>
public class AdminJobTests
{
    /// <summary>
    /// Path prefix of the player markers. The asserts below show the first clone is addressed
    /// without a suffix and the second with #1.
    /// </summary>
    private const string Players = "Admin/Camera/World/Players/";

    [Fact]
    public void AdminViewShowsEveryPlayerAndPOI()
    {
        using (Play play = new Play())
        {
            string bob = play.NewPlayer("Bob", Scenes.OriginLatitude + 0.001f);
            string zed = play.NewPlayer("Zed", Scenes.OriginLatitude - 0.001f, role: 1);
            play.Load("admin");
            play.Connect();
            // Waiting for the #1 marker waits until both players are shown. The POI count is
            // awaited in the same condition, so the asserts below see a settled scene.
            play.Until(() => Play.Open(Players + "AreaPlayer(Clone)#1") && POIHandler.Instance.poiItems.Count == 2);
            Assert.Equal("Bob", Play.Get<Text>(Players + "AreaPlayer(Clone)/NameTag/Name").text);
            Assert.Equal("Zed", Play.Get<Text>(Players + "AreaPlayer(Clone)#1/NameTag/Name").text);
            Assert.EndsWith("_zombie", Play.Get<Image>(Players + "AreaPlayer(Clone)#1/Image").sprite.name);
            // Going by the 0.01-degree range in DataRuleTests, 0.001 degrees south is about 110 to
            // 112.5 units. Waiting for y below -111 therefore waits until Zed's marker sits near
            // its place.
            play.Until(() => Play.Get<RectTransform>(Players + "AreaPlayer(Clone)#1").anchoredPosition.y < -111f);

            // Polls that find no connection or whose request fails keep the polling going, and players who all left are removed.
            GameLoop.Instance.CheckConnectionHandler.HasConnection = false;
            DataGetterServer.Instance.timer = 0;
            play.Frames(1);
            GameLoop.Instance.CheckConnectionHandler.HasConnection = true;
            play.DropRequests("game-server.example:3003", () => DataGetterServer.Instance.timer = 0);
            play.Post("/SetUserState", ("userId", bob), ("state", "false"));
            play.Post("/SetUserState", ("userId", zed), ("state", "false"));
            play.Until(() => !Play.Open(Players + "AreaPlayer(Clone)") && !Play.Open(Players + "AreaPlayer(Clone)#1"), 1);
            Assert.Contains("PostError: Cannot connect", play.Log);
        }
    }

    [Fact]
    public void AdminSetsARoleThatThePlayersGameShows()
    {
        using (Play play = new Play())
        {
            string bob = play.NewPlayer("Bob");
            play.Load("admin");
            play.Connect();
            play.Until(() => Play.Open(Players + "AreaPlayer(Clone)"));
            play.Do("tap " + Players + "AreaPlayer(Clone)");
            Assert.True(Play.Open(Players + "AreaPlayer(Clone)/ZombieButton"));
            play.Do("tap " + Players + "AreaPlayer(Clone)/ZombieButton");
            // The button is gone right after the tap, before the server has the new role, so the
            // role is then polled from /GetNearbyPlayers until it reads 1.
            Assert.False(Play.Open(Players + "AreaPlayer(Clone)/ZombieButton"));
            play.Until(() => play.Post("/GetNearbyPlayers", ("userId", bob)).Contains("\"userRole\":1"));

            // Bob's id is stored and saved before the game scene loads, so that scene runs as Bob
            // and shows the role the admin set.
            PlayerPrefs.SetString("userId", bob);
            PlayerPrefs.Save();
            play.Load("game");
            play.Connect();
            play.Until(() => Play.Open("Game/UI/Dialog") && Play.Get<Text>("Game/UI/Dialog/Title").text == "Zombified!");
        }
    }

    [Fact]
    public void KeysMoveTheCamera()
    {
        using (Play play = new Play())
        {
            play.Load("admin");
            play.Do("hold W 0.5");
            play.Frames(30);
            // Both ranges fit about three units a second of holding: 0.5 s gives about 1.45, and
            // 0.2 s gives about 0.6.
            Assert.InRange(Play.Find("Admin/Camera").transform.position.y, -1.6f, -1.3f);
            play.Do("hold LeftArrow 0.2");
            play.Frames(10);
            Assert.InRange(Play.Find("Admin/Camera").transform.position.x, 0.5f, 0.7f);
        }
    }

    [Fact]
    public void GPSTrackerKeepsThePathContinuouslyOrByPolling()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            play.Do("gps 52.0910 5.1220");
            play.Frames(2);
            play.Do("gps 52.0920 5.1220");
            play.Frames(2);
            // Each fix gets two frames to be picked up. The tracked distance must equal
            // WorldDistance of the two fixes to two decimals, about 111 m for 0.001 degrees of
            // latitude.
            Assert.Equal(2, GPSTracker.TrackedPath.Count);
            Assert.Equal(GPSTracker.WorldDistance(52.0910f, 5.1220f, 52.0920f, 5.1220f), GPSTracker.TrackedDistance, 2);

            Device.Reset();
            GameObject go = new GameObject("GPS");
            // The object stays inactive while PollEverySeconds is set, so the tracker already has
            // its interval when SetActive(true) enables it.
            go.SetActive(false);
            go.AddComponent<GPSTracker>().PollEverySeconds = 1;
            go.SetActive(true);
            GPSTracker.StartTracking();
            play.Frames(10);
            play.Do("gps 52.1 5.2");
            play.Frames(40);
            // With polling, a fix counts only at a poll: after the 52.1 fix the path holds one
            // point, and the 52.2 fix adds a second only after a later poll.
            Assert.Single(GPSTracker.TrackedPath);
            play.Do("gps 52.2 5.2");
            play.Frames(40);
            Assert.Equal(2, GPSTracker.TrackedPath.Count);

            LocationInfo polled = new LocationInfo();
            GPSTracker.PollCurrentLocation(location => polled = location);
            // The callback has already run when PollCurrentLocation returns, which is why polled
            // can be read right after the call.
            Assert.Equal(52.2f, polled.latitude);
        }
    }
}
