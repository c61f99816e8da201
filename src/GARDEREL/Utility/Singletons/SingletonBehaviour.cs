using UnityEngine;

namespace GARDEREL.Utility.Singletons
{
    /// <summary>
    /// Gives access to the scene's one T: found on first use and kept while it lives, null while there
    /// is none.
    /// </summary>
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }

        /// <summary>
        /// Keeps this object alive through scene loads.
        /// </summary>
        protected void StayAlive()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
