using System;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// base button class, event based, inheriting classes are used
    /// as a pattern in UI design, allowing buttons to be be many different
    /// types of specific device controls while still utilizing the same 
    /// screen button responder
    /// A screenbutton can have multiple responders on it,
    /// 
    /// avoid using states and use events
    /// 
    /// </summary>
    public class ScreenButton : ScreenElement
    {
        public bool IsLeftDown { get; private set; }
        public bool IsRightDown { get; private set; }
        public bool IsHoverOver { get; private set; }

        public event Action onLeftDown = () => { };
        public event Action onLeftUp = () => { };
        public event Action onRightDown = () => { };
        public event Action onRightUp = () => { };
        public event Action onHoverOver = () => { };
        public event Action onHoverOff = () => { };

        /// <summary>
        /// call this to register the left button down
        /// </summary>
        public void ButtonLeftClickDown()
        {
            IsLeftDown = true;
            if (Screen.IsOpen())
            {
                onLeftDown();
            }
        }
            
        /// <summary>
        /// call this to register the left button up
        /// </summary>
        public void ButtonLeftClickUp()
        {
            IsLeftDown = false;
            if (Screen.IsOpen())
            {
                onLeftUp();
            }
        }
            
        /// <summary>
        /// call this to register the right button down
        /// </summary>
        public void ButtonRightClickDown()
        {
            IsRightDown = true;
            if (Screen.IsOpen())
            {
                onRightDown();
            }
        }
            
        /// <summary>
        /// call this to register the right button up
        /// </summary>
        public void ButtonRightClickUp()
        {
            IsRightDown = false;
            if (Screen.IsOpen())
            {
                onRightUp();
            }
        }
            
        /// <summary>
        /// call this to let the button know the hover input is true
        /// </summary>
        public void ButtonHoverOver()
        {
            IsHoverOver = true;
            if (Screen.IsOpen())
            {
                onHoverOver();
            }
        }
            
        /// <summary>
        /// call this to let the button know the hover input is false
        /// </summary>
        public void ButtonHoverOff()
        {
            IsHoverOver = false;
            if (Screen.IsOpen())
            {
                onHoverOff();
            }
        }
	}
}
