/*
 * Raises events when other players cross a set range around the user. On each frame that the user
 * is within play range, it compares the user's game position with every other player's position.
 * It fires an enter or leave event only when the player's WithinRadius or OutsideRadius call
 * returns true. When a player inside the radius changes role, that player is reported as leaving
 * and then entering again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls event invoking the events when player enters or leaves area.
/// </summary>
public class ContactRadiusChecker : MonoBehaviour
{
    /// <summary>
    /// Event that fires when a specific player enters perimeter.
    /// </summary>
    public event Action<OtherPlayer> OnPlayerEnteredRadius = delegate { };
    /// <summary>
    /// Event that fires when a specific player leaves perimeter.
    /// </summary>
    public event Action<OtherPlayer> OnPlayerLeftRadius = delegate { };

    void Awake()
    {
        OtherPlayer.OnPlayerRoleChanged += PlayerRoleChanged;
    }

    void OnDestroy()
    {
        OtherPlayer.OnPlayerRoleChanged -= PlayerRoleChanged;
    }

    /// <summary>
    /// Main logic for determining distance,
    /// compares the player's distance to find out if it's within range.
    /// </summary>
    private void Update()
    {
        // Outside play range nothing is compared, so no enter or leave events fire on that frame.
        if (!GameLoop.Instance.LocationTracker.IsWithinPlayRange)
            return;

        Vector2 userPosition = GameLoop.Instance.LocationTracker.UserGamePosition;
        List<OtherPlayer> others = GameLoop.Instance.OtherPlayersManager.OtherPlayers;
        float radiusSearch = GameLoop.Instance.GameSettingsHandler.Range;
        // Squared lengths are compared to avoid a square root. For example, a Range of 5 gives a
        // bound of 25, and a player at offset (3,4) has 9+16=25, so it counts as inside.
        float radiusSearchSquared = radiusSearch * radiusSearch;

        for (int i = 0; i < others.Count; i++)
        {
            //Distance isn't calculated. If it's necessary use square root.
            float sqrDistance = (others[i].GamePosition - userPosition).sqrMagnitude;
            if (sqrDistance <= radiusSearchSquared)
            {
                // This is called on every frame that the player is in range, but the event fires
                // only on frames where it returns true.
                if (others[i].WithinRadius())
                    EnteredRadius(others[i]);
            }
            // Insure that player's are not left in perimeter.
            else
            {
                // Same rule for leaving: the event fires only when OutsideRadius returns true.
                if (others[i].OutsideRadius())
                    LeftRadius(others[i]);
            }
        }
    }

    /// <summary>
    /// Determines if the player changed role while within the radius, 
    /// CallBack is called in OtherPlayer.cs
    /// </summary>
    private void PlayerRoleChanged(OtherPlayer player)
    {
        // For condition you just need to check if player
        // is within radius. It will take care of others!
        if (player.IsWithinRadius)
        {
            // Leave is raised before enter, so subscribers see the player removed before it is
            // added back.
            LeftRadius(player);
            EnteredRadius(player);
        }
    }

    /// <summary>
    /// Simply sends out event that a certain player entered perimeter.
    /// </summary>
    public void EnteredRadius(OtherPlayer player)
    {
        OnPlayerEnteredRadius(player);
    }

    /// <summary>
    /// Simply sends out event that a certain player left perimeter.
    /// </summary>
    public void LeftRadius(OtherPlayer player)
    {
        OnPlayerLeftRadius(player);
    }
}
