/*
 * Listens for changes to the local user's role and opens a matching dialog. Role 2 shows the
 * infection notice, role 1 the zombie notice with vibration, and role 0 the cure notice with
 * vibration. Any other value opens nothing. The handler subscribes in Awake and unsubscribes in
 * OnDestroy only if GameLoop still exists.
 */
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;
using UnityEngine;

public class NotifyRoleChanges : MonoBehaviour {
    private void Awake() {
        GameLoop.Instance.UserDataHandler.OnRoleChanged += UserRoleChanged;
    }
    private void OnDestroy() {
        if (GameLoop.Instance != null) {
            GameLoop.Instance.UserDataHandler.OnRoleChanged -= UserRoleChanged;
        }
    }
    private void UserRoleChanged(int oldRole, int newRole) {
        // An event whose old and new roles are equal opens no dialog.
        if (oldRole == newRole) {
            return;
        }

        // The checks are independent, but at most one can match because the role holds a single
        // value.
        if (newRole == 2) {
            ScreenDialog.OpenDialog(
                "Infected!",
                "You've been infected! The disease is spreading and you'll soon be a mindless zombie!",
                new ScreenDialogOption() { Text = "Oh shit!" }
                );
        }
        if (newRole == 1) {
            ScreenDialog.OpenDialog(
                "Zombified!",
                "The infection has taken over, you've turned into a zombie!",
                new ScreenDialogOption() { Text = "BrAiNzZz..." }
                );
            Handheld.Vibrate();
        }
        if (newRole == 0) {
            ScreenDialog.OpenDialog(
                "Cured!",
                "Somehow, you've been cured of the virus! You're human once more.",
                new ScreenDialogOption() { Text = "Sweet!" }
                );
            Handheld.Vibrate();
        }
    }
}
