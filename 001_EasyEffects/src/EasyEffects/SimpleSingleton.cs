/*
 * Gives lazy access to one T component: reading Instance when none exists, or after Unity has
 * destroyed it, adds T to a new GameObject named after the type.
 */
using UnityEngine;

namespace EasyEffects
{
    public class SimpleSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    CreateInstance();
                }
                return mInstance;
            }
        }

        static void CreateInstance()
        {
            GameObject newGO = new GameObject( typeof( T ).ToString() );
            mInstance = newGO.AddComponent<T>();
        }
    }
}
