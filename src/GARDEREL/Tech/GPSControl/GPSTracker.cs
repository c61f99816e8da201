using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GARDEREL.Utility.Singletons;

/// <summary>
/// Base GPS data interface singleton. 
/// Tracks LocationInfo.
/// </summary>
namespace GARDEREL.Tech.GPSControl
{
    public class GPSTracker : SingletonBehaviour<GPSTracker>
    {
        /// <summary>
        /// Info about current or last recieved GPS value
        /// </summary>
        public static LocationServiceStatus Status => Input.location.status;
        /// <summary>
        /// Info about current or last recieved GPS value
        /// </summary>
        public static LocationInfo LastLocation => Input.location.lastData;
        /// <summary>
        /// all locations tracked since the path was last reset.
        /// </summary>
        public static List<LocationInfo> TrackedPath => Instance.trackedPath;
        /// <summary>
        /// total distance in meters, summed over the straight steps
        /// between consecutive tracked points
        /// </summary>
        public static float TrackedDistance => Instance.trackedDistance;
        public float PollEverySeconds;
        public bool ClearPathOnStart;
        List<LocationInfo> trackedPath;
        float trackedDistance;
        bool trackingEnabled = false;
        float pollTimer = 0;
        bool isPolling = false;


        /// <summary>
        /// control if GPS is currently running.
        /// </summary>
        public static bool TrackingEnabled {
            get { return Instance.trackingEnabled; }
            set { 
                if (value) StartTracking();
                else StopTracking();
            }
        }

        static public event Action<LocationInfo,float> OnNewStepTracked = (a,b) => { }; 

        /// <summary>
        /// begin tracking. will ensure it's only started once
        /// </summary>
        public static void StartTracking()
        {
            Instance.InstanceStartTracking();
        }
        public void InstanceStartTracking()
        {
            if (trackingEnabled)
                return;
            
            if (!CanActivateGPS())
                return;

            if (ClearPathOnStart)
                ResetTrackedPath();

            if (trackedPath == null)
                trackedPath = new List<LocationInfo>();
            
            if (PollEverySeconds == 0f)
            {
                //begin GPS tracking
                Input.location.Start(DesiredAccuracy,UpdateEveryMeters);
            }
            else
            {
                RunTrackingPoll();
            }

            trackingEnabled = true;
        }

        void RunTrackingPoll()
        {           
            if (!isPolling)
            {
                isPolling = true;
                StartCoroutine(PollSingleLocation(ReachedNewLocation));

                pollTimer = PollEverySeconds;
            }
        }

        /// <summary>
        /// clear tracked path
        /// </summary>
        public static void ResetTrackedPath()
        {
            Instance.InstanceResetTrackedPath();
        }
        public void InstanceResetTrackedPath()
        {
            trackedPath = new List<LocationInfo>();
            trackedDistance = 0f;
            OnNewStepTracked(new LocationInfo(),0f);
        }
        /// <summary>
        /// stop GPS tracking if it's running
        /// </summary>
        public static void StopTracking()
        {
            if (!Instance.trackingEnabled)
                return;
            //end GPS tracking
            Input.location.Stop();
            Instance.trackingEnabled = false;
        }

        /// <summary>
        /// if LocationService is currently running, immediately passes the last reading to the callback.
        /// Otherwise, will begin GPS tracking and pass new readings to the callback as they are received.
        /// </summary>
        public static void PollCurrentLocation(Action<LocationInfo> callback)
        {
            if (Status == LocationServiceStatus.Running)
            {
                callback(Input.location.lastData);
            }
            else
            {
                Instance.StartCoroutine(Instance.PollSingleLocation(callback));
            }
        }
    
        /// <summary>
        /// returns the direct world distance between A and B in meters
        /// </summary>
        public static float WorldDistance(LocationInfo a, LocationInfo b)
        {
            return WorldDistance(a.latitude, a.longitude, b.latitude, b.longitude);
        }
        /// <summary>
        /// returns the direct world distance between A and B in meters
        /// using latitude and longitude
        /// </summary>
        public static float WorldDistance(float latitude_a, float longitude_a, float latitude_b, float longitude_b)
        {
            float earthRadius = 6371000f;
            float latitudeA, latitudeB, deltaLatitude, deltaLongitude;
            latitudeA = latitude_a  * Mathf.Deg2Rad;
            latitudeB = latitude_b  * Mathf.Deg2Rad;

            deltaLatitude = (latitude_b - latitude_a)  * Mathf.Deg2Rad;
            deltaLongitude = (longitude_b - longitude_a) * Mathf.Deg2Rad;

            float haversine = Mathf.Sin(deltaLatitude/2) * Mathf.Sin(deltaLatitude/2) + Mathf.Cos(latitudeA) * Mathf.Cos(latitudeB) * Mathf.Sin(deltaLongitude/2) * Mathf.Sin(deltaLongitude/2);
            float centralAngle = 2 * Mathf.Atan2(Mathf.Sqrt(haversine),Mathf.Sqrt(1-haversine));

            return earthRadius*centralAngle;
        }

        /* GPS Settings */
        const float DefaultAccuracy = 10f;

        const int DefaultMaxWaitTime = 20;
        const float DefaultPollTime = 10f;
        const float DefaultStepTime = 0.5f;
        public float DesiredAccuracy = DefaultAccuracy;
        public float UpdateEveryMeters = DefaultAccuracy;

        public int SinglePollMaxWaitTime = DefaultMaxWaitTime;
        public float SinglePollCheckTime = DefaultPollTime;
        public float SinglePollCheckStep = DefaultStepTime;
   
        //keep this object singleton alive through scene transitions
        void Awake()
        {
            StayAlive();
        }
        void Update()
        {
            if (!trackingEnabled)
                return;

            if (PollEverySeconds == 0)
            {
                if (Status == LocationServiceStatus.Failed)
                {
                    StopTracking();
                }
                if (Status == LocationServiceStatus.Running)
                {
                    ReachedNewLocation(Input.location.lastData);
                }
            }
            else
            {
                if (pollTimer > 0)
                    pollTimer -= Time.unscaledDeltaTime;

                if (pollTimer <= 0)
                {
                    RunTrackingPoll();
                }
            }
        }

        void ReachedNewLocation(LocationInfo location)
        {
            LocationInfo lastTracked = new LocationInfo();
            if (trackedPath.Count > 0)
            {
                lastTracked = trackedPath[trackedPath.Count-1];
            }

            if (location.timestamp != lastTracked.timestamp)
            {
                //new tracked location
                float stepDistance = 0;
                if (trackedPath.Count > 0)
                {
                    //previous recorded location exists, get step distance
                    stepDistance = WorldDistance(lastTracked,location);
                }
                //add to tracked path
                trackedPath.Add(location);
                //track total distance
                trackedDistance += stepDistance;
                //notify subscribers
                OnNewStepTracked(location,stepDistance);
            }
        }

        bool CanActivateGPS()
        {
            if (!Input.location.isEnabledByUser && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                //well shoot
                Debug.LogWarning("Location is not enabled by user.");
                return false;
            }
            return true;
        }

        IEnumerator PollSingleLocation(Action<LocationInfo> callback)
        {
            if (!CanActivateGPS())
            {
                isPolling = false;
                yield break;
            }

            //begin GPS tracking
            Input.location.Start(Instance.DesiredAccuracy,Instance.UpdateEveryMeters);
            
            // Wait until service initializes
            int wait = SinglePollMaxWaitTime;
            while (Input.location.status == LocationServiceStatus.Initializing && wait > 0)
            {
                yield return new WaitForSeconds(1);
                wait--;
            }

            // Service didn't initialize in xx seconds
            if (wait < 1)
            {
                Debug.LogWarning("GPS Timed Out");
                Input.location.Stop();
                isPolling = false;
                yield break;
            }

            // Connection has failed
            if (Input.location.status == LocationServiceStatus.Failed)
            {
                Debug.LogWarning("GPS Failed");
                Input.location.Stop();
                isPolling = false;
                yield break;
            }
            else
            {
                float waitf = SinglePollCheckTime;
                LocationInfo lastInfo = new LocationInfo();
                // Look for new location values
                while (Input.location.status == LocationServiceStatus.Running && waitf > 0)
                {
                    LocationInfo location = Input.location.lastData;
                    if (location.timestamp != lastInfo.timestamp)
                    {
                        callback(Input.location.lastData);
                        lastInfo = location;
                    }
                    yield return new WaitForSeconds(SinglePollCheckStep);
                    waitf -= SinglePollCheckStep;
                }
            }
            if (!trackingEnabled)
                Input.location.Stop();

            isPolling = false;
        }
    }
}
