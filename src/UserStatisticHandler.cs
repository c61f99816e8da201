/*
 * Adds each frame's time to a timer picked by the user's current role, and sums the distances that
 * the location tracker's walk event reports once Awake subscribes.
 */
using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Sums the time spent in each role and the distance walked, for the round's statistics.
/// </summary>
public class UserStatisticHandler : MonoBehaviour
{
    public double timeAlive;
    public double timeInfected;
    public double timeZombie;
    public float distanceWalked;

    private void Awake()
    {
        GameLoop.Instance.LocationTracker.OnWalkedDistance += WalkedDistance;
    }

    private void Update()
    {
        // Role 0 feeds timeAlive, 1 feeds timeZombie and 2 feeds timeInfected; any other value
        // adds to none of them.
        switch (GameLoop.Instance.UserDataHandler.UserRole)
        {
            case 0:
                this.timeAlive += Time.deltaTime;
                break;
            case 1:
                this.timeZombie += Time.deltaTime;
                break;
            case 2:
                this.timeInfected += Time.deltaTime;
                break;
        }
    }

    private void WalkedDistance(float distance)
    {
        this.distanceWalked += distance;
    }
}
