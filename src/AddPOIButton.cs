using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.Singletons;

/// <summary>
/// Developer-menu button that submits a new point of interest from two text fields, then closes its
/// screen.
/// </summary>
public class AddPOIButton : ScreenButtonResponse
{
    public InputField NameField;
    public InputField ImageNameField;

    protected override void ButtonInteract()
    {
        string name = NameField.text;
        string imageName = ImageNameField.text;

        // Both fields are required; if either is empty nothing is sent and the screen stays open.
        if(name == string.Empty || imageName == string.Empty)
        {
            return;
        }

        DataGetter.Instance.AddPOI(name, imageName);

        this.Screen.Close();
    }
}
