/*
 * Copies the current role colour, normal or bright, from the UserPlayer singleton onto this Image
 * in Awake and after every frame, so the image follows UserPlayer's eased colour change. Disabling
 * the component, as MessageNotification does, stops the updates and leaves the last colour in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleColorImage : MonoBehaviour
{
    public ColorType RoleColorType;
    private Image image;

    public enum ColorType
    {
        normal,
        bright
    }

    void Awake()
    {
        this.image = this.gameObject.GetComponent<Image>();
        UpdateColor();
    }

    void LateUpdate()
    {
        UpdateColor(); 
    }

    private void UpdateColor()
    {
        // White is used only if the enum holds a value outside its two named cases.
        Color desiredColor = Color.white;
        switch (RoleColorType)
        {
            case ColorType.normal:
                {
                    desiredColor = UserPlayer.Instance.RoleColor;
                    break;
                }
            case ColorType.bright:
                {
                    desiredColor = UserPlayer.Instance.RoleColorBright;
                    break;
                }
            default:
                break;
        }
        if (image.color != desiredColor)
        {
            image.color = desiredColor;
        }

    }
}
