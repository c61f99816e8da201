using UnityEngine;
using System;
using GARDEREL.Tech.GPSControl;
using GARDEREL.Utility.Singletons;
using GARDEREL.Tech.ScreenControl;

/// <summary>
/// Follows the device's GPS position and turns it into the local player's game position. Awake
/// subscribes to GPSTracker steps and starts tracking; each step stores the fix, recomputes the
/// target position through GameWorldManager, sends the fix to UserDataHandler and raises the
/// walked-distance and map-update events. Update eases the displayed position toward the target and
/// restarts tracking on a timer while the service is failed or stopped. OnDestroy unsubscribes, so
/// the static GPSTracker event does not keep calling into a destroyed object.
/// </summary>
public class LocationTracker : MonoBehaviour
{
    public float Latitude;
    public float Longitude;

    public float UserLerpSpeed;
    public float UserMoveSpeed;

    /// <summary>
    /// Seconds between restart attempts while location services are failed or stopped.
    /// </summary>
    public float RecheckTrackingTime = 15f;

    public event Action<float> OnWalkedDistance = delegate { };

    private float recheckingTimer;

    public LocationInfo LastLocation
    {
        get;
        private set;
    }

    public Vector2 UserTargetPosition
    {
        get;
        set;
    }

    public bool FirstLocationReceived
    {
        get;
        private set;
    }

    public float WorldInteractableRadius;

    public Vector2 UserGamePosition;

    public bool IsWithinPlayRange
    {
        get;
        private set;
    }

    private void Awake()
    {
        StartTracking();

        // Before any fix arrives, the start position comes from the serialized Latitude and
        // Longitude.
        this.UserTargetPosition = GameLoop.Instance.GameWorldManager.GetGamePos(this.Latitude, this.Longitude);
        this.UserGamePosition = this.UserTargetPosition;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        StopTracking();
    }

    public event Action OnUpdateMap = delegate { };

    public void StartTracking()
    {
        // Subscibe to tracking
        GPSTracker.OnNewStepTracked += this.OnStepTracked;
        GPSTracker.StartTracking();

        // Restart attempts are counted from a full interval after tracking begins.
        recheckingTimer = RecheckTrackingTime;
    }

    public void StopTracking()
    {
        // Unsubscribe to tracking
        GPSTracker.OnNewStepTracked -= this.OnStepTracked;
        GPSTracker.StopTracking();
    }

    private void OnStepTracked(LocationInfo location, float distance)
    {
        this.LastLocation = location;
        this.Latitude = location.latitude;
        this.Longitude = location.longitude;

        this.UserTargetPosition = GameLoop.Instance.GameWorldManager.GetGamePos(this.Latitude, this.Longitude);
        CheckOutOfRange();

        // The first fix jumps straight to the target; later fixes are eased toward it in Update.
        if (!this.FirstLocationReceived)
        {
            this.UserGamePosition = this.UserTargetPosition;
        }

        GameLoop.Instance.UserDataHandler.SendGPSData(location);

        // The flag is set after the data is sent, so the first send still happens while
        // FirstLocationReceived is false.
        FirstLocationReceived = true;
        OnWalkedDistance(distance);

        OnUpdateMap();
    }

    private void Update()
    {
        if(FirstLocationReceived)
        {
            if(UserGamePosition != UserTargetPosition)
            {
                // Lerp closes a fraction of the gap each frame (speed 2 at 0.02 s closes 4%),
                // which on its own only approaches the target; MoveTowards adds a fixed step so
                // the position reaches the target exactly and then stops changing.
                UserGamePosition = Vector2.Lerp(UserGamePosition, UserTargetPosition, UserLerpSpeed * Time.unscaledDeltaTime);
                UserGamePosition = Vector2.MoveTowards(UserGamePosition, UserTargetPosition, UserMoveSpeed * Time.unscaledDeltaTime);
            }
        }

        if(GPSTracker.Status == LocationServiceStatus.Failed || GPSTracker.Status == LocationServiceStatus.Stopped)
        {
            // Uses unscaled time so retries continue even when the game's time scale is changed.
            this.recheckingTimer -= Time.unscaledDeltaTime;
            if(recheckingTimer <= 0f)
            {
                GPSTracker.StartTracking();
                this.recheckingTimer = RecheckTrackingTime;
            }
        }
    }

    protected void CheckOutOfRange()
    {
        this.WorldInteractableRadius = GameLoop.Instance.GameSettingsHandler.WorldInteractableRadius;

        // Compares squared lengths to avoid a square root; with radius 100, (60, 80) gives 10000
        // >= 10000 and counts as outside.
        float sqrDistance = this.UserTargetPosition.sqrMagnitude;

        if (sqrDistance >= this.WorldInteractableRadius * this.WorldInteractableRadius)
        {
            // The warning opens only on the change from inside to outside. Because
            // IsWithinPlayRange starts false, a player who starts outside gets no dialog.
            if(IsWithinPlayRange)
            {
                IsWithinPlayRange = false;
                ScreenDialog.OpenDialog("Too far away!", "Leaving the LowLandZ terrain? Sorry, but you can only play here. Turn back to continue!");
            }
        }
        else
        {
            IsWithinPlayRange = true;
        }
    }
}
