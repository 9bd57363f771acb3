/*
 * A two-option yes/no selector for camera shake that writes each change straight into the saved
 * options data. Index 0 means yes and 1 means no. OnMenuShown reloads the stored value and selects
 * the matching index, and Select shows only a back prompt through the owning OptionsMenu.
 */
using UnityEngine;

public class CameraShakeSelector : SelectorMenuItem
{
    public tk2dTextMesh title;
    
    private bool mCameraShakeValue = true;
    
    private const string CANCEL_TEXT = "all_back";
    private const string YES_OPT = "all_yes";
    private const string NO_OPT = "all_no";
    
    /// <summary>
    /// Does not call the base version. It sets the flag, the label and mCurrentSelected itself, so
    /// the option is stored as soon as the index changes.
    /// </summary>
    protected override void SetSelectedIndex(int aIndex)
    {
        mCameraShakeValue = (aIndex == 0);
        
        SetText(mCameraShakeValue ? YES_OPT : NO_OPT);
        
        mCurrentSelected = aIndex;
        
        DataManager.Instance.OptionsData.CameraShake = mCameraShakeValue;
    }
    
    public override void OnMenuShown()
    {
        base.OnMenuShown();
        
        mCameraShakeValue = DataManager.Instance.OptionsData.CameraShake; 
        
        SetSelectedIndex(mCameraShakeValue ? 0 : 1);
    }
    
    public override void OnConfirmSelection(AbstractControls aControls)
    {
    }
    
    public override void Select()
    {
        base.Select();
        
        title.font = selectedFont;
        title.Commit();
        
        (mMenu as OptionsMenu).SetTexts(null, CANCEL_TEXT);
    }
    
    public override void Unselect()
    {
        base.Unselect();
        
        title.font = unselectedFont;
        title.Commit();
    }

    protected override int ItemCount
    {
        get
        {
            return 2;
        }
    }
}
