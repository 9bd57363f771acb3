/*
 * A local level setup menu whose game mode, bot difficulty, level and condition selectors are
 * found among its children. Show picks the controls that drive it and sets the prompt bar. Confirm
 * saves the choices into DataManager and proceeds at once, or for Random mode plays a transition,
 * shows the drawn map after 0.25 s and proceeds after 2 s. Proceeding leads to team selection or
 * to a scene transition that loads the map, and cancel goes back. FillWithData pushes saved
 * choices back into the selectors after a match.
 */
using UnityEngine;

public class NewLevelSelectionMenu : AbstractMenuWithItems
{
    private static NewLevelSelectionMenu mInstance;
    
    protected GameModeSelector mGameModeSelector;
    protected BotsDifficultySelector mBotsDifficultySelector;
    protected LevelSelectorItem mLevelSelector;
    protected GameConditionSelector mConditionSelector;
    
    protected Animator mRandomTransition;
    
    private tk2dTextMesh mTitle;
    
    private LevelDescription mDescription;
    
    /// <summary>
    /// This offset is passed to ControlsVisual.SetTexts. Awake sets it to (-0.5, 0), and subclasses
    /// may override it after base Awake.
    /// </summary>
    protected Vector2 mControlsVisualOffset = Vector2.zero;
    
    public static NewLevelSelectionMenu Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Order matters here: subclasses call this first and then change fields it set, such as
    /// mControlsVisualOffset.
    /// </summary>
    protected virtual void Awake()
    {
        mInstance = this;
        
        AwakeAdditionalLogic();

        mControlsVisualOffset = new Vector2(-0.5f, 0.0f);
    }
    
    /// <summary>
    /// The selectors are looked up as child components, so they must exist under this object.
    /// RandomTransition is found by name in the scene and reset to its stop state.
    /// </summary>
    protected void AwakeAdditionalLogic()
    {
        mTitle = gameObject.GetChildByName("TitleTxt").GetComponent<tk2dTextMesh>();
        
        mDescription = GetComponentInChildren<LevelDescription>();
        
        mGameModeSelector = GetComponentInChildren<GameModeSelector>();
        
        mBotsDifficultySelector = GetComponentInChildren<BotsDifficultySelector>();
        
        mLevelSelector = GetComponentInChildren<LevelSelectorItem>();
        
        mConditionSelector = GetComponentInChildren<GameConditionSelector>();
        
        mRandomTransition = GameObject.Find("RandomTransition").GetComponent<Animator>();
        mRandomTransition.Play("RandomTransitionStop");
    }

    protected override void Start()
    {
        base.Start();

        Time.timeScale = 1f;

        // The menu starts hidden once base setup has run.
        gameObject.SetActive(false);
    }

    protected override void FetchControls()
    {
        // There is special control setting at Show()
    }
    
    /// <summary>
    /// With AllBots set, every known control drives the menu; otherwise only the first control
    /// does. Show reads mControls[0], so at least one control is needed.
    /// </summary>
    protected void CreateControls()
    {
        if (DataManager.Instance.AllBots)
        {
            mControls = ControlsManager.Instance.AllControls.ToArray();
        }
        else
        {
            mControls = new AbstractControls []{ ControlsManager.Instance.FirstControl };            
        }
    }

    /// <summary>
    /// In Random mode only the mode selector is set, and the level and condition selectors keep
    /// their state. Otherwise all three follow CurrentMap.
    /// </summary>
    public void FillWithData()
    {
        mBotsDifficultySelector.ForceData(DataManager.Instance.AIDifficulty);
        
        if (DataManager.Instance.IsRandom)
        {
            mGameModeSelector.ForceData( EGameModes.Random );
        }
        else
        {
            mGameModeSelector.ForceData(DataManager.Instance.CurrentMap.gameMode);
            mLevelSelector.ForceData( DataManager.Instance.CurrentMap );
            mConditionSelector.ForceToGameMode(DataManager.Instance.CurrentMap.gameMode, false);
        }
    }
    
    public override void Show()
    {
        base.Show();
        
        mRandomTransition.Play("RandomTransitionStop");

        CreateControls();

        ControlsVisual.Instance.SetTexts("all_confirm", "all_back", mControlsVisualOffset);
        ControlsVisual.Instance.ForceToType(mControls[0]);

        mGameModeSelector.ForceRefreshModes();
        
        GameStatus.SetGameStatus( EGameStatus.LOCAL_LEVEL_SELECT );
    }

    /// <summary>
    /// Controls are cleared on hide and rebuilt on the next Show.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        
        mControls = null;
    }

    /// <summary>
    /// Locked is set before saving, so the menu stays locked through the whole confirm sequence.
    /// </summary>
    public void Confirm()
    {
        Locked = true;
        
        SaveMapData();
        
        if (DataManager.Instance.IsRandom)
        {
            AudioController.Play(ESound.WhooshRandom.ToString());
            
            mRandomTransition.GetComponent<ParticleSystem>().startColor = ColorUtil.GetRainbowColor();
            mRandomTransition.Play("RandomTransition");
            
            // SaveMapData has already drawn the random map. At 0.25 s the selectors are updated to
            // show it, and at 2 s the flow continues.
            Invoke("SetRandomMapData", 0.25f);
            Invoke("DoConfirmNextAction", 2.0f);
        }
        else
        {
            DoConfirmNextAction();
        }
    }

    private void SetRandomMapData()
    {
        mGameModeSelector.ForceData( DataManager.Instance.CurrentMap.gameMode );
        mLevelSelector.ForceData( DataManager.Instance.CurrentMap );
        mConditionSelector.ForceToGameMode(DataManager.Instance.CurrentMap.gameMode, false);
    }

    /// <summary>
    /// Team maps go to team selection unless AllBots is set. Every other case subscribes to
    /// TransitionIdleReached and shows the scene transition, whose handler starts the game.
    /// </summary>
    protected virtual void DoConfirmNextAction()
    {
        mLocked = true;
        
        if (DataManager.Instance.CurrentMap.teamGame && !DataManager.Instance.AllBots)
        {
            TransitionToNextMenu(NewTeamSelectionMenu.Instance);
        }
        else
        {
            Transition.Instance.TransitionIdleReached += OnTransitionShownStartGame;
            Transition.Instance.Show();
        }
    }
    
    protected virtual void SaveMapData()
    {
        DataManager.Instance.AIDifficulty = mBotsDifficultySelector.CurrentDiff;
        
        // Random mode draws the map now through GetRandomMap(false) and sets IsRandom, so
        // FillWithData can later restore Random. IsOnline is forced false here, and the online
        // subclass sets it back after this runs.
        DataManager.Instance.CurrentMap = mGameModeSelector.CurrentGameMode == EGameModes.Random ? MapsManager.Instance.GetRandomMap(false) : mLevelSelector.CurrentData;
        DataManager.Instance.IsRandom = (mGameModeSelector.CurrentGameMode == EGameModes.Random);
        
        DataManager.Instance.IsOnline = false;
    }

    protected void OnTransitionShownStartGame()
    {
        // Unsubscribes first so the handler runs only once per transition.
        Transition.Instance.TransitionIdleReached -= OnTransitionShownStartGame;

        // If a kmap file exists for the map scene, the game starts through KSNetworkUtils;
        // otherwise the scene is loaded directly.
        if (MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
        {
            KSNetworkUtils.StartGame();
        }
        else
        {
            Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
        }

        BaseTransitioningMenu.mLastActiveMenu = null;
    }

    protected override void DoCancel()
    {
        base.DoCancel();
        
        AudioController.Play(ESound.Cancel.ToString());
        
        if (DataManager.Instance.AllBots)
        {
            TransitionToNextMenu(MainMenu.Instance);
        }
        else
        {
            TransitionToNextMenu(CharacterSelectionMenu.Instance);
        }
    }

    /// <summary>
    /// After base selection, the title shows a localized heading for the selected item. The
    /// condition selector supplies its own ShownTitle, and any other item leaves the text unchanged
    /// before Commit.
    /// </summary>
    public override void SelectItem(AbstractMenuItem aMenuItem, bool aPlaySound)
    {
        base.SelectItem(aMenuItem, aPlaySound);

        if (aMenuItem == mGameModeSelector)
        {
            mTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("levelselect_gamemode"); 
        }
        
        else if (aMenuItem == mBotsDifficultySelector)
        {
            mTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("levelselect_bots");
        }
        
        else if (aMenuItem == mLevelSelector)
        {
            mTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("levelselect_level");
        }
        else if (aMenuItem == mConditionSelector)
        {
            mTitle.text = mConditionSelector.ShownTitle;
        }
        
        mTitle.Commit();
    }


    public LevelSelectorItem LevelSelector
    {
        get{ return mLevelSelector;}
    }
    
    public LevelDescription Description
    {
        get{ return mDescription;}
    }
    
    public GameConditionSelector ConditionSelector
    {
        get{ return mConditionSelector;}
    }
}
