/*
 * Keeps an ordered history of screens, oldest first, which the switch controller reads and
 * rewrites on every switch. UpdateStack runs four steps in a fixed order. It trims entries that a
 * re-opened screen steps back past and picks the direction. It then appends newly opened screens,
 * drops closing screens that nothing on their layer replaces, and thins the caller's open list to
 * one screen per layer. The query methods scan this list, most from the newest end, filtering by
 * layer and, for GetScreenOnLayer, also by open state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [Serializable]
    public class NavigationStack
    {
        /// <summary>
        /// Index 0 is the oldest entry and the end is the newest; screens on different layers are
        /// interleaved in this one list.
        /// </summary>
        public List<IScreen> Stack { get; private set; }

        public NavigationStack()
        {
            Stack = new List<IScreen>();
        }

        /// <summary>
        /// Returns the newest entry on the layer whether or not it is open, or null if the layer
        /// has no entry.
        /// </summary>
        public IScreen GetLastOfLayer(int layer)
        {
            for (int i = Stack.Count - 1; i >= 0; i--)
            {
                if (Stack[i].GetLayer() == layer)
                {
                    return Stack[i];
                }
            }

            return null;
        }

        /// <summary>
        /// With from, searches below from's position for an entry on from's layer; without from,
        /// the layer filter is off (-1), so the newest entry is returned. At least two entries are
        /// needed, and a from that is not in the stack gives IndexOf -1, a start of -2 and so null.
        /// Example: stack [A(1), X(2), B(1)], from B: the search starts at index 1, skips X and
        /// returns A.
        /// </summary>
        public IScreen GetPrevious(IScreen from = null)
        {
            if (Stack.Count >= 2)
            {
                int layer = from != null ? from.GetLayer() : -1;

                int startFrom = from != null ? Stack.IndexOf(from) - 1 : Stack.Count - 1;
                int previousIndex = -1;

                for (int i = startFrom; i >= 0; i--)
                {
                    if (layer < 0 || Stack[i].GetLayer() == layer)
                    {
                        previousIndex = i;
                        break;
                    }
                }

                if (previousIndex >= 0)
                {
                    return Stack[previousIndex];
                }
            }

            return null;
        }

        public List<IScreen> GetAllOfLayer(int layer)
        {
            List<IScreen> screens = new List<IScreen>();

            for (int i = 0; i < Stack.Count; i++)
            {
                if (Stack[i].GetLayer() == layer)
                {
                    screens.Add(Stack[i]);
                }
            }

            return screens;
        }

        public List<IScreen> GetAllOfLayers(List<int> layers)
        {
            List<IScreen> screens = new List<IScreen>();

            for (int i = 0; i < Stack.Count; i++)
            {
                if (layers.Contains(Stack[i].GetLayer()))
                {
                    screens.Add(Stack[i]);
                }
            }

            return screens;
        }

        /// <summary>
        /// Trimming must see where re-opened screens sit before they are appended, and the closing
        /// step must see the appended screens to know whether a closing screen is being replaced.
        /// Returns 1 for a forward switch, and -1 when a listed screen was already in the stack or
        /// nothing opens.
        /// </summary>
        public int UpdateStack(List<IScreen> open, List<IScreen> close)
        {
            int direction = UpdateStackWithOpening(open);
            AddOpeningToStack(open);
            RemoveClosingFromStack(open, close);
            ClearLayerDuplicates(open);

            return direction;
        }

        /// <summary>
        /// Unlike GetLastOfLayer, this skips entries that are not currently open.
        /// </summary>
        public IScreen GetScreenOnLayer(int layer)
        {
            for (int i = Stack.Count - 1; i >= 0; i--)
            {
                if (Stack[i].GetLayer() == layer && Stack[i].IsOpen())
                {
                    return Stack[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Re-opening a screen that is already in the stack means going back, so the entries on its
        /// layer above it are removed. Example: stack [A(1), B(1), C(1)], open [A]: B and C are
        /// removed, leaving [A], and -1 is returned.
        /// </summary>
        private int UpdateStackWithOpening(List<IScreen> open)
        {
            if (open == null || open.Count == 0)
            {
                return -1;
            }

            int direction = 1;

            // With several screens, each layer keeps the lowest stack position among its re-opened
            // screens, and every entry on that layer from there up is removed, the re-opened
            // screens included; AddOpeningToStack then appends them again at the end.
            if (open.Count > 1)
            {
                List<int> openingInStack = new List<int>();
                List<IScreen> openingInStackFirst = new List<IScreen>();

                for (int o = 0; o < open.Count; o++)
                {
                    int index = Stack.IndexOf(open[o]);
                    if (index != -1)
                    {
                        direction = -1;

                        int layer = open[o].GetLayer();
                        int existingLayerIndex = openingInStack.IndexOf(layer);

                        if (existingLayerIndex == -1)
                        {
                            openingInStack.Add(layer);
                            openingInStackFirst.Add(open[o]);
                        }
                        else if (index < Stack.IndexOf(openingInStackFirst[existingLayerIndex]))
                        {
                            openingInStackFirst[existingLayerIndex] = open[o];
                        }
                    }
                }

                for (int i = 0; i < openingInStack.Count; i++)
                {
                    for (int s = Stack.IndexOf(openingInStackFirst[i]); s < Stack.Count; s++)
                    {
                        if (Stack[s].GetLayer() == openingInStack[i])
                        {
                            Stack.RemoveAt(s);
                            // Steps back so the element shifted into slot s is not skipped.
                            s--;
                        }
                    }
                }
            }
            else
            {
                int index = Stack.IndexOf(open[0]);
                if (index != -1)
                {
                    direction = -1;

                    int layer = open[0].GetLayer();

                    for (int s = index + 1; s < Stack.Count; s++)
                    {
                        if (Stack[s].GetLayer() == layer)
                        {
                            Stack.RemoveAt(s);
                            s--;
                        }
                    }
                }
            }

            return direction;
        }

        /// <summary>
        /// A screen already present, such as one left in place by single-screen trimming, keeps its
        /// position instead of being added twice.
        /// </summary>
        private void AddOpeningToStack(List<IScreen> open)
        {
            if (open == null)
            {
                return;
            }

            for (int o = 0; o < open.Count; o++)
            {
                if (!Stack.Contains(open[o]))
                {
                    Stack.Add(open[o]);
                }
            }
        }

        /// <summary>
        /// A closing screen stays in the stack as history when a later entry on its layer is open
        /// or is opening; otherwise it is removed. Example: stack [A(1)], open [B(1)], close [A]:
        /// after appending, the stack is [A, B] and B is opening, so A stays for a later back step.
        /// </summary>
        private void RemoveClosingFromStack(List<IScreen> open, List<IScreen> close)
        {
            if (close == null || close.Count == 0)
            {
                return;
            }

            for (int c = 0; c < close.Count; c++)
            {
                bool okayToClose = false;

                int index = Stack.IndexOf(close[c]);
                if (index != -1)
                {
                    int layer = close[c].GetLayer();

                    for (int s = index + 1; s < Stack.Count; s++)
                    {
                        if (Stack[s].GetLayer() == layer)
                        {
                            if (Stack[s].IsOpen() || (open != null && open.Contains(Stack[s])))
                            {
                                okayToClose = true;
                                break;
                            }
                        }
                    }

                    if (!okayToClose)
                    {
                        Stack.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves only the last listed screen per layer in the caller's open list; because this
        /// runs after the stack update, the transition started afterwards receives the reduced
        /// list.
        /// </summary>
        private void ClearLayerDuplicates(List<IScreen> open)
        {
            if (open != null && open.Count > 1)
            {
                List<int> foundLayers = new List<int>();
                List<IScreen> foundScreens = new List<IScreen>();

                for (int s = 0; s < open.Count; s++)
                {
                    int layer = open[s].GetLayer();
                    int foundIndex = foundLayers.IndexOf(layer);

                    if (foundIndex == -1)
                    {
                        foundLayers.Add(layer);
                        foundScreens.Add(open[s]);
                    }
                    else
                    {
                        // Removing the earlier screen shifts the current one down to s-1, so
                        // decrementing s and storing open[s] records the current screen as the
                        // layer's keeper. Example: [A(1), B(2), C(1)] becomes [B, C].
                        open.Remove(foundScreens[foundIndex]);
                        s--;
                        foundScreens[foundIndex] = open[s];
                    }
                }
            }
        }
    }
}
