/*
 * Presents the end-of-game winner: banner texts plus either a team clip or the winning skin's
 * clip, animated through a chain of frame-labelled states. ShowWinner or ShowChallengeWinner fills
 * mTexts and builds mKnight, then passes the color id to the base Show. AdditionalLogic attaches
 * the knight, and the Flash label callback registered in Start starts a per-frame listener that
 * fires effects and sound. Despawn tears the knight down and returns the object to
 * UIFeedbackSpawner after 0.2 s.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using MovieClip = pumpkin.display.MovieClip;

public class WinGameFeedback : AbstractGoalFeedback
{

    /// <summary>
    /// Frame labels of the knight clip. The chain runs StillFlash, then IdleToSelected, then
    /// SelectedIdle.
    /// </summary>
    private const string STILL_FLASH = "StillFlash";
    private const string IDLE_TO_SELECTED = "IdleToSelected";
    private const string MOVIECLIP_PREFIX = "Art/FLA/TeamWinFeedback.swf:";
    private const string BLUE_TEAM = "blue_team";
    private const string RED_TEAM = "red_team";
    /// <summary>
    /// DespawnLater and HackShow are method names passed to Invoke, so they must match those
    /// methods exactly.
    /// </summary>
    private const string DESPAWN_LATER = "DespawnLater";
    private const string KNIGHT = "knight";
    private const string VISUAL = "visual";
    private const string FLASH = "Flash";
    private const string IDLE = "Idle";
    private const string SELECTED_IDLE = "SelectedIdle";
    private const string HACK_SHOW = "HackShow";

    private const string SQUAD = "feedback_squad";
    private const string KNIGHT_CAPS = "feedback_knight";
    private const string WINS = "feedback_wins";

    protected MovieClip mKnightContainer;
    protected MovieClip mKnight;
    protected MovieClip mAdditional;

    protected MovieClip mCurrentKnightAnim;

    protected bool mIsTeam;
    private bool mIsAnimSoundPlayed;

    /// <summary>
    /// Holds the label from the previous frame, so each label's event fires once when it is entered
    /// rather than on every frame it is current.
    /// </summary>
    string mLastAnimLabel = string.Empty;

    protected int mWinnerColorId;

    private AudioObject mCharacterSound;

    public WinGameFeedback()
    {

    }

    protected override void Start()
    {
        mHasDarkTexts = true;

        // Placeholder texts for the first team color, squad and wins are in place before
        // base.Start runs; ShowWinner supplies the real ones.
        mTexts = new List<string>();
        mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.TEAMS_COLOR_TEXT[0]));
        mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(SQUAD));
        mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(WINS));
        base.Start();

        for (int i = 0; i < mTxtContainers.Count; i++)
        {
            mTxtContainers[i].visible = false;
        }


        // Starts the knight animations when the main clip reaches its Flash label.
        mLabelCallbacks.Add(FLASH, PlayKnightAnimations);
    }

    protected void PlayKnightAnimations()
    {
        mIsAnimSoundPlayed = false;

        mKnight.addEventListener(CEvent.ENTER_FRAME, OnKnightEnterFrame);
        mKnight.gotoAndStop(STILL_FLASH);

        mCurrentKnightAnim = mKnight.getChildByName<MovieClip>(VISUAL);
        mCurrentKnightAnim.gotoAndPlay(1);
    }

    /// <summary>
    /// Runs every frame. It dispatches a label event when the inner animation enters a new label
    /// and plays the win sound on the first frame. On the inner clip's last frame it moves the
    /// outer knight one step along the StillFlash, IdleToSelected, SelectedIdle chain and restarts
    /// the visual child; SelectedIdle has no next step.
    /// </summary>
    protected void OnKnightEnterFrame(CEvent aEvent)
    {
        if (!string.IsNullOrEmpty(mCurrentKnightAnim.currentLabel) && mCurrentKnightAnim.currentLabel != mLastAnimLabel)
        {
            HandleAnimEvent(mCurrentKnightAnim.currentLabel);

        }

        mLastAnimLabel = mCurrentKnightAnim.currentLabel;

        if (!mIsAnimSoundPlayed)
        {
            mIsAnimSoundPlayed = true;
            PlayAnimSound();
        }

        if (mCurrentKnightAnim.currentFrame >= mCurrentKnightAnim.getTotalFrames())
        {
            if (mKnight.currentLabel == STILL_FLASH)
            {
                mKnight.gotoAndStop(IDLE_TO_SELECTED);

                mCurrentKnightAnim = mKnight.getChildByName<MovieClip>(VISUAL);
                mCurrentKnightAnim.gotoAndPlay(1);
            }
            else if (mKnight.currentLabel == IDLE_TO_SELECTED)
            {
                mKnight.gotoAndStop(SELECTED_IDLE);

                mCurrentKnightAnim = mKnight.getChildByName<MovieClip>(VISUAL);
                mCurrentKnightAnim.gotoAndPlay(1);
            }
        }

    }

    private void PlayAnimSound()
    {
        // Team games choose the squad sound by color id: 1 is blue and any other id is red. Solo
        // wins play the winner's select sound and then the Wins sound.
        if (mIsTeam)
        {
            if (mWinnerColorId == 1)
            {
                AudioController.Play(ESound.BlueSquadWins.ToString());

            }
            else
            {
                AudioController.Play(ESound.RedSquadWins.ToString());
            }
        }
        else
        {
            mCharacterSound = AudioController.Play("Select_" + mWinnerColorId);
            // The character clip's length is passed as the delay argument, so Wins starts after
            // the knight's name.
            AudioController.Play(ESound.Wins.ToString(), 1, mCharacterSound.clipLength, 0);
        }
    }

    /// <summary>
    /// Maps label names on the knight animation to effects and ignores unknown labels. Every effect
    /// except shake uses mAdditional, which is assigned only in the solo and challenge paths.
    /// </summary>
    private void HandleAnimEvent(string aLabelEvent)
    {
        switch (aLabelEvent)
        {
            case "shake":
                DoCameraShake();
                break;
            case "hiderays":
                HideRays();
                break;
            case "showrays":
                ShowRays();
                break;
            case "spawnsmoke":
                SpawnSmoke();
                break;
            case "showstars2":
                ShowStars(new int[] { 2 });
                break;
            case "showstars1":
                ShowStars(new int[] { 1, 2 });
                break;
            case "showstars3":
                ShowStars(new int[] { 1, 2, 3 });
                break;
            case "hidestars":
                HideStars();
                break;
            default:
                break;
        }
    }

    private void HideStars()
    {
        mAdditional.gotoAndPlay("hide");
    }

    /// <summary>
    /// Shows exactly the listed stars among stars1 to stars3 and stops the rest. For example,
    /// showstars1 passes {1, 2}, so stars1 and stars2 play while stars3 is hidden and stopped;
    /// stars already playing are not restarted.
    /// </summary>
    private void ShowStars(int[] starsToShow)
    {

        mAdditional.gotoAndStop(1);

        mAdditional.visible = true;

        for (int a = 1; a <= 3; a++)
        {
            bool found = false;
            for (int b = 0; b < starsToShow.Length; b++)
            {
                if (starsToShow[b] == a)
                {
                    found = true;
                    break;
                }
            }

            MovieClip star = mAdditional.getChildByName<MovieClip>("stars" + a);

            star.visible = found;

            if (found && !star.isPlaying)
            {
                star.gotoAndPlay(1);
            }
            else if (!found)
            {
                star.stop();
            }

        }
    }

    private void ShowRays()
    {
        mAdditional.gotoAndPlay("showrays");
        mAdditional.visible = true;
    }

    private void HideRays()
    {
        mAdditional.gotoAndPlay("hiderays");
    }

    private void DoCameraShake()
    {

        GameObject mainCam = Camera.main.gameObject;
        // Shakes the main camera for 0.4 s by up to 0.2 units on x and y.
        iTween.ShakePosition(mainCam, iTween.Hash("time", 0.4f, "amount", new Vector3(0.2f, 0.2f, 0f)));
    }

    private void SpawnSmoke()
    {

        mAdditional.gotoAndPlay(1);
        mAdditional.playAll();
        mAdditional.visible = true;
    }

    protected override void OnEndReached()
    {
        mVisual.stop();
    }

    protected override void AdditionalLogic(int aColorId)
    {
        base.AdditionalLogic(aColorId);

        // Needs mKnight to have been built by ShowWinner or ShowChallengeWinner, because Despawn
        // sets it to null.
        mKnightContainer.addChild(mKnight);

        mKnight.gotoAndStop(STILL_FLASH);
    }

    protected override void GetParts()
    {
        base.GetParts();

        mKnightContainer = mVisual.getChildByName<MovieClip>(KNIGHT);

    }

    /// <summary>
    /// Detaches and hides the knight, removes its frame listener and clears the references, so the
    /// next show call must build them again. The object itself goes back to the spawner 0.2 s
    /// later.
    /// </summary>
    public void Despawn()
    {
        mKnightContainer.removeAllChildren();
        mKnight.removeAllEventListeners(CEvent.ENTER_FRAME);
        mKnight.visible = false;
        mCurrentKnightAnim.visible = false;
        mCurrentKnightAnim = null;
        mKnight = null;

        for (int i = 0; i < mTxtContainers.Count; i++)
        {
            mTxtContainers[i].visible = false;
        }

        Invoke(DESPAWN_LATER, .2f);
    }

    private void DespawnLater()
    {
        UIFeedbackSpawner.Instance.DespawnFeedback(transform);
    }

    public void ShowWinner(int aColorId)
    {
        mWinnerColorId = aColorId;
        mIsTeam = DataManager.Instance.CurrentMap.teamGame;

        if (mTexts == null)
        {
            mTexts = new List<string>();
        }

        mTexts.Clear();
        // Team wins get three lines; for example, color 1 gives TEAMS_COLOR_TEXT[0], the squad
        // term and the wins term. Solo wins get two; for example, color 3 gives SKINS_NAME[2] and
        // the wins term.
        if (mIsTeam)
        {
            mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.TEAMS_COLOR_TEXT[aColorId == 1 ? 0 : 1]));
            mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(mIsTeam ? SQUAD : KNIGHT_CAPS));
        }
        else
        {
            mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[aColorId - 1]));
        }
        mTexts.Add(I2.Loc.LocalizationManager.GetTermTranslation(WINS));

        if (mIsTeam)
        {
            mKnight = new MovieClip(MOVIECLIP_PREFIX + (aColorId == 1 ? BLUE_TEAM : RED_TEAM));
            mKnight.scaleX = .75f;
            mKnight.scaleY = .75f;
        }
        else
        {
            mKnight = new MovieClip(CharacterSelectVisuals.GetVisualsBySkinId(aColorId).VisualPath);

            // The optional "additional" child holds rays, stars and smoke; it starts stopped and
            // hidden until a label event shows it.
            mAdditional = mKnight.getChildByName<MovieClip>("additional");
            if (mAdditional != null)
            {
                mAdditional.stop();
                mAdditional.visible = false;
            }
        }


        Show(aColorId);
    }

    /// <summary>
    /// Reveals the clip 0.05 s later through HackShow, which shows the texts and renderer and
    /// restarts the clip from frame 1.
    /// </summary>
    public override void Show()
    {
        mVisual.visible = false;
        Invoke(HACK_SHOW, .05f);
    }

    private void HackShow()
    {

        for (int i = 0; i < mTxtContainers.Count; i++)
        {
            mTxtContainers[i].visible = true;
        }
        mVisual.visible = true;
        mRenderer.enabled = true;

        mVisual.gotoAndPlay(1);
    }

    /// <summary>
    /// Works like the solo path of ShowWinner, but the caller's texts are used as given without
    /// translation, and there is no team check.
    /// </summary>
    public void ShowChallengeWinner(int aColorId, string aText1, string aText2, string aText3)
    {
        mWinnerColorId = aColorId;
        mIsTeam = false;

        if (mTexts == null)
        {
            mTexts = new List<string>();
        }

        mTexts.Clear();
        mTexts.Add(aText1);
        mTexts.Add(aText2);
        mTexts.Add(aText3);

        mKnight = new MovieClip(CharacterSelectVisuals.GetVisualsBySkinId(aColorId).VisualPath);

        mAdditional = mKnight.getChildByName<MovieClip>("additional");
        if (mAdditional != null)
        {
            mAdditional.stop();
            mAdditional.visible = false;
        }


        Show(aColorId);
    }
}
