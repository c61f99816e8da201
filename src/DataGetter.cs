/*
 * Talks to the game's web API with form-encoded POST requests and turns the replies into game
 * state. Update counts down two timers: the short one polls nearby players, and the long one
 * refreshes news messages and, outside an active round, the global settings. Every request goes
 * through SendRequest, which sends only while a connection is reported and hands the finished
 * request to a callback through the WaitForPostRequest coroutine. Replies are cut into records by
 * text replacement and parsed by the ToObject methods with DataHelpers; only the global settings
 * go through JsonConvert. State reports and role changes are not sent until the first GPS post has
 * succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using GARDEREL.Utility.Singletons;
using Newtonsoft.Json;

/// <summary>
/// Filled by JsonConvert in GlobalDataCallback. ShortTime and LongTime become the poll intervals,
/// and the whole object is passed to GameSettingsHandler.SetNewSettings.
/// </summary>
[System.Serializable]
public class GlobalData
{
    public float Range;
    public float ZoomLevel;
    public float MinZoom;
    public float MaxZoom;
    public float InRangeTime;
    public float InfectionTimeMin;
    public float InfectionTimeMax;
    public DateTime RoundStart;
    public DateTime RoundEnd;
    public float ShortTime;
    public float LongTime;
    public float CenterRange;
    public float MapPositionX;
    public float MapPositionY;
}

/// <summary>
/// One player's position and infection status, read from a server record by ToObject and sent back
/// as text by ToString.
/// </summary>
public class GPSData
{
    public float latitude;
    public float longitude;
    public double timestamp;
    public string userId;
    public float gameX;
    public float gameY;
    public int userRole;
    public string userName;
    public bool beingInfected;
    public double infectionTimeStart;
    public double infectionTimeEnd;
    public double zombifyTimeStart;
    public double zombifyTimeEnd;

    /// <summary>
    /// Parses one flat record. Braces are dropped, pairs are split on commas outside quotes, and
    /// each pair is split on its first colon only, so values may contain colons. Example:
    /// {"_id":"u1","latitude":52.5} gives key _id with value "u1" and key latitude with value 52.5.
    /// Server keys differ from field names: _id fills userId, and infectedTimeStart and
    /// infectedTimeEnd fill infectionTimeStart and infectionTimeEnd. A listed key with no colon
    /// makes s[1] throw.
    /// </summary>
    public void ToObject(string text)
    {
        string newString = text.Replace("{", string.Empty);
        newString = newString.Replace("}", string.Empty);

        var t = DataHelpers.SplitOutsideQuotes(newString);

        for (int i = 0; i < t.Length; i++)
        {
            var s = t[i].Split(new[] { ':' }, 2);
            // Quotes and backslashes are stripped so that keys from text that was escaped once
            // more still match the cases.
            var key = s[0].Replace("\"", string.Empty);
            key = key.Replace("\\", string.Empty);

            switch (key)
            {
                case "latitude": latitude = DataHelpers.GetFloatFromString(s[1]); break;
                case "longitude": longitude = DataHelpers.GetFloatFromString(s[1]); break;
                case "timestamp": timestamp = DataHelpers.GetDoubleFromString(s[1]); break;
                case "_id": userId = DataHelpers.GetStringFromString(s[1]); break;
                case "userRole": userRole = DataHelpers.GetIntFromString(s[1]); break;
                case "userName": userName = DataHelpers.GetStringFromString(s[1]); break;
                case "beingInfected": beingInfected = DataHelpers.GetBoolFromString(s[1]); break;
                case "infectedTimeStart": infectionTimeStart = DataHelpers.GetDoubleFromString(s[1]); break;
                case "infectedTimeEnd": infectionTimeEnd = DataHelpers.GetDoubleFromString(s[1]); break;
                case "zombifyTimeStart": zombifyTimeStart = DataHelpers.GetDoubleFromString(s[1]); break;
                case "zombifyTimeEnd": zombifyTimeEnd = DataHelpers.GetDoubleFromString(s[1]); break;
                default:
                    {
                        if (s.Length > 0)
                            Debug.Log("Cant place key: " + key + " with value: " + s);
                        else
                            Debug.Log("No Data");
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Only position, game coordinates and timestamp come from this instance; user id, role and
    /// name are always read from UserDataHandler, so the userId, userRole and userName fields are
    /// not what gets sent. Numbers use the invariant culture, so the decimal separator is a dot on
    /// every device locale.
    /// </summary>
    public override string ToString()
    {
        string userNameString = "\"" + GameLoop.Instance.UserDataHandler.UserName + "\"";
        return "{\"latitude\": " + latitude.ToString(CultureInfo.InvariantCulture) + ",\"longitude\": " + longitude.ToString(CultureInfo.InvariantCulture) + ",\"gameX\": " + gameX.ToString(CultureInfo.InvariantCulture) + ",\"gameY\": " + gameY.ToString(CultureInfo.InvariantCulture) + ",\"timestamp\": " + timestamp.ToString(CultureInfo.InvariantCulture) + ",\"userId\": " + "\"" + GameLoop.Instance.UserDataHandler.UserId + "\"" + ",\"userRole\": "+ GameLoop.Instance.UserDataHandler.UserRole + ",\"userName\": " + userNameString + "}";
    }
}

/// <summary>
/// One news message, filled from a server record by ToObject.
/// </summary>
public class NewsData
{
    public string Title;
    public string Text;
    public int MessageId;

    /// <summary>
    /// Parses the same way as GPSData.ToObject, but keys without a case are skipped without logging
    /// and leave their field unchanged.
    /// </summary>
    public void ToObject(string text)
    {
        string newString = text.Replace("{", string.Empty);
        newString = newString.Replace("}", string.Empty);

        var t = DataHelpers.SplitOutsideQuotes(newString);

        for (int i = 0; i < t.Length; i++)
        {
            var s = t[i].Split(new[] { ':' }, 2);
            var key = s[0].Replace("\"", string.Empty);
            key = key.Replace("\\", string.Empty);

            switch (key)
            {
                case "title": Title = DataHelpers.GetStringFromString(s[1]); break;
                case "text": Text = DataHelpers.GetStringFromString(s[1]); break;
                case "messageId": MessageId = DataHelpers.GetIntFromString(s[1]); break;
            }
        }
    }
}

public class DataGetter : SingletonBehaviour<DataGetter>
{
    /// <summary>
    /// Set by the first successful GPS post. Until then SetUserState and SetUserRole return without
    /// sending.
    /// </summary>
    bool GPSsent = false;
    /// <summary>
    /// True while a nearby-players request is out, so timer ticks in between do not start a second
    /// one.
    /// </summary>
    bool isGettingUsers = false;
    public ZombieInRangeAlert zombieRange;
    /// <summary>
    /// Ids of other players currently shown, as of the last nearby-players reply.
    /// </summary>
    public List<string> activeUsers = new List<string>();

    private string baseUrl = "https://game-api.example";
    public bool onlineMode = true;
    /// <summary>
    /// Seconds between nearby-player polls; timer counts down toward zero in Update.
    /// GlobalDataCallback replaces this value with ShortTime.
    /// </summary>
    public float time = 10;
    public float timer = 10;
    /// <summary>
    /// Countdown and period, in seconds, for refreshing messages and global settings.
    /// GlobalDataCallback replaces longTime with LongTime.
    /// </summary>
    public float longTimer = 120;
    public float longTime = 120;

    /// <summary>
    /// When false, pausing or resuming the app reports nothing to the server.
    /// </summary>
    public bool pausedEnabled = true;

    /// <summary>
    /// Waits one frame at a time until a connection is reported, then asks for global settings. It
    /// asks only while no round is active, so the settings never change during a round.
    /// </summary>
    IEnumerator GetGlobalData()
    {
        while (true)
        {
            if (GameLoop.Instance.CheckConnectionHandler.HasConnection)
            {
                break;
            }
            yield return null;
        }

        if (!GameLoop.Instance.GameRoundHandler.RoundActive)
        {
            PostGlobalData();
        }
    }

    IEnumerator GetNewMessages()
    {
        while (true)
        {
            if (GameLoop.Instance.CheckConnectionHandler.HasConnection)
            {
                break;
            }
            yield return null;
        }

        GetMessages();
    }

    /// <summary>
    /// After the connection wait, reports the user online, which does nothing until GPSsent is set.
    /// It then loads points of interest and all messages starting from id 0.
    /// </summary>
    IEnumerator GetStartData()
    {
        while (true)
        {
            if (GameLoop.Instance.CheckConnectionHandler.HasConnection)
            {
                break;
            }
            yield return null;
        }

        SetUserState(true);

        GetPOIs();
        GetAllMessages();
    }

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both coroutines wait for a connection on their own, so neither blocks the other.
        StartCoroutine(GetStartData());
        StartCoroutine(GetGlobalData());
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pausedEnabled) return;

        // Pausing reports the user offline and resuming reports them online again; both calls pass
        // through the GPSsent gate in SetUserState.
        if (pause)
        {
            SetUserState(false);
        }
        else
        {
            SetUserState(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: with time at 10, about ten seconds of frame time drive timer below zero. It is
        // then reset to 10 and one poll starts, and any overshoot is dropped.
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer = time;
            GetNearbyUsers(GetNearbyPlayersCallBack);
        }

        longTimer -= Time.deltaTime;
        if (longTimer < 0)
        {
            longTimer = longTime;
            // Each long tick starts new coroutines, and each one waits for a connection before it
            // sends.
            StartCoroutine(GetNewMessages());
            StartCoroutine(GetGlobalData());
        }
    }

    /// <summary>
    /// Used where the reply carries nothing to read; it only logs failures.
    /// </summary>
    void GenericCallback(UnityWebRequest www)
    {
        if (www.error == null)
        {
            return;
        }
        else
        {
            Debug.Log("GenericCallback Error: " + www.error);
        }
    }

    /// <summary>
    /// Starts the request and hands it to WaitForPostRequest. Without a reported connection nothing
    /// is sent and the callback never runs. The same holds if Send throws, in which case the
    /// exception is only logged.
    /// </summary>
    private void SendRequest(UnityWebRequest www, Action<UnityWebRequest> callback, bool roundNeedsToBeActive)
    {
        try
        {
            if (GameLoop.Instance.CheckConnectionHandler.HasConnection)
            {
                www.Send();

                StartCoroutine(WaitForPostRequest(www, callback));
            }
            else
            {
                Debug.Log("No Connection");
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error on Connect: " + e.ToString());
        }
    }

    IEnumerator WaitForPostRequest(UnityWebRequest www, Action<UnityWebRequest> callback)
    {
        // wait until request is done
        while (!www.isDone) yield return null;
        if (www.isNetworkError)
        {
            Debug.Log("PostError: " + www.error);
        }
        if (!www.isNetworkError)
        {
            // Wait until download is done
            while (!www.downloadHandler.isDone) yield return null;
        }

        callback.Invoke(www);
        www.Dispose();
    }

    /// <summary>
    /// Posts the local user's online state as the string true or false.
    /// </summary>
    public void SetUserState(bool state)
    {
        if (!GPSsent) return; //Skip settign state if GPS wasnt send yet, due to if the game is loaded the first time
        if (!onlineMode) return;

        WWWForm form = new WWWForm();

        form.AddField("userId", GameLoop.Instance.UserDataHandler.UserId);
        form.AddField("state", state? "true":"false");

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/SetUserState", form);

        SendRequest(request, GenericCallback, false);
    }

    /// <summary>
    /// Posts a role for any given user id, not only the local one.
    /// </summary>
    public void SetUserRole(string userId, int userRole)
    {
        if (!GPSsent) return; //Skip settign state if GPS wasnt send yet, due to if the game is loaded the first time
        if (!onlineMode) return;

        WWWForm form = new WWWForm();

        form.AddField("userId", userId);
        form.AddField("role", userRole);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/SetUserRole", form);

        SendRequest(request, GenericCallback, false);
    }

    public void GetNearbyUsers(Action<UnityWebRequest> callback)
    {
        if (!onlineMode) return;

        if (isGettingUsers) return;

        // The flag is set only when a connection exists. Without one, SendRequest sends nothing
        // and no callback would clear the flag, so leaving it false lets the next tick try again.
        isGettingUsers = GameLoop.Instance.CheckConnectionHandler.HasConnection;

        WWWForm form = new WWWForm();

        form.AddField("userId", GameLoop.Instance.UserDataHandler.UserId);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetNearbyPlayers", form);

        SendRequest(request, callback, true);
    }

    /// <summary>
    /// Clears the busy flag first, on success and failure alike.
    /// </summary>
    private void GetNearbyPlayersCallBack(UnityWebRequest www)
    {
        isGettingUsers = false;

        if (www.error == null)
        {
            List<string> newActiveUsers = new List<string>();

            Debug.Log("Download: " + www.downloadHandler.text);
            // Records are cut apart as text: brackets are dropped and every "}," becomes "|".
            // Example: [{"_id":"a"},{"_id":"b"}] becomes {"_id":"a"|{"_id":"b"}, which splits into
            // two records whose braces are then removed. An empty list [] leaves one empty piece,
            // which is skipped, so no players are parsed and every shown player is removed.
            string replaceAll = www.downloadHandler.text;
            replaceAll = replaceAll.Replace("[", string.Empty);
            replaceAll = replaceAll.Replace("]", string.Empty);
            replaceAll = replaceAll.Replace("},", "|");

            var firstSplit = replaceAll.Split('|');
            List<GPSData> players = new List<GPSData>();

            for (int i = 0; i < firstSplit.Length; i++)
            {
                if (firstSplit[i] != string.Empty)
                {
                    firstSplit[i] = firstSplit[i].Replace("{", string.Empty);
                    firstSplit[i] = firstSplit[i].Replace("}", string.Empty);

                    GPSData t = new GPSData();
                    t.ToObject(firstSplit[i]);
                    players.Add(t);
                }
            }

            for (int i = 0; i < players.Count; i++)
            {
                GPSData player = players[i];

                // The local user's own record updates their role, infection window and incubation
                // window instead of being shown as another player.
                if (player.userId == GameLoop.Instance.UserDataHandler.UserId)
                {
                    GameLoop.Instance.UserDataHandler.SetUserRole(player.userRole);
                    GameLoop.Instance.UserDataHandler.SetInfecting(player.beingInfected, player.infectionTimeStart, player.infectionTimeEnd);
                    GameLoop.Instance.UserDataHandler.SetIncubation(player.zombifyTimeStart, player.zombifyTimeEnd);
                }
                else
                {
                    newActiveUsers.Add(player.userId);

                    GameLoop.Instance.OtherPlayersManager.AddOrUpdatePlayer(player.userId, player.userName, player.latitude, player.longitude, player.userRole);
                }
            }

            RemoveNotActiveUsers(newActiveUsers);
        }
        else
        {
            Debug.Log("Not saved");
        }
    }

    /// <summary>
    /// Removes from OtherPlayersManager every id that was shown before but is absent now, then
    /// adopts the new list. Example: activeUsers [a, b, c] and newActiveUsers [b, d] remove a and c
    /// and leave [b, d]. The loop runs backwards so that RemoveAt does not shift entries not yet
    /// checked.
    /// </summary>
    void RemoveNotActiveUsers(List<string> newActiveUsers)
    {
        for (int i = activeUsers.Count -1; i >= 0 ; i--)
        {
            if(!newActiveUsers.Contains(activeUsers[i]))
            {
                GameLoop.Instance.OtherPlayersManager.RemovePlayer(activeUsers[i]);

                activeUsers.RemoveAt(i);
            }
        }

        activeUsers = newActiveUsers;
    }

    public void CreateNewUser(UserData user)
    {
        PostNewUser(user, UserSavedCallback);
    }

    /// <summary>
    /// Sends the user record together with a starting position from LocationTracker. That position
    /// has timestamp 0 and game coordinates left at 0, and its id and role come from
    /// UserDataHandler through GPSData.ToString.
    /// </summary>
    private void PostNewUser(UserData user, Action<UnityWebRequest> callback)
    {
        if (!onlineMode) return;

        GPSData gpsData = new GPSData()
        {
            userId = GameLoop.Instance.UserDataHandler.UserId,
            userRole = GameLoop.Instance.UserDataHandler.UserRole,
            latitude = GameLoop.Instance.LocationTracker.Latitude,
            longitude = GameLoop.Instance.LocationTracker.Longitude,
            timestamp = 0
        };

        string userData = user.ToString();
        string gpsUserData = gpsData.ToString();

        WWWForm form = new WWWForm();

        form.AddField("user", userData);
        form.AddField("mockGPS", gpsUserData);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/CreateNewUser", form);

        SendRequest(request, callback, false);
    }

    /// <summary>
    /// The reply body is the new id in quotes, so "u1" becomes u1. The SetUserState call that
    /// follows does nothing until the first GPS post has succeeded.
    /// </summary>
    private void UserSavedCallback(UnityWebRequest www)
    {
        if (www.error == null)
        {
            string replaceAll = www.downloadHandler.text.Replace("\"", string.Empty);

            GameLoop.Instance.UserDataHandler.SetUserID(replaceAll);

            SetUserState(true);
        }
        else
        {
            Debug.Log("Not saved");
        }
    }

    public void AddGPSData(GPSData data)
    {
        PostGPSData(data, GPSSavedCallback);
    }

    private void PostGPSData(GPSData data, Action<UnityWebRequest> callback)
    {
        if (!onlineMode) return;

        WWWForm form = new WWWForm();

        form.AddField("gps", data.ToString());
        form.AddField("userId", GameLoop.Instance.UserDataHandler.UserId);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/AddGPSLocation", form);

        SendRequest(request, callback, true);
    }

    /// <summary>
    /// The first successful post sets GPSsent and then reports the user online. Later successes do
    /// nothing more.
    /// </summary>
    private void GPSSavedCallback(UnityWebRequest www)
    {
        if (www.error == null)
        {
            if (!GPSsent)
            {
                GPSsent = true;
                SetUserState(true);
            }
        }
        else
        {
            Debug.Log("Not saved");
        }
    }

    public void AddContact(string aContactId)
    {
        var now = DateTime.Now;

        ContactData contactData = new ContactData()
        {
            contactId = aContactId,
            userId = GameLoop.Instance.UserDataHandler.UserId,
            latitude = GameLoop.Instance.LocationTracker.Latitude,
            longitude = GameLoop.Instance.LocationTracker.Longitude,
            timestamp = ((int)(now - new DateTime(now.Year, 1, 1)).TotalSeconds) + ""
        };

        WWWForm form = new WWWForm();

        form.AddField("infectionData", contactData.ToString());

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/AddInfection", form);

        SendRequest(request, GenericCallback, false);
    }

    public void PostGlobalData()
    {
        Debug.Log("POSTGLOBALDATA");
        if (!onlineMode) return;

        WWWForm form = new WWWForm();

        form.AddField("userId", GameLoop.Instance.UserDataHandler.UserId);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetGlobalData", form);

        SendRequest(request, GlobalDataCallback, false);
    }

    private void GlobalDataCallback(UnityWebRequest www)
    {
        if (www.error != null)
        {
            Debug.Log("Error: " + www.error);
        }
        else
        {
            string globalData = www.downloadHandler.text;

            GlobalData currentPost = JsonConvert.DeserializeObject<GlobalData>(globalData);
            Debug.Log(globalData);
            // The new intervals take effect at the next reset of each timer. The countdowns
            // already running are left as they are.
            time = currentPost.ShortTime;
            longTime = currentPost.LongTime;
            GameLoop.Instance.GameSettingsHandler.SetNewSettings(currentPost);
        }
    }

    #region Messagelist

    public void GetAllMessages()
    {
        WWWForm form = new WWWForm();

        form.AddField("messageId", 0);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetMessage", form);

        SendRequest(request, MessageCallback, false);
    }

    /// <summary>
    /// Asks for messages by the id stored in PlayerPrefs under messageId. With nothing stored it
    /// uses 0, which is the same request GetAllMessages makes.
    /// </summary>
    public void GetMessages()
    {
        int messageId = PlayerPrefs.GetInt("messageId", 0);
        WWWForm form = new WWWForm();

        form.AddField("messageId", messageId);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetMessage", form);

        SendRequest(request, MessageCallback, false);
    }

    /// <summary>
    /// Splits the reply the same way as GetNearbyPlayersCallBack and passes each non-empty record
    /// to MessageList.AddMessage.
    /// </summary>
    public void MessageCallback(UnityWebRequest www)
    {
        if (www.error != null)
        {
            Debug.Log("Error: " + www.error);
        }
        else
        {
            string replaceAll = www.downloadHandler.text;

            replaceAll = replaceAll.Replace("[", string.Empty);
            replaceAll = replaceAll.Replace("]", string.Empty);
            replaceAll = replaceAll.Replace("},", "|");

            var firstSplit = replaceAll.Split('|');

            for (int i = 0; i < firstSplit.Length; i++)
            {
                if (firstSplit[i] != string.Empty)
                {
                    firstSplit[i] = firstSplit[i].Replace("{", string.Empty);
                    firstSplit[i] = firstSplit[i].Replace("}", string.Empty);

                    NewsData t = new NewsData();
                    t.ToObject(firstSplit[i]);
                    GameLoop.Instance.MessageList.AddMessage(t);
                }
            }
        }
    }
    #endregion

    #region UserStats
    /// <summary>
    /// Sends the current totals from UserStatisticHandler for the local user.
    /// </summary>
    public void SetUserStats()
    {
        UserStatisticHandler stats = GameLoop.Instance.UserStatisticHandler;

        UserStats currentStats = new UserStats
        {
            userId = GameLoop.Instance.UserDataHandler.UserId,
            timeAlive = stats.timeAlive,
            timeInfected = stats.timeInfected,
            timeZombie = stats.timeZombie,
            distanceWalked = stats.distanceWalked
        };

        WWWForm form = new WWWForm();

        form.AddField("stats", currentStats.ToString());

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/SetUserStats", form);

        SendRequest(request, GenericCallback, false);
    }
    #endregion

    #region POIS
    /// <summary>
    /// Places the new point at the player's current location, converted to game coordinates by
    /// GameWorldManager.GetGamePos.
    /// </summary>
    public void AddPOI(string aName, string aImageName)
    {
        Vector2 gamePos = GameLoop.Instance.GameWorldManager.GetGamePos(GameLoop.Instance.LocationTracker.Latitude, GameLoop.Instance.LocationTracker.Longitude);

        POIData poi = new POIData();
        poi.Name = aName;
        poi.ImageName = aImageName;
        poi.X = gamePos.x;
        poi.Y = gamePos.y;

        WWWForm form = new WWWForm();

        form.AddField("poi", poi.ToString());

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/AddPOI", form);

        SendRequest(request, GenericCallback, false);
    }

    public void GetPOIs()
    {
        WWWForm form = new WWWForm();

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetPOIs", form);

        SendRequest(request, POICallback, false);
    }

    public void POICallback(UnityWebRequest www)
    {
        if (www.error != null)
        {
            Debug.Log("Error: " + www.error);
        }
        else
        {
            string replaceAll = www.downloadHandler.text;
            replaceAll = replaceAll.Replace("[", string.Empty);
            replaceAll = replaceAll.Replace("]", string.Empty);
            replaceAll = replaceAll.Replace("},", "|");

            var firstSplit = replaceAll.Split('|');
            List<POIData> newPOIs = new List<POIData>();

            // Emptiness is checked on the whole reply here. A reply of [] hands an empty list to
            // SetPOIData, and any non-empty reply has every piece parsed.
            if(replaceAll != string.Empty)
            {
                for (int i = 0; i < firstSplit.Length; i++)
                {
                    firstSplit[i] = firstSplit[i].Replace("{", string.Empty);
                    firstSplit[i] = firstSplit[i].Replace("}", string.Empty);

                    POIData t = new POIData();
                    t.ToObject(firstSplit[i]);
                    newPOIs.Add(t);
                }
            }

            POIHandler.Instance.SetPOIData(newPOIs);
        }
    }
    #endregion

    /// <summary>
    /// Requests a map image as a texture centred on the given point, with latitude first in the
    /// query even though it is the second parameter. The image uses zoom 16, 640 by 640 pixels and
    /// scale 2.
    /// </summary>
    public void DownloadMap(float longitude, float latitude, Action<UnityWebRequest> callback)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture("https://maps.googleapis.com/maps/api/staticmap?center=" + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture) + "&zoom=16&size=640x640&maptype=terrain&scale=2");

        SendRequest(www, callback, false);
    }
}
