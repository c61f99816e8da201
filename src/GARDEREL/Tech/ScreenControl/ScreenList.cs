using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// implements a list of uneven row heights top to bottom or left to right
    /// </summary>
    public class ScreenList : ScreenElement
    {
        public enum ListDirection { down, up, left, right }
        public RectTransform ScrollViewContents;
        public ListDirection Direction;
        public bool AutoCleanup = true;

        public List<RectTransform> items;
        private float workingPos;
        private Vector2 v2;

        void Awake()
        {
            UpdateListPositions();
        }

        /// <summary>
        /// add known layout element to the list. passed transform's parent will be
        /// discarded in faviour of the scrollview contents
        /// index of -1 appends the item to the list, else it will be inserted at the given index
        /// if AutoCleanup is true, all list items will be updated in the next LateUpdate
        /// </summary>
        public RectTransform AddListItem (RectTransform item, int index = -1)
        {
            if (items != null && items.Contains(item))
                return item;

            item.SetParent(ScrollViewContents);

            float itemSize = GetItemSize(item);
            float pos = workingPos;
            workingPos += itemSize;
            if (index >= 0 && index < items.Count)
            {
                pos = 0;
                for (int i = 0; i < items.Count; i++)
                {
                    //find target inset 
                    if (i < index)
                    {
                        pos += GetItemSize(items[i]);
                    } 
                    //shift down items at or below target
                    else 
                    {
                        MoveItem(items[i],itemSize);
                    }
                }
            }
            PositionItem(item,pos);

            ScreenElement[] e = item.gameObject.GetComponentsInChildren<ScreenElement>();
            //setup child screen elements
            for (int i = 0; i < e.Length; i++)
            {
                e[i].SetupScreen(Screen);
            }
            if (items == null)
                items = new List<RectTransform>();
            
            if (index < 0)
            {
                //append item
                items.Add(item);
            }
            else
            {
                //insert item
                items.Insert(index,item);
            }
            UpdateContentSize();
            return item;
        }

        /// <summary>
        /// removes known item.
        /// </summary>
        public void RemoveListItem (RectTransform item)
        {
            if (items == null)
                return;
            int i = items.IndexOf(item);
            if (i >= 0)
            {
                float itemSize = GetItemSize(item);
                items.Remove(item);
                if (itemSize > 0)
                {
                    workingPos -= itemSize;
                    //shift up items below
                    for (int j = i; j < items.Count; j++)
                    {
                        MoveItem(items[j],-itemSize);
                    }
                    UpdateContentSize();
                }
            }
        }

        /// <summary>
        /// clears list of items and destroys them
        /// </summary>
        public void ClearList ()
        {
            if (items == null || items.Count == 0)
                return;

            //destroy children
            for (int i = 0; i < items.Count; i++)
            {
                Destroy(items[i].gameObject);
            } 
            //clean list, reset position count
            items = new List<RectTransform>();
            workingPos = 0;
            UpdateContentSize();
        }

        /// <summary>
        /// cleans out null items and updates positions of all items in the list.
        /// if you are calling this, you are probably doing something wrong. ALL positioning is automatic
        /// </summary>
        public void UpdateListPositions()
        {
            if (items == null || items.Count == 0)
                return;

            workingPos = 0;

            for (int i = 0; i < items.Count; i++)
            {
                //remove nulls
                if (items[i] == null)
                {
                    items.RemoveAt(i);
                    i--;
                    continue;
                }
                //update placement
                PositionItem(items[i],workingPos);
                workingPos += GetItemSize(items[i]);
            }
            UpdateContentSize();
        }

        void LateUpdate()
        {
            if (AutoCleanup)
                UpdateListPositions();
        }

        float GetItemSize(RectTransform item)
        {
            return (Direction == ListDirection.down || Direction == ListDirection.up) ? item.rect.height : item.rect.width;
        }

        void PositionItem(RectTransform item, float position)
        {
            v2 = item.anchoredPosition;
            switch (Direction)
            {
                case ListDirection.down:
                    v2.x = 0;
                    v2.y = -position;
                break;
                case ListDirection.up:
                    v2.x = 0;
                    v2.y = position;
                break;
                case ListDirection.left:
                    v2.x = -position;
                    v2.y = 0;
                break;
                case ListDirection.right:
                    v2.x = position;
                    v2.y = 0;
                break;
            }
            item.anchoredPosition = v2;
        }
        void MoveItem(RectTransform item, float move)
        {
            v2 = item.anchoredPosition;
            switch (Direction)
            {
                case ListDirection.down:
                    v2.y -= move;
                break;
                case ListDirection.up:
                    v2.y += move;
                break;
                case ListDirection.left:
                    v2.x -= move;
                break;
                case ListDirection.right:
                    v2.x += move;
                break;
            }
            item.anchoredPosition = v2;
        }

        void UpdateContentSize()
        {
            v2 = ScrollViewContents.sizeDelta;
            if (Direction == ListDirection.down || Direction == ListDirection.up)
            {
                v2.y = workingPos;
            } 
            else 
            {
                v2.x = workingPos;
            }
            ScrollViewContents.sizeDelta = v2;
        }
    }
}
