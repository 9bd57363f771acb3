/*
 * Registers developer console commands that trigger menus, popups, power-ups and stats resets, and
 * start a map directly. Each handler takes the typed arguments and returns the text to show in the
 * console. Start needs ConsoleCommandsRepository.Instance to exist already.
 */
using System.Collections.Generic;
using UnityEngine;

public class KSConsoleActions : MonoBehaviour
{
	public KSConsoleActions()
	{
	}

    private const string DISABLE_BOTS = "disbots";
    private const string START_MAP = "startmap";
    private const string MAP_1 = "map1";
    private const string MAP_LOADER = "MapLoader";
    private const string ERROR_POPUP = "errorpop";
    private const string WAITING_POPUP = "waiting";
    private const string UNLOCK_ANIMATION = "unlock";
    private const string RESET_STATS = "resetstats";
    private const string MASS_SPAWN_KAMIKAZE = "kamikaze";

    /// <summary>
    /// Binds each command keyword to its handler; the keyword is what gets typed in the console.
    /// </summary>
    void Start()
    {
        ConsoleCommandsRepository repo = ConsoleCommandsRepository.Instance;
        repo.RegisterCommand(DISABLE_BOTS, DisableAllBots);
        repo.RegisterCommand(START_MAP, StartMap);
        repo.RegisterCommand(MAP_1, Map1);
        repo.RegisterCommand(ERROR_POPUP, ShowErrorPopup);
        repo.RegisterCommand(WAITING_POPUP, ShowWaitingPopup);
        repo.RegisterCommand(UNLOCK_ANIMATION, ShowUnlock);
        repo.RegisterCommand(RESET_STATS, ResetStats);
        repo.RegisterCommand(MASS_SPAWN_KAMIKAZE, SpawnKamikaze);
		repo.RegisterCommand("shownotif", ShowNotification);
    }

	string ShowNotification(params string[] args)
	{
		// With no argument the default test text is shown; extra arguments are ignored.
		string msg = args != null && args.Length > 0 ? args[0] : "NOTIFICATION TEST";
		ChainsawSingleton<KSNotificationManager>.Instance.ShowMessage(msg);
        return "Showed Notification!";
	}

	string ShowWaitingPopup(params string[] args)
	{
		ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.WAITING_STORAGE);
        return "Showed Waiting Popup!";
    }

    string SpawnKamikaze(params string[] args) {
        // Five separate spawn requests, one power-up each.
        for (int i = 0; i < 5; ++i) {
            PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Kamikaze);
        }
        
        return "SPAWNED LOADS OF KAMIKAZES";
    }

    string ResetStats(params string[] args) {
        // The true argument resets achievements as well as stats in Steam.
        Steamworks.SteamUserStats.ResetAllStats(true);
        return "RESET ALL STATS AND ACHIEVEMENTS!";
    }

    string ShowUnlock(params string[] args) {

        // TRY TO PARSE ARGUMENTS AS KNIGHT IDS
        List<int> unlockedKnights = GetUnlockedFromParams(args);
        // At least one argument must parse to an unlockable knight id; for "3 9 abc 12" the list
        // is 9 and 12.
        if(unlockedKnights.Count == 0) {
            return "TO UNLOCK VALUE NOT VALID";
        }
        
        // Ids are appended to whatever the unlock menu already holds, so repeated commands add up.
        KnightUnlockMenu.Instance.unlockedKnights.AddRange(unlockedKnights);

        // SET WHERE WE GO BACK
        KnightUnlockMenu.Instance.nextMenu = MainMenu.Instance;

        // SHOW UNLOCK SCREEN
        BaseTransitioningMenu.ForceTransitionToMenu(KnightUnlockMenu.Instance);

        return "SHOWING UNLOCK SCREEN FOR KNIGHT " + string.Join(", ", unlockedKnights);
    }

    /// <summary>
    /// Unparseable or out-of-range arguments are skipped silently, and duplicates are kept.
    /// </summary>
    private List<int> GetUnlockedFromParams(string[] args) {
        List<int> unlocked = new List<int>();
        for (int i = 0; i < args.Length; i++)
        {
            int value;
            // Only the unlockable knights' skin ids, 9 to 14, are kept.
            if(int.TryParse(args[i], out value) && value >= 9 && value <= 14) {
                unlocked.Add(value);
            }
        }
        return unlocked;
    }

    string ShowErrorPopup(params string[] args) {
        ChainsawSingleton<PopupSpawner>.Instance.ShowPopup(EPopupTypes.ERROR);
        return "Showed Error Popup!";
    }

    /// <summary>
    /// Shortcut for "startmap Grail_01"; the map name goes through the params array.
    /// </summary>
    string Map1(params string[] args) {
        StartMap("Grail_01");
        return "Loaded map 1";
    }

    string DisableAllBots(params string[] args) {
        CharacterPathfinding[] allBots = FindObjectsOfType<CharacterPathfinding>();
        for (int i = 0; i < allBots.Length; i++)
        {
            allBots[i].enabled = false;
            // Turning off pathfinding alone is not enough, so each bot's goals are also
            // deactivated.
            allBots[i].GetComponent<GoalManager>().Deactivate();
        }
        return "Disabled all the bots on the map";
    }

    string StartMap(params string[] args) {
        // Only args[0] is used, as the map name; any further arguments are ignored.
        if (args.Length <= 0)
        {
            return "ERROR : Please add a map name as parameter";
        }

        //COMPLETE CHARACTER SETUP
        List<PlayingCharacterData> playersData = new List<PlayingCharacterData>();

        //SELECT WARRIOR
        PlayingCharacterData playerData = new PlayingCharacterData();
        playerData.characterType = 1;
        playerData.teamId = 1;

        //FIND FIRST AVALABLE CONTROLLER
        //PRIORITIZE GAMEPADS
        AbstractControls controls = ControlsManager.Instance.AllControls.Find(control => {
            return control.IsConnected();
        });
        // The instance id, type name and data together identify the controller that the loaded
        // level binds to this player.
        playerData.inputInstanceId = controls.GetInstanceID();
        playerData.controlType = controls.GetType().ToString();
        playerData.controlData = controls.ControlsData;

        playersData.Add(playerData);

        //SET PARAMETERS
        DataManager.Instance.SetPlayers(playersData);
        // The map is chosen through DataManager rather than by scene name, because the MapLoader
        // scene loaded below reads it from there.
        DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(args[0]);
        DataManager.Instance.AIDifficulty = EAiDifficulty.Medium;

        //GO! (behind the transition, as the menus start a map: the level starts when it hides)
        Transition.Instance.Show();
        KSNetworkUtils.StartServer(45432);
        // The map scene is not loaded directly; the MapLoader scene is loaded through Bolt after
        // the server starts.
        BoltNetwork.LoadScene(MAP_LOADER);

        // Returns once the load has been requested, not when the scene has finished loading.
        return "Map " + args[0] + " loaded properly!";
    }

}
