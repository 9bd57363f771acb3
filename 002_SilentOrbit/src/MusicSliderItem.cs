/*
 * A music volume slider that shows the saved volume when the menu opens. On each change it stores
 * the value in the options data and applies it to both the Music and MenuMusic audio categories.
 */
using UnityEngine;

public class MusicSliderItem : SliderMenuItem
{
    private const string MUSIC_CATEGORY_NAME = "Music";
    private const string MENU_MUSIC_CATEGORY_NAME = "MenuMusic";
    
    public tk2dTextMesh title;
    
    private const string CANCEL_TEXT = "all_back";
    
    public override void OnConfirmSelection(AbstractControls aControls)
    {
    }
    
    public override void OnMenuShown()
    {
        base.OnMenuShown();
        
        CurrentValue = DataManager.Instance.OptionsData.MusicVolume;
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
    
    public override void ValueChanged ()
    {
        base.ValueChanged ();
        
        DataManager.Instance.OptionsData.MusicVolume = CurrentValue;
        
        AudioController.SetCategoryVolume(MUSIC_CATEGORY_NAME, CurrentValue);
        AudioController.SetCategoryVolume(MENU_MUSIC_CATEGORY_NAME, CurrentValue);
    }
}
