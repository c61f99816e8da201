/*
 * Keeps one on-screen item for each point of interest, keyed by name, so repeated data updates the
 * same item instead of adding another. SetPOIData reuses an item found by GetPOIItem, or makes a
 * new one from the prefab under poiParent and registers it in poiItems. POIItem instances call
 * back into GetSpriteWithName to resolve their image.
 */
using UnityEngine;
using System.Collections.Generic;
using GARDEREL.Utility.Singletons;
using UnityEngine.UI;

public class POIHandler : SingletonBehaviour<POIHandler>
{
    public List<Sprite> poiSprites = new List<Sprite>();
    public List<POIItem> poiItems = new List<POIItem>();
    public Sprite defaultSprite;
    public GameObject poiPrefab;
    public Transform poiParent;

    public void SetPOIData(List<POIData> poiData)
    {
        for (int i = 0; i < poiData.Count; i++)
        {
            // Names are the only key, so two entries with the same name in one call both land on a
            // single item and the later entry wins.
            POIItem item = GetPOIItem(poiData[i].Name);

            if(item != null)
            {
                item.SetData(poiData[i]);
            }
            else
            {
                // A new item is parented under poiParent and must carry a POIItem component on the
                // prefab's root.
                GameObject go = Instantiate(this.poiPrefab, this.poiParent);
                item = go.GetComponent<POIItem>();
                item.SetData(poiData[i]);

                poiItems.Add(item);
            }
        }
    }

    public POIItem GetPOIItem(string name)
    {
        for (int i = 0; i < poiItems.Count; i++)
        {
            if(poiItems[i].data.Name == name)
            {
                return poiItems[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Linear search by the sprite asset's name; when nothing matches, defaultSprite is returned,
    /// so callers always get that fallback rather than an empty image.
    /// </summary>
    public Sprite GetSpriteWithName(string name)
    {
        for (int i = 0; i < this.poiSprites.Count; i++)
        {
            if(poiSprites[i].name == name)
            {
                return poiSprites[i];
            }
        }

        return this.defaultSprite;
    }
}
