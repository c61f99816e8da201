using System.Text;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Call-to-action button that chooses its action from the stored user id. With no "userId" in
/// PlayerPrefs (an empty string) it opens the tutorial screen; otherwise it closes the
/// call-to-action screen.
/// </summary>
public class CallToActionButton : ScreenButtonResponse
{
    public ScreenBase TutorialScreen;
    public ScreenBase CallToActionScreen;

    protected override void ButtonInteract()
    {
        // A missing key reads as empty, so first-time users are sent to the tutorial.
        if(string.Compare(PlayerPrefs.GetString("userId", string.Empty), string.Empty) == 0)
        {
            TutorialScreen.Open();
        }
        else
        {
            CallToActionScreen.Close();
        }
    }
}
