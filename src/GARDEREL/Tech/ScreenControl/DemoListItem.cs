/*
 * A list row that shows an icon, name and score from its data entry; ToggleExpand makes Update
 * animate its height between the height at init and double that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    public class DemoListItem : ScreenElement
    {
        public RectTransform UiTransform { get; private set; }

        public Image IconImage;
        public Text NameText;
        public Text ScoreText;

        bool expanded = false;

        float size;

        /// <summary>
        /// Must run before the first Update, since UiTransform and size are only set here.
        /// </summary>
        public void InitItem(DemoListItemData data)
        {
            UiTransform = gameObject.GetComponent<RectTransform>();
            // The starting height is both the collapsed target and the unit for the expanded
            // target and the speed.
            size = UiTransform.sizeDelta.y;
            IconImage.sprite = data.icon;
            NameText.text = data.name;
            // Appending string.Empty turns the int score into text.
            ScoreText.text = data.score + string.Empty;
        }

        public void ToggleExpand () { expanded = !expanded; }

        void Update()
        {
            float targetSize = size;
            if (expanded)
                targetSize *= 2f;
            if (UiTransform.sizeDelta.y != targetSize)
            {
                Vector2 p = UiTransform.sizeDelta;
                // The speed is four collapsed heights per second of unscaled time, so a 100-high
                // row grows to 200 at 400 per second, taking a quarter second.
                p.y = Mathf.MoveTowards(p.y,targetSize,size*4*Time.unscaledDeltaTime);
                UiTransform.sizeDelta = p;
            }
        }
    }

    [Serializable]
    public class DemoListItemData
    {
        public Sprite icon;
        public string name;
        public int score;
        public bool useB;
    }
}
