using System;
using GARDEREL.Utility.Singletons;
using UnityEngine;

/// <summary>
/// Holds the local user's id, name, gender, role and infection state. Awake restores id, name and
/// gender from PlayerPrefs; the server's answers set the role and the infection and incubation
/// windows, which are Unix seconds. The progress values run from 0 to 1 through those windows.
/// </summary>
public class UserDataHandler : MonoBehaviour
{
    public event Action OnUserRegistered = delegate { };
    public event Action<int, int> OnRoleChanged = delegate { };
    /// <summary>
    /// Raised only when BeingInfected changes.
    /// </summary>
    public event Action OnInfectingChange = delegate { };

    public string UserId { get; private set; } = string.Empty;
    public string UserName { get; private set; } = string.Empty;
    public int UserRole { get; private set; }
    public Gender UserGender { get; private set; }

    /// <summary>
    /// True once the server's state of the user has arrived.
    /// </summary>
    public bool Initialized { get; private set; }
    public bool BeingInfected { get; private set; }

    public float InfectionProgress
    {
        get { return Progress(this.infectionStart, this.infectionEnd); }
    }

    public float IncubationProgress
    {
        get { return Progress(this.incubationStart, this.incubationEnd); }
    }

    private double infectionStart;
    private double infectionEnd;
    private double incubationStart;
    private double incubationEnd;

    private void Awake()
    {
        this.UserId = PlayerPrefs.GetString("userId", string.Empty);
        this.UserName = PlayerPrefs.GetString("userName", string.Empty);
        this.UserGender = (Gender)PlayerPrefs.GetInt("userGender", 0);
    }

    /// <summary>
    /// Keeps the id the server gave under "userId", where CallToActionButton looks for it.
    /// </summary>
    public void SetUserID(string id)
    {
        this.UserId = id;
        PlayerPrefs.SetString("userId", id);
        PlayerPrefs.Save();
        OnUserRegistered();
    }

    public void RegisterUserName(string userName)
    {
        this.UserName = userName;
        PlayerPrefs.SetString("userName", userName);
        DataGetter.Instance.CreateNewUser(new UserData(userName, (int)this.UserGender));
    }

    public void SetUserGender(Gender gender)
    {
        this.UserGender = gender;
        PlayerPrefs.SetInt("userGender", (int)gender);
    }

    public void SetUserRole(int role)
    {
        int oldRole = this.UserRole;
        this.UserRole = role;

        if (oldRole != role)
        {
            OnRoleChanged(oldRole, role);
        }
    }

    /// <summary>
    /// The window is stored before the event is raised, so listeners read the new progress.
    /// </summary>
    public void SetInfecting(bool infecting, double start, double end)
    {
        this.infectionStart = start;
        this.infectionEnd = end;
        this.Initialized = true;

        if (this.BeingInfected != infecting)
        {
            this.BeingInfected = infecting;
            OnInfectingChange();
        }
    }

    public void SetIncubation(double start, double end)
    {
        this.incubationStart = start;
        this.incubationEnd = end;
    }

    public void SendGPSData(LocationInfo location)
    {
        Vector2 gamePos = GameLoop.Instance.GameWorldManager.GetGamePos(location.latitude, location.longitude);

        GPSData data = new GPSData()
        {
            latitude = location.latitude,
            longitude = location.longitude,
            timestamp = location.timestamp,
            gameX = gamePos.x,
            gameY = gamePos.y
        };

        DataGetter.Instance.AddGPSData(data);
    }

    private static float Progress(double start, double end)
    {
        if (end <= start)
        {
            return 0f;
        }

        double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
        return Mathf.Clamp01((float)((now - start) / (end - start)));
    }
}
