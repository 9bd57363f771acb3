/*
 * On an OnClick message, sets the current language to Language, but only if the manager reports
 * having it.
 */
using UnityEngine;

namespace I2.Loc
{
    public class dfSetLanguage : MonoBehaviour
    {
        public string Language;

        void OnClick()
        {
            if(LocalizationManager.HasLanguage( Language, true ))
                LocalizationManager.CurrentLanguage = Language;
        }
    }
}
