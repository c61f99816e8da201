/*
 * Turns left-button drags into a rotation of RotateTarget about its z axis. OnDrag adds to a
 * target angle, and Update eases the shown angle toward that target each frame using unscaled
 * time.
 */
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameRotationScroll : MonoBehaviour, IDragHandler {
    public Camera CheckTouchCamera;
    public RectTransform RotateTarget;
    public float RotateSensitivity;
    public float RotateLerpSpeed;
    public float RotateMoveSpeed;

    private float targetAngle;

    private float angle;

    public void OnDrag(PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) {
            return;
        }

        Vector2 mousePosition = CheckTouchCamera.ScreenToWorldPoint(eventData.position);
        // This is the world-space direction from the target's centre to the pointer, so the same
        // drag turns the target differently depending on where around the centre it happens.
        Vector2 centerDirection = (mousePosition.WithZ(0) - RotateTarget.position).normalized;

        // Weights the pointer movement so that moving around the centre turns the target; e.g.
        // right of centre the direction is (1,0), so xAxis is 0 and yAxis is 1, and an upward drag
        // increases the angle.
        float xAxis = Vector2.Dot(centerDirection, Vector2.down);
        float yAxis = Vector2.Dot(centerDirection, Vector2.right);

        targetAngle += (eventData.delta.x * xAxis + eventData.delta.y * yAxis) * RotateSensitivity;
    }
    
    private void Update() {
        if (angle != targetAngle) {
            angle = Mathf.Lerp(angle, targetAngle, RotateLerpSpeed * Time.unscaledDeltaTime);
            // Lerp alone slows down near the target; MoveTowards adds a minimum step so the angle
            // actually arrives at the target.
            angle = Mathf.MoveTowards(angle, targetAngle, RotateMoveSpeed * Time.unscaledDeltaTime);
            RotateTarget.eulerAngles = RotateTarget.eulerAngles.WithZ(angle);
        }
    }
}
