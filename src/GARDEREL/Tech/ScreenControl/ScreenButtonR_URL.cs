/*
 * Opens the configured URL through the platform when the owning button gets a left release.
 */
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// open url screen behavior
    /// </summary>
    public class ScreenButtonR_URL : ScreenButtonResponse
    {
        public string URL;

        protected override void ButtonInteract()
        {
            Application.OpenURL(URL);
        }
    }
}
