/*
 * Polls the game server for nearby players and points of interest and mirrors them into
 * OtherPlayersManager and POIHandler. Start waits for a connection before loading points of
 * interest, and Update polls players every time seconds. Requests go through SendRequest and
 * WaitForPostRequest, which send only while connected and dispose each request after its callback.
 * Unlike DataGetter, every player record is shown, including one whose id matches the local user,
 * and role changes are sent without any GPS or onlineMode check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using GARDEREL.Utility.Singletons;

public class DataGetterServer : SingletonBehaviour<DataGetterServer>
{
    public bool isGettingUsers = false;
    public List<string> activeUsers = new List<string>();

    /// <summary>
    /// Serialized, so a value set in the inspector overrides this default.
    /// </summary>
    [SerializeField]
    private string baseUrl = "http://game-server.example:3003";
    public bool onlineMode = true;
    public float time = 10;
    public float timer = 10;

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

        GetPOIs();
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetStartData());
    }


    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer = time;
            GetNearbyUsers(GetNearbyPlayersCallBack);
        }
    }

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
    /// Invokes the callback whether or not the request failed, then disposes the request, so each
    /// callback must read the reply before it returns.
    /// </summary>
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

    public void GetNearbyUsers(Action<UnityWebRequest> callback)
    {
        if (!onlineMode) return;

        if (isGettingUsers) return;

        // Stays false when offline, because no request goes out and no callback would reset it.
        isGettingUsers = GameLoop.Instance.CheckConnectionHandler.HasConnection;

        WWWForm form = new WWWForm();

        form.AddField("userId", GameLoop.Instance.UserDataHandler.UserId);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/GetNearbyPlayers", form);

        SendRequest(request, callback, true);
    }

    private void GetNearbyPlayersCallBack(UnityWebRequest www)
    {
        isGettingUsers = false;

        if (www.error == null)
        {
            List<string> newActiveUsers = new List<string>();

            string replaceAll = www.downloadHandler.text;
            replaceAll = replaceAll.Replace("[", string.Empty);
            replaceAll = replaceAll.Replace("]", string.Empty);
            replaceAll = replaceAll.Replace("},", "|");

            var firstSplit = replaceAll.Split('|');

            // An empty reply skips parsing but still calls RemoveNotActiveUsers with an empty
            // list, which removes every shown player.
            if (replaceAll != string.Empty)
            {
                List<GPSData> players = new List<GPSData>();

                for (int i = 0; i < firstSplit.Length; i++)
                {
                    firstSplit[i] = firstSplit[i].Replace("{", string.Empty);
                    firstSplit[i] = firstSplit[i].Replace("}", string.Empty);

                    GPSData t = new GPSData();
                    t.ToObject(firstSplit[i]);
                    players.Add(t);
                }

                for (int i = 0; i < players.Count; i++)
                {
                    newActiveUsers.Add(players[i].userId);
                    GameLoop.Instance.OtherPlayersManager.AddOrUpdatePlayer(players[i].userId, players[i].userName, players[i].latitude, players[i].longitude, players[i].userRole);
                }
            }
            else
            {
                Debug.Log("Got no data");
            }

            RemoveNotActiveUsers(newActiveUsers);
        }
        else
        {
            Debug.Log("Not saved");
        }
    }


    /// <summary>
    /// Ids missing from the new reply are removed from OtherPlayersManager before the list is
    /// replaced; the loop runs backwards so RemoveAt does not skip entries.
    /// </summary>
    void RemoveNotActiveUsers(List<string> newActiveUsers)
    {
        for (int i = activeUsers.Count - 1; i >= 0; i--)
        {
            if (!newActiveUsers.Contains(activeUsers[i]))
            {
                GameLoop.Instance.OtherPlayersManager.RemovePlayer(activeUsers[i]);

                activeUsers.RemoveAt(i);
            }
        }

        activeUsers = newActiveUsers;
    }

    /// <summary>
    /// Posts a role for any given user id.
    /// </summary>
    public void SetUserRole(string userId, int userRole)
    {
        WWWForm form = new WWWForm();

        form.AddField("userId", userId);
        form.AddField("role", userRole);

        UnityWebRequest request = UnityWebRequest.Post(baseUrl + "/SetUserRole", form);

        SendRequest(request, GenericCallback, false);
    }

    #region POIS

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

            if (replaceAll != string.Empty)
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
}
