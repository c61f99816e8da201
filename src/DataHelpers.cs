/*
 * Static parsers that the ToObject methods use to turn text values cut from server records into
 * numbers, booleans and plain strings.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class DataHelpers : MonoBehaviour
{
    public static float GetFloatFromString(string data)
    {
        return float.Parse(data, CultureInfo.InvariantCulture);
    }

    public static double GetDoubleFromString(string data)
    {
        return double.Parse(data, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only the exact text true gives true; padded, quoted or any other text gives false.
    /// </summary>
    public static bool GetBoolFromString(string data)
    {
        if(data =="true")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static int GetIntFromString(string data)
    {
        return int.Parse(data);
    }

    /// <summary>
    /// Splits a record on the commas that stand outside quoted texts.
    /// </summary>
    public static string[] SplitOutsideQuotes(string data)
    {
        // A comma splits only when an even number of quotes follows it to the end of the text.
        // Example: "a":1,"b":"x,y" splits at the first comma only.
        return Regex.Split(data, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
    }

    /// <summary>
    /// Drops every quote and square bracket anywhere in the value, not only at its ends.
    /// </summary>
    public static string GetStringFromString(string data)
    {
        string replaced = data.Replace("\"", string.Empty);
        replaced = replaced.Replace("[", string.Empty);
        replaced = replaced.Replace("]", string.Empty);
        return replaced;
    }
}
