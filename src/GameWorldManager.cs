using GARDEREL.Tech.GPSControl;
using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Converts GPS coordinates into flat game-area positions measured from the origin point
/// GameLatitude/GameLongitude. LocationTracker and OtherPlayer call GetGamePos to place the local
/// player and the other players. It also records, on the first settings change, that the map
/// position has been handled.
/// </summary>
public class GameWorldManager : MonoBehaviour
{
    public float GameLatitude;
    public float GameLongitude;

    private bool mapPositionSet;

    [SerializeField] private RectTransform mapTransform;

    private Vector2 mapOffset = Vector2.zero;

    private void Awake()
    {
        GameLoop.Instance.GameSettingsHandler.OnSettingsChanged += SetWorldPosition;
    }

    public void SetWorldPosition(GameSettingsHandler settings)
    {
        if (!mapPositionSet)
        {
            mapPositionSet = true;
        }
    }

    /// <summary>
    /// Each axis is measured separately with GPSTracker.WorldDistance: x runs along the origin's
    /// latitude out to the target longitude, and y runs along the origin's longitude out to the
    /// target latitude. Because distances are unsigned, points south or west of the origin are
    /// negated. A point due west of the origin therefore gives (-d, 0), and the origin itself maps
    /// to (0, 0).
    /// </summary>
    public Vector2 GetGamePos(float latitude, float longitude)
    {
        Vector2 pos = Vector2.zero;

        pos.x = GPSTracker.WorldDistance(GameLatitude, GameLongitude, GameLatitude, longitude);
        pos.y = GPSTracker.WorldDistance(GameLatitude, GameLongitude, latitude, GameLongitude);

        if (latitude < GameLatitude)
        {
            pos.y *= -1;
        }
        if (longitude < GameLongitude)
        {
            pos.x *= -1;
        }

        return pos;
    }
}
