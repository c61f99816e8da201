using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// base button response behavior. 
    /// subscribes to the ScreenButton events, override the handlers for custom responses
    /// </summary>
    [RequireComponent(typeof(ScreenButton))]
    public class ScreenButtonResponse : ScreenElement
    {
        private ScreenButton button;
        public ScreenButton Button {
            get {
                if (button == null)
                    button = gameObject.GetComponentInParent <ScreenButton>();
                return button;
            }
        }

        void Awake()
        {
            Button.onLeftDown += () => {
                ButtonLeftDown();
                };
            Button.onLeftUp += () => {
                ButtonInteract();
                ButtonLeftUp();
                };
            Button.onRightDown += () => {
                ButtonRightDown();
                };
            Button.onRightUp += () => {
                ButtonRightUp();
                };
            Button.onHoverOver += () => {
                ButtonHoverOver();
                };
            Button.onHoverOff += () => {
                ButtonHoverOff();
                };
        }



        /// <summary>
        /// Only called onLeftUp, onClick equivilant
        /// </summary>
        protected virtual void ButtonInteract() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonLeftDown() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonLeftUp() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonRightDown() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonRightUp() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonHoverOver() {}
        /// <summary>
        /// base class function - override for responses
        /// </summary>
        protected virtual void ButtonHoverOff() {}
    }
}
