/*
 * Sizes this circle to the game's range setting, converted from meters to UI units. It checks
 * every frame so that a changed setting resizes the circle.
 */
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.Singletons;

public class UserRadiusCircle : MonoBehaviour {
    private RectTransform ownTransform;
    private float setRadius;

    private void Awake() {
        ownTransform = gameObject.GetComponent<RectTransform>();
        UpdateCircle();
    }
    private void Update() {
        UpdateCircle();
    }
    private void UpdateCircle() {
        var radius = GameLoop.Instance.GameSettingsHandler.Range;
        if (setRadius != radius) {
            setRadius = radius;
            var unitsPerMeter = GameLoop.Instance.AreaPlayerManager.UnitsPerMeter;
            var desiredSize = ownTransform.sizeDelta;
            // Range is a radius, so width and height are twice it; e.g. 50 m at 2 units per meter
            // gives 200 by 200.
            desiredSize.x = setRadius * unitsPerMeter * 2;
            desiredSize.y = setRadius * unitsPerMeter * 2;
            ownTransform.sizeDelta = desiredSize;
        }
    }
}
