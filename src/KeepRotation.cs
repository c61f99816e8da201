/*
 * Resets this transform's world z rotation to zero in Awake and after each frame's updates, so it
 * stays upright while its parents rotate about z.
 */
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using UnityEngine.UI;

public class KeepRotation : MonoBehaviour {
    private RectTransform ownTransform;

    private void Awake() {
        ownTransform = gameObject.GetComponent<RectTransform>();
        UpdateRotation();
    }
    private void LateUpdate() {
        UpdateRotation();
    }
    private void UpdateRotation() {
        ownTransform.eulerAngles = ownTransform.eulerAngles.WithZ(0);
    }
}
