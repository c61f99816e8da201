using System;
using System.Linq;
using GARDEREL.Tech.GPSControl;
using GARDEREL.Tech.ScreenControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, each run from the example's game scene against the backend stand-in.
/// </summary>
public class GameJobTests
{
    [Fact]
    public void J1_StartConnectsRestoresSettingsTracksAndOpensMapAndCallToAction()
    {
        using (Play play = new Play())
        {
            PlayerPrefs.SetFloat("setting_range", 42f);
            PlayerPrefs.Save();
            play.Load("game");

            Assert.Equal(42f, GameLoop.Instance.GameSettingsHandler.Range);
            Assert.True(GPSTracker.TrackingEnabled);
            play.Frames(1);
            Assert.True(Play.Open("Game/UI/Map"));
            Assert.True(Play.Open("Game/UI/CallToAction"));
            Assert.False(Play.Open("Game/UI/Tutorial"));
            play.Until(() => GameLoop.Instance.CheckConnectionHandler.HasConnection);
        }
    }
}
