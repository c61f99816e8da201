using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// extended behavior for the screen interface, very much like mixins:
    /// http://www.codeproject.com/Articles/9346/Mixin-based-Programming-in-C
    /// </summary>
    public static class IScreenExtension
    {
        /// <summary>
        /// fired in SwitchControl.SetupScreens during scene initialization
        /// does things like call ScreenElement.SetupScreen on all child scene elements
        /// </summary>
        public static void SetupScreenElements<T>(this T screen) where T : MonoBehaviour, IScreen
        {
            ScreenElement[] elements = screen.GetComponentsInChildren<ScreenElement>(true);
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].SetupScreen(screen);
            }
        }

        public static bool IsOpen(this IScreen screen)
        {
            ScreenState s = screen.GetState();
            return (s == ScreenState.open || s == ScreenState.opening);
        }
    }
}
