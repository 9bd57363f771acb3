/*
 * A sound-effects volume slider that loads the saved sound volume when the menu opens. On each
 * change it stores the value and applies it to every audio category except Music and MenuMusic,
 * which the music slider sets.
 */
using UnityEngine;

public class SoundSliderItem : SliderMenuItem
{
    private const string MUSIC_CATEGORY_NAME = "Music";
    private const string MENU_MUSIC_CATEGORY_NAME = "MenuMusic";
    
    public tk2dTextMesh title;
    
    private const string CANCEL_TEXT = "all_back";
    
    private bool mIsSoundVolumeInit = false;
    
    public override void OnConfirmSelection(AbstractControls aControls)
    {
    }

    /// <summary>
    /// Swaps to the selected font and shows only a back prompt on the owning OptionsMenu.
    /// </summary>
    public override void Select ()
    {
        base.Select ();
        
        title.font = selectedFont;
        title.Commit();
        
        (mMenu as OptionsMenu).SetTexts(null, CANCEL_TEXT);
    }

    public override void Unselect ()
    {
        base.Unselect ();
        
        title.font = unselectedFont;
        title.Commit();
    }
    
    public override void OnMenuShown()
    {
        base.OnMenuShown();
        
        CurrentValue = DataManager.Instance.OptionsData.SoundVolume;
    }

    public override void ValueChanged ()
    {
        base.ValueChanged ();
        
        DataManager.Instance.OptionsData.SoundVolume = CurrentValue;
        
        foreach(AudioCategory lCategory in SingletonMonoBehaviour<AudioController>.Instance.AudioCategories)
        {
            if (lCategory.Name != MUSIC_CATEGORY_NAME && lCategory.Name != MENU_MUSIC_CATEGORY_NAME)
            {
                AudioController.SetCategoryVolume(lCategory.Name, CurrentValue);
            }
        }
        
        // The first ValueChanged on this instance plays no sound, and each later change plays
        // Next2 as feedback.
        if (mIsSoundVolumeInit)
        {
            AudioController.Play(ESound.Next2.ToString());
        }
        else
        {
            mIsSoundVolumeInit = true;
        }
    }
}
