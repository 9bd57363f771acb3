/*
 * A resolution selector that lists the screen's supported resolutions, shows each as width x
 * height and applies the chosen one full-screen on confirm. Start builds the list and selects the
 * entry matching the current screen size. Stepping through entries updates only the label and
 * mCurrentResolution until OnConfirmSelection sets the screen and stores the size in the options
 * data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResolutionSelector : SelectorMenuItem
{
    public tk2dTextMesh title;
    
    private List<Resolution> mResolutionItems;
    
    private Resolution mCurrentResolution;
    
    private const string CONFIRM_TEXT = "options_confirm_changes";
    private const string CANCEL_TEXT = "all_back";
    private const string X_STR = "x";
    
    protected override void Start ()
    { 
        base.Start ();
        
        mResolutionItems = new List<Resolution>(Screen.resolutions);
        
        // -1 when the current screen size is not in the supported list; the selection is then left
        // unset and a confirm keeps the current size.
        mCurrentSelected = mResolutionItems.FindIndex(res => res.width == Screen.currentResolution.width
                                                  && res.height == Screen.currentResolution.height);
        
        // The first entry with a matching width and height wins, so entries that differ only in
        // refresh rate count as one.
        if (mCurrentSelected >= 0 && mCurrentSelected < mResolutionItems.Count)
        {
            mCurrentResolution = mResolutionItems[mCurrentSelected];
            SetSelectedIndex(mCurrentSelected);
        }
        else
        {
            mCurrentResolution = Screen.currentResolution;
            Debug.Log("Resolution not supported");
        }
    }
    
    public override void Select()
    {
        base.Select();

        title.font = selectedFont;
        title.Commit();

        (mMenu as OptionsMenu).SetTexts(CONFIRM_TEXT, CANCEL_TEXT);
    }
    
    public override void Unselect()
    {
        base.Unselect();

        title.font = unselectedFont;
        title.Commit();
    }
    
    /// <summary>
    /// For example, an entry of 1920 by 1080 shows the label 1920x1080. aIndex must lie within
    /// mResolutionItems.
    /// </summary>
    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);
        
        mCurrentResolution = mResolutionItems[aIndex];
        
        SetText(mCurrentResolution.width.ToString() + X_STR + mCurrentResolution.height.ToString());
    }
    
    /// <summary>
    /// Writes the label straight to mTextField and commits it so the text mesh rebuilds.
    /// </summary>
    protected override void SetText (string aText)
    {
        mTextField.text = aText;
        mTextField.Commit();
    }
    
    public override void OnConfirmSelection(AbstractControls aControls)
    {
        Screen.SetResolution(mCurrentResolution.width, mCurrentResolution.height, true);

        DataManager.Instance.OptionsData.ResolutionWidth = mCurrentResolution.width;
        DataManager.Instance.OptionsData.ResolutionHeight = mCurrentResolution.height;
    }
    
    /// <summary>
    /// Depends on mResolutionItems, which Start creates.
    /// </summary>
    protected override int ItemCount {
        get {
            return mResolutionItems.Count;
        }
    }
}
