/*
 * Handles the registration screen's button. An empty name does nothing; otherwise the selected
 * gender and the name are stored in the user data handler, the icon is refreshed and TargetScreen
 * is closed. SetUserGender lets other UI set the gender by integer and refreshes the icon
 * immediately.
 */
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;
using UnityEngine;

public class RegisterNameButton :ScreenButtonResponse{
    public UnityEngine.UI.InputField NameField;
    public UnityEngine.UI.Toggle ToggleFemale;
    public UnityEngine.UI.Toggle ToggleOther;
    public PlayerIconHandler iconHandler;

    public ScreenBase TargetScreen;

    protected override void ButtonInteract(){
        string username = NameField.text;
        if (username == string.Empty){
            return;
        }

        Gender userGender = Gender.male;
        // Other is checked after female, so if both toggles are on, other wins; if neither is on,
        // male is kept.
        if (ToggleFemale.isOn){
            userGender = Gender.female;
        }
        if (ToggleOther.isOn)
        {
            userGender = Gender.other;
        }

        GameLoop.Instance.UserDataHandler.SetUserGender(userGender);
        GameLoop.Instance.UserDataHandler.RegisterUserName(username);
        iconHandler.UserGenderUpdated();
        UserLoggedIn();
    }

    public void SetUserGender(int gender)
    {
        // The integer is cast directly to the Gender enum.
        GameLoop.Instance.UserDataHandler.SetUserGender((Gender)gender);
        iconHandler.UserGenderUpdated();
    }



    private void UserLoggedIn(){
        TargetScreen.Close();
    }
}
