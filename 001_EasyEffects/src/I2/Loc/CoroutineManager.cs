/*
 * Gives lazy access to one component instance: when none exists or it was destroyed, pInstance
 * adds it to a new GameObject flagged HideAndDontSave, so it is hidden and never saved.
 */
using UnityEngine;

namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
        static CoroutineManager mInstance;
        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject go = new GameObject( "GoogleTranslation" );
                    go.hideFlags |= HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                }
                return mInstance;
            }
        }
    }
}
