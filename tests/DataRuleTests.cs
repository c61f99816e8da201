/*
 * Checks the game's data rules one at a time: parsers, map positions, distances, radius and role
 * events, message ids and saved settings. The GPSData, NewsData and POIData parser tests put
 * commas and colons inside quoted values, to show those parsers split only outside quotes. Each
 * parser test also shows how its parser treats keys that do not match. Scene tests load the game
 * scene in a Play and reach its parts through GameLoop.Instance, and settings are checked through
 * the prefs file Play exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDEREL.Tech.GPSControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the game's data: the hand-written parsers, positions and distances, radius and role events, message ids and settings.
/// </summary>
public class DataRuleTests
{
    [Fact]
    public void GpsDataReadsServerKeysTakesTrueOnlyFromExactTextAndLogsUnknownKeys()
    {
        using (Play play = new Play())
        {
            GPSData data = new GPSData();
            // The _id value fills userId, while the literal userId key is not placed and is
            // logged. The key infectedTimeStart lands in infectionTimeStart, and the comma and
            // colon inside userName survive.
            data.ToObject("{\"_id\":\"u7\",\"userId\":\"other\",\"userName\":\"Bob, the: builder\",\"latitude\":52.5,\"longitude\":-5.25,"
                + "\"timestamp\":1797601940.5,\"userRole\":2,\"beingInfected\":true,\"infectedTimeStart\":100.5,\"infectedTimeEnd\":200,"
                + "\"zombifyTimeStart\":300,\"zombifyTimeEnd\":400}");

            Assert.Equal("u7", data.userId);
            Assert.Equal("Bob, the: builder", data.userName);
            Assert.Equal((52.5f, -5.25f, 1797601940.5, 2), (data.latitude, data.longitude, data.timestamp, data.userRole));
            Assert.True(data.beingInfected);
            Assert.Equal((100.5, 200d, 300d, 400d), (data.infectionTimeStart, data.infectionTimeEnd, data.zombifyTimeStart, data.zombifyTimeEnd));
            Assert.Contains("Cant place key: userId", play.Log);

            // beingInfected is true from the parse above. Each of these texts, even without
            // braces, sets it back to false, so only the exact unquoted word true turns it on.
            foreach (string text in new[] { "false", "\"true\"", "True", " true" })
            {
                data.ToObject("\"beingInfected\":" + text);
                Assert.False(data.beingInfected, text);
            }
        }
    }

    [Fact]
    public void NewsDataReadsTitleTextAndIdAndSkipsOtherEntries()
    {
        NewsData news = new NewsData();
        // The stray entry with no colon is skipped rather than throwing, and the author key is
        // ignored. The text is kept as written, slash included, and messageId is read as a number.
        news.ToObject("{\"title\":\"Watch out\",\"text\":\"Run, now: go/nnow\",\"author\":\"x\",stray,\"messageId\":12}");

        Assert.Equal("Watch out", news.Title);
        Assert.Equal("Run, now: go/nnow", news.Text);
        Assert.Equal(12, news.MessageId);
    }

    [Fact]
    public void PoiDataReadsEveryKeyKeepsMissingFieldsAndThrowsOnEntryWithoutColon()
    {
        // Width and ShowText are preset and absent from the text, so they keep 7 and true.
        // rotateImage false overwrites the preset KeepImageRotation, and rotate sets KeepRotation.
        // The text ends in ] instead of }, and height still reads as 30.
        POIData poi = new POIData { Width = 7, ShowText = true, KeepImageRotation = true };
        poi.ToObject("{\"name\":\"Church, old: 1200\",\"imageName\":\"church\",\"x\":25,\"y\":-40.5,\"rotate\":true,\"rotateImage\":false,\"height\":30]");

        Assert.Equal(("Church, old: 1200", "church", 25f, -40.5f, 30f), (poi.Name, poi.ImageName, poi.X, poi.Y, poi.Height));
        Assert.True(poi.KeepRotation);
        Assert.False(poi.KeepImageRotation);
        Assert.Equal(7f, poi.Width);
        Assert.True(poi.ShowText);

        POIData broken = new POIData();
        // Unlike NewsData, an entry with no colon here throws instead of being skipped.
        Assert.Throws<IndexOutOfRangeException>(() => broken.ToObject("{\"name\":\"Tower\",oops}"));
    }

    [Fact]
    public void UserDataReadsOnlyKeysThatMatchExactly()
    {
        UserData user = new UserData();
        // Unquoted keys and values are accepted, and 1797601940.5 is read in full as a double.
        user.ToObject("{userName:Ann,active:true,infectionTimestamp:1797601940.5,gender:2}");

        Assert.Equal(("Ann", true, 1797601940.5, 2), (user.userName, user.active, user.infectionTimestamp, user.gender));

        // Each key misses by one detail, so nothing changes. userName and the last gender keep
        // their quotes, the first gender has a leading space, and Active has a capital A.
        user.ToObject("{\"userName\":\"Bob, the: builder\", gender:1,Active:false,\"gender\":0}");

        Assert.Equal(("Ann", true, 2), (user.userName, user.active, user.gender));
    }

    [Fact]
    public void GamePosIsPositiveNorthAndEastNegativeSouthAndWestAndZeroAtOrigin()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            GameWorldManager world = GameLoop.Instance.GameWorldManager;
            float lat = Scenes.OriginLatitude;
            float lon = Scenes.OriginLongitude;

            // 0.01 degrees of latitude is about 1112 m on the ground, and the asserted 1100 to
            // 1125 units bracket that, which fits about one unit a metre. The east range is
            // smaller because a degree of longitude shrinks away from the equator.
            Vector2 north = world.GetGamePos(lat + 0.01f, lon);
            Vector2 south = world.GetGamePos(lat - 0.01f, lon);
            Vector2 east = world.GetGamePos(lat, lon + 0.01f);
            Vector2 west = world.GetGamePos(lat, lon - 0.01f);

            Assert.Equal(Vector2.zero, world.GetGamePos(lat, lon));
            Assert.Equal(0f, north.x);
            Assert.InRange(north.y, 1100f, 1125f);
            Assert.Equal(new Vector2(0, -north.y), south);
            Assert.Equal(0f, east.y);
            Assert.InRange(east.x, 600f, 800f);
            Assert.Equal(new Vector2(-east.x, 0), west);
        }
    }

    [Fact]
    public void WorldDistanceIsAbout111KmPerDegreeOfLatitudeShrinksEastwardAndIsSymmetric()
    {
        // A degree of latitude is about 111.2 km. At 52 degrees north a degree of longitude is
        // that times cos 52, about 0.616, giving about 68.46 km.
        float degree = GPSTracker.WorldDistance(52f, 5f, 53f, 5f);
        float eastward = GPSTracker.WorldDistance(52f, 5f, 52f, 6f);

        Assert.InRange(degree, 111150f, 111250f);
        Assert.InRange(eastward, 68400f, 68500f);
        // Swapping the points must give the same distance within 0.01 m, and identical points give
        // exactly 0.
        Assert.True(Math.Abs(degree - GPSTracker.WorldDistance(53f, 5f, 52f, 5f)) < 0.01f);
        Assert.True(Math.Abs(eastward - GPSTracker.WorldDistance(52f, 6f, 52f, 5f)) < 0.01f);
        Assert.Equal(0f, GPSTracker.WorldDistance(52f, 5f, 52f, 5f));
    }

    [Fact]
    public void OtherPlayerRadiusChecksAreTrueOnlyOnTheChange()
    {
        // A new player starts outside the radius. Each call returns true only when it flips
        // IsWithinRadius, so the first OutsideRadius and each repeated call return false.
        OtherPlayer player = new OtherPlayer();

        Assert.False(player.OutsideRadius());
        Assert.True(player.WithinRadius());
        Assert.False(player.WithinRadius());
        Assert.True(player.IsWithinRadius);
        Assert.True(player.OutsideRadius());
        Assert.False(player.OutsideRadius());
        Assert.False(player.IsWithinRadius);
    }

    [Fact]
    public void RoleChangeOfPlayerInsideRadiusReportsLeaveThenEnterOnceAndNothingOutside()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            ContactRadiusChecker checker = GameLoop.Instance.ContactRadiusChecker;
            OtherPlayersManager manager = GameLoop.Instance.OtherPlayersManager;
            List<string> events = new List<string>();
            checker.OnPlayerEnteredRadius += p => events.Add("enter " + p.Id);
            checker.OnPlayerLeftRadius += p => events.Add("leave " + p.Id);
            OtherPlayer inside = new OtherPlayer { Id = "in" };
            OtherPlayer outside = new OtherPlayer { Id = "out" };
            // Only inside is marked within the radius beforehand.
            inside.WithinRadius();

            // Setting Role alone reports nothing; the events come from Update. Inside's first
            // Update gives a leave then an enter, outside's gives nothing, and inside's second
            // Update, with no new role, gives nothing.
            inside.Role = 1;
            outside.Role = 1;
            inside.Update(manager);
            outside.Update(manager);
            inside.Update(manager);

            Assert.Equal(new[] { "leave in", "enter in" }, events);
            Assert.True(inside.IsWithinRadius);

            // A checker of an unloaded scene reports nothing.
            events.Clear();
            play.Load("game");
            inside.Role = 2;
            inside.Update(GameLoop.Instance.OtherPlayersManager);
            Assert.Empty(events);
        }
    }

    [Fact]
    public void RoleInRangeCheckerKeepsOnlyPlayersOfItsRoleUntilTheyLeave()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            ContactRadiusChecker contacts = GameLoop.Instance.ContactRadiusChecker;
            // The new checker receives the scene's ContactRadiusChecker events without being wired
            // to it here, as the asserts below show.
            RoleInRangeChecker checker = new GameObject("Checker").AddComponent<RoleInRangeChecker>();
            checker.Role = 2;
            OtherPlayer infected = new OtherPlayer { Id = "a", Role = 2 };
            OtherPlayer human = new OtherPlayer { Id = "b", Role = 0 };

            // WithinRange stays null until a player of role 2 enters. Entering twice keeps one
            // entry, and a non-matching player leaving changes nothing. Once the infected player
            // leaves, the list is empty rather than null.
            contacts.EnteredRadius(human);
            Assert.Null(checker.WithinRange);
            contacts.EnteredRadius(infected);
            contacts.EnteredRadius(infected);
            Assert.Equal(new[] { infected }, checker.WithinRange);
            contacts.LeftRadius(human);
            Assert.Equal(new[] { infected }, checker.WithinRange);
            contacts.LeftRadius(infected);
            Assert.Empty(checker.WithinRange);
        }
    }

    [Fact]
    public void MessageNotifierLightsOnlyForNewerMessagesAndStoredIdIsTheLargestSeen()
    {
        using (Play play = new Play())
        {
            play.Load("game");
            MessageList list = GameLoop.Instance.MessageList;

            // Id 2 is above anything stored, so the notifier lights and 2 is stored under
            // messageId.
            list.AddMessage(new NewsData { MessageId = 2 });
            Assert.True(list.notifier.NewMessage);
            Assert.Equal(2, PlayerPrefs.GetInt("messageId"));

            list.notifier.SetState(false);
            // With the notifier cleared, ids 1 and 2 are not above the stored 2. The notifier
            // stays off and the stored id stays 2, so a smaller id never lowers it.
            list.AddMessage(new NewsData { MessageId = 1 });
            list.AddMessage(new NewsData { MessageId = 2 });
            Assert.False(list.notifier.NewMessage);
            Assert.Equal(2, PlayerPrefs.GetInt("messageId"));

            // 3 exceeds the stored 2, so the notifier lights again and 3 is stored.
            list.AddMessage(new NewsData { MessageId = 3 });
            Assert.True(list.notifier.NewMessage);
            Assert.Equal(3, PlayerPrefs.GetInt("messageId"));
        }
    }

    [Fact]
    public void NewSettingsAreSavedUnderTheCachedKeysAnnouncedAsLoadedAndRestoredByTheNextHandler()
    {
        using (Play play = new Play())
        {
            GameSettingsHandler handler = new GameObject("Settings").AddComponent<GameSettingsHandler>();
            List<bool> loaded = new List<bool>();
            handler.OnSettingsChanged += h => loaded.Add(h.SettingsLoaded);

            // Listeners run once, with SettingsLoaded already true, and CenterRange becomes
            // WorldInteractableRadius, 500.
            handler.SetNewSettings(new GlobalData
            {
                Range = 20, ZoomLevel = 2, MinZoom = 0.25f, MaxZoom = 3, InRangeTime = 9,
                InfectionTimeMin = 10, InfectionTimeMax = 40, CenterRange = 500
            });

            Assert.Equal(new[] { true }, loaded);
            Assert.Equal(500f, handler.WorldInteractableRadius);
            // The prefs file holds one key per line, with its value after a tab. The six sorted
            // keys show that InRangeTime and CenterRange are not saved.
            string[] keys = play.PrefsFile.Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split('\t')[0]).OrderBy(key => key, StringComparer.Ordinal).ToArray();
            Assert.Equal(new[] { "setting_infectionMax", "setting_infectionMin", "setting_maxZoom", "setting_minZoom", "setting_range", "setting_zoom" }, keys);

            Device.Reset();
            // After Device.Reset a new handler reads the six saved values back but reports
            // SettingsLoaded false. InRangeTime and WorldInteractableRadius fall to 0 because
            // nothing stored them.
            GameSettingsHandler next = new GameObject("Settings").AddComponent<GameSettingsHandler>();

            Assert.False(next.SettingsLoaded);
            Assert.Equal((20f, 2f, 0.25f, 3f, 10f, 40f), (next.Range, next.ZoomLevel, next.MinZoom, next.MaxZoom, next.InfectionTimeMin, next.InfectionTimeMax));
            Assert.Equal((0f, 0f), (next.InRangeTime, next.WorldInteractableRadius));
        }
    }
}
