/*
 * Tracks the nearby players whose role equals Role, using the contact radius checker's enter and
 * leave events. On entry, a player is added only if their role matches and they are not already
 * listed. On leaving, any listed player is removed, whatever their current role. Subclasses can
 * override the hook methods, which run after the list changes, or replace the subscription in
 * AwakeRoleChecker.
 */
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;

public class RoleInRangeChecker : MonoBehaviour{
    public int Role = 1;
    /// <summary>
    /// Stays null until the first matching player enters, so readers must handle null.
    /// </summary>
    public List<OtherPlayer> WithinRange{
        get;
        protected set;
    }

    private void Awake() {
        AwakeRoleChecker();
    }
    protected virtual void AwakeRoleChecker() {
        var contactChecker = GameLoop.Instance.ContactRadiusChecker;
        contactChecker.OnPlayerEnteredRadius += OnEnteredRadius;
        contactChecker.OnPlayerLeftRadius += OnLeftRadius;
    }
    private void OnDestroy() {
        // Skips unsubscribing when the game loop or its checker no longer exists.
        if (GameLoop.Instance == null) {
            return;
        }
        var contactChecker = GameLoop.Instance.ContactRadiusChecker;
        if (contactChecker == null) {
            return;
        }
        contactChecker.OnPlayerEnteredRadius -= OnEnteredRadius;
        contactChecker.OnPlayerLeftRadius -= OnLeftRadius;
    }
    protected virtual void OnEnteredRadius(OtherPlayer player) {
        if (player.Role == Role) {
            if (WithinRange == null) {
                WithinRange = new List<OtherPlayer>();
            }
            if (!WithinRange.Contains(player)) {
                WithinRange.Add(player);
            }

            // Runs even when the player was already listed, so a repeated entry still notifies
            // subclasses.
            WithinRangeAdded();
        }
    }
    protected virtual void OnLeftRadius(OtherPlayer player) {
        if (WithinRange == null) {
            return;
        }
        if (WithinRange.Contains(player)) {
            WithinRange.Remove(player);

            // Runs only when a player was actually removed.
            WithinRangeRemoved();
        }
    }
    protected virtual void WithinRangeAdded() {

    }

    protected virtual void WithinRangeRemoved() {
       
    }
}
