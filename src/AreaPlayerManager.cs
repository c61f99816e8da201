/*
 * Keeps a pool of AreaPlayer instances in step with the list of other players, syncing once in
 * Awake and again after every frame's updates. Nothing happens while the player list is null, or
 * until the tracker has a first location unless RunAnyway is set. A first pass disables pooled
 * instances whose record is no longer listed. A second pass updates matching instances and binds
 * each unmatched record to a disabled instance, creating a new one under PlayerHolder only when
 * none is free. UnitsPerMeter is also read by other components to turn meters into UI units.
 */
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;

public class AreaPlayerManager : MonoBehaviour {
    public float UnitsPerMeter;
    public List<Sprite> RoleSprites;
    public List<Color> RoleColors;

    public AreaPlayer AreaPlayerPrefab;
    public RectTransform PlayerHolder;

    public bool RunAnyway;

    private List<AreaPlayer> areaPlayerPool;

    private void Awake() {
        SyncAreaPlayers();
    }
    private void LateUpdate() {
        SyncAreaPlayers();
    }
    private void SyncAreaPlayers() {
        if (!GameLoop.Instance.LocationTracker.FirstLocationReceived && !RunAnyway) {
            return;
        }
        List<OtherPlayer> otherPlayers = GameLoop.Instance.OtherPlayersManager.OtherPlayers;
        if (otherPlayers == null) {
            return;
        }

        // Created lazily because Awake may return early before any players exist.
        if (areaPlayerPool == null) {
            areaPlayerPool = new List<AreaPlayer>();
        }

        // Matching is by reference, so if the list is rebuilt with new objects, this pass disables
        // every instance and the pass below rebinds them.
        for (int p = 0; p < areaPlayerPool.Count; p++) {
            bool found = false;
            for (int i = 0; i < otherPlayers.Count; i++) {
                if (areaPlayerPool[p].Matches(otherPlayers[i])) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                areaPlayerPool[p].DisablePlayer();
            }
        }

        for (int u = 0; u < otherPlayers.Count; u++) {
            var found = false;
            AreaPlayer firstDisabled = null;
            for (int p = 0; p < areaPlayerPool.Count; p++) {
                if (areaPlayerPool[p].Matches(otherPlayers[u])) {
                    found = true;
                    areaPlayerPool[p].UpdatePlayer();
                    break;
                }
                // The loop continues past disabled entries, so it keeps the last disabled one seen
                // before a match or before the end of the pool.
                if (areaPlayerPool[p].IsDisabled()) {
                    firstDisabled = areaPlayerPool[p];
                }
            }
            if (!found) {
                if (firstDisabled == null) {
                    // The pool grows only when no disabled instance exists, and entries are never
                    // removed.
                    firstDisabled = CreateNewPlayer();
                }
                firstDisabled.SetData(otherPlayers[u]);
            }
        }
    }
    private AreaPlayer CreateNewPlayer(){
        var newAreaPlayer = Instantiate(AreaPlayerPrefab, PlayerHolder);
        areaPlayerPool.Add(newAreaPlayer);
        return newAreaPlayer;
    }


}
