using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that toggles the summary and full-text views of the nearest AgreementPanel above it in
/// the hierarchy. The panel is looked up on the first press and cached for later presses.
/// </summary>
public class AgreementSummaryButton : ScreenButtonResponse
{
    protected AgreementPanel panel;

    protected override void ButtonInteract()
    {
        if(this.panel == null)
        {
            panel = this.gameObject.GetComponentInParent<AgreementPanel>();
        }

        this.panel.ToggleSummary();
    }
}
