using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// implements unity UI button splitting left and right
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ScreenButton_UnityUI : ScreenButton, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        Button button;

        public Button Button {
            get {
                if (button == null)
                    button = gameObject.GetComponent<Button>();
                return button;
            }
        }

        #region button event implements
        /// <summary>
        /// called on click down, calls ButtonLeftClickDown or Right
        /// </summary>
        public void OnPointerDown (PointerEventData eventData) {
            if (!Button.interactable)
                return;
            if (eventData.button == PointerEventData.InputButton.Left) {
                ButtonLeftClickDown();
            } 
            else if (eventData.button == PointerEventData.InputButton.Right) {
                ButtonRightClickDown();
            }
        }
        /// <summary>
        /// called on click up, calls ButtonLeftClickUp or Right
        /// </summary>
        public void OnPointerUp (PointerEventData eventData)
        {
            if (!Button.interactable)
                return;
            if (eventData.button == PointerEventData.InputButton.Left) {
                ButtonLeftClickUp();
            } 
            else if (eventData.button == PointerEventData.InputButton.Right) {
                ButtonRightClickUp();
            }
        }
        /// <summary>
        /// called on pointer enter, calls ButtonHoverOver 
        /// </summary>
        public void OnPointerEnter (PointerEventData eventData) {
            if (!Button.interactable)
                return;
            ButtonHoverOver ();
        }
        /// <summary>
        /// called on pointer exit, calls ButtonHoverOff 
        /// </summary>
        public void OnPointerExit (PointerEventData eventData) {
            if (!Button.interactable)
                return;
            ButtonHoverOff();
        }
        #endregion
    }
}
