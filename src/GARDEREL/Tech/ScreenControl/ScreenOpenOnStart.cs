/*
 * On Start, opens the listed screens in list order with no animation, through the
 * IScreenSwitchControl component on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenOpenOnStart : MonoBehaviour
    {
        public List<ScreenBase> openScreens;

        private void Start()
        {
            List<IScreen> open = new List<IScreen>();
            for (int i = 0; i < openScreens.Count; i++)
            {
                open.Add(openScreens[i]);
            }

            IScreenSwitchControl switchControl = this.gameObject.GetComponent<IScreenSwitchControl>();

            switchControl.OpenScreens(open, true);
        }
    }
}
