/*
 * Shows or hides the buttons attached to one AreaPlayer. Pressing one sends a role change for that
 * player's id to the server and hides the buttons again.
 */
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;

public class AreaPlayerUIController : MonoBehaviour
{

    [SerializeField] private AreaPlayer areaPlayer;
    
    [SerializeField] private List<GameObject> buttons;

    /// <summary>
    /// Starts false, so the first toggle shows the buttons; it is flipped on every call rather than
    /// read back from the buttons.
    /// </summary>
    bool state;


    public void ToggleButtons()
    {
        this.state = !this.state;
        for (int i=0; i < buttons.Count;++i)
        {
            buttons[i].SetActive(this.state);
        }
    }
    public void HandleClickSetRole(int role)
    {
        DataGetterServer.Instance.SetUserRole(areaPlayer.RepresentingPlayer.Id, role);
        ToggleButtons();
    }
}
