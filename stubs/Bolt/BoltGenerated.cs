// Stand-in for the Bolt network library's generated code (the project's prefab ids, states and events), written
// from the game's calls: BoltPrefabs, the I*State interfaces (made concrete by BoltState), PlayerSpawnData, the
// events (fields + the shared Create/Send of Bolt.Event<T>) and the OnEvent overloads of the listeners.
using Bolt;
using UnityEngine;

public static class BoltPrefabs
{
    public static readonly PrefabId Arrow = new PrefabId(1);
    public static readonly PrefabId BoltEmptyEntity = new PrefabId(2);
    public static readonly PrefabId Bomb = new PrefabId(3);
    public static readonly PrefabId Boomerang = new PrefabId(4);
    public static readonly PrefabId CannonBall = new PrefabId(5);
    public static readonly PrefabId ClientPlayersData = new PrefabId(6);
    public static readonly PrefabId CrossbowArrow = new PrefabId(7);
    public static readonly PrefabId DarkKnight = new PrefabId(8);
    public static readonly PrefabId Enemy = new PrefabId(9);
    public static readonly PrefabId IceArrow = new PrefabId(10);
    public static readonly PrefabId LightningBolt = new PrefabId(11);
    public static readonly PrefabId MapData = new PrefabId(12);
    public static readonly PrefabId MinigunBullet = new PrefabId(13);
    public static readonly PrefabId NetworkFXRequester = new PrefabId(14);
    public static readonly PrefabId Ninja = new PrefabId(15);
    public static readonly PrefabId Player = new PrefabId(16);
    public static readonly PrefabId PlayerServerData = new PrefabId(17);
    public static readonly PrefabId PowerUp_Bomb = new PrefabId(18);
    public static readonly PrefabId PowerUp_Boomerang = new PrefabId(19);
    public static readonly PrefabId PowerUp_Boots = new PrefabId(20);
    public static readonly PrefabId PowerUp_Cannon = new PrefabId(21);
    public static readonly PrefabId PowerUp_Crossbow = new PrefabId(22);
    public static readonly PrefabId Soul = new PrefabId(23);
    public static readonly PrefabId LevelMenuData = new PrefabId(24);
    public static readonly PrefabId PlayerMenuData = new PrefabId(25);
}

public interface ICharacterState : IState { string userName { get; set; } bool isWalking { get; set; } bool holdingAttack { get; set; } bool hasHorse { get; set; } bool hasUnicorn { get; set; } bool shielded { get; set; } NetworkTransform transform { get; } void Attack(); System.Action OnAttack { get; set; } }
public interface ISyncedProjectileState : IState { bool firstUpdate { get; set; } NetworkTransform transform { get; } }
public interface ICannonBallState : ISyncedProjectileState { void HitPlayer(); System.Action OnHitPlayer { get; set; } void Rebound(); System.Action OnRebound { get; set; } }
public interface ICapturableState : IState { NetworkTransform transform { get; } Vector3 returnPosition { get; set; } void ReturnToBase(); System.Action OnReturnToBase { get; set; } }
public interface IClientPlayersState : IState { bool ready { get; set; } [BoltArray(8)] NetworkArray_Objects<PlayerSpawnData> players { get; } }
public interface IEmptyState : IState { }
public interface IFlamethrowerState : IState { bool isActivated { get; set; } bool isPreactivating { get; set; } float soundVolume { get; set; } }
public interface IHostPersistentState : IState { bool isMatchmaking { get; set; } }
public interface IIceBalistaState : IState { int currentState { get; set; } int teamId { get; set; } NetworkTransform transform { get; } }
public interface IJailBreakButtonState : IState { bool isPushed { get; set; } }
public interface IMenuLevelData : IState { int additionalInfo { get; set; } int aiDifficulty { get; set; } int currentMenu { get; set; } int currentSelectorIndex { get; set; } int gameMode { get; set; } int lastCountdownMenu { get; set; } string mapScene { get; set; } float lastCountdownTime { get; set; } }
public interface IMenuPlayerData : IState { string UID { get; set; } string gamerName { get; set; } int skinId { get; set; } int teamId { get; set; } bool characterSelected { get; set; } bool statsReady { get; set; } bool hasDLC { get; set; } }
public interface IMapData : IState { int aiDifficulty { get; set; } string mapName { get; set; } float startServerTime { get; set; } }
public interface IPlayerServerHandledData : IState { int characterId { get; set; } int score { get; set; } bool isJailed { get; set; } }
public interface IPowerUpState : IState { bool available { get; set; } }
public interface ISimpleProjectileState : IState { }
public interface ISoccerBallState : IState { NetworkTransform transform { get; } Vector3 velocity { get; set; } }
public interface ISoulState : IState { bool captured { get; set; } bool dead { get; set; } int ownerId { get; set; } }
public interface ICrystalState : IState { int hitsLeft { get; set; } }

/// <summary>
/// A plain class with public fields stands in here for the library's generated array element type,
/// which derives from NetworkObject and exposes its fields as properties that replicate when they
/// change; here, setting a field replicates nothing.
/// </summary>
public class PlayerSpawnData { public int characterType, inputInstanceId, teamId; public string controlType = "", userId = "", userName = ""; }

public class CapturableCapturedResponse : Bolt.Event<CapturableCapturedResponse> { public BoltEntity capturable, character; }
public class CapturableDroppedResponse : Bolt.Event<CapturableDroppedResponse> { public BoltEntity capturable, characterDropping; }
public class CapturablePickedUpResponse : Bolt.Event<CapturablePickedUpResponse> { public BoltEntity capturable, characterPickingUp; }
public class CharacterSelectionRequest : Bolt.Event<CharacterSelectionRequest> { public int skinId; public string uid; }
public class CharacterSelectionResponse : Bolt.Event<CharacterSelectionResponse> { public bool success; public int skinId; public string uid; }
public class ClientReadyToLoadMapNotification : Bolt.Event<ClientReadyToLoadMapNotification> { }
public class ConsoleOnlineMenuConfirm : Bolt.Event<ConsoleOnlineMenuConfirm> { public int confirmingMenu; }
public class CreateLevelDataForUID : Bolt.Event<CreateLevelDataForUID> { public string uid; }
public class DestroyHorseResponse : Bolt.Event<DestroyHorseResponse> { public BoltEntity character; }
public class DestroyShieldResponse : Bolt.Event<DestroyShieldResponse> { public BoltEntity character; }
public class DestroyWallAreaResponse : Bolt.Event<DestroyWallAreaResponse> { public BoltEntity character; public Vector3 position; public float range; }
public class DestroyWallResponse : Bolt.Event<DestroyWallResponse> { public IProtocolToken token; }
public class DominationZoneCapturedNotification : Bolt.Event<DominationZoneCapturedNotification> { public BoltEntity zone, character; public float captureTime; public int lastCharacterTotalScore; }
public class FinalScoreNotification : Bolt.Event<FinalScoreNotification> { public BoltEntity character; public int score; }
public class ForceEntityPosition : Bolt.Event<ForceEntityPosition> { public BoltEntity entity; public Vector3 position; }
public class FreezePlayerNotification : Bolt.Event<FreezePlayerNotification> { public BoltEntity player; }
public class FreezeShakeNotification : Bolt.Event<FreezeShakeNotification> { public bool frozen; }
public class GameTotallyReady : Bolt.Event<GameTotallyReady> { }
public class GladiatorZoneCharacterEnterNotification : Bolt.Event<GladiatorZoneCharacterEnterNotification> { public BoltEntity zone, character; public float enterTime; }
public class GladiatorZoneCharacterExitNotification : Bolt.Event<GladiatorZoneCharacterExitNotification> { public BoltEntity zone, character; public float exitTime; public int exitScore; }
public class JailBreakEndOfGameNotification : Bolt.Event<JailBreakEndOfGameNotification> { public int winningTeamId; }
public class JailBreakResetRoundNotification : Bolt.Event<JailBreakResetRoundNotification> { }
public class JailBreakRestartRoundNotification : Bolt.Event<JailBreakRestartRoundNotification> { }
public class JailBreakRoundFinishedNotification : Bolt.Event<JailBreakRoundFinishedNotification> { public BoltEntity lastKiller; public int winningTeam; }
public class LastManStandingEndGameNotification : Bolt.Event<LastManStandingEndGameNotification> { }
public class LastManStandingRestartRoundNotification : Bolt.Event<LastManStandingRestartRoundNotification> { }
public class MobaCrystalDestroyedNotification : Bolt.Event<MobaCrystalDestroyedNotification> { public BoltEntity destroyer; }
public class NinjaSpawnRequest : Bolt.Event<NinjaSpawnRequest> { public BoltEntity ninjasOwner; public Vector3 spawnPosition; }
public class NinjaSpawnResponse : Bolt.Event<NinjaSpawnResponse> { public BoltEntity ninjaEntity, owner; public int id, teamId, skinId; }
public class PlayerDeathResponse : Bolt.Event<PlayerDeathResponse> { public BoltEntity dead, killer; public bool spawnSkeleton; public float timestamp; }
public class PlayerRespawnResponse : Bolt.Event<PlayerRespawnResponse> { public BoltEntity respawningPlayer; }
public class PowerUpPickupResponse : Bolt.Event<PowerUpPickupResponse> { public BoltEntity powerUp, character; }
public class PowerUpRespawnResponse : Bolt.Event<PowerUpRespawnResponse> { public BoltEntity powerUp; }
public class ProtectorGunHitSomeoneNotification : Bolt.Event<ProtectorGunHitSomeoneNotification> { public BoltEntity gunHolder, target; }
public class ProtectorGunStopHitNotification : Bolt.Event<ProtectorGunStopHitNotification> { public BoltEntity gunHolder, target; }
public class RandomizeMapNotification : Bolt.Event<RandomizeMapNotification> { public string mapName; }
public class RandomizeTeamNotification : Bolt.Event<RandomizeTeamNotification> { public string uid; public int teamId; }
public class RemoveEmptySpawnsNotification : Bolt.Event<RemoveEmptySpawnsNotification> { public int spawnId; }
public class ResetSoccerNotification : Bolt.Event<ResetSoccerNotification> { }
public class RespawnSoccerNotification : Bolt.Event<RespawnSoccerNotification> { }
public class RoundFinishedNotification : Bolt.Event<RoundFinishedNotification> { public BoltEntity winner; }
public class ScoreSoccerGoalNotification : Bolt.Event<ScoreSoccerGoalNotification> { public BoltEntity scorer; }
public class SerialKillerTargetListResponse : Bolt.Event<SerialKillerTargetListResponse> { public IProtocolToken data; }
public class ShootIceBalista : Bolt.Event<ShootIceBalista> { public BoltEntity balista; }
public class ShuffleSpawnPositionNotification : Bolt.Event<ShuffleSpawnPositionNotification> { public int spawnPointId; public Vector3 newPosition, newRotation; }
public class SimpleProjectileHitEvent : Bolt.Event<SimpleProjectileHitEvent> { public NetworkId projectileId; public int scenario; }
public class SpecialProjectileHitNotification : Bolt.Event<SpecialProjectileHitNotification> { public Vector3 position; public bool hitWall; }
public class StartCountdownNotification : Bolt.Event<StartCountdownNotification> { }
public class StartGameEvent : Bolt.Event<StartGameEvent> { }
public class StartWeaponUseResponse : Bolt.Event<StartWeaponUseResponse> { public BoltEntity character; }
public class StopWeaponUseResponse : Bolt.Event<StopWeaponUseResponse> { public BoltEntity character; }
public class TeamChangeRequest : Bolt.Event<TeamChangeRequest> { public string UID; public int team; }
public class TeamChangeResponse : Bolt.Event<TeamChangeResponse> { public string UID; public int teamId; public bool success; }
public class TellPlayerToSpawnCharacterNotification : Bolt.Event<TellPlayerToSpawnCharacterNotification> { public int id, teamId, skin, inputInstanceId; public string uid, playerName; }
public class TriggerSoundFXNotification : Bolt.Event<TriggerSoundFXNotification> { public Vector3 position; public float volume; }
public class TriggerVisualFXNotification : Bolt.Event<TriggerVisualFXNotification> { public int visualFx; public Vector3 position; }
public class UseProjectileWeaponResponse : Bolt.Event<UseProjectileWeaponResponse> { public Vector3 position; public float rotation; }

namespace Bolt
{
    public abstract partial class GlobalEventListener
    {
        public virtual void OnEvent(CapturableCapturedResponse evnt) { }
        public virtual void OnEvent(CapturableDroppedResponse evnt) { }
        public virtual void OnEvent(CapturablePickedUpResponse evnt) { }
        public virtual void OnEvent(CharacterSelectionRequest evnt) { }
        public virtual void OnEvent(CharacterSelectionResponse evnt) { }
        public virtual void OnEvent(ConsoleOnlineMenuConfirm evnt) { }
        public virtual void OnEvent(CreateLevelDataForUID evnt) { }
        public virtual void OnEvent(RandomizeMapNotification evnt) { }
        public virtual void OnEvent(RandomizeTeamNotification evnt) { }
        public virtual void OnEvent(TeamChangeResponse evnt) { }
        public virtual void OnEvent(ClientReadyToLoadMapNotification evnt) { }
        public virtual void OnEvent(DestroyHorseResponse evnt) { }
        public virtual void OnEvent(DestroyShieldResponse evnt) { }
        public virtual void OnEvent(DestroyWallAreaResponse evnt) { }
        public virtual void OnEvent(DestroyWallResponse evnt) { }
        public virtual void OnEvent(DominationZoneCapturedNotification evnt) { }
        public virtual void OnEvent(FinalScoreNotification evnt) { }
        public virtual void OnEvent(ForceEntityPosition evnt) { }
        public virtual void OnEvent(FreezePlayerNotification evnt) { }
        public virtual void OnEvent(GameTotallyReady evnt) { }
        public virtual void OnEvent(GladiatorZoneCharacterEnterNotification evnt) { }
        public virtual void OnEvent(GladiatorZoneCharacterExitNotification evnt) { }
        public virtual void OnEvent(JailBreakEndOfGameNotification evnt) { }
        public virtual void OnEvent(JailBreakResetRoundNotification evnt) { }
        public virtual void OnEvent(JailBreakRestartRoundNotification evnt) { }
        public virtual void OnEvent(JailBreakRoundFinishedNotification evnt) { }
        public virtual void OnEvent(LastManStandingEndGameNotification evnt) { }
        public virtual void OnEvent(LastManStandingRestartRoundNotification evnt) { }
        public virtual void OnEvent(MobaCrystalDestroyedNotification evnt) { }
        public virtual void OnEvent(NinjaSpawnRequest evnt) { }
        public virtual void OnEvent(NinjaSpawnResponse evnt) { }
        public virtual void OnEvent(PlayerDeathResponse evnt) { }
        public virtual void OnEvent(PlayerRespawnResponse evnt) { }
        public virtual void OnEvent(PowerUpPickupResponse evnt) { }
        public virtual void OnEvent(PowerUpRespawnResponse evnt) { }
        public virtual void OnEvent(ProtectorGunHitSomeoneNotification evnt) { }
        public virtual void OnEvent(ProtectorGunStopHitNotification evnt) { }
        public virtual void OnEvent(RemoveEmptySpawnsNotification evnt) { }
        public virtual void OnEvent(ResetSoccerNotification evnt) { }
        public virtual void OnEvent(RespawnSoccerNotification evnt) { }
        public virtual void OnEvent(RoundFinishedNotification evnt) { }
        public virtual void OnEvent(ScoreSoccerGoalNotification evnt) { }
        public virtual void OnEvent(SerialKillerTargetListResponse evnt) { }
        public virtual void OnEvent(ShootIceBalista evnt) { }
        public virtual void OnEvent(ShuffleSpawnPositionNotification evnt) { }
        public virtual void OnEvent(SimpleProjectileHitEvent evnt) { }
        public virtual void OnEvent(StartCountdownNotification evnt) { }
        public virtual void OnEvent(StartGameEvent evnt) { }
        public virtual void OnEvent(StartWeaponUseResponse evnt) { }
        public virtual void OnEvent(StopWeaponUseResponse evnt) { }
        public virtual void OnEvent(TeamChangeRequest evnt) { }
        public virtual void OnEvent(TellPlayerToSpawnCharacterNotification evnt) { }
    }

    public abstract partial class EntityEventListener
    {
        public virtual void OnEvent(FreezeShakeNotification evnt) { }
        public virtual void OnEvent(SpecialProjectileHitNotification evnt) { }
        public virtual void OnEvent(StopWeaponUseResponse evnt) { }
        public virtual void OnEvent(TriggerSoundFXNotification evnt) { }
        public virtual void OnEvent(TriggerVisualFXNotification evnt) { }
        public virtual void OnEvent(UseProjectileWeaponResponse evnt) { }
    }
}
