/*
 * Singleton holding the local user's role colour, bright colour and role name, each looked up from
 * a list by role. A role change sets the targets, and Update eases each colour toward its target
 * using unscaled time. RoleColorImage and RoleNameText read the results every frame.
 */
using GARDEREL.Utility.GeneralUtility;
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserPlayer : SingletonBehaviour<UserPlayer> {
    public float ColorLerpSpeed;
    public List<Color> RoleColors;
    public List<Color> RoleColorsBright;
    public List<string> RoleNames;

    public Color RoleColor {
        get;
        private set;
    }
    public Color RoleColorBright{
        get;
        private set;
    }
    public string RoleName{
        get;
        private set;
    }
    private Color targetColor;
    private Color targetColorBright;

    /// <summary>
    /// Stays false until the first Update, so role changes before then, including the one from
    /// Awake, set the colours instantly instead of easing them.
    /// </summary>
    private bool updated;

    private void Awake() {
        var userData = GameLoop.Instance.UserDataHandler;
        userData.OnRoleChanged += OnRoleChange;
        OnRoleChange(userData.UserRole, userData.UserRole);
    }
    private void OnDestroy() {
        if (GameLoop.Instance == null) {
            return;
        }
        GameLoop.Instance.UserDataHandler.OnRoleChanged -= OnRoleChange;
    }
    private void OnRoleChange(int oldRole, int role) {
        // All three lists are indexed by the same role, so entry n in each list belongs to role n;
        // the name changes at once and only the colours ease.
        targetColor = RoleColors[Mathf.Clamp(role, 0, RoleColors.Count)];
        targetColorBright = RoleColorsBright[Mathf.Clamp(role, 0, RoleColorsBright.Count)];
        RoleName = RoleNames[Mathf.Clamp(role, 0, RoleNames.Count)];
        if (!updated) {
            RoleColor = targetColor;
            RoleColorBright = targetColorBright;
        }
    }
    private void Update() {
        updated = true;
        if (RoleColor != targetColor || RoleColorBright != targetColorBright) {
            // Lerping by speed times frame time closes a fixed share of the remaining gap each
            // frame; e.g. speed 5 at 0.02 s moves 10% of the way.
            RoleColor = Color.Lerp(RoleColor, targetColor, ColorLerpSpeed * Time.unscaledDeltaTime);
            RoleColorBright = Color.Lerp(RoleColorBright, targetColorBright, ColorLerpSpeed * Time.unscaledDeltaTime);
        }
    }
}
