using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenDialogOption
    {
        public string Text;
    }

    /// <summary>
    /// dialog on its own screen: fills the title, message and option buttons, then opens the screen.
    /// each option button closes the dialog; unused buttons are hidden, the first one stays when no
    /// option is given, with the label the scene gave it
    /// </summary>
    public class ScreenDialog : ScreenElement
    {
        public Text TitleText;
        public Text MessageText;
        public List<GameObject> OptionButtons;

        static ScreenDialog current;
        string firstLabel;

        public override void SetupScreen(IScreen screen)
        {
            base.SetupScreen(screen);
            // the dialog screen starts inactive, so the dialog registers here rather than in Awake
            current = this;
            firstLabel = OptionButtons[0].GetComponentInChildren<Text>(true).text;
        }

        public static void OpenDialog(string title, string message, params ScreenDialogOption[] options)
        {
            current.TitleText.text = title;
            current.MessageText.text = message;

            for (int i = 0; i < current.OptionButtons.Count; i++)
            {
                bool shown = i < options.Length || i == 0;
                current.OptionButtons[i].SetActive(shown);
                if (shown)
                {
                    current.OptionButtons[i].GetComponentInChildren<Text>(true).text = i < options.Length ? options[i].Text : current.firstLabel;
                }
            }

            current.Screen.Open();
        }
    }
}
