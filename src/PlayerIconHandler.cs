/*
 * Sets the local user's icon from a sprite list chosen by gender and indexed by role, and shows a
 * fill overlay while the role equals InfectingRole. Awake subscribes to role changes, and Start
 * applies the current role through the same handler, passing it as both the old and new role. The
 * registration button calls UserGenderUpdated after a gender change so the icon is redrawn without
 * a role change. While the role matches, LateUpdate drives the overlay's fill from the incubation
 * progress every frame.
 */
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerIconHandler : MonoBehaviour {
    public Image IconImage;
    public ZombieInRangeAlert ZombieCheckHandler;
    public List<Sprite> MaleSprites;
    public List<Sprite> FemaleSprites;
    public List<Sprite> OtherSprites;
    public Image ZombifyingImage;
    public int InfectingRole = 2;

    private void Awake() {
        IconImage = gameObject.GetComponent<Image>();
        GameLoop.Instance.UserDataHandler.OnRoleChanged += UserRoleChanged;
    }
    private void Start() {
        int role = GameLoop.Instance.UserDataHandler.UserRole;
        UserRoleChanged(role, role);
    }
    private void OnDestroy() {
        // Skips unsubscribing when no user data handler is available.
        if (GameLoop.Instance.UserDataHandler == null) {
            return;
        }
        GameLoop.Instance.UserDataHandler.OnRoleChanged -= UserRoleChanged;
    }
    public void UserGenderUpdated() {
        Debug.Log("UserUpdatedGender");
        List<Sprite> sprites = GetSprites();
        // The role is clamped below at 0; e.g. a role of -1 selects the first sprite.
        var setIndex = Mathf.Clamp(GameLoop.Instance.UserDataHandler.UserRole, 0, sprites.Count);
        IconImage.sprite = sprites[setIndex];
    }

    private void UserRoleChanged(int oldRole, int role) {
        List<Sprite> sprites = GetSprites();
        var setIndex = Mathf.Clamp(role, 0, sprites.Count);
        IconImage.sprite = sprites[setIndex];
        if (role == InfectingRole) {
            StartZombifying();
        }
        else {
            StopZombifying();
        }
    }

    private List<Sprite> GetSprites() {
        // Male is the fallback for any gender that is neither female nor other.
        if (GameLoop.Instance.UserDataHandler.UserGender == Gender.female) {
            return FemaleSprites;
        }
        else if (GameLoop.Instance.UserDataHandler.UserGender == Gender.other) {
            return OtherSprites;
        }
        return MaleSprites;
    }
    
    private void StartZombifying() {
        ZombifyingImage.enabled = true;
    }
    private void StopZombifying() {
        ZombifyingImage.enabled = false;
    }
    private void LateUpdate() {
        var handler = GameLoop.Instance.UserDataHandler;
        if (handler.UserRole == InfectingRole) {
            // A UI Image's fillAmount runs from 0 to 1, so the overlay fills in proportion to the
            // progress.
            ZombifyingImage.fillAmount = handler.IncubationProgress;
        }
    }
}
