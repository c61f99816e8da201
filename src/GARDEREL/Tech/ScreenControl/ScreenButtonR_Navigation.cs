/*
 * Handles a button release by opening a target screen, closing the owning screen, opening the next
 * sibling screen on the same layer, or opening the previous screen through the switch control.
 */
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenButtonR_Navigation : ScreenButtonResponse
    {
        public NavigationType Navigation;
        public ScreenBase Target;
        public bool Instant;
        // used for previous type
        // if false, previous is relative to this screen
        // if true, previous is global
        public bool GlobalPrevious;

        protected override void ButtonInteract()
        {
            switch (Navigation)
            {
                case NavigationType.openTarget:
                    if (Target != null)
                        Target.Open();
                        else
                            Debug.LogWarning ("Warning! " + gameObject.name + " navigation button response has no target screen!");
                break;
                case NavigationType.close:
                    Screen.Close ();
                break;
                case NavigationType.next:
                    // When no later sibling qualifies, nothing opens and nothing is logged.
                    ScreenBase next = GetNextScreen();
                    if (next != null)
                        next.Open();
                break;
                case NavigationType.previous:
                    // GlobalPrevious chooses between passing null and passing this screen to the
                    // switch control.
                    Screen.GetSwitchControl().OpenPreviousScreen(GlobalPrevious ? null : Screen);
                break;
            }
        }

        ScreenBase GetNextScreen()
        {
            // The owning screen must be a ScreenBase, or this cast throws.
            ScreenBase current = (ScreenBase)Screen;
            Transform parent = current.transform.parent;
            ScreenBase next = null;
            bool found = false;
            // Scans siblings in hierarchy order without wrapping: with children A, current B on
            // layer 1, C lacking a ScreenBase, D on layer 2 and E on layer 1, it returns E; a last
            // or parentless screen gives null.
            for (int i = 0; parent != null && i < parent.childCount; i++)
            {
                if (parent.GetChild(i) == current.transform)
                {
                    found = true;                        
                    continue;
                }
                if (found)
                {
                    ScreenBase screen = parent.GetChild(i).GetComponent<ScreenBase>();
                    if (screen != null && screen.Layer == current.Layer)
                    {
                        next = screen;
                        break;
                    }
                }
            }
            return next;
        }
    }
}
