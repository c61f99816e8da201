/*
 * Quits the application when the owning button gets a left release.
 */
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// quit button
    /// </summary>
    public class ScreenButtonR_Quit : ScreenButtonResponse
    {
        protected override void ButtonInteract()
        {
            Application.Quit();
        }
    }
}
