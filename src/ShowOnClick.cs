using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts clicks and clears the stored player preferences once the threshold is reached
/// </summary>
public class ShowOnClick : MonoBehaviour
{
    public ClearPlayerPrefs clearPrefs;
    private int counter;
    public int threshold;
    public void HandleClick()
    {
        counter++;
        if (counter == threshold)
        {
            clearPrefs.DeletePlayerPrefs();
            counter = 0;
        }
    }
}
