using GARDEREL.Utility.Singletons;
using System;
using UnityEngine;

/// <summary>
/// Holds the server-delivered game tuning values and announces when they change. Awake restores the
/// range, zoom and infection-time values from PlayerPrefs, using built-in defaults on first run, so
/// they are usable before the server answers. SettingsLoaded stays false until SetNewSettings runs;
/// that call copies the server values, saves the cached subset and raises OnSettingsChanged with
/// this handler.
/// </summary>
public class GameSettingsHandler : MonoBehaviour
{
    public event Action<GameSettingsHandler> OnSettingsChanged = delegate { };

    public bool SettingsLoaded { get; private set; }
    public float Range;
    public float ZoomLevel;
    public float MinZoom;
    public float MaxZoom;
    public float InRangeTime;
    public float InfectionTimeMin;
    public float InfectionTimeMax;
    public DateTime RoundStart;
    public DateTime RoundEnd;

    public float MapPositionX;
    public float MapPositionY;

    public float WorldInteractableRadius;

    /// <summary>
    /// The flag is set and the data saved before the event is raised, so listeners see
    /// SettingsLoaded true and the new values.
    /// </summary>
    public void SetNewSettings(GlobalData data)
    {
        this.Range = data.Range;
        this.ZoomLevel = data.ZoomLevel;
        this.MinZoom = data.MinZoom;
        this.MaxZoom = data.MaxZoom;
        this.InRangeTime = data.InRangeTime;
        this.InfectionTimeMin = data.InfectionTimeMin;
        this.InfectionTimeMax = data.InfectionTimeMax;
        // The server's CenterRange is stored as WorldInteractableRadius; LocationTracker reads it
        // for its play-area check.
        this.WorldInteractableRadius = data.CenterRange;
        this.MapPositionX = data.MapPositionX;
        this.MapPositionY = data.MapPositionY;

        SettingsLoaded = true;

        SaveData();
        OnSettingsChanged(this);
    }

    /// <summary>
    /// InRangeTime, WorldInteractableRadius and the map position are not cached, so they keep their
    /// serialized values until server settings arrive.
    /// </summary>
    private void Awake()
    {
        this.Range = PlayerPrefs.GetFloat("setting_range", 15f);
        this.ZoomLevel = PlayerPrefs.GetFloat("setting_zoom", 1);
        this.MinZoom = PlayerPrefs.GetFloat("setting_minZoom", 0.5f);
        this.MaxZoom = PlayerPrefs.GetFloat("setting_maxZoom", 1f);
        this.InfectionTimeMin = PlayerPrefs.GetFloat("setting_infectionMin", 15f);
        this.InfectionTimeMax = PlayerPrefs.GetFloat("setting_infectionMax", 30f);
    }

    /// <summary>
    /// Writes exactly the six keys that Awake reads, then flushes PlayerPrefs to disk.
    /// </summary>
    private void SaveData()
    {
        PlayerPrefs.SetFloat("setting_range", this.Range);
        PlayerPrefs.SetFloat("setting_zoom", this.ZoomLevel);
        PlayerPrefs.SetFloat("setting_minZoom", this.MinZoom);
        PlayerPrefs.SetFloat("setting_maxZoom", this.MaxZoom);
        PlayerPrefs.SetFloat("setting_infectionMin", this.InfectionTimeMin);
        PlayerPrefs.SetFloat("setting_infectionMax", this.InfectionTimeMax);        
        PlayerPrefs.Save();
    }
}
