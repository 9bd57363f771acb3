/*
 * An options menu that holds the prompt texts chosen by its items and saves the options when it is
 * left.
 */
using UnityEngine;

public class OptionsMenu : AbstractMenuWithItems
{
    private const string BACK_TXTFIELD = "b_txt";
    private const string CONFIRM_TXTFIELD = "a_txt";
    private const string EMPTY_STRING = "";
    
    private static OptionsMenu mInstance;
    
    private string mConfirmText;
    private string mCancelText;
    
    public static OptionsMenu Instance
    {
        get
        {
            return mInstance;
        }
    }

    private void Awake()
	{
        mInstance = this;
	}
	
	protected override void Start()
    {
		base.Start();
		
		gameObject.SetActive(false);
	}
    
    /// <summary>
    /// Texts are always stored, with null or empty turned into string.Empty, but they are pushed to
    /// ControlsVisual only while the menu is unlocked. Show pushes the stored pair. For example,
    /// SetTexts(null, "all_back") stores "" and "all_back".
    /// </summary>
    public void SetTexts(string aConfirmText, string aBackText)
    {
        mConfirmText = string.IsNullOrEmpty(aConfirmText) ? string.Empty : aConfirmText;
        mCancelText = string.IsNullOrEmpty(aBackText) ? string.Empty : aBackText;
        
        if(Locked) return;
        
        if(string.IsNullOrEmpty(aConfirmText))
        {
            ControlsVisual.Instance.SetTexts(string.Empty, aBackText);
        }
        else
        {
            ControlsVisual.Instance.SetTexts(aConfirmText, aBackText);
        }
    }
    
    public override void Show()
    {
        base.Show();
        
        ControlsVisual.Instance.SetTexts(mConfirmText, mCancelText);
        
        GameStatus.SetGameStatus( EGameStatus.OPTIONS_MENU );
    }

    /// <summary>
    /// Leaving transitions to the main menu, saves the options data, then applies VSync as a
    /// vSyncCount of 1 or 0.
    /// </summary>
    protected override void DoCancel()
    {
        base.DoCancel();
        
        TransitionToNextMenu(MainMenu.Instance);
        
        DataManager.Instance.SaveOptionsData();
        
        KnightSquadData.OptionsData lData = DataManager.Instance.OptionsData;
        QualitySettings.vSyncCount = ( lData.VSync ? 1 : 0 );
    }
}
