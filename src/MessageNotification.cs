/*
 * When a new message is flagged, colours the target image with the message colour and disables the
 * role colour component so it cannot overwrite that colour. Clearing the flag re-enables that
 * component, which restores the role colour on its next LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;


public class MessageNotification : MonoBehaviour
{
    public bool NewMessage=false;
    public Image target;
    public Color ColorMessage;
    public Color defaultColor;
    public RoleColorImage colorChanger;


    public void SetState(bool state)
    {
        NewMessage = state;
        if(NewMessage)
        {
            target.color = ColorMessage;
            colorChanger.enabled = false;
        }
        else
        {
           
            colorChanger.enabled = true;
        }
    }

}
