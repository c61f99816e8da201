/*
 * Builds a list once in Awake from inspector data: each entry instantiates one of two item prefabs
 * under the child ScreenList's contents, fills it with its data, and passes its RectTransform to
 * the list for placement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class DemoListFiller : ScreenElement
    {
        public ScreenList List { get; private set; }
        public DemoListItem prefabA;
        public DemoListItem prefabB;
        public List<DemoListItemData> dataItems;


        void Awake()
        {
            List = gameObject.GetComponentInChildren<ScreenList>();
            FillList();
        }

        void FillList()
        {
            for (int i = 0; i < dataItems.Count; i++)
            {
                // An entry with useB set uses prefabB; otherwise it uses prefabA.
                DemoListItem prefab = dataItems[i].useB ? prefabB : prefabA;
                DemoListItem item = Instantiate(prefab,List.ScrollViewContents);
                item.InitItem(dataItems[i]);
                // With no index given, AddListItem appends, so rows follow the order of dataItems.
                List.AddListItem(item.UiTransform);
            }
            
        }
    }
}
