/*
 * Holds the game's session state and its persisted data as a scene singleton, reachable through
 * Instance. Platform storage raises "StorageLoadedEvent" once per block, and OnStorageLoaded sends
 * each block name to a loader. The loader reads the block and substitutes a fresh default when
 * nothing usable is stored; for options it also applies vsync and audio volumes at once. Each Save
 * method writes one block back and then flushes storage. The class also keeps in-memory unlock
 * lists for skins and game modes, the roster of local players keyed by input instance id, and
 * plain flags that other code reads and writes.
 */
using System.Collections.Generic;
using Smooth.Algebraic;
using Smooth.Collections;
using Smooth.Slinq;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// IsMapChallenge treats any map whose scene name contains this substring as a challenge map.
    /// </summary>
    private const string PERMADEATH_STR      = "Permadeath";
    /// <summary>
    /// The two music categories take MusicVolume; every other audio category takes SoundVolume.
    /// </summary>
    private const string MUSIC_CATEGORY_NAME = "Music";
    private const string MENU_MUSIC_CATEGORY_NAME = "MenuMusic";

    /// <summary>
    /// Null until some DataManager runs Awake; a later instance's Awake replaces it.
    /// </summary>
    private static DataManager mInstance;

    private bool mHasQuitOnline;

    // Selectable data for settings stuffs
    private EAiDifficulty                    mAIDifficulty = EAiDifficulty.Medium;

    // Currently chosen level
    private MapMetaData                      mCurrentMap;

    /// <summary>
    /// Null until SetPlayers runs or the first player is added.
    /// </summary>
    private List<PlayingCharacterData>       mPlayingCharacters;

    // Data from the platform
    private KnightSquadData.ChallengeHighScores mHighScores;
    /// <summary>
    /// Null until the options block loads, and again after ClearSaves; OptionsData returns it as it
    /// is.
    /// </summary>
    private KnightSquadData.OptionsData mOptionsData;
    private KnightSquadData.GenericGameData mSaveData;

    // Multiplayer
    private bool       mOnlineLeavingHandled;
    private bool       mAllBots;
    private bool       mIsRandom;
    private bool       mJustBoughtDLC;
    private bool       mForceToSplashScreen;
    private bool       _mForceMenuAfterInviteAccept;

    /// <summary>
    /// Starts true; no code in this class changes it apart from the setter.
    /// </summary>
    private bool       mControlsSplit = true;

    /// <summary>
    /// Skin ids 0 through 7 start unlocked; these unlock lists live only in memory, and nothing
    /// here writes them to storage.
    /// </summary>
    private List<int> mUnlockedSkins = new List<int>(new int[]{0,1,2,3,4,5,6,7});
    /// <summary>
    /// The offline and online lists start with the same nine modes; UnlockGameMode with
    /// aIsOnlineToo false makes them differ.
    /// </summary>
    private List<EGameModes> mOfflineGameModes = new List<EGameModes>(new EGameModes[]{ EGameModes.Grail, EGameModes.CaptureTheFlag, EGameModes.Soccer, EGameModes.Gladiator, EGameModes.LastManStanding, EGameModes.TeamDeathmatch, EGameModes.KillThemAll, EGameModes.Domination, EGameModes.Moba });
    private List<EGameModes> mOnlineGameModes = new List<EGameModes>(new EGameModes[]{ EGameModes.Grail, EGameModes.CaptureTheFlag, EGameModes.Soccer, EGameModes.Gladiator, EGameModes.LastManStanding, EGameModes.TeamDeathmatch, EGameModes.KillThemAll, EGameModes.Domination, EGameModes.Moba });
    /// <summary>
    /// Includes modes that are not unlocked by default, and Random itself; AllGameModes returns it
    /// unfiltered.
    /// </summary>
    private List<EGameModes> mAllGameModes     = new List<EGameModes>(new EGameModes[]{ EGameModes.Grail, EGameModes.CaptureTheFlag, EGameModes.Soccer, EGameModes.Gladiator, EGameModes.LastManStanding, EGameModes.TeamDeathmatch, EGameModes.KillThemAll, EGameModes.Domination, EGameModes.Moba, EGameModes.JailBreak, EGameModes.ArmsRace, EGameModes.SerialKiller, EGameModes.SoulHunter, EGameModes.Random});

    private bool mIsOnline;

    public static DataManager Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        // Registered in Start, so a storage block that finishes loading before this runs is never
        // seen by this handler.
        GlobalEvents.RegisterEvent("StorageLoadedEvent", OnStorageLoaded);
    }

    private void OnStorageLoaded(GlobalEventObject obj)
    {
        // The object cast makes each == a reference comparison, so a block is only handled when
        // the event carries the same string object as the Name; other names are ignored.
        if (obj.parameters[1] == (object)EPlatformStorageData.OPTIONS_DATA.Name)
        {
            GetOptionsData();
        }
        else if (obj.parameters[1] == (object)EPlatformStorageData.HIGH_SCORES.Name)
        {
            GetHighScores();
        }
        else if (obj.parameters[1] == (object)EPlatformStorageData.GENERIC_SAVE_DATA.Name)
        {
            GetSaveData();
        }
    }

    private void GetSaveData()
    {
        // "as" gives null both when nothing is stored and when the stored object has another type;
        // either case falls back to an empty save.
        mSaveData = PlatformManager.Storage.GetInformation(EPlatformStorageData.GENERIC_SAVE_DATA.Name) as KnightSquadData.GenericGameData;

        if (mSaveData == null)
        {
            mSaveData = new KnightSquadData.GenericGameData();
        }
    }

    private void GetOptionsData()
    {
        mOptionsData = PlatformManager.Storage.GetInformation(EPlatformStorageData.OPTIONS_DATA.Name) as KnightSquadData.OptionsData;
        
        if (mOptionsData == null)
        {
            mOptionsData = new KnightSquadData.OptionsData();
            // Default() runs only on a fresh object; stored options are used exactly as loaded.
            mOptionsData.Default();
        }

        // Settings are reapplied on every options load, not only the first.
        SetOptions();
    }

    private void SetOptions() 
    {
        // A vSyncCount of 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = mOptionsData.VSync ? 1 : 0;

        foreach (AudioCategory cat in AudioController.Instance.AudioCategories)
        {
            // Music categories are skipped here because the next two lines give them MusicVolume
            // instead.
            if (cat.Name != MUSIC_CATEGORY_NAME && cat.Name != MENU_MUSIC_CATEGORY_NAME) AudioController.SetCategoryVolume(cat.Name, mOptionsData.SoundVolume);
        }

        AudioController.SetCategoryVolume(MUSIC_CATEGORY_NAME, mOptionsData.MusicVolume);
        AudioController.SetCategoryVolume(MENU_MUSIC_CATEGORY_NAME, mOptionsData.MusicVolume);

    }

    /// <summary>
    /// Makes the same volume assignments as SetOptions, but reads through Instance, so it needs
    /// Instance set and options loaded.
    /// </summary>
    private void InitVolumes()
    {
        AudioController.SetCategoryVolume(MUSIC_CATEGORY_NAME, Instance.OptionsData.MusicVolume);
        AudioController.SetCategoryVolume(MENU_MUSIC_CATEGORY_NAME, Instance.OptionsData.MusicVolume);

        foreach (AudioCategory cat in AudioController.Instance.AudioCategories)
        {
            if (cat.Name != MUSIC_CATEGORY_NAME && cat.Name != MENU_MUSIC_CATEGORY_NAME) AudioController.SetCategoryVolume(cat.Name, Instance.OptionsData.SoundVolume);
        }
    }

    private void GetHighScores()
    {
        mHighScores = PlatformManager.Storage.GetInformation(EPlatformStorageData.HIGH_SCORES.Name) as KnightSquadData.ChallengeHighScores;

        if (mHighScores == null)
        {
            mHighScores = new KnightSquadData.ChallengeHighScores();
            // Init runs only when nothing usable was stored.
            mHighScores.Init();
        }
    }

    /// <summary>
    /// Scans in order and returns the first non-null entry whose Map equals aMap by string value;
    /// returns null when scores are not loaded or nothing matches.
    /// </summary>
    public KnightSquadData.ChallengeHighScores.ChallengeScore GetHighScoreForMap(string aMap)
    {
        if (mHighScores == null)
        {
            return null;
        }

        for (int i = 0; i < mHighScores.Scores.Count; i++)
        {
            KnightSquadData.ChallengeHighScores.ChallengeScore score = mHighScores.Scores[i];

            if (score != null && score.Map == aMap)
            {
                return score;
            }
        }

        return null;
    }

    public void AddChallengeHighScore(KnightSquadData.ChallengeHighScores.ChallengeScore aHS)
    {
        // Nothing checks for duplicates, so a second score for the same map is appended and
        // GetHighScoreForMap keeps returning the earlier one. High scores must be loaded first.
        mHighScores.Scores.Add(aHS);
    }

    public void SaveHighScores()
    {
        // Each Save method both stores its block and flushes, so one call is enough to persist
        // that block.
        PlatformManager.Storage.SaveInformation(EPlatformStorageData.HIGH_SCORES.Name, mHighScores);
        PlatformManager.Storage.SaveToStorage();
    }
    
    public void SaveOptionsData()
    {
        PlatformManager.Storage.SaveInformation(EPlatformStorageData.OPTIONS_DATA.Name, mOptionsData);
        PlatformManager.Storage.SaveToStorage();
    }

    public void SaveGameData()
    {
        PlatformManager.Storage.SaveInformation(EPlatformStorageData.GENERIC_SAVE_DATA.Name, mSaveData);
        PlatformManager.Storage.SaveToStorage();
    }

    public void ClearSaves()
    {
        // Only drops the in-memory references: OptionsData and SaveData return null and
        // GetHighScoreForMap returns null until storage events load the blocks again.
        mSaveData = null;
        mOptionsData = null;
        mHighScores = null;
    }

    public void UnlockSkin(int aSkin)
    {
        // The Contains check keeps each id at most once, so the single Remove in LockSkin fully
        // relocks it.
        if (!mUnlockedSkins.Contains(aSkin))
        {
            mUnlockedSkins.Add(aSkin);
        }
    }

    public void LockSkin(int aSkin)
    {
        mUnlockedSkins.Remove(aSkin);
    }

    public void UnlockGameMode(EGameModes aMode, bool aIsOnlineToo)
    {
        // A mode always joins the offline list; it joins the online list only when aIsOnlineToo is
        // set. LockGameMode removes it from both.
        if (!mOfflineGameModes.Contains(aMode))
        {
            mOfflineGameModes.Add(aMode);
        }
        if (aIsOnlineToo && !mOnlineGameModes.Contains(aMode))
        {
            mOnlineGameModes.Add(aMode);
        }
    }

    public void LockGameMode(EGameModes aMode)
    {
        mOfflineGameModes.Remove(aMode);
        mOnlineGameModes.Remove(aMode);
    }

    public bool SkinIsUnlocked(int aSkin)
    {
        return mUnlockedSkins.Contains(aSkin);
    }
    public List<int> UnlockedSkins { get { return mUnlockedSkins; } }

    public bool IsGameModeUnlocked(EGameModes aMode, bool aOnline)
    {
        if (aOnline)
        {
            return mOnlineGameModes.Contains(aMode);
        }

        return mOfflineGameModes.Contains(aMode);
    }

    public List<EGameModes> UnlockedOfflineModes { get { return AddInRandomToList(mOfflineGameModes); } }
    public List<EGameModes> UnlockedOnlineModes { get { return AddInRandomToList(mOnlineGameModes); } }
    public List<EGameModes> AllGameModes { get { return mAllGameModes; } }

    /// <summary>
    /// Works on a copy, so Random is never added to the unlock lists. Each call returns a new list;
    /// the nine default modes give ten entries, with Random last.
    /// </summary>
    private List<EGameModes> AddInRandomToList(List<EGameModes> aList)
    {
        List<EGameModes> returnList = new List<EGameModes>(aList);
        returnList.Add(EGameModes.Random);

        return returnList;
    }

    public void SetPlayers(List<PlayingCharacterData> aPlayingChars)
    {
        mPlayingCharacters = aPlayingChars;
    }

    public void CreateAndAddNewPlayerData(AbstractControls aControl)
    {
        PlayingCharacterData playerData = new PlayingCharacterData();
        playerData.controlData = aControl.ControlsData;
        playerData.controlType = aControl.GetType().ToString();
        // The Unity instance id of the controls object is the key that
        // RemovePlayerDataWithInputInstanceId and GetDataFromControls match on.
        playerData.inputInstanceId = aControl.GetInstanceID();
        playerData.userName = aControl.User.UserName;
        playerData.uid = aControl.User.UID;

        AddPlayerData(playerData);
    }

    private void AddPlayerData(PlayingCharacterData aPlayingCharacterData)
    {
        // The roster is created on the first add when SetPlayers has not supplied one.
        if (mPlayingCharacters == null)
        {
            mPlayingCharacters = new List<PlayingCharacterData>();
        }

        mPlayingCharacters.Add(aPlayingCharacterData);
    }

    public void RemovePlayerDataWithInputInstanceId(int aInputInstanceId)
    {
        // Removes only the first match. The roster must already exist, or this throws.
        for (int i = 0; i < mPlayingCharacters.Count; i++)
        {
            if (mPlayingCharacters[i].inputInstanceId == aInputInstanceId)
            {
                mPlayingCharacters.RemoveAt(i);
                break;
            }
        }
    }
    
    public void ClearPlayingPlayers()
    {
        // Empties the list object itself, so any reference obtained from PlayingCharacters, or
        // passed to SetPlayers, is emptied as well.
        if (mPlayingCharacters != null) mPlayingCharacters.Clear();
    }

    public List<PlayingCharacterData> PlayingCharacters { 
        get { return mPlayingCharacters; } 
    }

    public PlayingCharacterData GetDataFromControls(AbstractControls aControls)
    {
        // This is the same id that CreateAndAddNewPlayerData stored as inputInstanceId.
        int instanceId = aControls.GetInstanceID();

        // want to find the one whose inputInstanceId matches ours
        // do this using a lambda statement
        var slinq = mPlayingCharacters.Slinq();

        // instanceId is passed as the second argument and reaches the lambda as idToFind, so the
        // lambda captures nothing. Returns the default value when no player matches.
        return slinq.FirstOrDefault(
            // lambda statement in Smooth Functional Extensions for Linq
            // these can make life easier, but harder to debug
            (data, idToFind) => data.inputInstanceId == idToFind, 
            instanceId
        );
    }

    public EAiDifficulty AIDifficulty
    {
        get { return mAIDifficulty; }
        set { mAIDifficulty = value; }
    }

    public MapMetaData CurrentMap
    {
        get { return mCurrentMap; }
        set { mCurrentMap = value; }
    }

    public KnightSquadData.OptionsData OptionsData
    {
        get { return mOptionsData; }
    }

    public KnightSquadData.GenericGameData SaveData
    {
        get { return mSaveData; }
    }

    public bool IsMapChallenge
    {
        // Needs a current map; for example, a scene name containing "Permadeath" anywhere returns
        // true.
        get { return mCurrentMap.mapScene.Contains(PERMADEATH_STR); }
    }

    public bool IsOnline 
    {
        get { return mIsOnline; }
        set { mIsOnline = value; }
    }

    public bool OnlineLeavingHandled
    {
        get { return mOnlineLeavingHandled; }
        set { mOnlineLeavingHandled = value; }
    }

    public bool AllBots
    {
        get { return mAllBots; }
        set { mAllBots = value; }
    }
    public bool IsRandom
    {
        get { return mIsRandom; }
        set { mIsRandom = value; }
    }

    public bool ForceToSplashScreen
    {
        get { return mForceToSplashScreen; }
        set { mForceToSplashScreen = value; }
    }

    public bool ForceMenuAfterInviteAccept
    {
        get { return _mForceMenuAfterInviteAccept; }
        set { _mForceMenuAfterInviteAccept = value; }
    }

    public bool JustBoughtDlc
    {
        get { return mJustBoughtDLC; }
        set { mJustBoughtDLC = value; }
    }

    public bool HasQuitOnline
    {
        get { return mHasQuitOnline; }
        set { mHasQuitOnline = value; }
    }

    public bool ControlsSplit
    {
        get { return mControlsSplit; }
        set { mControlsSplit = value; }
    }
}
