using GARDEREL.Utility.Singletons;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mirror of one remote player as the server last reported them, plus a position that moves
/// smoothly on screen.
/// </summary>
[Serializable]
public class OtherPlayer
{
    public string Id;

    public string UserName;

    public float Latitude;
    public float Longitude;
    public int Role;
    public int Gender;

    public Vector2 GamePosition
    {
        get;
        private set;
    }

    public bool IsWithinRadius
    {
        get;
        private set;
    }

    private Vector2 targetPosition;
    private float lastLatitude;
    private float lastLongitude;
    private int lastRole;

    /// <summary>
    /// Called once per frame by OtherPlayersManager. The game position is recomputed only when the
    /// coordinates change since the last frame. The shown position then eases toward it using the
    /// manager's speeds, and the static role event fires when Role differs from the last seen
    /// value.
    /// </summary>
    public void Update(OtherPlayersManager manager)
    {
        // lastLatitude and lastLongitude start at 0, so the first Update computes the target
        // unless both coordinates are exactly 0.
        if (Latitude != lastLatitude || Longitude != lastLongitude)
        {          
            this.targetPosition = GameLoop.Instance.GameWorldManager.GetGamePos(this.Latitude, this.Longitude);
            lastLatitude = Latitude;
            lastLongitude = Longitude;
        }

        if (GamePosition != targetPosition)
        {
            // Same Lerp-then-MoveTowards easing as the local player. GamePosition starts at (0,
            // 0), so a new player glides in from the game origin.
            GamePosition = Vector2.Lerp(GamePosition, targetPosition, manager.PlayerLerpSpeed * Time.unscaledDeltaTime);
            GamePosition = Vector2.MoveTowards(GamePosition, targetPosition, manager.PlayerMoveSpeed * Time.unscaledDeltaTime);
        }

        // lastRole starts at 0, so a player first reported with any other role fires the event on
        // their first Update.
        if (Role != lastRole)
        {
            OnPlayerRoleChanged(this);
            lastRole = Role;
        }
    }

    /// <summary>
    /// Returns true only on the change from inside to outside, so the caller can react once per
    /// exit; repeated calls return false.
    /// </summary>
    public bool OutsideRadius()
    {
        if (IsWithinRadius)
        {
            this.IsWithinRadius = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counterpart of OutsideRadius: true only on the frame the player enters the radius.
    /// </summary>
    public bool WithinRadius()
    {
        if (!IsWithinRadius)
        {
            this.IsWithinRadius = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Static, so one subscription receives role changes from every OtherPlayer.
    /// </summary>
    public static event Action<OtherPlayer> OnPlayerRoleChanged = delegate { };
}

/// <summary>
/// Keeps the list of remote players, keyed by id, and drives their per-frame updates.
/// AddOrUpdatePlayer creates or refreshes an entry from server values, RemovePlayer drops one, and
/// Update advances each player's movement and role tracking.
/// </summary>
public class OtherPlayersManager : MonoBehaviour
{
    public List<OtherPlayer> OtherPlayers;

    public float PlayerLerpSpeed;
    public float PlayerMoveSpeed;

    public void AddOrUpdatePlayer(string id, string userName, float latitude, float longitude, int role)
    {
        // The local user's own id is ignored, so the player never appears as another player.
        if (id == GameLoop.Instance.UserDataHandler.UserId)
        {
            return;
        }

        if (this.OtherPlayers == null)
        {
            this.OtherPlayers = new List<OtherPlayer>();
        }

        OtherPlayer player = null;

        for (int i = 0; i < this.OtherPlayers.Count; i++)
        {
            if (this.OtherPlayers[i].Id == id)
            {
                player = this.OtherPlayers[i];
                break;
            }
        }

        if (player == null)
        {
            // Gender is random per client: Range(0, 2) with ints yields 0 or 1. It is set only on
            // creation and so stays fixed for the player afterwards.
            player = new OtherPlayer() { Id = id, Gender = UnityEngine.Random.Range(0, 2) };
            this.OtherPlayers.Add(player);
        }

        player.UserName = userName;
        player.Latitude = latitude;
        player.Longitude = longitude;
        player.Role = role;
    }

    /// <summary>
    /// Removes only the first entry with this id; unknown ids are ignored.
    /// </summary>
    public void RemovePlayer(string id)
    {
        if (this.OtherPlayers != null)
        {
            for (int i = 0; i < this.OtherPlayers.Count; i++)
            {
                if (this.OtherPlayers[i].Id == id)
                {
                    this.OtherPlayers.RemoveAt(i);
                    break;
                }
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < this.OtherPlayers.Count; i++)
        {
            this.OtherPlayers[i].Update(this);
        }
    }
}
