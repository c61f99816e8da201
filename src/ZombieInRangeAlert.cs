using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Tracks the zombies within the user's range and reports each one that comes in as a contact.
/// </summary>
public class ZombieInRangeAlert : RoleInRangeChecker {
    protected override void OnEnteredRadius(OtherPlayer player) {
        base.OnEnteredRadius(player);
        if (player.Role == Role) {
            DataGetter.Instance.AddContact(player.Id);
        }
    }
}
