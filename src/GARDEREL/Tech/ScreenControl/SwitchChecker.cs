/*
 * Holds the checks that the switch controller runs, in order, on a proposed set of screens to open
 * and close against the navigation stack. The checks may grow the open and close lists.
 * CheckNavigationStackSwitch adds the screens displaced from the layers being opened, and the two
 * event-based checks let registered handlers add screens, rechecking until nothing new is added. A
 * switch is refused when any handler returns false or when a listed screen is locked against
 * opening or closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [Serializable]
    public class SwitchChecker
    {
        /// <summary>
        /// Both events start with a handler that returns true, so GetInvocationList has an entry
        /// even when nothing is registered.
        /// </summary>
        public event ScreenSwitchDelegate onScreenSwitchCheck = delegate(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            return true;
        };
        public event ScreenSwitchLayerDelegate onScreenLayerSwitchCheck = delegate(int layer, List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            return true;
        };

        /// <summary>
        /// Any stack screen that is on a layer being opened, is not closed and is not itself being
        /// opened gets added to close. Example: stack [A(1) open], open [B(1)], so A is added to
        /// close. Open must hold at least one screen, because the single-screen case reads open[0]
        /// directly.
        /// </summary>
        public void CheckNavigationStackSwitch(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            List<int> layersOpening = null;
            if (open.Count > 1)
            {
                layersOpening = new List<int>();
                GetLayers(layersOpening, open);
            }

            for (int s = 0; s < stack.Count; s++)
            {
                if (stack[s].GetState() != ScreenState.closed && !open.Contains(stack[s]))
                {
                    int layer = stack[s].GetLayer();
                    if ((layersOpening != null && layersOpening.Contains(layer)) ||
                        (layersOpening == null && open[0].GetLayer() == layer))
                    {
                        if (!close.Contains(stack[s]))
                        {
                            close.Add(stack[s]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers receive copies so their additions can be told apart; every handler runs even
        /// after one fails, because check is called before passed is tested.
        /// </summary>
        public bool CheckAdditionalSwitch(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            List<IScreen> checkOpen = new List<IScreen>(open);
            List<IScreen> checkClose = new List<IScreen>(close);

            bool allChecked = false;
            while (!allChecked)
            {
                int preOpenCount = checkOpen.Count;
                int preCloseCount = checkClose.Count;

                bool passed = true;
                foreach (ScreenSwitchDelegate check in onScreenSwitchCheck.GetInvocationList())
                {
                    passed = check(checkOpen, checkClose, stack) && passed;
                }
                if (!passed)
                {
                    return false;
                }

                // When handlers changed the copies, the new screens are merged into the real lists
                // and the copies are cut down to just those screens, so the next round sees only
                // the additions; the rounds stop when one changes nothing.
                if (checkOpen.Count != preOpenCount || checkClose.Count != preCloseCount)
                {
                    FillSyncLists(open, checkOpen);
                    FillSyncLists(close, checkClose);
                    allChecked = false;
                }
                else
                {
                    allChecked = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Calls every layer handler once for each distinct layer in open and close; handlers may
        /// add screens, and any new layers those bring are checked in a further pass. Example:
        /// opening B on layer 1 gives layers [1]; a handler adding S on layer 3 to close extends
        /// them to [1, 3], and the next pass checks only layer 3.
        /// </summary>
        public bool CheckLayerSwitch(List<IScreen> open, List<IScreen> close, List<IScreen> stack)
        {
            List<int> layersOpening = new List<int>();
            GetLayers(layersOpening, open);
            GetLayers(layersOpening, close);

            bool switchPossible = true;

            // These counts are taken once, so after any change every pass re-reads the lists; the
            // loop ends when a pass brings no new layer.
            int preOpenCount = open.Count;
            int preCloseCount = close.Count;

            int startIndex = 0;
            int endIndex = 0;

            while (layersOpening.Count > endIndex)
            {
                startIndex = endIndex;
                endIndex = layersOpening.Count;

                for (int o = startIndex; o < layersOpening.Count; o++)
                {
                    foreach (ScreenSwitchLayerDelegate check in onScreenLayerSwitchCheck.GetInvocationList())
                    {
                        // A failure is recorded, but the remaining handlers and layers still run.
                        bool passed = check(layersOpening[o], open, close, stack);
                        if (!passed)
                        {
                            switchPossible = false;
                        }
                    }
                }

                if (open.Count != preOpenCount || close.Count != preCloseCount)
                {
                    GetLayers(layersOpening, open);
                    GetLayers(layersOpening, close);
                }
            }

            if (!switchPossible)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when any screen to open has opening locked or any screen to close has
        /// closing locked; empty lists pass.
        /// </summary>
        public bool CheckAllowedSwitch(List<IScreen> open, List<IScreen> close)
        {
            bool allClosingAllowed = true;
            bool allOpeningAllowed = true;

            if (open.Count > 0)
            {
                for (int o = 0; o < open.Count; o++)
                {
                    if (!open[o].IsAllowedToOpen())
                    {
                        allOpeningAllowed = false;
                    }
                }
            }

            if (close.Count > 0)
            {
                for (int c = 0; c < close.Count; c++)
                {
                    if (!close[c].IsAllowedToClose())
                    {
                        allClosingAllowed = false;
                    }
                }
            }

            return (allClosingAllowed && allOpeningAllowed);
        }

        private void GetLayers(List<int> layers, List<IScreen> screens)
        {
            for (int s = 0; s < screens.Count; s++)
            {
                if (!layers.Contains(screens[s].GetLayer()))
                {
                    layers.Add(screens[s].GetLayer());
                }
            }
        }

        /// <summary>
        /// Adds to fill whatever it lacks and removes from with whatever fill already had, so with
        /// ends up holding only the newly added screens.
        /// </summary>
        private void FillSyncLists(List<IScreen> fill, List<IScreen> with)
        {
            for (int i = 0; i < with.Count; i++)
            {
                if (!fill.Contains(with[i]))
                {
                    fill.Add(with[i]);
                }
                else
                {
                    with.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
