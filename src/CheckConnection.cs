/*
 * Requests every listed URL once at startup and again every `time` seconds, and sets HasConnection
 * from the responses. Awake starts the first round. Update counts timer down and starts another
 * round once it drops below zero, but only while HasDBConnection is true. Each URL runs in its own
 * coroutine, and all of them report to the same callback, so HasConnection holds the result of
 * whichever response arrived last.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Collections;

/// <summary>
/// The script queries a list of urls to determine if there is internet connection.
/// </summary>
public class CheckConnection : MonoBehaviour
{
    //Holds a bool if there is an internet connection
    public bool HasConnection = false;
    //The interval or time when the coroutine is restarted
    public float time = 10.0f;
    //The timer that holds the time in seconds
    public float timer = 10.0f;
    // The urls queried to check the connection
    public List<string> urls = new List<string>();

    /// <summary>
    /// When false, Update stops the periodic checks; nothing in this class sets it.
    /// </summary>
    public bool HasDBConnection = true;

    private void Awake()
    {
        // Runs at load, so the first check does not wait for the timer.
        PingForConnection(PingCallback);
    }

    // Update is called once per frame
    private void Update()
    {
        if (HasDBConnection)
        {
            //Subtract the change in time from the time
            timer -= Time.deltaTime;
            // Check if the timer reached 0
            if (timer < 0)
            {
                //Set the timer
                timer = time;
                //Start a ping through a coroutine
                PingForConnection(PingCallback);
            }
        }
    }

    private void PingForConnection(Action<bool> callback)
    {
        // An empty list starts no requests, so HasConnection keeps its last value.
        for (int i = 0; i < urls.Count; i++)
        {
            StartCoroutine(IsConnectionIEnumerator(callback, urls[i]));
        }
    }

    private void PingCallback(bool connection)
    {
        HasConnection = connection;

        if(!HasConnection)
        {
            Debug.Log("Connection Inactive");
        }
    }

    /// <summary>
    /// Checks if a Url responds and reports the result to the callback.
    /// </summary>
    /// <param name="callback">Receives true if the url responded without error.</param>
    /// <param name="url">URL that will be queried.</param>
    private IEnumerator IsConnectionIEnumerator(Action<bool> callback, string url)
    {
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the request completes or fails.
        yield return www;
        // Any non-null error, such as an unreachable host, reports no connection.
        if (www.error != null)
        {
            callback(false);
        }
        else
        {
            callback(true);
        }
        www.Dispose();
    }
}
