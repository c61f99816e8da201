/*
 * Draws one other player on the area map: an icon picked by gender and role, a name label sized to
 * its text, and an anchored position relative to the local user. SetData binds a player record and
 * activates the object. AreaPlayerManager then calls UpdatePlayer each frame and reuses disabled
 * instances for new records.
 */
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AreaPlayer : MonoBehaviour {
    public Image PlayerImage;
    public List<Sprite> MaleSprites;
    public List<Sprite> FemaleSprites;
    public Text PlayerNameText;
    public RectTransform PlayerNameContainer;
    public float Padding;
    public OtherPlayer RepresentingPlayer;

    private RectTransform ownTransform;

    public void SetData(OtherPlayer playerData) {
        // Caches the transform even if Awake has not yet run on this instance.
        InitPlayer();
        RepresentingPlayer = playerData;
        gameObject.SetActive(true);

        Debug.Log("Entering name into namefield: " + playerData.UserName);
        PlayerNameText.text = playerData.UserName;
        var desiredSize = PlayerNameContainer.sizeDelta;
        // The width is the text's preferred width plus Padding on both sides; e.g. text 80 wide
        // with Padding 10 gives 100.
        desiredSize.x = PlayerNameText.preferredWidth + (Padding * 2);
        PlayerNameContainer.sizeDelta = desiredSize;

        UpdatePlayer();
    }
    public bool Matches(OtherPlayer playerData) {
        // Compares references, not ids, so a new object for the same player counts as a different
        // player.
        return ReferenceEquals(playerData, RepresentingPlayer);
    }
    public bool IsDisabled() {
        return !gameObject.activeSelf;
    }
    public void DisablePlayer() {
        gameObject.SetActive(false);
    }

    private void Awake() {
        InitPlayer();
    }
    private void InitPlayer() {
        if (ownTransform == null) {
            ownTransform = gameObject.GetComponent<RectTransform>();
        }
    }
    public void UpdatePlayer() {
        // Gender 0 picks the male list and any other value picks the female list; Role indexes
        // straight into that list.
        List<Sprite> spriteSet = RepresentingPlayer.Gender == 0 ? MaleSprites : FemaleSprites;
        PlayerImage.sprite = spriteSet[RepresentingPlayer.Role];

        var locationTracker = GameLoop.Instance.LocationTracker;
        var playerHandler = GameLoop.Instance.AreaPlayerManager;
        // The offset from the local user in meters is scaled to UI units, matching how the map
        // background is shifted.
        var gamePosition = (RepresentingPlayer.GamePosition - locationTracker.UserGamePosition) * playerHandler.UnitsPerMeter;
        ownTransform.anchoredPosition = gamePosition;
    }
}
