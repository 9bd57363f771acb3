/*
 * Shows a game mode's title, team-mode text and description beside a full character picture and
 * its shadow. ForceTo applies a mode at once. SwitchMode slides both pictures out to their start
 * x; OnTweenBackFinished then swaps the texts and sprites and slides the pictures in to their end
 * x, with a whoosh sound at each half. Two flags track the two halves, so rapid switches don't
 * queue extra animations and only the latest mode is shown.
 */
using UnityEngine;
using I2.Loc;

public class LevelDescription : ChainsawBehaviour
{
    #region Constants

    private const string TWEEN_IN_FULL = "tween_in_full";
    private const string TWEEN_IN_SHADOW = "tween_in_shadow";

    #endregion

    #region Members

    /// <summary>
    /// X positions for the out-of-view start and the in-view end of the full picture and of its
    /// shadow.
    /// </summary>
    public float startXPositionFull;
    public float endXPositionFull;
    public float startXPositionShadow;
    public float endXPositionShadow;

    /// <summary>
    /// Searched in order; the first atlas that has a sprite named after the mode is used.
    /// </summary>
    public tk2dSpriteCollectionData[] possibleAtlases;

    private tk2dTextMesh mTitle;
    private tk2dTextMesh mDescription;
    private tk2dTextMesh mTeamMode;

    private GameObject mFullCharacter;
    private GameObject mShadow;

    private tk2dSprite mFullSprite;
    private tk2dSprite mShadowSprite;

    private EGameModes mCurrentMode;

    private bool mIsTweeningBack;
    private bool mIsTweeningIn;

    #endregion

    #region ChainsawBehaviour

    private void Awake()
    {
        mTitle = gameObject.GetChildByName("Title").GetComponent<tk2dTextMesh>();
        mDescription = gameObject.GetChildByName("Text").GetComponent<tk2dTextMesh>();
        mTeamMode = gameObject.GetChildByName("TeamMode").GetComponent<tk2dTextMesh>();

        mFullCharacter = gameObject.GetChildByName("Full");
        mShadow = gameObject.GetChildByName("Shadow");

        mFullSprite = mFullCharacter.GetComponent<tk2dSprite>();
        mShadowSprite = mShadow.GetComponent<tk2dSprite>();
    }

    #endregion

    #region Methods

    public void SwitchMode(EGameModes aNewMode)
    {
        // A new switch during the slide-in stops that tween, so the pictures turn around and slide
        // out again.
        if (mIsTweeningIn)
        {
            iTween.StopByName(mFullCharacter, TWEEN_IN_FULL);
            iTween.StopByName(mShadow, TWEEN_IN_SHADOW);
        }

        // Stored before the early return, so a switch made during the slide-out still shows the
        // newest mode when the slide-out ends.
        mCurrentMode = aNewMode;

        if (mIsTweeningBack)
        {
            return;
        }

        mIsTweeningBack = true;

        // Only the full picture's tween reports completion, to this object; the shadow's tween
        // uses the same 0.2 seconds, so both finish together.
        iTween.MoveTo(mFullCharacter, iTween.Hash("time", 0.2f, "x", startXPositionFull, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnTweenBackFinished", "oncompletetarget", gameObject));
        iTween.MoveTo(mShadow, iTween.Hash("time", 0.2f, "x", startXPositionShadow, "easetype", iTween.EaseType.easeInBack));

        AudioController.Play(ESound.MenuWhoosh1.ToString());
    }

    public void ForceTo(EGameModes aNewMode)
    {
        mCurrentMode = aNewMode;
        SetTextAndImages();
    }

    private void SetTextAndImages()
    {
        // Set info images
        string lGameMode = mCurrentMode.ToString();

        mFullSprite.GetComponent<Renderer>().enabled = true;
        mFullSprite.SetSprite(GetAtlasForMode(lGameMode), lGameMode);

        // Shadow sprites use the mode's name with "_shadow" appended, for example "Soccer_shadow".
        lGameMode += "_shadow";

        mShadowSprite.GetComponent<Renderer>().enabled = true;
        mShadowSprite.SetSprite(GetAtlasForMode(lGameMode), lGameMode);

        // Set info texts
        mTitle.text = LocalizationManager.GetTermTranslation("gameMode_" + mCurrentMode.ToString(), false).ToUpper();
        mTitle.Commit();

        // In the translated text, "[n]" marks a line break.
        mTeamMode.text = LocalizationManager.GetTermTranslation("gameTeamMode_" + mCurrentMode.ToString(), false).Replace("[n]", "\n").ToUpper();
        mTeamMode.Commit();

        mDescription.text = LocalizationManager.GetTermTranslation("gameDescription_" + mCurrentMode.ToString(), false).Replace("[n]", "\n").ToUpper();
        mDescription.Commit();
    }

    private tk2dSpriteCollectionData GetAtlasForMode(string aMode)
    {
        for (int i = 0; i < possibleAtlases.Length; i++)
        {
            if (possibleAtlases[i].GetSpriteDefinition(aMode) != null)
            {
                return possibleAtlases[i];
            }
        }

        // Null when no atlas has the sprite.
        return null;
    }

    private void OnTweenBackFinished()
    {
        mIsTweeningBack = false;
        SetTextAndImages();

        // The slide-in tweens are named so that SwitchMode can stop them.
        mIsTweeningIn = true;

        iTween.MoveTo(mFullCharacter, iTween.Hash("name", TWEEN_IN_FULL, "time", 0.2f, "x", endXPositionFull, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnTweenInFinished", "oncompletetarget", gameObject));
        iTween.MoveTo(mShadow, iTween.Hash("name", TWEEN_IN_SHADOW, "time", 0.2f, "x", endXPositionShadow, "easetype", iTween.EaseType.easeInBack));

        AudioController.Play(ESound.MenuWhoosh2.ToString());
    }

    private void OnTweenInFinished()
    {
        mIsTweeningIn = false;
    }

    #endregion
}
