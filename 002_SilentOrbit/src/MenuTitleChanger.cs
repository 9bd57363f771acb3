/*
 * Sets the "title" text field of this object's MovieClip to the localized titleText and refreshes
 * it on every locale change.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class MenuTitleChanger : ChainsawBehaviour
{
	public string titleText;
	
	private MovieClip mVisual;
	private TextField mTxt;
	
	private void Start()
	{
		mVisual = base.GetComponent<MovieClipBehaviour>().movieClip;
		
		mTxt = mVisual.getChildByName<TextField>("title");
		mTxt.text = I2.Loc.LocalizationManager.GetTermTranslation(titleText);
        
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocaleChanged;
	}
    
    private void OnLocaleChanged()
    {
        mTxt.text = I2.Loc.LocalizationManager.GetTermTranslation(titleText);
    }
    
    /// <summary>
    /// Unsubscribes from the static localization event so it no longer calls into a destroyed
    /// object.
    /// </summary>
    protected override void OnDestroy()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocaleChanged;
        
        base.OnDestroy();
    }
}
