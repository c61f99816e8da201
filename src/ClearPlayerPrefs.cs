/*
    - Script used to delete player preferences,
      mostly for debugging purposes.
*/

using UnityEngine;

/// <summary>
/// Clears player preferences found
/// </summary>
public class ClearPlayerPrefs : MonoBehaviour
{
    public void DeletePlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        // Save writes the emptied preferences to disk at once instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
}
