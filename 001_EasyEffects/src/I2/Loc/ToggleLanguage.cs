/*
 * Every three seconds, starting three seconds after Start, switches the current language to the
 * next one in the list.
 */
using UnityEngine;

namespace I2.Loc
{
    public class ToggleLanguage : MonoBehaviour
    {
        void Start()
        {
            Invoke( "test", 3 );
        }

        void test()
        {
            var langs = LocalizationManager.GetAllLanguages();
            int i = langs.IndexOf( LocalizationManager.CurrentLanguage );
            // A current language that is not listed restarts at index 0, and index 2 of 3 wraps to
            // 0.
            if (i < 0)
                i = 0;
            else
                i = (i + 1) % langs.Count;
            LocalizationManager.CurrentLanguage = langs[i];

			Invoke( "test", 3 );
        }
    }

}
