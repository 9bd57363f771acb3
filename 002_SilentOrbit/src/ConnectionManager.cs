/*
 * Declares the game's shared vocabulary: enums for game and lobby states, power-ups, stats,
 * physics layers, modes, goals and chat message kinds, static classes of string constants, and
 * small interfaces for hits, projectiles, drawing and extra data. None of it holds state or runs
 * logic, so other code relies only on these values. An enum member without an explicit value takes
 * the previous value plus one, so member order fixes the numbers. A string constant only matches
 * when sender and receiver use the same value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Bolt;
using UdpKit;
using System.Timers;

public enum EGameStatus
{
    /// <summary>
    /// SPLASH_SCREEN is pinned to 0 and every later member counts up from it. Inserting a member in
    /// the middle renumbers everything after it, so any state kept or sent as an int would map to a
    /// different screen.
    /// </summary>
    SPLASH_SCREEN = 0,
    MAIN_MENU, //first level interactions
	
    // challenge modes
    CHALLENGE_CHARACTER_SELECT,
    CHALLENGE_LEVEL_SELECT,
    IN_CHALLENGE,

    // local play modes
    LOCAL_CHARACTER_SELECT, //second level interactions
    LOCAL_LEVEL_SELECT,    
    LOCAL_TEAM_SELECT, 
    LOCAL_IN_GAME,

    // online multiplayer modes
    ONLINE_PLAYER_SIGNIN, //second level interactions
    ONLINE_LEVEL_SELECT, //host only
    ONLINE_TEAM_SELECT,
    ONLINE_IN_GAME,

    // local bots showdown mode
    BOTS_SHOWDOWN_MENUS,
    BOTS_SHOWDOWN_IN_GAME,

    // menus
    OPTIONS_MENU,
    CREDITS_MENU,
    ONLINE_SELECT_MODE,
    ONLINE_MATCHMAKING,
    ONLINE_INVITE_FRIENDS,

    //계급
    LEADERBOARD_SCREEN,

    // result
    RESULT_SCREEN,

    // match just ended, before the result screen
    PermadeathEnd,
    PVPEnd,
}
/// <summary>
/// This is a separate type from ELobbyState below, and the same number means different states in
/// each. For example, 0 is IN_LOBBY here but LevelSelection there, so converting between them
/// through an int cast changes the meaning.
/// </summary>
public enum ELobbyStates
{
    IN_LOBBY = 0,
    CHARACTER_SELECT,
    TEAM_SELECT,
    IN_GAME
}
/// <summary>
/// C# const strings are copied into each call site at compile time. Changing a value here only
/// reaches code that is recompiled.
/// </summary>
public static class GameEvents
{
    public const string GAME_FINISHED = "GameFinishedEvent";
}

public static class LevelMenuDataEvents
{
    public const string DATA_OBJECT_CREATED = "LevelDataObjectCreatedEvent";
    public const string DATA_OBJECT_DESTROYED = "LevelDataObjectDestroyedEvent";
    public const string MAP_CHANGED = "LevelDataMapChanged";
    public const string GAME_MODE_CHANGED = "LevelDataGameModeChanged";
    public const string BOT_DIFF_CHANGED = "LevelDataBotDifficultyChanged";
    public const string ADDITIONAL_INFO_CHANGED = "LevelDataAdditionalInfoChanged";
    public const string CURRENT_SELECTOR_INDEX_CHANGED = "CurrentSelectorIndexChanged";
    public const string CURRENT_MENU_CHANGED = "CURRENT_MENU_CHANGED";
}

public static class PlayerMenuDataEvents
{
    public const string SKIN_CHANGED = "PlayerMenuDataSkinChangedEvent";
    public const string CHARACTER_SELECTED = "CharacterSelectedChangedEvent";
    public const string TEAM_CHANGED = "PlayerMenuDataTeamChangedEvent";
    public const string NEW_PLAYER_JOINED = "PlayerMenuDataNewPlayerJoined";
    public const string PLAYER_LEFT = "PlayerMenuDataPlayerLeft";
    public const string STATS_READY_CHANGED = "PlayerMenuDataStatsReadyChangedEvent";
    public const string TEAM_CHANGED_FROM_EVENT = "PlayerMenuDataTeamChangedBoltEventEvent";
}

public static class MarketplaceEvents
{
    public const string DLC_INSTALLED = "DLCInstalledEvent";
}
  
public static class MenuGlobalEvents
{
    public const string MENU_LOADED = "MENU_LOADED";
    public const string MENU_SHOWN = "MenuShownEvent";
}

public static class OnlineStartEvents
{
    public const string MATCHMAKING_PROCESS_COMPLETED = "MATCHMAKING_PROCESS_COMPLETED";
    public const string INVITE_MATCHMAKING_FAILED = "INVITE_MATCHMAKING_FAILED";

    public const string SESSION_CREATED = "SESSION_CREATED";
    public const string SESSION_CHANGED = "SESSION_CHANGED";
    /// <summary>
    /// Matching is by the value "MatchFoundEvent", not by the constant's name, so renaming the
    /// constant is harmless but editing the string is not.
    /// </summary>
    public const string MATCHMAKING_MATCH_FOUND = "MatchFoundEvent";
    public const string LOOKING_FOR_MATCH = "LookingForMatchEvent";    
    public const string MATCHMAKING_FAILED = "MatchmakingFailedEvent";
	public const string MATCHMAKING_CANCELED = "MATCHMAKING_CANCELED";
    public const string CANCEL_MATCHMAKING_AFTER_INVITE = "CANCEL_MATCHMAKING_AFTER_INVITE";
}

public static class PlatformCoreEvent {
    public const string MULTIPLAYER_AVAILABILITY_RESPONSE = "MULTIPLAYER_AVAILABILITY_RESPONSE";
    public const string APPLICATION_STATE_CHANGED = "APPLICATION_STATE_CHANGED";
}

public enum PlatformLeaveSessionReason
{
    LEAVE,
    END_GAME
}

public static class PlatformStorageEvent
{
    public const string STORAGE_LOADED = "StorageLoadedEvent";
    public const string STORAGE_SAVED = "StorageSavedEvent";
    public const string ALL_STORAGE_LOADED = "AllStorageLoadedEvent";
    public const string STORAGE_LOADING_FAILED = "FailedToLoadStorage";
}


public static class XboxOneMenuCallbacksEvents
{
    public const string COUNTDOWN_STARTED = "MenuCountdownStartedEvent";
}

public static class MenuNavigatorEvent
{
    public const string MENU_FORCED_AFTER_PARTY_INVITE = "MENU_FORCED_AFTER_PARTY_INVITE";
}

public static class GameUserDataLoaderEvent
{
    public const string GAME_USER_DATA_LOADED = "GameUserDataLoadedEvent";
}

public enum ELobbyState
{
    LevelSelection,
    CharacterSelection,
    TeamSelection,
    InGame
}

/// <summary>
/// Implicit values run from Sword = 0 to ResetAll = 18. IHitable.OnHit receives one of these as
/// aType.
/// </summary>
public enum EPowerUp
{
    Sword,
    Bow,
    Drill,
    BombSpawner,
    WallCreator,
    Boots,
    Shield,
    RailGun,
    Kamikaze,
    Horse,
    Crossbow,
    Ninja,
    Boomerang,
    MedicGun,
    LightningStaff,
    Cannon,
    Minigun,
    FreezeAll,
    ResetAll
}
/// <summary>
/// Kill is 0 and the rest count up, ending at CrystalDestroyed = 7. Appending new stats keeps the
/// existing numbers.
/// </summary>
public enum EStats
{
    Kill = 0,
    Death,
    GrailCapture,
    FlagCapture,
    WallDestroyed,
    Points,
    SoccerGoal,
    CrystalDestroyed
}
public enum ELeaderboardData
{
    Kills = 0,
}

/// <summary>
/// An implementer is told who hit it, with which power-up and for how much damage. How the damage
/// is applied is left to the implementer.
/// </summary>
public interface IHitable
{
    void OnHit(Character aCharacter, EPowerUp aType, int aDamage);
}

public interface ISimpleProjectile
{
    void OnProjectileHit(ProjectileHitInfo aEvent);
}

/// <summary>
/// Being a struct, it is copied when passed to OnProjectileHit, so a handler's changes do not reach
/// the caller's copy. networkId is a Bolt NetworkId.
/// </summary>
public struct ProjectileHitInfo
{
    public ESimpleProjectileHitScenario scenario;
    public NetworkId networkId;
}

public enum ESimpleProjectileHitScenario
{
    HitFriend = 0,
    HitEnemy,
    HitWall,
    Explode
}

public enum EVisualFX
{
    None
}

public enum ETag
{
    Player,
    AI,
    TempWall,
    Wall,
    Ninja,
    Creature
}

// ORDER IS IMPORTANT, Wall layers are added manually in code, don't use [0-7]
public enum ELayer
{
    /// <summary>
    /// Values are Unity layer indices, and a layer's bit in a LayerMask is 1 &lt;&lt; value. For
    /// example, Player = 10 gives 1024, and Collide_Player_Wall = 16 gives 65536.
    /// </summary>
    Default = 0,
    TransparentFX = 1,
    DestructibleWall = 8,
    IndestructibleWall = 9,
    Player = 10,
    WallExplosion = 11,
    Block = 12,
    FrontTrigger = 13,
    Collide_Player = 14,
    Collide_Player_Self = 15,
    Collide_Player_Wall = 16,
    Collide_Player_Wall_Self = 17,
    UI = 18,
    SoccerBall = 19,
    SoccerGoal = 20,
    Creature = 21,
    Collide_Wall = 22,
    NotUsed = 23,
    SoccerBallWall = 24,
    MobaCrystal = 25
}

public enum EUnlockIds
{
    /// <summary>
    /// Numbering starts at 1, so default(EUnlockIds), which is 0, matches no named member.
    /// </summary>
    DARK_KNIGHT = 1,
    ASSASSIN_KNIGHT,
    CRYSTAL_KNIGHT,
    DLC_UNLOCK
}

public enum ETeamMode
{
    FreeForAll = 0,
    Team = 1
}

public enum EConsoleMenus
{
    LevelSelect = 0,
    CharacterSelect,
    InviteFriends,
    TeamSelection
}

public enum GameChatUserStatus
{
    Muted = 0,
    NotTalking,
    Talking,
    Disabled
}

/// <summary>
/// Implicit values run CHAT = 0 through KICK_PLAYER = 13. Since each kind is identified by its
/// number, members must be added only at the end to keep existing numbers stable.
/// </summary>
public enum EChatMessageType
{
    CHAT = 0,
    HOST_SELECTED_LEVEL,
    CHARACTER_SELECT_VALIDATION_REQUEST,
    CHARACTER_SELECT_VALIDATION_RESPONSE,
    CHARACTER_CANCEL_NOTIFICATION,
    NEXT_ACTION_MENU,
    CLIENTS_JOIN_GAME_NOTIFICATION,
    TEAM_CHANGE_REQUEST,
    TEAM_CHANGE_RESPONSE,
    LEVEL_INFO_CHANGED,
    REQUEST_LEVEL_INFOS,
    EXIT_STAT_SCREEN,
    START_WITH_TEAMS,
    KICK_PLAYER
}

/// <summary>
/// Random is the last member at 14, after the thirteen-numbered SerialKiller. It is an ordinary
/// enum value like the modes before it.
/// </summary>
public enum EGameModes
{
    Grail = 0,
    CaptureTheFlag,
    LastManStanding,
    Soccer,
    TeamDeathmatch,
    Gladiator,
    Permadeath,
    JailBreak,
    KillThemAll,
    Domination,
    Moba,
    SoulHunter,
    ArmsRace,
    SerialKiller,
    Random
}

public enum EPrimaryGoal
{
    KillEnemy = 0,
    TakeCapturableObject,
    CaptureObject,
    BringBackOurFlag,
    ProtectCapturer,
    SoccerGuard,
    SoccerScore,
    Ninja,
    Gladiator,
    LastManStanding,
    OpenDoor,
    MobaAttack,
    MobaDefend,
    MobaProtectDriller,
    KillThemAll,
    TakeJuggernaut,
    JailBreak,
    SoulHunter
}

public enum ESecondaryGoal
{
    FindPowerUp = 0,
    FindWeapon,
    DefendFromAttacker,
    KillEnemy,
    MedicGun
}

public enum ECreatureType
{
    Skeleton = 0,
    Archer,
    Wolf,
    Ogre
}

public enum ETileSet
{
    Castle = 0,
    Cave,
    Forest
}

/// <summary>
/// Rect is UnityEngine's screen rectangle. The caller supplies both the area and the font size to
/// draw with.
/// </summary>
public interface IDrawMe
{
    void Display(Rect boundingBox, int fontSize);
}

public enum EPathfindingOptimization
{
    Perfect = 0,
    Good,
    Medium,
    Poor,
}

public enum EChallenges
{
    NEST = 0,
    WORM,
    TROLL,
    DRAGON,
    CRYSTALOR,
    DARK_KNIGHTS
}

public enum ERichPresenceIDs
{
    Idle = 0,
    Challenge,
    LocalGame,
    Menus,
    OnlineGame
}

/// <summary>
/// Both methods work with a string-keyed dictionary of object values. Value types stored in it are
/// boxed, and whoever reads an entry must cast it back to its type.
/// </summary>
public interface IContainsAdditionalData
{
    void AddAdditionalData(Dictionary<string, object> aData);
    void FillWithAdditionalData(Dictionary<string, object> aData);
}
