/*
 * Base objective for single-player challenge levels: it binds to a player character, turns that
 * player's controls on when play starts, and records the outcome. InitGame must run before
 * StartGame, because StartGame writes through the PlayerControls reference that InitGame caches.
 * ChallengeCompleteAchievement unlocks the platform achievement for one EChallenges value, records
 * the completed challenge id and then saves. Win marks the objective won and finished and tells
 * LevelManager that a challenge was completed.
 */
using UnityEngine;

public class AbstractChallengeLevelObjective : AbstractLevelObjective
{
    protected bool mIsGameStarted = false;
    protected Character mPlayer;
    protected PlayerControls mPlayerControls;
    protected bool mGameWon = false;
    /// <summary>
    /// Stays true until a subclass has done its one-time work on the first StartGame, as
    /// BossLevelObjective does with its timer.
    /// </summary>
    protected bool mIsFirstStart = true;
	
    public override void InitGame()
    {
        base.InitGame();

        // Keeps a player that is already assigned; otherwise it takes the first character from
        // CharacterManager.
        if (mPlayer == null)
            mPlayer = CharacterManager.Instance.Characters[0];

        // Cached here for StartGame, which enables these controls.
        mPlayerControls = mPlayer.GetComponent<PlayerControls>();
    }
	
    public override void StartGame()
    {
        base.StartGame();

        mPlayerControls.mIsEnabled = true;
        mIsGameStarted = true;
    }

    /// <summary>
    /// Each case unlocks the platform achievement for the player's controls and stores that
    /// challenge's completion id. A value with no case records nothing but still reaches the save
    /// below.
    /// </summary>
    public void ChallengeCompleteAchievement(EChallenges aChallenge)
    {
        switch (aChallenge)
        {
            case EChallenges.NEST:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.NEST_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_02");
                break;
            case EChallenges.WORM:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.WORMS_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_03");
                break;
            case EChallenges.TROLL:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.TROLLS_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_04");
                break;
            case EChallenges.DRAGON:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.DRAGONS_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_05");
                break;
            case EChallenges.CRYSTALOR:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.CRYSTALOR_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_06");
                break;
            case EChallenges.DARK_KNIGHTS:
                PlatformManager.Achievements.UnlockAchievement(mPlayer.Controls, EPlatformAchievement.DARK_KNIGHTS_CHALLENGE);
                DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_01");
                break;
        }

        // Writes the save data so the recorded completion persists.
        DataManager.Instance.SaveGameData();
    }

    public void Win()
    {
        mGameWon = true;
        // Sets the base class's finished flag as well as this class's won flag.
        mGameIsFinished = true;

        LevelManager.Instance.mHasCompletedChallenge = true;
    }

    public bool Won
    {
        get
        {
            return mGameWon;
        }
    }
}
