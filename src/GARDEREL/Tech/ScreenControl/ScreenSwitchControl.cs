using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenSwitchControl : MonoBehaviour, IScreenSwitchControl
    {
        private NavigationStack navigationStack;
        private SwitchChecker switchChecker;
        private TransitionHandler transitions;

        private bool isSetup;

        public void RegisterAdditionalSwitchCheckEvent(ScreenSwitchDelegate switchCheckCallback)
        {
            switchChecker.onScreenSwitchCheck += switchCheckCallback;
        }

        public void UnregisterAdditionalSwitchCheckEvent(ScreenSwitchDelegate switchCheckCallback)
        {
            switchChecker.onScreenSwitchCheck -= switchCheckCallback;
        }

        public void RegisterLayerSwitchCheckEvent(ScreenSwitchLayerDelegate switchLayerCheckCallback)
        {
            switchChecker.onScreenLayerSwitchCheck += switchLayerCheckCallback;
        }

        public void UnregisterLayerSwitchCheckEvent(ScreenSwitchLayerDelegate switchLayerCheckCallback)
        {
            switchChecker.onScreenLayerSwitchCheck -= switchLayerCheckCallback;
        }

        private void Awake()
        {
            SetupScreenSwitchControl();
        }

        private void SetupScreenSwitchControl()
        {
            if (isSetup)
            {
                return;
            }

            navigationStack = new NavigationStack();
            switchChecker = new SwitchChecker();
            transitions = new TransitionHandler();

            IScreenSwitchControlExtension.SetupScreens<ScreenSwitchControl>(this);
            IScreenSwitchControlExtension.SetupSwitchCatchers<ScreenSwitchControl>(this);

            isSetup = true;
        }

        /// <summary>
        /// Check the result of a switch with this screen opening
        /// </summary>
        public ScreenSwitchResult CheckOpenScreen(IScreen screen)
        {
            List<IScreen> open = new List<IScreen>();

            open.Add(screen);

            return CheckSwitchScreens(open, null);
        }

        /// <summary>
        /// Check the result of a switch with this screen closing
        /// </summary>
        public ScreenSwitchResult CheckCloseScreen(IScreen screen)
        {
            List<IScreen> close = new List<IScreen>();

            close.Add(screen);

            return CheckSwitchScreens(null, close);
        }

        /// <summary>
        /// Check the result of a switch with these screens opening
        /// </summary>
        public ScreenSwitchResult CheckOpenScreens(List<IScreen> open)
        {
            return CheckSwitchScreens(open, null);
        }

        /// <summary>
        /// Check the result of a switch with these screens closing
        /// </summary>
        public ScreenSwitchResult CheckCloseScreens(List<IScreen> close)
        {
            return CheckSwitchScreens(null, close);
        }

        /// <summary>
        /// Returns whether a switch would be possible with the given screens to open and close
        /// </summary>
        public ScreenSwitchResult CheckSwitchScreens(List<IScreen> open, List<IScreen> close)
        {
            CleanList(open, false);
            CleanList(close, true);

            if ((open == null || open.Count == 0) && (close == null || close.Count == 0))
            {
                return ScreenSwitchResult.noChange;
            }

            if (close == null)
            {
                close = new List<IScreen>();
            }
            if (open == null)
            {
                open = new List<IScreen>();
            }

            if (open != null && open.Count > 0)
            {
                switchChecker.CheckNavigationStackSwitch(open, close, navigationStack.Stack);
            }

            if (!switchChecker.CheckAdditionalSwitch(open, close, navigationStack.Stack))
            {
                return ScreenSwitchResult.blocked;
            }

            if (!switchChecker.CheckLayerSwitch(open, close, navigationStack.Stack))
            {
                return ScreenSwitchResult.blocked;
            }

            if (!switchChecker.CheckAllowedSwitch(open, close))
            {
                return ScreenSwitchResult.blocked;
            }

            return ScreenSwitchResult.passed;
        }

        /// <summary>
        /// Tries to open a screen
        /// </summary>
        public ScreenSwitchResult OpenScreen(IScreen screen, bool instant = false)
        {
            List<IScreen> open = new List<IScreen>();

            open.Add(screen);

            return SwitchScreens(open, null, instant);
        }

        /// <summary>
        /// Tries to close a screen
        /// </summary>
        public ScreenSwitchResult CloseScreen(IScreen screen, bool instant = false)
        {
            List<IScreen> close = new List<IScreen>();

            close.Add(screen);

            return SwitchScreens(null, close, instant);
        }

        /// <summary>
        /// Tries to open screens
        /// </summary>
        public ScreenSwitchResult OpenScreens(List<IScreen> open, bool instant = false)
        {
            return SwitchScreens(open, null, instant);
        }

        /// <summary>
        /// Tries to close screens
        /// </summary>
        public ScreenSwitchResult CloseScreens(List<IScreen> close, bool instant = false)
        {
            return SwitchScreens(null, close, instant);
        }

        /// <summary>
        /// Tries to switch the opened and closed screens
        /// </summary>
        public ScreenSwitchResult SwitchScreens(List<IScreen> open, List<IScreen> close, bool instant = false)
        {
            if (open == null)
            {
                open = new List<IScreen>();
            }
            if (close == null)
            {
                close = new List<IScreen>();
            }

            ScreenSwitchResult switchResult = CheckSwitchScreens(open, close);
            if (switchResult != ScreenSwitchResult.passed)
            {
                return switchResult;
            }

            int direction = navigationStack.UpdateStack(open, close);
            transitions.StartTransition(open, close, direction, instant);

            return switchResult;
        }

        /// <summary>
        /// Opens the previous Screen that was open on a layer
        /// </summary>
        public ScreenSwitchResult OpenPreviousScreen(int layer)
        {
            IScreen previousScreen = navigationStack.GetLastOfLayer(layer);

            if (previousScreen == null)
            {
                return ScreenSwitchResult.noChange;
            }

            return OpenPreviousScreen(previousScreen);
        }

        /// <summary>
        /// Opens the previous Screen (basically gets the previous Screen on the stack and swaps it with the given Screen)
        /// </summary>
        public ScreenSwitchResult OpenPreviousScreen(IScreen screen = null)
        {
            IScreen previousScreen = navigationStack.GetPrevious(screen);

            List<IScreen> open = new List<IScreen>() { previousScreen };
            List<IScreen> close = new List<IScreen>() { screen };

            return SwitchScreens(open, close);
        }

        /// <summary>
        /// Closes all Screens
        /// </summary>
        public ScreenSwitchResult ForceCloseAllScreens()
        {
            return CloseScreens(new List<IScreen>(navigationStack.Stack), true);
        }
            
        /// <summary>
        /// Closes all Screens on the listed layers
        /// </summary>
        public ScreenSwitchResult ForceCloseAllScreens(List<int> layers)
        {
            return CloseScreens(navigationStack.GetAllOfLayers(layers), true);
        }

        /// <summary>
        /// Closes all Screens on the given layer
        /// </summary>
        public ScreenSwitchResult ForceCloseAllScreens(int layer)
        {
            return CloseScreens(navigationStack.GetAllOfLayer(layer), true);
        }

        /// <summary>
        /// Get the currently open Screen on the given layer
        /// </summary>
        public IScreen GetScreenOnLayer(int layer)
        {
            return navigationStack.GetScreenOnLayer(layer);
        }

        private void CleanList(List<IScreen> screens, bool mustBeOpen)
        {
            if (screens == null)
            {
                return; 
            }

            for (int i = 0; i < screens.Count; i++)
            {
                if ((screens[i] == null) || (screens[i].IsOpen() != mustBeOpen))
                {
                    screens.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
