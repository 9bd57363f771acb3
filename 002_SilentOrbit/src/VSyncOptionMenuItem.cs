/*
 * A yes/no VSync selector where index 0 is yes and 1 is no. It loads the saved flag in Start and
 * writes every change straight to the options data, and OptionsMenu applies it to QualitySettings
 * when the menu is left.
 */
using UnityEngine;

public class VSyncOptionMenuItem : SelectorMenuItem
{
    public tk2dTextMesh title;
    
    private bool mVSyncValue = true;
    
    private const string CANCEL_TEXT = "all_back";
    private const string YES_OPT = "all_yes";
    private const string NO_OPT = "all_no";
    
    protected override void Start()
    {
        base.Start();
        
        mVSyncValue = DataManager.Instance.OptionsData.VSync;
        
        SetSelectedIndex(mVSyncValue ? 0 : 1);
    }
    
    /// <summary>
    /// Skips the base version and sets the flag, the label and mCurrentSelected itself.
    /// </summary>
    protected override void SetSelectedIndex(int aIndex)
    {
        mVSyncValue = (aIndex == 0);
        
        SetText(mVSyncValue ? YES_OPT : NO_OPT);
        
        mCurrentSelected = aIndex;
        
        DataManager.Instance.OptionsData.VSync = mVSyncValue;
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
