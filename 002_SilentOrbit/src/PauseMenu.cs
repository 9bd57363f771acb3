/*
 * An in-game pause menu driven by the controls of the player who paused. SetPlayer must run before
 * Show: it stores those controls and sets the pause title for the player's skin. While the menu is
 * shown and unlocked, Update runs base menu input and unpauses through PauseManager when any of
 * those controls presses pause.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class PauseMenu : AbstractMenuWithItems
{
    private static PauseMenu mInstance;
    
    MovieClip mPauseTxt;
    
    AbstractMenuItem mResume;
    
    public static PauseMenu Instance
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
	
	protected override void Start ()
    {
		base.Start ();
        
        mPauseTxt = gameObject.GetChildByName("PauseText").GetComponent<MovieClipBehaviour>().movieClip.getChildByName<MovieClip>("txt");
        mResume = gameObject.GetChildByName("Resume").GetComponent<AbstractMenuItem>();
		
		Hide();
	}
    
    /// <summary>
    /// A locked menu skips base input handling as well as the pause check.
    /// </summary>
    protected override void Update ()
    {
        if (Locked) return;
            
        base.Update ();
        
        if (PressedPause())
        {
            PauseManager.Instance.DoUnpause(true);
        }
    }
    
    protected bool PressedPause()
    {
        for (int i = 0; i < mControls.Length; ++i)
        {
            if (mControls[i].PauseGame)
                return true;
        }
        
        return false;
    }

    public override void Show ()
    {
        gameObject.SetActive(true);

        SelectItem(mResume, false);
		
		Locked = false;
        
        // Show reads mControls without a null check, so SetPlayer must already have supplied them.
        // AutoClear stays on until Hide turns it off.
        for (int i = 0; i < mControls.Length; i++)
        {
            mControls[i].AutoClear = true;
        }
        
        KSCursor.Instance.Show();
    }

    public override void Hide ()
    {
        // Start calls Hide before any SetPlayer, when mControls can still be null.
        if (mControls != null)
        {
            for (int i = 0; i < mControls.Length; i++)
            {
                mControls[i].AutoClear = false;
            }
        }
        
        gameObject.SetActive(false);
        
        Locked = true;
        
        KSCursor.Instance.Hide();
    }

    public override void PlayNextSound()
    {
        // The sound is played with timeScale at 1, and the previous scale is restored right after.
        float lSaveScaleTime = Time.timeScale;
        Time.timeScale = 1f;

        AudioController.Play(ESound.Next.ToString());

        Time.timeScale = lSaveScaleTime;
    }
    
    protected override void FetchControls ()
    {
    }

    public void SetPlayer(AbstractControls [] aControls, int aSkinId)
    {
        // MovieClip frames start at 1, so skin id 0 shows frame 1. The rainbow skin, whose id here
        // equals RAINBOW.SkinId - 1, picks a random inner frame from 1 to 4, since Random.Range
        // excludes its int maximum.
        mPauseTxt.gotoAndStop(aSkinId + 1);
        
        if (aSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
        {
            MovieClip lTxt = mPauseTxt.getChildByName<MovieClip>("mc_txt");
            lTxt.gotoAndStop( Random.Range (1, 5) );
            var lText = lTxt.getChildByName<TextField>("txt");
            lText.text = "PAUSE";
        }
        else
        {
            var lText = mPauseTxt.getChildByName<TextField>("txt");
            lText.text = "PAUSE";
        }
        
        mControls = aControls;
    }
    
    public AbstractControls [] Controls
    {
        get
        {
            return mControls;
        }
    }
}
