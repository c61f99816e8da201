/*
 * Shows a shrinking bar while the user is being infected and opens a dialog when that state
 * changes. Awake subscribes to the user data's change event and hides the object. If the data is
 * already initialized and infection is underway, Awake runs the handler at once so the current
 * state is shown. While infection lasts, LateUpdate rescales the bar every frame, and OnDestroy
 * unsubscribes if GameLoop still exists.
 */
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;
using UnityEngine;

public class InfectingProgressBar : MonoBehaviour {
    public GameObject InfectingObject;
    public RectTransform InfectionProgressBar;

    private void Awake() {
        var userData = GameLoop.Instance.UserDataHandler;
        userData.OnInfectingChange += InfectingChanged;
        InfectingObject.SetActive(false);

        if (userData.Initialized && userData.BeingInfected) {
            InfectingChanged();
        }
    }
    private void OnDestroy() {
        if (GameLoop.Instance != null) {
            GameLoop.Instance.UserDataHandler.OnInfectingChange -= InfectingChanged;
        }
    }
    private void InfectingChanged() {
        UserDataHandler userData = GameLoop.Instance.UserDataHandler;

        InfectingObject.SetActive(userData.BeingInfected);
        UpdateInfectingBar(userData);
        // Entering infection opens a warning and vibrates; leaving it shows the escape dialog only
        // when the user role is 0.
        if (userData.BeingInfected) {
            ScreenDialog.OpenDialog(
                "Zombies approach!",
                "A Zombie is near you! Quick, get away from it or you'll become infected!",
                new ScreenDialogOption() { Text = "Gotta run!" }
                );
            Handheld.Vibrate();
        }
        else if (userData.UserRole == 0) {
            ScreenDialog.OpenDialog(
                "Escaped!",
                "You made it to safety, for now.",
                new ScreenDialogOption() { Text = "Phew..." }
                );
        }
    }
    private void LateUpdate() {
        UserDataHandler userData = GameLoop.Instance.UserDataHandler;
        if (userData.BeingInfected) {
            UpdateInfectingBar(userData);
        }
    }

    protected void UpdateInfectingBar(UserDataHandler userData) {
        var barScale = InfectionProgressBar.localScale;
        // The x scale is 1 minus progress, so the bar goes from full at 0 to empty at 1; e.g.
        // progress 0.25 gives 0.75.
        barScale.x = 1 - userData.InfectionProgress;
        InfectionProgressBar.localScale = barScale;
    }
}
