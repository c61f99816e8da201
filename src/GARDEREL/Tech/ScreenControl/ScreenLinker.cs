/*
 * Ties this screen to another layer through a layer-switch check. Whenever a switch touches
 * LinkToLayer and does not already list this screen, the handler adds this screen to close or to
 * open. It always returns true, so it never blocks a switch; it only edits the lists, and
 * SwitchChecker checks any layer it brings in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenLinker : ScreenElement, IScreenSwitchCatcher
    {
        public int LinkToLayer;
        public ScreenLinkType LinkType;

        private void OnDestroy()
        {
            if (Screen != null && Screen.GetSwitchControl() != null)
            {
                Screen.GetSwitchControl().UnregisterLayerSwitchCheckEvent(OnLayerSwitch);
            }
        }

        /// <summary>
        /// OnDestroy removes this handler through the switch control of Screen, which
        /// ScreenElement.SetupScreen assigns.
        /// </summary>
        public void SetupSwitchCatcher(IScreenSwitchControl switchControl)
        {
            switchControl.RegisterLayerSwitchCheckEvent(OnLayerSwitch);
        }

        private bool OnLayerSwitch(int layer, List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            if (layer != LinkToLayer || open.Contains(Screen) || close.Contains(Screen))
            {
                return true;
            }

            if (LinkType == ScreenLinkType.linkedToAny)
            {
                CheckLinkAny(open, close, stack);
            }
            else
            {
                CheckLinkAll(open, close, stack);
            }

            return true;
        }

        /// <summary>
        /// For linkedToAny, any change on the linked layer closes this screen if it is open.
        /// </summary>
        private void CheckLinkAny(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        { 
            if (Screen.IsOpen())
            {
                close.Add(Screen);
            }
        }

        /// <summary>
        /// The linked layer counts as open when a stack screen on it is open and not closing, or
        /// when a screen on it is being opened. If it is open and the type auto-opens, this screen
        /// is opened; if it is not, an open screen is closed. Example: the only open screen on the
        /// linked layer is in close and nothing there opens, so this screen is added to close.
        /// </summary>
        private void CheckLinkAll(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            bool layerOpen = false;

            for (int i = 0; i < stack.Count; i++)
            {
                if (stack[i].GetLayer() == LinkToLayer && stack[i].IsOpen() && !close.Contains(stack[i]))
                {
                    layerOpen = true;
                    break;
                }
            }

            if (!layerOpen)
            {
                for (int i = 0; i < open.Count; i++)
                {
                    if (open[i].GetLayer() == LinkToLayer)
                    {
                        layerOpen = true;
                        break;
                    }
                }
            }

            if (LinkType == ScreenLinkType.linkedToAllAutoOpen && layerOpen && !Screen.IsOpen())
            {
                open.Add(Screen);
            }
            else
            if (!layerOpen && Screen.IsOpen())
            {
                close.Add(Screen);
            }
        }
    }
}
