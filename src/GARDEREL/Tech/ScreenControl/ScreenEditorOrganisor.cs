/*
 * In the editor, outside play mode and while organise is set, keeps at most one active ScreenBase
 * child per layer. Each frame, an active child on a layer that is already tracked deactivates the
 * tracked screen and takes its place, so switching a screen on by hand hides the previous one on
 * its layer. Tracked entries that were destroyed or deactivated are then dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [ExecuteInEditMode]
    public class ScreenEditorOrganisor : MonoBehaviour
    {
        public bool organise;

        protected List<ScreenBase> activeScreens;

        private void Update()
        {
            if (Application.isPlaying || !organise)
            {
                return;
            }

            if (activeScreens == null)
            {
                activeScreens = new List<ScreenBase>();
            }

            ScreenBase[] screens = this.gameObject.GetComponentsInChildren<ScreenBase>();

            for (int i = 0; i < screens.Length; i++)
            {
                // Example: A on layer 0 is tracked and B on layer 0 is switched on, so A is
                // deactivated and B replaces it in the list.
                if (screens[i] != null && screens[i].gameObject.activeSelf)
                {
                    bool foundExisting = false;
                    for (int j = 0; j < activeScreens.Count; j++)
                    {
                        if (activeScreens[j] == screens[i])
                        {
                            foundExisting = true;
                            break;
                        }
                        if (activeScreens[j] != null && activeScreens[j].GetLayer() == screens[i].GetLayer())
                        {
                            activeScreens[j].gameObject.SetActive(false);
                            activeScreens[j] = screens[i];
                            foundExisting = true;
                            break;
                        }
                    }
                    if (!foundExisting)
                    {
                        activeScreens.Add(screens[i]);
                    }
                }
            }

            for (int k = 0; k < activeScreens.Count; k++)
            {
                if (activeScreens[k] == null || !activeScreens[k].gameObject.activeSelf)
                {
                    // Steps back so the entry shifted into slot k is also checked.
                    activeScreens.RemoveAt(k);
                    k--;
                }
            }
        }
    }
}
