/*
 * End-of-run stats screen for the permadeath challenge, kept as a singleton and hidden from Start
 * until Show is called. Show fills the current-run and stored-best rows, then updates and saves
 * the per-map high score. It reads input from the first player's controls and starts the
 * screen-transition hide. Input is ignored until that hide finishes (mShown). After that, Confirm
 * fades out through the transition and reloads the map, and Cancel fades out and returns to the
 * menus. Each transition handler removes itself on first call, so every Show or button press gets
 * exactly one callback.
 */
using UnityEngine;

public class PermadeathStats : ChainsawBehaviour
{
    private static PermadeathStats mInstance;
    private StatEntry mTime;
    private StatEntry mKills;
    private StatEntry mWave;
    private StatEntry mBestTime;
    private StatEntry mBestKills;
    private StatEntry mBestWave;
    private ControlsVisual mControlsVisual;
    private AbstractControls mControls;
    private AudioObject mMusic;
    /// <summary>
    /// Set only once the reveal transition has ended, and cleared again as soon as Confirm or
    /// Cancel is handled, so one press cannot start two transitions.
    /// </summary>
    private bool mShown;

    /* ------------------------------------------------- */

    public PermadeathStats()
        : base()
    {

    }

    /* ------------------------------------------------- */

    public static PermadeathStats Instance
    {
        get { return mInstance; }
    }

    /* ------------------------------------------------- */

    private void Awake()
    {
        // Set in Awake so Instance is usable even though Start deactivates the object right away.
        mInstance = this;
    }

    private void Start()
    {
        GetEntries();
        SetControls();
        // The rows and controls are cached first, because this object is inactive from here until
        // Show reactivates it.
        this.gameObject.SetActive(false);
    }

    private void SetControls()
    {
        mControlsVisual = this.GetComponentInChildren<ControlsVisual>();
        // The two strings label the Confirm and Cancel actions handled in Update.
        mControlsVisual.SetTexts("Restart", "Back to menus");
    }

    private void GetEntries()
    {
        // Each stat row is a child object found by name, and each row must have its own "txtTitle"
        // and "txtValue" children (see StatEntry).
        mTime = new StatEntry(this.gameObject.GetChildByName("Time"));
        mKills = new StatEntry(this.gameObject.GetChildByName("Kills"));
        mWave = new StatEntry(this.gameObject.GetChildByName("Wave"));

        mBestTime = new StatEntry(this.gameObject.GetChildByName("BestTime"));
        mBestKills = new StatEntry(this.gameObject.GetChildByName("BestKills"));
        mBestWave = new StatEntry(this.gameObject.GetChildByName("BestWave"));
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        // SetValues runs before SetHighScores, so the "Best" rows show the record as it stood
        // before this run. On a map's first run they show "-".
        SetValues();
        SetHighScores();

        // Only the first player's controls drive this screen, and the same controls object is
        // polled in Update.
        mControls = CharacterManager.Instance.Players[0].GetComponent<PlayerControls>().Controls;
        mControlsVisual.ForceToType(mControls);
        // The handler is subscribed before Hide so the end of this hide transition is sure to
        // reach OnTransitionHidden.
        Transition.Instance.TransitionEndReached += OnTransitionHidden;
        Transition.Instance.Hide();

        mMusic = AudioController.Play(ESound.StatScreenMusic.ToString());
    }

    private void SetHighScores()
    {
        string mapScene = DataManager.Instance.CurrentMap.mapScene;
        KnightSquadData.ChallengeHighScores.ChallengeScore mapScore = DataManager.Instance.GetHighScoreForMap(mapScene);

        // With no stored score, the current run becomes the record. The comparisons below then
        // match the run against itself and change nothing: strict checks fail and the time check
        // needs a strictly lower time.
        if(mapScore == null)
        {
            ///Create the first highscore
            mapScore = new KnightSquadData.ChallengeHighScores.ChallengeScore(mapScene);

            mapScore.SetData("Time", PermadeathHUD.Instance.CurrentTime);
            mapScore.SetData("Kills", PermadeathHUD.Instance.NbrKills);
            mapScore.SetData("Wave", PermadeathHUD.Instance.NbrWaves);

            DataManager.Instance.AddChallengeHighScore(mapScore);
        }
        float currentBestTime = mapScore.GetDataForDataName("Time").Score;
        int currentBestKill = (int) mapScore.GetDataForDataName("Kills").Score;
        int currentBestWave = (int) mapScore.GetDataForDataName("Wave").Score;

        // isForumla1 is true if kills or waves strictly beat the record. isForumla2 is true if
        // either one at least equals it.
        bool isForumla1 = (currentBestKill < PermadeathHUD.Instance.NbrKills || currentBestWave < PermadeathHUD.Instance.NbrWaves);
        bool isForumla2 = (currentBestKill <= PermadeathHUD.Instance.NbrKills || currentBestWave <= PermadeathHUD.Instance.NbrWaves);

        // Time is replaced when kills or waves strictly improve, or when the run is faster and
        // kills or waves at least tie. Example: best 10 kills, wave 3, 120 s. A run with 12 kills,
        // wave 2, 90 s stores 90 s and 12 kills and keeps wave 3. A run with 10 kills, wave 3, 100
        // s stores only the new 100 s.
        if (isForumla1 || (currentBestTime > PermadeathHUD.Instance.CurrentTime && isForumla2))
        {
            mapScore.SetData("Time", PermadeathHUD.Instance.CurrentTime);
        }

        // Kills and waves are each updated on their own and only when strictly higher. The stored
        // record can therefore mix values from different runs.
        if (currentBestKill < PermadeathHUD.Instance.NbrKills)
        {
            mapScore.SetData("Kills", PermadeathHUD.Instance.NbrKills);
        }

        if (currentBestWave < PermadeathHUD.Instance.NbrWaves)
        {
            mapScore.SetData("Wave", PermadeathHUD.Instance.NbrWaves);
        }

        // Saved on every Show, even when nothing changed.
        DataManager.Instance.SaveHighScores();
    }

    private void OnTransitionHidden()
    {
        // Unsubscribing here keeps later transitions from re-running this handler.
        Transition.Instance.TransitionEndReached -= OnTransitionHidden;
        mShown = true;

        KSNetworkUtils.ClearConnection();
    }

    private void SetValues()
    {
        mTime.SetValues("Time : ", PermadeathHUD.Instance.StringTime);
        mKills.SetValues("Kills : ", PermadeathHUD.Instance.NbrKills.ToString());
        mWave.SetValues("Wave : ", PermadeathHUD.Instance.NbrWaves.ToString());

        string mapScene = DataManager.Instance.CurrentMap.mapScene;
        KnightSquadData.ChallengeHighScores.ChallengeScore mapScore = DataManager.Instance.GetHighScoreForMap(mapScene);

        if (mapScore != null)
        {
            float bestTime = mapScore.GetDataForDataName("Time").Score;
            int bestKill = (int) mapScore.GetDataForDataName("Kills").Score;
            int bestWave = (int) mapScore.GetDataForDataName("Wave").Score;

            // The stored time is a float, so it is floored to whole seconds before formatting.
            mBestTime.SetValues("Best Time : ", StringUtil.StringifyTime(Mathf.FloorToInt(bestTime), true));
            mBestKills.SetValues("Best Kills : ", bestKill.ToString());
            mBestWave.SetValues("Best Wave : ", bestWave.ToString());
        }
        else
        {
            mBestTime.SetValues("Best Time : ", "-");
            mBestKills.SetValues("Best Kills : ", "-");
            mBestWave.SetValues("Best Wave : ", "-");
        }
    }

    private void Update()
    {
        if(!mShown)
        {
            return;
        }

        // Confirm is checked first, so if both buttons read true in one frame, Restart wins.
        if(mControls.Confirm)
        {
            mShown = false;
            Restart();
        }
        else if(mControls.Cancel)
        {
            mShown = false;
            BackToMenu();
        }
    }

    private void Restart()
    {
        if(mMusic != null)
        {
            // The music handle is null-checked because it is only set once Show has run.
            mMusic.Stop(1f);
        }

        // The reload waits until the transition is fully shown, so the scene change happens behind
        // the cover.
        Transition.Instance.TransitionIdleReached += OnRestartTransitionShown;
        Transition.Instance.Show();
    }

    private void BackToMenu()
    {
        if(mMusic != null)
        {
            mMusic.Stop(1f);
        }

        Transition.Instance.TransitionIdleReached += OnTransitionShownBackToMenu;
        Transition.Instance.Show();
    }

    private void OnRestartTransitionShown()
    {
        Transition.Instance.TransitionIdleReached -= OnRestartTransitionShown;

        // Maps that have a kmap file are restarted through the network game start path; others
        // reload their scene directly.
        if (MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
        {
            KSNetworkUtils.StartGame();
        }
        else
        {
            Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
        }
    }

    private void OnTransitionShownBackToMenu()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionShownBackToMenu;

        MenuNavigator.Instance.GoBackToMenus();
    }

    /* ------------------------------------------------- */

    public class StatEntry
    {
        /// <summary>
        /// StatEntry wraps one label/value pair of text meshes. Commit is called after each text
        /// change so the displayed mesh updates.
        /// </summary>
        private tk2dTextMesh mTitle;
        private tk2dTextMesh mValue;

        /* ------------------------------------------------- */

        public StatEntry(GameObject aParentEntry)
        {
            mTitle = aParentEntry.GetChildByName("txtTitle").GetComponent<tk2dTextMesh>();
            mValue = aParentEntry.GetChildByName("txtValue").GetComponent<tk2dTextMesh>();
        }

        /* ------------------------------------------------- */

        public void SetValues(string aTitle, string aValue)
        {
            mTitle.text = aTitle;
            mTitle.Commit();
            mValue.text = aValue;
            mValue.Commit();
        }
    }
}
