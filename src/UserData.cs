/*
 * Holds the player's own record and the per-player statistics, turned into hand-built JSON-style
 * text for sending. The named constructor captures the current position from the LocationTracker
 * reached through GameLoop, so it can only run once that tracker is in the scene. ToObject reads
 * back a flat, brace-wrapped list of key:value pairs into four of the fields.
 */
using GARDEREL.Utility.Singletons;
using System;
using System.Globalization;

public class UserData
{
    public string userName;
    public double infectionTimestamp;
    public int gender;

    public bool active;

    public float latitude;
    public float longitude;

    public UserData()
    {
    }

    /// <summary>
    /// Latitude and longitude are copied once, at construction; later movement does not update
    /// them.
    /// </summary>
    public UserData(string userName, int gender)
    {
        this.userName = userName;
        this.gender = gender;
        this.latitude = GameLoop.Instance.LocationTracker.Latitude;
        this.longitude = GameLoop.Instance.LocationTracker.Longitude;
    }

    /// <summary>
    /// Braces are removed, then the text is split on commas and each piece on colons, so only the
    /// text between the first and second colon is used as the value. For example
    /// "{gender:1,active:true}" becomes the pairs gender/1 and active/true. A key is recognised
    /// only when it equals one of the four names exactly; all other keys are ignored.
    /// </summary>
    public void ToObject(string text)
    {
        string t = text.Replace("{", string.Empty);
        t = t.Replace("}", string.Empty);
        var textSplit = t.Split(',');

        for (int i = 0; i < textSplit.Length; i++)
        {
            var innerSplit = textSplit[i].Split(':');

            switch (innerSplit[0])
            {
                case "userName":
                    userName = (DataHelpers.GetStringFromString(innerSplit[1]));
                    break;
                case "active":
                    active = (DataHelpers.GetBoolFromString(innerSplit[1]));
                    break;
                case "infectionTimestamp":
                    infectionTimestamp = (DataHelpers.GetDoubleFromString(innerSplit[1]));
                    break;
                case "gender":
                    gender = (DataHelpers.GetIntFromString(innerSplit[1]));
                    break;
            }
        }
    }

    /// <summary>
    /// Numbers are written unquoted, while active is written as a quoted string of the bool, e.g.
    /// "True".
    /// </summary>
    public override string ToString()
    {
        return "{ " +
                    "\"userName\": " +
                    "\"" + userName + "\"" +
                    "," +
                    "\"latitude\": " +
                    latitude.ToString(CultureInfo.InvariantCulture) +
                    "," +
                    "\"longitude\": " +
                    longitude.ToString(CultureInfo.InvariantCulture) +
                    "," +
                    "\"gender\": " +
                    gender +
                    "," +
                    "\"infectionTimestamp\": " +
                    infectionTimestamp.ToString(CultureInfo.InvariantCulture) +
                    "," +
                    "\"active\": " +
                    "\"" + active + "\"" +
                "}";
    }
}

/// <summary>
/// Per-user totals written in the same JSON-style text layout as UserData.
/// </summary>
public class UserStats
    {
        public string userId;
        public double timeAlive;
        public double timeInfected;
        public double timeZombie;
        public float distanceWalked;

        public UserStats()
        {
        }

        public override string ToString()
        {
            return "{ " +
                        "\"userId\": " +
                        "\"" + userId + "\"" +
                        "," +
                        "\"timeAlive\": " +
                        timeAlive.ToString(CultureInfo.InvariantCulture) +
                        "," +
                        "\"timeInfected\": " +
                        timeInfected.ToString(CultureInfo.InvariantCulture) +
                        "," +
                        "\"timeZombie\": " +
                        timeZombie.ToString(CultureInfo.InvariantCulture) +
                        "," +
                        "\"distanceWalked\": " +
                        distanceWalked.ToString(CultureInfo.InvariantCulture) +
                    "}";
        }
    }
