/*
 * Diagnostic screen button for location services. Pressing it requests one position fix and shows
 * its latitude, longitude and timestamp. Update refreshes the service status text every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.Singletons;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Tech.GPSControl;

public class GPSTester : ScreenButtonResponse
{

    public Text GPSStatus;
    public Text TextLatitude;
    public Text TextLongtitude;
    public Text TextTimestamp;

    protected override void ButtonInteract()
    {
        GPSTracker.PollCurrentLocation(LocationPolled);
    }

    /// <summary>
    /// Callback from GPSTracker.PollCurrentLocation; the coordinates are shown with default number
    /// formatting.
    /// </summary>
    private void LocationPolled(LocationInfo location)
    {
        this.TextLatitude.text = location.latitude + string.Empty;
        this.TextLongtitude.text = location.longitude + string.Empty;

        // The timestamp counts seconds since 1970; it is shown as the fix's local date and time.
        DateTime dt = DateTimeOffset.FromUnixTimeMilliseconds((long)(location.timestamp * 1000)).LocalDateTime;
        this.TextTimestamp.text = dt.ToString();
    }

    private void Update()
    {
        this.GPSStatus.text = GPSTracker.Status.ToString();
    }
}
