/*
 * Runs on the server only and drives a match from scene load to start. Once common objects are
 * loaded and every client data handler reports ready, it collects the human players and fills the
 * remaining spawn points with bots or empty spots. It then orders and numbers the entries, tells
 * humans to spawn, creates bots, and waits until every expected character exists before sending
 * the start event. It also keeps a list of 16 inactive ninjas that SpawnNinja draws from in groups
 * of four, and counts GameTotallyReady events to send the countdown once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Smooth.Algebra;
using Smooth.Collections;
using Smooth.Slinq;
using Bolt;
using I2.Loc;
using System.Linq;

#region Force Bolt to start in server mode.
/// <summary>
/// Makes the server always start in server mode.
/// </summary>
[BoltGlobalBehaviour(BoltNetworkModes.Server, "MapLoader")]
public class ServerGlobalEvents : GlobalEventListener
{
    #region Fields
    protected const string AI_CONTROLS_TYPE = "AI";
    protected const string EMPTY_SPOT_TYPE = "EMPTY";

    private static ServerGlobalEvents mInstance;

    private int mSpawnedPlayers;
    /// <summary>
    /// Next character id. Ids start at 1 and are handed out in the final spawn order, one per
    /// entry, including bots and empty spots.
    /// </summary>
    private int mNextIdToGive = 1;
    /// <summary>
    /// Id given to each activated ninja, starting at 99 and rising by one for each SpawnNinja call
    /// that finds a free ninja.
    /// </summary>
    private int mNinjaId = 99;
    private List<DataConnection> mCharactersToSpawn;
    private List<PlayingCharacterData> mData;
    /// <summary>
    /// Ninja entities available for reuse. The list is created in OnCommonsLoaded, so SpawnNinja
    /// and DeactivateNinja need that to have run.
    /// </summary>
    private List<BoltEntity> mInactiveNinjas;
    private int mNbrTotallyReady;
    private bool mAlreadyStarted;

    #endregion //Fields

    #region Properties

    public static ServerGlobalEvents Instance { get { return mInstance; } }
    #endregion //Properties

    #region Unity/GlobalEventListener Messages Overrides
        
    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// Subscribe to all spawning event
    /// </summary>
    public override void SceneLoadLocalDone(string map)
    {
        base.SceneLoadLocalDone(map);

        CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded += OnCommonsLoaded;
    }

    private void OnCommonsLoaded()
    {
        // Unsubscribes first so the setup below runs once per subscription.
        CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded -= OnCommonsLoaded;

        Debug.Log("Spawning All players.");

        mInactiveNinjas = new List<BoltEntity>();
        mCharactersToSpawn = new List<DataConnection>();

        StartCoroutine(WaitForPlayersReady());
    }

    private IEnumerator WaitForPlayersReady()
    {
        // The handler array is taken once, so handlers that appear during the wait are not polled;
        // readiness is rechecked every 0.2 seconds.
        ClientDataHandler[] clients = FindObjectsOfType<ClientDataHandler>();
        while (clients.Slinq().Any((cl) => !cl.IsReady))
        {
            yield return new WaitForSeconds(0.2f);
        }

        // GetAllPlayerData must run first, because SpawnAllPlayers uses mData and
        // mCharactersToSpawn to size the bots and empty spots.
        GetAllPlayerData();
        SpawnAllPlayers();
    }

    /// <summary>
    /// Retrieves all valid player spawn data from the client data handlers and stores them as PlayingCharacterData,
    /// along with the connection they come from.
    /// </summary>
    private void GetAllPlayerData()
    {
        mData = new List<PlayingCharacterData>();

        ClientDataHandler[] lClients = FindObjectsOfType<ClientDataHandler>();

        for (int i = 0; i < lClients.Length; i++)
        {
            IClientPlayersState lPlayers = lClients[i].state;

            for (int j = 0; j < lPlayers.players.Length; j++)
            {
                PlayerSpawnData lPlayerToken = lPlayers.players[j];

                // A slot counts only when both a character type and an input instance are set; -1
                // in either marks it unused.
                if (lPlayerToken.characterType != -1 && lPlayerToken.inputInstanceId != -1)
                {
                    //The data to spawn the character
                    PlayingCharacterData lPscd = new PlayingCharacterData(lPlayerToken);    
                    mData.Add(lPscd);

                    DataConnection lData = new DataConnection();
                    // A null connection here is treated as a player on the server itself by
                    // TellPlayersToSpawn, and AllCharactersSpawned skips the connection check for
                    // it.
                    lData.connection = lClients[i].entity.source;
                    lData.data = lPscd;
                    mCharactersToSpawn.Add(lData);
                }
            }
        }
    }
    
    /**
    * OnNinjaSpawnRequest
    * Action called when someone ask to spawn a group of ninjas.
    **/
    public override void OnEvent(NinjaSpawnRequest evnt)
    {
        StartCoroutine(SpawnNinjaGroupCoroutine(evnt.ninjasOwner.GetComponent<Character>(), evnt.spawnPosition));
    }

    public void SpawnNinjasServer(Character aCharacter, Vector3 aPos)
    {
        StartCoroutine(SpawnNinjaGroupCoroutine(aCharacter, aPos));
    }
    #endregion //Unity/GlobalEventListener Messages Overrides

    #region Public Methods in inspector

    /**
     * SpawnNinjaGroupCoroutine
     * Do the spawn of several ninjas.
     **/
    private IEnumerator SpawnNinjaGroupCoroutine(Character aCharacter, Vector3 aPosition)
    {
        Vector3 position = aPosition;
        // Walls are cleared in a range of 3 around the character's current position, not around
        // aPosition, and the ninjas appear 0.2 seconds later.
        BlowUpWalls(aCharacter);
        yield return new WaitForSeconds(0.2f);

        // Four ninjas are placed on the diagonals one unit away in x and z; for example, aPosition
        // (5,0,5) gives (6,0,6), (4,0,6), (6,0,4) and (4,0,4).
        for (int i = 0; i < 4; i++)
        {
            Vector3 offset = new Vector3(1, 0, 1);
            if (i == 1) // Up right
            {
                offset.Set(-1, 0, 1);
            }
            else if (i == 2) //Down left
            {
                offset.Set(1, 0, -1);
            }
            else if (i == 3) //Down right
            {
                offset.Set(-1, 0, -1);
            }
            SpawnNinja(aCharacter, position + offset);
        }
    }

    private void BlowUpWalls(Character aCharacter)
    {
		DestroyWallAreaResponse response = DestroyWallAreaResponse.Create(GlobalTargets.Everyone);
		response.position = aCharacter.transform.position;
		response.range = 3;
        response.character = aCharacter.entity;
		response.Send();
    }

    /**
    * SpawnNinja
    * Activate an inactive ninja at the given position for the given character.
    **/
    private void SpawnNinja(Character aCharacter, Vector3 aPosition)
    {
        // Takes the first inactive ninja. When none are left the request is dropped without
        // notice, so a group can come out with fewer than four.
        if (mInactiveNinjas.Count > 0)
        {
            BoltEntity lNinjaEntity = mInactiveNinjas[0];
            lNinjaEntity.transform.position = aPosition;

            NinjaSpawnResponse evnt = NinjaSpawnResponse.Create(GlobalTargets.Everyone);
            evnt.ninjaEntity = lNinjaEntity;
            evnt.owner = aCharacter.entity;

            evnt.teamId = aCharacter.TeamId;
            evnt.skinId = aCharacter.SkinId;
            evnt.id = mNinjaId;
          
            evnt.Send();
            // ActivateNinja removes the entity from the inactive list, so the next call picks a
            // different ninja.
            ActivateNinja(lNinjaEntity.GetComponent<Ninja>());
            mNinjaId++;        
        }
    }

    /// <summary>
    /// Adds without a duplicate check, so deactivating the same ninja twice lists it twice.
    /// </summary>
    public void DeactivateNinja(Ninja ninja)
    {
        mInactiveNinjas.Add(ninja.entity);
    }

    public void ActivateNinja(Ninja ninja)
    {
        mInactiveNinjas.Remove(ninja.entity);
    }
    #endregion //Public Methods in inspector

    #region Callbacks
    #endregion //Callbacks

    #region Private Methods
    /// <summary>
    /// Spawn all players for the maps.
    /// </summary>
    private void SpawnAllPlayers()
    {
        // At this point the list holds only human players, so one player or none with AI disabled
        // gets Medium bots.
        if (DataManager.Instance.AIDifficulty == EAiDifficulty.None && mCharactersToSpawn.Count <= 1)
        {
            // Default is medium if you spawn with only one-player and no AI
            DataManager.Instance.AIDifficulty = EAiDifficulty.Medium;
        }

        // Difficulty can still be None here only with two or more players, and then the empty-spot
        // branch runs. With bots enabled on a map that does not require them, neither branch adds
        // any entries.
        if (DataManager.Instance.CurrentMap.RequiresBots && DataManager.Instance.AIDifficulty != EAiDifficulty.None)
        {
            List<PlayingCharacterData> aiData = GenerateAIData();

            foreach (PlayingCharacterData lPlayerData in aiData)
            {
                DataConnection lData = new DataConnection();
                lData.data = lPlayerData;
                mCharactersToSpawn.Add(lData);
            }
        }
        else if (DataManager.Instance.AIDifficulty == EAiDifficulty.None)
        {
            // Here you have Bots disabled, we must create an empty ID for the lobby

            int emptyIdToAdd = SpawnPointManager.Instance.NbrSpawnPoints - mData.Count;

            // The count is computed once before the loop; if players already fill or exceed the
            // spawn points it is zero or negative, and no spots are added.
            for (int i = 0; i < emptyIdToAdd; i++)
            {
                DataConnection data = new DataConnection();
                data.data = new PlayingCharacterData(); // Serialize method doesn't exist on "null" object, which HAS to be sent
                data.data.controlType = EMPTY_SPOT_TYPE;

                if (DataManager.Instance.CurrentMap.teamGame)
                {
                    // mData grows with each iteration, so teams alternate: with one green player,
                    // the first spot goes to blue (2) and the next to green (1).
                    data.data.teamId = GetLowestManTeam();
                }

            	mData.Add(data.data);
            	mCharactersToSpawn.Add(data);
            }
        }

        // Sort by team
        if (DataManager.Instance.CurrentMap.teamGame)
        {
            // Sorts by ascending teamId, so team 1 entries come before team 2 and receive the
            // lower ids below.
            mCharactersToSpawn.Sort((dc1, dc2) => dc1.data.teamId - dc2.data.teamId);
        }
        else
        {
            mCharactersToSpawn.Shuffle();
        }

        // Give characters their id's
        foreach (DataConnection data in mCharactersToSpawn)
        {
            // Ids follow this order; for example, sorted teams [1,1,2,2] get ids 1 to 4. The id
            // later selects a bot's spawn point and serves as the team id in non-team games.
            data.id = mNextIdToGive++;
        }

        TellPlayersToSpawn();

        // Create bots, and or empty spawns
        for (int i = 0; i < mCharactersToSpawn.Count; i++)
        {
            DataConnection dataToSpawn = mCharactersToSpawn[i];

            if (dataToSpawn.data.controlType == AI_CONTROLS_TYPE)
            {
                CreateBot(dataToSpawn);
            }
            else if (dataToSpawn.data.controlType == EMPTY_SPOT_TYPE)
            {
				// Empty spots get no character; instead, every client is told which spawn id to
				// clear.
				RemoveEmptySpawnsNotification event2 = RemoveEmptySpawnsNotification.Create(GlobalTargets.Everyone);
				event2.spawnId = dataToSpawn.id;
				event2.Send();
            }
        }

        // Ninjas are created only after all characters have been dispatched, and DoStartGame then
        // waits for those characters to appear.
        InitialSpawnNinjas();
        StartCoroutine(DoStartGame());
    }

    private void TellPlayersToSpawn()
    {
        for (int i = 0; i < mCharactersToSpawn.Count; i++)
        {
            DataConnection data = mCharactersToSpawn[i];
            // Only humans are handled here: bots are created by CreateBot, and empty spots need no
            // spawn.
            if (data.data.controlType == AI_CONTROLS_TYPE || data.data.controlType == EMPTY_SPOT_TYPE)
                continue;

			TellPlayerToSpawnCharacterNotification toSpawnEvent2 = TellPlayerToSpawnCharacterNotification.Create(data.connection);
            toSpawnEvent2.id = data.id;
            toSpawnEvent2.inputInstanceId = data.data.inputInstanceId;
            // Online, the user name is used unless it is null or empty, in which case the
            // localized skin name is used; offline, the skin name is always used.
            if (DataManager.Instance.IsOnline)
                toSpawnEvent2.playerName = string.IsNullOrEmpty(data.data.userName) ? LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[(int)data.data.characterType], false) : data.data.userName;
            else
                toSpawnEvent2.playerName = LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[(int)data.data.characterType], false);
            toSpawnEvent2.skin = data.data.characterType;
            // Outside team games, each character's own id becomes its team id, so every player is
            // on a separate team.
            toSpawnEvent2.teamId = (DataManager.Instance.CurrentMap.teamGame ? data.data.teamId : data.id);
            toSpawnEvent2.uid = data.data.uid;
            
            // Each human gets a server-owned score record keyed by its character id and starting
            // at 0; CreateBot does the same for bots.
            BoltEntity serverData = BoltNetwork.Instantiate(BoltPrefabs.PlayerServerData);
            IPlayerServerHandledData handleState = serverData.GetState<IPlayerServerHandledData>();
            handleState.characterId = data.id;
            handleState.score = 0;

            // A null connection means the player is on the server itself, so the notification goes
            // straight to the local handler instead of being sent.
            if (data.connection != null)
            {
                toSpawnEvent2.Send();
            }
            else
            {
                //If the connection is null, it means that its a local client. Send directly to local event.
                PlayerGlobalEvents.Instance.OnEvent(toSpawnEvent2);
            }
        }
    }
    
    private IEnumerator DoStartGame()
    {
        while (!AllCharactersSpawned())
        {
            yield return new WaitForSeconds(0.2f);
        }
        // After all characters exist, one more second passes before the start event.
        yield return new WaitForSeconds(1f);

        BoltNetwork.Instantiate(BoltPrefabs.BoltEmptyEntity);
        StartGameEvent start = StartGameEvent.Create(GlobalTargets.Everyone);
        start.Send();
    }

    /// <summary>
    /// Since science cannot prove that events always stay on track, where they are sent last, a thorough check is necessary
    /// </summary>
    /// <returns></returns>
    private bool AllCharactersSpawned()
    {
        Character[] characters = FindObjectsOfType<Character>();

        for (int i = 0; i < mCharactersToSpawn.Count; i++)
        {
            // An entry also counts as done when its client is no longer among the connections, so
            // a disconnect during spawning does not block the start. Entries with a null
            // connection, which covers bots and local players, always need a matching Character.
            bool connectionToCheck = mCharactersToSpawn[i].connection == null || BoltNetwork.connections.Slinq().Contains(mCharactersToSpawn[i].connection);
            // Empty spots need no character. The id is passed as the lambda's second argument
            // instead of being captured.
            bool CharacterFound = mCharactersToSpawn[i].data.controlType == EMPTY_SPOT_TYPE || characters.Slinq().Any((Character character, int idToFind) => character.Id == idToFind, mCharactersToSpawn[i].id);

            if (connectionToCheck && !CharacterFound)
            {
                return false;
            }

        }

        return true;
    }

    /// <summary>
    /// Creates the 16 'special' unowned Ninjas.
    /// </summary>
    private void InitialSpawnNinjas()
    {
        
        // Sixteen ninjas are created once, parked at (50,0,50) under server control and listed as
        // inactive; SpawnNinja later moves and activates them.
        for (int i = 0; i < 16; i++)
        {
            //This is to respect the protocol.
            CharacterSpawnToken spawnToken = new CharacterSpawnToken(999, 1, 1, string.Empty, string.Empty);

            BoltEntity ninjaEntity = BoltNetwork.Instantiate(BoltPrefabs.Ninja, spawnToken, new Vector3(50, 0, 50), Quaternion.identity);
            ninjaEntity.TakeControl();
            DeactivateNinja(ninjaEntity.GetComponent<Ninja>());
        }
    }

    private void CreateBot(DataConnection aData)
    {
        Transform spawnPoint = SpawnPointManager.Instance.GetSpawnTransform(aData.id);
        int t = DataManager.Instance.CurrentMap.teamGame ? aData.data.teamId : aData.id;

        // Keeps the spawn point's yaw and roll but drops its pitch.
        Quaternion rotation = Quaternion.Euler(0, spawnPoint.rotation.eulerAngles.y, spawnPoint.rotation.eulerAngles.z);

        // The localized skin name followed by the upper-cased localized bot label in parentheses.
        string botName = LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[(int)aData.data.characterType], false)
                        + " (" + LocalizationManager.GetTermTranslation("team_selection_bot", false).ToUpper() + ")";

        // Bots carry an empty uid, and their name is set both in the spawn token and in the
        // replicated state.
        CharacterSpawnToken token = new CharacterSpawnToken(aData.id, t, aData.data.characterType, string.Empty, botName);
        BoltEntity characterEntity = BoltNetwork.Instantiate(BoltPrefabs.Enemy, token, spawnPoint.position, rotation);
        ICharacterState characterState = characterEntity.GetState<ICharacterState>();
        characterState.userName = botName;

        BoltEntity serverData = BoltNetwork.Instantiate(BoltPrefabs.PlayerServerData);
        IPlayerServerHandledData handleState = serverData.GetState<IPlayerServerHandledData>();
        handleState.characterId = aData.id;
        handleState.score = 0;

        characterEntity.TakeControl();
    }

    /// <summary>
    /// Creates playing character datas for bots based on the number of empty slots in the current map
    /// </summary>
    private List<PlayingCharacterData> GenerateAIData()
    {
        List<PlayingCharacterData> data = new List<PlayingCharacterData>();
        // Bots fill every spawn point not taken by a player. Adding each bot to mData right away
        // lets FindUnusedSkin and GetLowestManTeam take the earlier bots into account.
        int emptySlots = SpawnPointManager.Instance.NbrSpawnPoints - mData.Count;

        for (int i = 0; i < emptySlots; i++)
        {
            int freeSkin = FindUnusedSkin();
            PlayingCharacterData botData = new PlayingCharacterData();

            botData.characterType = freeSkin;
            botData.controlType = AI_CONTROLS_TYPE;

            if (DataManager.Instance.CurrentMap.teamGame)
            {
                botData.teamId = GetLowestManTeam();
            }

            data.Add(botData);
            mData.Add(botData);
        }

        return data;
    }

    private int GetLowestManTeam()
    {
        int numberOfGreen = 0;
        int numberOfBlue = 0;

        foreach (PlayingCharacterData data in mData)
        {
            if (data.teamId == 1)
            {
                ++numberOfGreen;
            }
            else if (data.teamId == 2)
            {
                ++numberOfBlue;
            }
        }

        // Only teams 1 and 2 are counted, and ties go to team 1; for example, 2 green and 2 blue
        // gives 1, while 3 green and 2 blue gives 2.
        return numberOfGreen > numberOfBlue ? 2 : 1;
    }

    /// <summary>
    /// Finds a skin value not already taken by a player or a bot
    /// </summary>
    private int FindUnusedSkin()
    {

        int numberOfTakenSkins = mData.Count;

        // Checks skins 0 to 13 in order and returns the lowest one not yet in mData; for example,
        // with 0 and 2 taken it returns 1. With all 14 taken, it logs an error and returns -1.
        for (int i = 0; i < 14; i++)
        {
            bool skinFound = false;

            for (int j = 0; j < numberOfTakenSkins; j++)
            {
                if (mData[j].characterType == i)
                {
                    skinFound = true;
                    break;
                }
            }

            if (!skinFound)
            {
                return i;
            }
        }

        Debug.LogError("ERROR! THERE SHOULD ALWAYS BE A SKIN AVAILABLE!");
        return -1;
    }
    
	/**
    * OnEvent GameTotallyReady
    * Counts the ready players and starts the countdown once everyone is ready.
    **/
    public override void OnEvent(GameTotallyReady evnt)
    {
        // Every event adds one, whoever sends it. The countdown fires once the count reaches the
        // number of clients plus one for the server, and mAlreadyStarted limits it to a single
        // send.
        mNbrTotallyReady++;

        // Everyone + server = number of readies 
        if (mNbrTotallyReady >= BoltNetwork.clients.Count() + 1 && !mAlreadyStarted)
        {
            StartCountdownNotification notif = StartCountdownNotification.Create(GlobalTargets.Everyone);
            notif.Send();
            mAlreadyStarted = true;
        }
    }
    #endregion //Private Methods
    #region Classes/Structs declarations
    /// <summary>
    /// A DataConnection object allows us to associate either an AI or a client with its correct identifiers (id > clientId > BoltConnection)
    /// </summary>
    public class DataConnection
    {
        /// <summary>
        /// Null for bots and empty spots, and for players whose handler entity has no source.
        /// </summary>
        public BoltConnection connection;
        public PlayingCharacterData data;
        /// <summary>
        /// Assigned in SpawnAllPlayers after sorting or shuffling; it stays 0 until then.
        /// </summary>
        public int id;
    }
    #endregion //Classes/Structs declarations
}
#endregion
