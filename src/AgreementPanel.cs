using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches an agreement screen between a short summary and the full text, and enables the continue
/// button only while the agree toggle is on. OnEnable resets the panel to the summary each time it
/// is shown, with the matching label on the more-info button.
/// </summary>
public class AgreementPanel : MonoBehaviour
{
    public Toggle agreeToggle;
    public Button continueButton;

    public GameObject summaryObject;
    public GameObject fullInfoObject;

    public Text moreInfoButton;

    public string moreInfoButtonText;
    public string moreInfoButtonReturnText;

    private void OnEnable()
    {
        this.OpenSummary();
    }

    protected void OpenSummary()
    {
        this.summaryObject.SetActive(true);
        this.fullInfoObject.SetActive(false);
        this.moreInfoButton.text = this.moreInfoButtonText;
    }

    protected void OpenFullInfo()
    {
        this.summaryObject.SetActive(false);
        this.fullInfoObject.SetActive(true);
        this.moreInfoButton.text = this.moreInfoButtonReturnText;
    }

    /// <summary>
    /// The summary's own active state decides the direction, so this always flips between the two
    /// views.
    /// </summary>
    public void ToggleSummary()
    {
        if (this.summaryObject.activeSelf)
        {
            this.OpenFullInfo();
        }
        else
        {
            this.OpenSummary();
        }
    }

    /// <summary>
    /// Continue follows the toggle's current state, so unticking it disables continue again.
    /// </summary>
    public void ToggleValueChanged()
    {
        this.continueButton.interactable = this.agreeToggle.isOn;
    }
}
