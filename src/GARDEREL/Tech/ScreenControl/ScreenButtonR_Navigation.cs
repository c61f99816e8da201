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
                    ScreenBase next = GetNextScreen();
                    if (next != null)
                        next.Open();
                break;
                case NavigationType.previous:
                    Screen.GetSwitchControl().OpenPreviousScreen(GlobalPrevious ? null : Screen);
                break;
            }
        }

        ScreenBase GetNextScreen()
        {
            ScreenBase S = ((ScreenBase)Screen);
            Transform t = S.transform.parent;
            ScreenBase n = null;
            bool found = false;
            for (int i = 0; t != null && i < t.childCount; i++)
            {
                if (t.GetChild(i) == S.transform)
                {
                    found = true;                        
                    continue;
                }
                if (found)
                {
                    ScreenBase s = t.GetChild(i).GetComponent<ScreenBase>();
                    if (s != null && s.Layer == S.Layer)
                    {
                        n = s;
                        break;
                    }
                }
            }
            return n;
        }
    }
}
