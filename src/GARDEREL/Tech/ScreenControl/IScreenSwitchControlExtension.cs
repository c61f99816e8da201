using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// extended behavior for the screen switch control interface, very much like mixins:
    /// http://www.codeproject.com/Articles/9346/Mixin-based-Programming-in-C
    /// </summary>
    public static class IScreenSwitchControlExtension
    {
        /// <summary>
        /// for each child IScreen in the SwitchControl, calls IScreen.SetupScreen.
        /// </summary>
        public static void SetupScreens<T>(this T screenSwitchControl) where T : MonoBehaviour, IScreenSwitchControl
        {
            IScreen[] screens = screenSwitchControl.GetComponentsInChildren<IScreen>(true);
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetupScreen(screenSwitchControl);
            }
        }
    
        /// <summary>
        /// for each child IScreenSwitchCatcher in the SwitchControl, calls IScreenSwitchCatcher.SetupSwitchCatcher.
        /// </summary>
        public static void SetupSwitchCatchers<T>(this T screenSwitchControl) where T : MonoBehaviour, IScreenSwitchControl
        {
            IScreenSwitchCatcher[] catchers = screenSwitchControl.GetComponentsInChildren<IScreenSwitchCatcher>(true);
            for (int i = 0; i < catchers.Length; i++)
            {
                catchers[i].SetupSwitchCatcher(screenSwitchControl);
            }
        }
    }
}
