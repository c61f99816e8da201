/*
 * Applies one point-of-interest record to its on-screen item: rotation locking, label text, image
 * size, anchored position and sprite. Every referenced component is optional, and each part is
 * skipped when its reference is unassigned. The sprite comes from the POIHandler singleton, so
 * that handler must exist before SetData runs.
 */
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.Singletons;

public class POIItem : MonoBehaviour
{
    public POIData data;
   
    [SerializeField] private GameObject objText;

    [SerializeField] private Text txtName;
    [SerializeField] private Text txtName1;

    [SerializeField] private KeepRotation rotationText;
    [SerializeField] private KeepRotation rotationImage;

    [SerializeField] private Image img;
    [SerializeField] private RectTransform imgTransform;

    /// <summary>
    /// Stores the record first, because POIHandler.GetPOIItem later matches items by data.Name.
    /// </summary>
    public void SetData(POIData data)
    {
        this.data = data;

        if(rotationText != null)
        {
            rotationText.enabled = data.KeepRotation;
        }

        if (rotationImage != null)
        {
            rotationImage.enabled = data.KeepImageRotation;
        }

        // Both labels must be assigned for the text step to run; they always receive the same
        // string. objText is only touched inside this check.
        if (txtName != null && txtName1 != null)
        {
            if (objText != null)
            {
                objText.SetActive(data.ShowText);
            }

            if(data.ShowText)
            {
                txtName.text = data.Name;
                txtName1.text = data.Name;
            }
            else
            {
                // Hidden labels are cleared as well as deactivated, so stale names do not reappear
                // if the object is switched on elsewhere.
                txtName.text = string.Empty;
                txtName1.text = string.Empty;
            }
        }

        if (imgTransform != null)
        {
            // Width and Height become the image's sizeDelta, and X and Y become its anchored
            // position relative to its anchors.
            imgTransform.sizeDelta = new Vector2(data.Width, data.Height);
        }

        if (imgTransform != null)
        {
            imgTransform.anchoredPosition = new Vector2(data.X, data.Y);
        }

        if (img != null)
        {
            img.sprite = POIHandler.Instance.GetSpriteWithName(data.ImageName);
        }
    }
}
