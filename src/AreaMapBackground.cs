/*
 * Keeps a downloaded map texture under the player view and shifts it so the player's game position
 * stays at the anchor origin. A coroutine started in Start checks each frame until a connection is
 * reported, then requests the map for the stored game longitude and latitude. When the location
 * tracker raises its map update event and the target offset exceeds 3000 UI units, the game
 * coordinates are reset to the tracker's reading, the stored positions are shifted by that offset,
 * and a new map is requested. OnReceiveMap assigns the texture only when the request reports no
 * error.
 */
using GARDEREL.Utility.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;

public class AreaMapBackground : MonoBehaviour {
    private RectTransform ownTransform;
    public RawImage mapImage;

    private void Awake() {
        ownTransform = gameObject.GetComponent<RectTransform>();
        GameLoop.Instance.LocationTracker.OnUpdateMap += OnUpdateMap;
    }
    private void Start(){
        StartCoroutine(DownloadMap());
    }
    /// <summary>
    /// Yields one frame at a time instead of blocking, and the single download happens only after
    /// the loop breaks, so no request is made while there is no connection.
    /// </summary>
    private IEnumerator DownloadMap(){
        while (true){
            if (GameLoop.Instance.CheckConnectionHandler.HasConnection){
                break;
            }
            yield return null;
        }
        DataGetter.Instance.DownloadMap(
            GameLoop.Instance.GameWorldManager.GameLongitude,
            GameLoop.Instance.GameWorldManager.GameLatitude, 
            OnReceiveMap);
        Debug.Log("Downloading map");
    }
    void LateUpdate() {
        var locationTracker = GameLoop.Instance.LocationTracker;
        var playerHandler = GameLoop.Instance.AreaPlayerManager;
        // Negated so the map moves opposite to the player; e.g. a player 10 m east at 2 units per
        // meter puts the map at x = -20.
        var gamePosition = (-(locationTracker.UserGamePosition) * playerHandler.UnitsPerMeter);
        ownTransform.anchoredPosition = gamePosition;
    }
    private void OnUpdateMap() {
        var locationTracker = GameLoop.Instance.LocationTracker;
        var playerHandler = GameLoop.Instance.AreaPlayerManager;

        // Multiplying by units per meter turns meters into UI units, so the 3000 limit is a UI
        // distance; at 5 units per meter it is passed beyond 600 m.
        float magnitude = (locationTracker.UserTargetPosition.magnitude * playerHandler.UnitsPerMeter);
        if (magnitude > 3000) {
            GameLoop.Instance.GameWorldManager.GameLatitude = locationTracker.Latitude;
            GameLoop.Instance.GameWorldManager.GameLongitude = locationTracker.Longitude;
            // The target offset is subtracted from the game position before being zeroed, so the
            // player's shown position stays consistent with the new map origin.
            locationTracker.UserGamePosition -= locationTracker.UserTargetPosition;
            locationTracker.UserTargetPosition = Vector2.zero;

      
            DataGetter.Instance.DownloadMap( locationTracker.Longitude, locationTracker.Latitude, 
            OnReceiveMap);
            Debug.Log("Downloading map");
        }
    }
    private void OnReceiveMap(UnityWebRequest www) {
        if (www.error == null) {
            mapImage.texture = ((DownloadHandlerTexture) www.downloadHandler).texture;
        }
    }
}
