using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one tutorial page at a time; Next and Previous step through the pages and stop at the ends.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    public List<GameObject> pages;

    private int current;

    private void Awake()
    {
        ShowPage();
    }

    public void Next()
    {
        if (current < pages.Count - 1)
        {
            current++;
            ShowPage();
        }
    }

    public void Previous()
    {
        if (current > 0)
        {
            current--;
            ShowPage();
        }
    }

    private void ShowPage()
    {
        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].SetActive(i == current);
        }
    }
}
