using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenElement : MonoBehaviour
    {
        public IScreen Screen { get; private set; }

        public virtual void SetupScreen(IScreen screen)
        {
            // To set the screen for all the screen elements
            Screen = screen;
        }
    }
}
