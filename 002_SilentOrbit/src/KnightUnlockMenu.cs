/*
 * Plays a reveal animation for each newly unlocked knight skin in turn, then hands off to another
 * menu. Show waits a second and pops one skin id from unlockedKnights, builds that knight's visual
 * and texts, and plays the box animation. Frame labels in the box clip trigger the knight's
 * selected pose and, at "end", a transition either back to this menu for the next id or on to
 * nextMenu. Start must run before Show because it resolves the child clips and label actions that
 * ShowNextUnlock uses.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using pumpkin.geom;
using pumpkin.events;
using MovieClip = pumpkin.display.MovieClip;

public class KnightUnlockMenu : BaseTransitioningMenu
{

    private static KnightUnlockMenu mInstance;

    [HideInInspector]
    public List<int> unlockedKnights;

    [HideInInspector]
    public BaseTransitioningMenu nextMenu;
    private int mCurrentUnlock;

    private MovieClip mVisual;
    private MovieClip mBigContainer;

    private MovieClipWrapper mVisualWrapper;


    private MovieClip mNameTextField;
    private MovieClip mUnlockedTextField;
    private MovieClip mKnightContainer;


    private CharacterMenuAnimationWrapper mKnight;



    /// <summary>
    /// Per-skin placement of the knight visual inside its container. Only skin ids 9 to 14 have
    /// entries, and CreateKnightVisual indexes the dictionary directly, so any other id throws
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<int, Vector2> OFFSETS = new Dictionary<int, Vector2>
    {
        {9, new Vector2(-55, 320)},
        {10,  new Vector2(-55, 320)},
        {11,  new Vector2(-84, 306)},
        {12,  new Vector2(-55, 320)},
        {13,  new Vector2(-55, 320)},
		{14,  new Vector2(-106, 289)}
    };


    private MovieClip mTintedBG;

    public static KnightUnlockMenu Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Start replaces the list with an empty one, so ids added before Start runs are discarded.
        unlockedKnights = new List<int>();

        mBigContainer = GetComponent<MovieClipBehaviour>().movieClip;
        mVisual = mBigContainer.getChildByName<MovieClip>("box");

        mVisual.stop();

        mKnightContainer = mVisual.getChildByName<MovieClip>("knight");
        mUnlockedTextField = mVisual.getChildByName<MovieClip>("txt1");
        mNameTextField = mVisual.getChildByName<MovieClip>("txt2");
        mTintedBG = mVisual.getChildByName<MovieClip>("tintedBG");

        SetupWrapper();

        Hide();
    }

    private void SetupWrapper()
    {
        mVisualWrapper = new MovieClipWrapper(mVisual);
        mVisualWrapper.AddLabelAction("playSelected", OnPlayKnightAnimation);
        mVisualWrapper.AddLabelAction("end", OnEndTriggered);
    }

    private void OnEndTriggered()
    {
        mVisual.stop();
        // While ids remain, transitioning to this same menu runs Show again for the next one; once
        // the list is empty, control passes to nextMenu.
        if (unlockedKnights.Count > 0)
        {
            TransitionToNextMenu(this);
        }
        else
        {
            TransitionToNextMenu(nextMenu);
        }
    }

    private void OnPlayKnightAnimation()
    {
        mKnight.PlaySelected();
    }

    public override void Show()
    {
        base.Show();

        ControlsVisual.Instance.SetTexts(string.Empty, string.Empty);

        // Unity's Invoke finds the method by name, so this string must stay in step with the
        // ShowNextUnlock method name.
        Invoke("ShowNextUnlock", 1);
    }

    private void ShowNextUnlock()
    {
        mCurrentUnlock = unlockedKnights.Pop();
        // A popped id of 0 ends the sequence without building anything.
        if (mCurrentUnlock == 0)
            return;

        Debug.Log("SHOWING UNLOCK FOR KNIGHT " + mCurrentUnlock);
        CreateKnightVisual();
        SetupTexts();

        PlayAnimation();
    }

    private void PlayAnimation()
    {
        mVisual.gotoAndPlay(1);
        mBigContainer.gotoAndPlay(1);
        AudioController.Play("UnlockKnightBase");
        // Two seconds after the box animation starts, the knight's own sound plays, for example
        // "Select_11" for skin 11.
        Invoke("PlayCharacterSound", 2);
    }

    private void PlayCharacterSound()
    {
        AudioController.Play("Select_" + mCurrentUnlock);
    }

    private void SetupTexts()
    {
        mNameTextField.gotoAndStop(mCurrentUnlock);

        MovieClip txtContainer = mUnlockedTextField.getChildByName<MovieClip>("txt");
        txtContainer.gotoAndStop(mCurrentUnlock);

        // The text frame for the rainbow skin puts its field one clip deeper, under "mc_txt", so
        // the field is reached through that clip after it is set to frame 1.
        if (mCurrentUnlock != CharacterSelectVisuals.RAINBOW.SkinId)
        {
            TextField txt = txtContainer.getChildByName<TextField>("txt");
            txt.text = I2.Loc.LocalizationManager.GetTermTranslation("unlocked_knight");
        }
        else
        {
            MovieClip txt1 = txtContainer.getChildByName<MovieClip>("mc_txt");
            txt1.gotoAndStop(1);
            TextField txt = txt1.getChildByName<TextField>("txt");
            txt.text = I2.Loc.LocalizationManager.GetTermTranslation("unlocked_knight");
        }
    }

    private void CreateKnightVisual()
    {
        mKnight = new CharacterMenuAnimationWrapper(CharacterSelectVisuals.GetVisualsBySkinId(mCurrentUnlock), 1.2f, 1.2f);
        mKnight.Visual.x = OFFSETS[mCurrentUnlock].x;
        mKnight.Visual.y = OFFSETS[mCurrentUnlock].y;
        // Clearing the container first leaves only the newly built knight in it.
        mKnightContainer.removeAllChildren();
        mKnightContainer.addChild(mKnight.Visual);
        mKnight.ForceIdle();

        // The tint lookup takes the skin id minus one, for example 10 for skin 11.
        mTintedBG.colorTransform = ColorUtil.GetColorFromSkinId(mCurrentUnlock - 1);
    }

    public override void Hide()
    {
        base.Hide();
        mVisual.gotoAndStop(1);
        mKnightContainer.removeAllChildren();
    }

    public bool NeedsShowing
    {
        get
        {
            return unlockedKnights.Count > 0;
        }
    }
}
