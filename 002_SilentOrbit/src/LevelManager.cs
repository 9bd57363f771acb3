/*
 * Runs one match in the scene. It adds a level objective component chosen by the current map's
 * game mode and sets it up from that mode's condition value. It unmutes and hides the loading
 * transition, then runs a countdown before starting the objective. After that it polls the
 * objective every frame until it reports the game finished. On finish it kills all characters and,
 * except in Permadeath, waits for final scores. It then shows win, draw or wipeout feedback and,
 * after a delay, shows the transition and opens a leaderboard or stats screen. Quitting from the
 * menu leaves through a separate path that shows the transition and waits for the Bolt shutdown
 * event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Smooth.Slinq;
using System;

/// <summary>
/// Reached through the static Instance; other code subscribes to its events and calls its public
/// start, round, music and quit methods.
/// </summary>
public class LevelManager : ChainsawBehaviour
{
    /// <summary>
    /// Invoked in DoStartGame once the countdown has ended, unless a party invite was accepted.
    /// </summary>
    public event Action OnGameStart;
    /// <summary>
    /// Raised once after the loading transition hides; all subscribers are then dropped, so later
    /// subscriptions never fire.
    /// </summary>
    public event Action OnGameLoaded;
    /// <summary>
    /// Raised both when the objective finishes the game and when the player quits from the menu.
    /// </summary>
    public event Action OnExitGame;
    /// <summary>
    /// Fired through PlayerKilledSomeone with the killer.
    /// </summary>
    public event Action<Character> OnPlayerKilled;

    /// <summary>
    /// Substring looked for in the map scene name to choose the Permadeath end status.
    /// </summary>
    private const string PERMADEATH = "Permadeath";

    /// <summary>
    /// Overwritten by every Awake and never cleared, so it refers to the most recently awakened
    /// manager.
    /// </summary>
    private static LevelManager mInstance;

    private WinGameFeedback mWinFeedback;
    private SimpleTextFeedback mDrawFeedback;

    private bool mLeaving;
    private bool mGameFinished;
    /// <summary>
    /// Public and only read here, in GoBackToLevelSelect, where false shortens the Permadeath end
    /// delay from 5 to 2 seconds.
    /// </summary>
    public bool mHasCompletedChallenge;

    /// <summary>
    /// Stays null when the game mode hits the default case, since no component is added then.
    /// </summary>
    private AbstractLevelObjective mObjective;

    private Camera mMainCamera;
    private bool mGameStarted;

    private bool mIsUnicornMusicPlaying;

    /// <summary>
    /// When true, DoStartGame does nothing and TransitionShown skips the leaderboard, stats and
    /// stat updates.
    /// </summary>
    private bool mIsGameInviteAccepted;

    private Countdown mCountdown;

    private bool mGameLoaded;

    private void Awake()
    {
        mInstance = this;

        // Audio stays muted while the level loads; HideTransition sets it back to 1.
        AudioController.SetGlobalVolume( 0 );

        mIsGameInviteAccepted = false;
    }

    /// <summary>
    /// Sets the invite flag; nothing here clears it after Awake.
    /// </summary>
    private void OnActivationPartyInviteAccept( GlobalEventObject obj )
    {
        mIsGameInviteAccepted = true;
    }

    private void Start()
    {
        // Runs in Start so the objective exists before the first Update, which reads
        // mObjective.GameFinished.
        InitializeLevelWithGameMode();
        // Finds the camera by GameObject name, so the scene needs an object called "Main Camera"
        // with a Camera component.
        mMainCamera = GameObject.Find( "Main Camera" ).GetComponent< Camera >();

        mCountdown = FindObjectOfType< Countdown >();
    }

    private void InitializeLevelWithGameMode()
    {
        // Each case reads GameConditionsManager.GameConditions with this mode as the key, so that
        // entry has to exist.
        EGameModes gameMode = DataManager.Instance.CurrentMap.gameMode;

        switch( gameMode )
        {
            // These six modes share the timed objective, and the condition value becomes its game
            // time.
            case EGameModes.Grail:
            case EGameModes.CaptureTheFlag:
            case EGameModes.TeamDeathmatch:
            case EGameModes.Gladiator:
            case EGameModes.Domination:
            case EGameModes.SoulHunter:
                mObjective = gameObject.AddComponent< TimedLevelObjective >();
                ( mObjective as TimedLevelObjective ).gameTime = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.LastManStanding:
                mObjective = gameObject.AddComponent< LastManStandingLevelObjective >();
                ( mObjective as LastManStandingLevelObjective ).numberOfRounds = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.Permadeath:
            // Permadeath uses the scene name: a name containing "Permadeath_01" gets the
            // Permadeath objective, and any other gets the boss objective.
            if (DataManager.Instance.CurrentMap.mapScene.Contains("Permadeath_01"))
                mObjective = gameObject.AddComponent< PermadeathLevelObjective >();                
            else
                mObjective = gameObject.AddComponent< BossLevelObjective>();
                break;
            case EGameModes.KillThemAll:
                // The object is reached through a TimedLevelObjective cast, so the condition value
                // is set as its game time.
                mObjective = gameObject.AddComponent< KillThemAllLevelObjective >();
                ( mObjective as TimedLevelObjective ).gameTime = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.Moba:
                mObjective = gameObject.AddComponent< MobaLevelObjective >();
                ( mObjective as MobaLevelObjective ).CrystalLife = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.JailBreak:
                mObjective = gameObject.AddComponent< JailBreakLevelObjective >();
                ( mObjective as JailBreakLevelObjective ).roundsToWin = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.ArmsRace:
                mObjective = gameObject.AddComponent< ArmsRaceLevelObjective >();
                ( mObjective as ArmsRaceLevelObjective ).mKillCountForNextWeapon = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.SerialKiller:
                mObjective = gameObject.AddComponent< SerialKillerLevelObjective >();
                ( mObjective as SerialKillerLevelObjective ).mKillCountForEachCharacter = GameConditionsManager.GameConditions[ gameMode ].ConditionValue;
                break;
            case EGameModes.Soccer:
                mObjective = gameObject.AddComponent< SoccerLevelObjective >();
                (mObjective as TimedLevelObjective).gameTime = GameConditionsManager.GameConditions[gameMode].ConditionValue;
                break;
            default:
                // Only logs; no objective is attached.
                Debug.Log("UNSUPPORTED GAME MODE!!!!!");
                break;
        }
    }

    // -- HANDLE TRANSITION -- //
    public void HideTransition()
    {
        // Undoes the mute set in Awake.
        AudioController.SetGlobalVolume( 1 );
        // Subscribes before Hide so the end event is not missed, and OnTransitionHidden
        // unsubscribes to keep this one-shot.
        Transition.Instance.TransitionEndReached += OnTransitionHidden;
        Transition.Instance.Hide();

        Debug.Log( "CALLED HIDE TRANSITION" );
    }

    private void OnTransitionHidden()
    {
        Debug.Log( "TRANSITION WAS HIDDEN!" );

        Transition.Instance.TransitionEndReached -= OnTransitionHidden;

        // GameLoaded turns true here, only after the transition has finished hiding.
        mGameLoaded = true;
        OnGameLoaded.Raise();
        OnGameLoaded = null;

        // Tells only the server that this client has finished loading.
        GameTotallyReady gtr = GameTotallyReady.Create( Bolt.GlobalTargets.OnlyServer );
        gtr.Send();
    }

    // -- COUNTDOWN -- //
    public void StartCountdown()
    {
        // The first start resets the music, while StartNewRound skips that step.
        StartCoroutine( HandleCountdown( true ) );
    }

    public void StartNewRound()
    {
        StartCoroutine( HandleCountdown( false ) );
    }

    /// <summary>
    /// Clears menu data and deselects every menu player, optionally waits 0.5 s and starts the
    /// playlist, then calls InitGame. After one more second it plays the countdown, with
    /// DoStartGame as its completion callback. For example, with resetMusic the countdown begins
    /// about 1.5 s after the call; without it, about 1 s.
    /// </summary>
    private IEnumerator HandleCountdown( bool resetMusic )
    {
        if( LevelMenuData.Instance != null )
        {
            LevelMenuData.Instance.DestroyData();
        }

        if ( PlayerMenuData.AllMenuPlayerData != null )
        {
            Slinqable.Slinq( PlayerMenuData.AllMenuPlayerData )
                .ForEach( ( data ) =>
                {
                    data.ChangeCharacterSelected( false );
                } );
        }

        if ( resetMusic )
        {
            yield return new WaitForSeconds( 0.5f );
            AudioController.PlayMusicPlaylist();
        }

        // InitGame always runs before the countdown, and StartGame only runs after it ends.
        mObjective.InitGame();

        yield return new WaitForSeconds( 1 );

        mCountdown.Play( DoStartGame );
    }

    private void DoStartGame()
    {
        // An accepted invite stops the match from starting: no event, no StartGame, and
        // GameStarted stays false.
        if( !mIsGameInviteAccepted )
        {
            // Marked false while a match is running; OnGameFinished sets it back to true.
            DataManager.Instance.OnlineLeavingHandled = false;
            if( OnGameStart != null )
                OnGameStart();

            mObjective.StartGame();
            mGameStarted = true;
        }
    }

    public void PlayUnicornMusic()
    {
        // The flag stops repeated calls from restarting the track.
        if( !mIsUnicornMusicPlaying )
        {
            mIsUnicornMusicPlaying = true;
            AudioController.StopMusic();
            AudioController.Play( "UnicornMusic" );
        }
    }

    public void StopUnicornMusic()
    {
        if( mIsUnicornMusicPlaying )
        {
            mIsUnicornMusicPlaying = false;
            AudioController.Stop( "UnicornMusic" );

            // After the game has finished the playlist is not resumed, so the end-game audio is
            // not covered.
            if( !GameFinished )
                AudioController.PlayMusicPlaylist();
        }
    }

    // -- FINISH GAME -- //
    private void OnGameFinished()
    {
        // Reached once per match, from Update, because mGameFinished is set right after.
        OnExitGame.Raise();
        DataManager.Instance.OnlineLeavingHandled = true;
        mGameFinished = true;

        // Fades out all audio over 1.5 s, then plays the end-game sound.
        AudioController.StopAll( 1.5f );
        AudioController.Play( ESound.EndGame.ToString() );

        ChangeEndGameStatus();

        StartCoroutine( WaitForFinish() );
    }

    private void ChangeEndGameStatus()
    {
        // Chooses the status from the scene name rather than from the game mode.
        GameStatus.SetGameStatus( DataManager.Instance.CurrentMap.mapScene.Contains( PERMADEATH ) ? EGameStatus.PermadeathEnd : EGameStatus.PVPEnd );
    }

    private IEnumerator WaitForFinish()
    {
        // Permadeath fetches offline character data and goes on at once. Other modes broadcast
        // final scores and yield one frame at a time until all of them have arrived.
        if ( DataManager.Instance.CurrentMap.gameMode == EGameModes.Permadeath )
        {
            CharacterManager.Instance.MegakillAll();
            CharacterManager.Instance.FetchOfflineCharacterData();
        }
        else
        {
            CharacterManager.Instance.MegakillAll();
            CharacterManager.Instance.BroadcastFinalScores();

            while ( !CharacterManager.Instance.HasReceivedAllFinalScores() )
            {
                yield return null;
            }

        }

        FinishGameDependingOnGameMode();

        StartCoroutine( GoBackToLevelSelect() );
    }

    private void FinishGameDependingOnGameMode()
    {
        MapMetaData mapData = DataManager.Instance.CurrentMap;

        // Unpauses so the end feedback and the waits that follow can run.
        PauseManager.Instance.DoUnpause( false );

        // All end feedback spawns at the position of the "CenteredFeedbacks" object, which must
        // exist in the scene.
        Vector3 centerPos = GameObject.Find( "CenteredFeedbacks" ).transform.position;
        Character winner = CharacterManager.Instance.GetWinningCharacter();

        if ( mapData.gameMode == EGameModes.Permadeath )
        {
            AbstractChallengeLevelObjective challengeObj = mObjective as AbstractChallengeLevelObjective;
            if ( challengeObj.Won )
            {
                // The color id is SkinId plus one, so skin 0 gives color 1.
                ShowChallengeWinFeedback( winner.SkinId + 1, centerPos, EGameModes.Permadeath );
            }
            else
            {
                AudioController.Play( ESound.WipedOut.ToString() );
                ShowDrawWipeout( LocalizationManager.GetTermTranslation( "challenge_wiped_out" ), centerPos );
            }

        }
        else if( mapData.teamGame )
        {
            if( TeamUtil.IsGameDraw() )
            {
                AudioController.Play( ESound.Draw.ToString() );
                ShowDrawWipeout( LocalizationManager.GetTermTranslation( "feedback_draw" ), centerPos );
            }
            else
                ShowWinFeedbackTeam( winner.TeamId == 1 ? 1 : 4, centerPos );
        }
        else
        {
            ShowWinFeedbackKnight( winner.SkinId + 1, centerPos );
        }
    }

    private void ShowDrawWipeout( string aText, Vector3 centerPos )
    {
        GameObject feedbackMono = UIFeedbackSpawner.Instance.RequestFeedback( EFeedbacks.DRAW_WIPED_OUT.Name, centerPos );
        mDrawFeedback = feedbackMono.GetComponent< SimpleTextFeedback >();
        mDrawFeedback.ShowText( aText );
    }

    private void ShowChallengeWinFeedback( int aColorId, Vector3 centerPos, EGameModes aGameMode )
    {
        GameObject feedbackMono = UIFeedbackSpawner.Instance.RequestFeedback( EFeedbacks.WIN_GAME.Name, centerPos );
        mWinFeedback = feedbackMono.GetComponent< WinGameFeedback >();

        // Takes two characters starting at index 11 of the scene name as the localization term
        // suffix. If those characters are "03", the terms become "challenge_win_text_1_03" and so
        // on. The name must be at least 13 characters long.
        string mapScene = DataManager.Instance.CurrentMap.mapScene.Substring( 11, 2 );

        mWinFeedback.ShowChallengeWinner( aColorId, LocalizationManager.GetTermTranslation( "challenge_win_text_1_" + mapScene ),
                                                    LocalizationManager.GetTermTranslation( "challenge_win_text_2_" + mapScene ),
                                                    LocalizationManager.GetTermTranslation( "challenge_win_text_3_" + mapScene ) );
    }

    private void ShowWinFeedbackKnight( int aColorId, Vector3 centerPos )
    {
        GameObject feedbackMono = UIFeedbackSpawner.Instance.RequestFeedback( EFeedbacks.WIN_GAME_KNIGHT_FEEDBACK.Name, centerPos );
        mWinFeedback = feedbackMono.GetComponent< WinGameFeedback >();
        mWinFeedback.ShowWinner( aColorId );
    }

    private void ShowWinFeedbackTeam( int aColorId, Vector3 centerPos )
    {
        GameObject feedbackMono = UIFeedbackSpawner.Instance.RequestFeedback( EFeedbacks.WIN_GAME.Name, centerPos );
        mWinFeedback = feedbackMono.GetComponent< WinGameFeedback >();
        mWinFeedback.ShowWinner( aColorId );
    }

    private IEnumerator GoBackToLevelSelect()
    {
        // Default wait before the transition; a Permadeath run whose challenge is not completed
        // waits 2 s instead.
        float timeBeforeEnd = 5f;
        EGameModes gameMode = DataManager.Instance.CurrentMap.gameMode;

        if ( gameMode == EGameModes.Permadeath )
        {
            // Stops the HUD that matches the objective picked for this scene in
            // InitializeLevelWithGameMode.
            if(DataManager.Instance.CurrentMap.mapScene.Contains("Permadeath_01"))
            PermadeathHUD.Instance.StopTimer();
            else
            BossHud.Instance.StopTimer();  

            if ( !mHasCompletedChallenge )
            {
                timeBeforeEnd = 2f;
            }
        }

        yield return new WaitForSeconds( timeBeforeEnd );

        // Subscribes before Show, and TransitionShown unsubscribes itself.
        Transition.Instance.TransitionIdleReached += TransitionShown;
        Transition.Instance.Show();
    }

    /// <summary>
    /// Called once the transition is fully shown. It despawns the win feedback, then opens the
    /// leaderboard for Permadeath, or the stats screen for other modes.
    /// </summary>
    protected virtual void TransitionShown()
    {
        Transition.Instance.TransitionIdleReached -= TransitionShown;

        if( mWinFeedback != null )
        {
            mWinFeedback.Despawn();
            mWinFeedback = null;
        }
        if( !mIsGameInviteAccepted )
        {
            EGameModes curGameMode = DataManager.Instance.CurrentMap.gameMode;
            if( curGameMode == EGameModes.Permadeath )
            {
                LeaderboardsHelper.ShowLeaderboard();
            }
            else
            {
                // The stat name comes from the enum name, for example "ModeSoccerGameFinished" for
                // Soccer.
                string trackedStatName = "Mode" + curGameMode.ToString() + "GameFinished";
                ETrackedStat trackedStat = ETrackedStat.GetStatByName( trackedStatName );
                // Adds 1 to that stat for each signed-in user; the stat is passed in as the second
                // lambda argument.
                Slinqable.Slinq(PlatformManager.Users.SignedInUsers).ForEach(
                    (PlatformUser user, ETrackedStat passedStat) =>
                    {
                        PlatformManager.StatsTracker.UpdateStatForPlayer( user, passedStat, 1 );
                    }, trackedStat );

                BaseStatsScreen.Instance.Show();
            }
        }
    }

    private void Update()
    {
        // After QuitGame, polling stops, so the normal finish path is never taken.
        if( mLeaving ) return;

        if( mObjective.GameFinished && !mGameFinished )
        {
            OnGameFinished();
        }
    }

    // -- DELEGATES -- //
    public void PlayerKilledSomeone( Character aKiller )
    {
        if( OnPlayerKilled != null )
            OnPlayerKilled( aKiller );
    }

    // -- LEAVING OPTIONS (MENU) -- //
    public void QuitGame()
    {
        // The quit path raises the exit event itself and sets mGameFinished so the finish logic in
        // Update stays inactive.
        if( OnExitGame != null )
            OnExitGame();

        AudioController.StopAll( 1.5f );

        mGameFinished = true;
        ControlsManager.Instance.SetAllAutoClear( true );

        // Network teardown waits until the transition fully covers the screen.
        Transition.Instance.TransitionIdleReached += LevelSelectHack;
        Transition.Instance.Show();

        mLeaving = true;
    }

    private void LevelSelectHack()
    {
        Transition.Instance.TransitionIdleReached -= LevelSelectHack;

        // Registered before ClearConnection so the shutdown event can't be missed; the handler
        // unregisters itself.
        GlobalEvents.RegisterEvent( "BoltShutdownDoneEvent", OnBoltShutdownDone );
        KSNetworkUtils.ClearConnection();
    }

    private void OnBoltShutdownDone( GlobalEventObject obj )
    {
        GlobalEvents.UnregisterEvent( "BoltShutdownDoneEvent", OnBoltShutdownDone );

        // Returns to the menus only when offline; when online, this handler does nothing further.
        if( !DataManager.Instance.IsOnline )
        {
            MenuNavigator.Instance.GoBackToMenus();
        }
    }

    // -- GETTERS -- //
    public bool GameFinished { get { return mGameFinished; } }
    public Camera MainCamera { get { return mMainCamera; } }
    public bool GameStarted { get { return mGameStarted; } }

    public AbstractLevelObjective Objective { get { return mObjective; } }

    public bool LeavingGame { get { return mLeaving; } }

    public bool GameLoaded
    {
        get { return mGameLoaded; }
    }

    public static LevelManager Instance
    {
        get { return mInstance; }
    }
}
