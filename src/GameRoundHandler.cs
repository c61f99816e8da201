/*
 * Tracks whether a game round is active and shows the round dialogs. On Awake it restores the last
 * saved clock value, subscribes to user registration and to settings changes, and evaluates once
 * right away. A round is treated as running once settings are loaded and the user has an id, which
 * requires GameSettingsHandler and UserDataHandler to be reachable through GameLoop before this
 * Awake runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;

public class GameRoundHandler : MonoBehaviour
{
    public bool RoundActive { get; protected set; }
    public string TimerText
    {
        get;
        private set;
    }

    public Text TimerTextField;

    /// <summary>
    /// Initialised with an empty delegate so the event can be raised without a null check.
    /// </summary>
    public event Action<bool> OnRoundChanged = delegate { };

    private float startTime;
    private float endTime;

    private float lastTime;
    private GameSettingsHandler gameSettings;

    private void Awake()
    {
        TimerTextField.text = string.Empty;

        // -1 marks that no time has been stored yet.
        lastTime = PlayerPrefs.GetFloat("lastTime", -1);

        GameLoop.Instance.UserDataHandler.OnUserRegistered += UserRegistered;

        gameSettings = GameLoop.Instance.GameSettingsHandler;
        gameSettings.OnSettingsChanged += SettingsChanged;
        // The direct call covers settings that were already loaded before this component
        // subscribed.
        SettingsChanged(gameSettings);
    }

    /// <summary>
    /// Registration supplies the user id that SettingsChanged requires, so the check is repeated at
    /// that point.
    /// </summary>
    private void UserRegistered()
    {
        SettingsChanged(this.gameSettings);
    }

    private void SettingsChanged(GameSettingsHandler settings)
    {
        if(settings.SettingsLoaded && GameLoop.Instance.UserDataHandler.UserId != string.Empty)
        {
            System.DateTime dt = System.DateTime.Now;
            // Seconds since local midnight; at 14:30:15 this gives (14*60+30)*60+15 = 52215.
            float currentTime = ((dt.Hour * 60) + dt.Minute) * 60 + dt.Second;
            RoundGoing();

            this.lastTime = currentTime;
            PlayerPrefs.SetFloat("lastTime", lastTime);
        }
    }

    private float TextToTime(DateTime s)
    {
        return ((s.Hour * 60) + s.Minute) * 60;
    }

    private void Update()
    {
        // While a round can run, lastTime advances by real, unscaled seconds and is written to
        // PlayerPrefs every frame.
        if (gameSettings.SettingsLoaded && GameLoop.Instance.UserDataHandler.UserId != string.Empty)
        {
            lastTime += Time.unscaledDeltaTime;
            PlayerPrefs.SetFloat("lastTime", lastTime);
        }
    }

    private void RoundStarted()
    {
        ScreenDialog.OpenDialog("Round Started!", "Zombies have been released! Try to survive until rescue arrives!",
            new ScreenDialogOption() { Text = "Let's go!" });
        RoundActive = true;
    }

    private void RoundGoing()
    {
        ScreenDialog.OpenDialog("Still going!", "The round is still running, keep it up!", 
            new ScreenDialogOption() { Text = "Let's go!" });
        RoundActive = true;
    }

    private void RoundEnded()
    {
        // Statistics are submitted before the end dialog opens and before RoundActive turns false.
        DataGetter.Instance.SetUserStats();
        ScreenDialog.OpenDialog("Round Ended!", "That's it, game over! Rescue has come for the survivors and they have been given a vaccine.",
            new ScreenDialogOption() { Text = "Cool story" });
        RoundActive = false;
    }

    private void RoundMissed()
    {
        ScreenDialog.OpenDialog("Round Missed!", "Shucks, you missed the entire round of LowLandZ! Keep an eye on the timer for the next one.", 
            new ScreenDialogOption() { Text = "Damnit" });
        RoundActive = false;
    }
}
