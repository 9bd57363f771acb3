/*
 * Receives Bolt global network events and passes each one to the scene object or manager it
 * concerns, usually by turning the event's network entity into a component such as Character. It
 * keeps a static instance and a game clock whose zero is set by StartGameEvent. After a scene load
 * it reports the local client as ready, but only once the common objects have loaded. Projectile
 * hit events that arrive before their entity exists here are queued and replayed from
 * EntityAttached. Losing the server connection while online shows a transition and then returns to
 * the menus.
 */
using UnityEngine;
using System.Collections.Generic;
using Bolt;

[BoltGlobalBehaviour("MapLoader")]
/// <summary>
/// Global events class for a player (local or remote).
/// </summary>
public class PlayerGlobalEvents : GlobalEventListener
{
    /// <summary>
    /// Set in Awake, so the most recently awakened listener is the one returned.
    /// </summary>
    static PlayerGlobalEvents mInstance;
    /// <summary>
    /// Time.timeSinceLevelLoad captured when StartGameEvent arrives; it is static, so GameTime
    /// works without an instance.
    /// </summary>
    static float mStartTime;

    public static PlayerGlobalEvents Instance
    {
        get { return mInstance; }
    }
    /// <summary>
    /// Seconds since the game start event. Example: the start event arrives at 12.5 s and it is now
    /// 40 s, so this returns 27.5. Before any start event the offset is whatever was stored last, 0
    /// at first.
    /// </summary>
    public static float GameTime
    {
        get { return Time.timeSinceLevelLoad - mStartTime; }
    }

    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// Hits whose projectile entity could not be found yet; HandleProjectileAttached drains an
    /// entry when the matching entity attaches.
    /// </summary>
    private List<ProjectileHitInfo> mSimpleProjectilesWaitingIds = new List<ProjectileHitInfo>();

    public override void OnEvent(StartGameEvent evnt)
    {
        Debug.Log("START GAME?");
        LevelManager.Instance.HideTransition();

        // From here GameTime counts from zero.
        mStartTime = Time.timeSinceLevelLoad;
    }

    public override void OnEvent(ForceEntityPosition evnt)
    {
        evnt.entity.transform.position = evnt.position;
    }

    public override void SceneLoadLocalDone(string map)
    {
        base.SceneLoadLocalDone(map);
        // Readiness is delayed until the common objects report they are loaded; the handler
        // removes itself, so it runs once per subscription.
        CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded += OnAllCommonsLoaded;
    }

    void OnAllCommonsLoaded()
    {
        CommonObjectsLoadedChecker.Instance.OnCommonObjectsLoaded -= OnAllCommonsLoaded;
        // Only the locally owned client data is marked ready.
        ClientDataHandler.OwnerInstance.SetReady();
    }

    public override void OnEvent(LastManStandingEndGameNotification evnt)
    {
        (LevelManager.Instance.Objective as LastManStandingLevelObjective).EndGame();
    }

    public override void OnEvent(LastManStandingRestartRoundNotification evnt)
    {
        (LevelManager.Instance.Objective as LastManStandingLevelObjective).RestartRound();
    }

    public override void OnEvent(DestroyWallAreaResponse evnt)
    {
        Character wallAreaDestoryer = evnt.character.GetComponent<Character>();
        // The final false argument is passed through unchanged to WallManager.
        WallManager.Instance.DestroyWalls(evnt.position, evnt.range, wallAreaDestoryer, false);
    }

    public override void OnEvent(NinjaSpawnResponse evnt)
    {
        evnt.ninjaEntity.GetComponent<Ninja>().OnNinjaSpawned(evnt);
    }

    public override void OnEvent(DestroyWallResponse evnt)
    {
        // The token carries both the destroyer and the list of wall ids; each wall is destroyed in
        // list order with the same destroyer.
        DestroyWallToken t = evnt.token as DestroyWallToken;

        Character destroyer = t.destroyer;
        for (int i = 0; i < t.wallIds.Count; i++)
        {
            WallManager.Instance.DoWallDestruction(t.wallIds[i], destroyer);
        }
    }

    public override void OnEvent(MobaCrystalDestroyedNotification evnt)
    {
        evnt.destroyer.GetComponent<MobaScoring>().DestroyCrystal();
    }

    public override void OnEvent(PowerUpPickupResponse evnt)
    {
        // If either entity is already gone, the pickup is ignored instead of failing on
        // GetComponent.
        if (evnt.powerUp == null || evnt.character == null)
        {
            return;
        }
        PowerUp pup = evnt.powerUp.GetComponent<PowerUp>();
        Character character = evnt.character.GetComponent<Character>();
        pup.Pickup(character);
    }

    public override void OnEvent(PowerUpRespawnResponse evnt)
    {
        // Respawn needs the entity to still be attached and to carry a PowerUp; otherwise the
        // event is dropped.
        if (evnt.powerUp != null && evnt.powerUp.isAttached)
        {
            PowerUp powerup = evnt.powerUp.GetComponent<PowerUp>();
            if (powerup != null)
            {
                powerup.Spawn(null);
            }
        }
    }

    public override void OnEvent(DestroyHorseResponse evnt)
    {
        evnt.character.GetComponent<Character>().DoRemoveHorse();
    }

    public override void OnEvent(DestroyShieldResponse evnt)
    {
        evnt.character.GetComponent<Character>().DoRemoveShield();
    }

    public override void OnEvent(PlayerDeathResponse evnt)
    {
        Character dead = evnt.dead.GetComponent<Character>();
        // KSNetworkUtils.EmptyEntity marks a death with no killer, which becomes a null killer.
        Character killer = evnt.killer == KSNetworkUtils.EmptyEntity ? null : evnt.killer.GetComponent<Character>();

        // A character that is already dead is skipped, so a repeated death event has no effect.
        if(!dead.IsAlive)
        {
            return;
        }

        dead.RemoteDeath(killer, evnt.spawnSkeleton, evnt.timestamp);
    }

    public override void OnEvent(CapturableCapturedResponse evnt)
    {
        evnt.capturable.GetComponent<Capturable>().DoCapture(evnt.character.GetComponent<Character>());
    }

    public override void OnEvent(PlayerRespawnResponse evnt)
    {
        evnt.respawningPlayer.GetComponent<Character>().Reset();
    }

    public override void OnEvent(RemoveEmptySpawnsNotification evnt)
    {
        Transform thespawn = SpawnPointManager.Instance.GetSpawnTransform(evnt.spawnId);

        // The spawn point is switched off by deactivating its GameObject.
        thespawn.gameObject.SetActive(false);
    }

    public override void OnEvent(StartCountdownNotification evnt)
    {
        // Order matters: power-ups start, then the player list is built, then the countdown
        // begins.
        PowerUpManager.Instance.StartGame();
        CharacterManager.Instance.InitPlayerList();
        LevelManager.Instance.StartCountdown();
    }

    public override void OnEvent(StartWeaponUseResponse evnt)
    {
        evnt.character.GetComponent<Character>().PowerUpController.CurrentWeapon.DoUse(Vector2.zero, 0);
    }

    public override void OnEvent(StopWeaponUseResponse evnt)
    {
        evnt.character.GetComponent<Character>().PowerUpController.CurrentWeapon.DoStopUse();
    }

    public override void OnEvent(ScoreSoccerGoalNotification evnt)
    {
        // No ball in the scene or no scorer entity means the goal is ignored.
        if (SoccerBall.Instance == null || evnt.scorer == null)
        {
            return;
        }
        SoccerBall.Instance.Goal(evnt.scorer.GetComponent<Character>());
    }

    public override void OnEvent(DominationZoneCapturedNotification evnt)
    {
        DominationZone zone = evnt.zone.GetComponent<DominationZone>();
        Character character = evnt.character.GetComponent<Character>();
        zone.OnDominationPointCaptured(character, evnt.captureTime, evnt.lastCharacterTotalScore);
    }

    public override void OnEvent(GladiatorZoneCharacterEnterNotification evnt)
    {
        evnt.zone.GetComponent<GladiatorArena>().DoCharacterEnteredZone(evnt.character.GetComponent<Character>(), evnt.enterTime);
    }

    public override void OnEvent(GladiatorZoneCharacterExitNotification evnt)
    {
        if(evnt.zone == null || evnt.character == null)
        {
            return;
        }
        evnt.zone.GetComponent<GladiatorArena>().DoCharacterExitZone(evnt.character.GetComponent<Character>(), evnt.exitTime, evnt.exitScore);
    }

    public override void OnEvent(ShuffleSpawnPositionNotification evnt)
    {
        Transform trans = SpawnPointManager.Instance.GetSpawnTransform(evnt.spawnPointId);

        // Only x and z come from the event; the spawn keeps its current height. Example: spawn at
        // y 2 and new position (5, 0, 7) gives (5, 2, 7).
        Vector3 newPos = evnt.newPosition;
        newPos.y = trans.position.y;
        trans.position = newPos;

        // The event's rotation is read as Euler angles in degrees.
        trans.rotation = Quaternion.Euler(evnt.newRotation);
    }

    public override void OnEvent(ShootIceBalista evnt)
    {
        evnt.balista.GetComponent<IceBallista>().Shoot();
    }

    public override void OnEvent(FreezePlayerNotification evnt)
    {
        evnt.player.GetComponent<Character>().Freeze();
    }

	public override void Disconnected(BoltConnection connection)
	{
		// Bolt calls this for every connection that drops, not only the server's.
		base.Disconnected(connection);

        // If we do not check this, when a client disconnects all other clients will be thrown back to the main menu,
        // because the event is executed on all machines indiscriminately
        if(!ReferenceEquals(BoltNetwork.server, connection))
        {
            // A client leaving is not this machine losing the game, so only the server connection
            // continues past here.
            return;
        }

        // If we already handled leaving online, do not go back to the main menu since we're offline
        if (DataManager.Instance.IsOnline && !DataManager.Instance.OnlineLeavingHandled)
        {
            Debug.Log("GOING TO MAIN MENU?");
            // The handler is subscribed before Show so the idle callback is not missed; it then
            // unsubscribes itself before navigating.
            Transition.Instance.TransitionIdleReached += OnTransitionDisconnect;
            Transition.Instance.Show();
        }
	}

    void OnTransitionDisconnect()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionDisconnect;
        MenuNavigator.Instance.GoBackToMenus();
    }

    public override void OnEvent(RoundFinishedNotification evnt)
    {
        Character winner = null;
        // EmptyEntity means the round had no winner, passed on as null.
        if(evnt.winner != KSNetworkUtils.EmptyEntity)
        {
            winner = evnt.winner.GetComponent<Character>();
        }
        (LevelManager.Instance.Objective as LastManStandingLevelObjective).FinishRound(winner);
    }

    public override void OnEvent(JailBreakResetRoundNotification evnt)
    {
        (LevelManager.Instance.Objective as JailBreakLevelObjective).DoResetRound();
    }

    public override void OnEvent(JailBreakRestartRoundNotification evnt)
    {
        LevelManager.Instance.StartNewRound();
    }

    public override void OnEvent(JailBreakRoundFinishedNotification evnt)
    {
        Character lastKiller = null;
        // A null lastKiller entity leaves the killer null for RoundOver.
        if(evnt.lastKiller != null)
        {
            lastKiller = evnt.lastKiller.GetComponent<Character>();
        }
        (LevelManager.Instance.Objective as JailBreakLevelObjective).RoundOver(evnt.winningTeam, lastKiller);
    }

    public override void OnEvent(JailBreakEndOfGameNotification evnt)
    {
        (LevelManager.Instance.Objective as JailBreakLevelObjective).EndOfGame();
    }

    public override void OnEvent(SerialKillerTargetListResponse evnt)
    {
        // The killer and target list come from the event's protocol token.
        SerialKillerTargetListProtocolToken token = evnt.data as SerialKillerTargetListProtocolToken;
        (LevelManager.Instance.Objective as SerialKillerLevelObjective).SetPlayerTargets(token.killer, token.targets);
    }

    public override void OnEvent(SimpleProjectileHitEvent evnt)
    {
        // The projectile may not have been replicated to this machine yet when its hit event
        // arrives.
        BoltEntity foundProjectilePrefab = BoltNetwork.FindEntity(evnt.projectileId);
        ProjectileHitInfo hitInfo = new ProjectileHitInfo
        {
            networkId = evnt.projectileId,
            scenario = (ESimpleProjectileHitScenario)evnt.scenario,
        };
         
        if (foundProjectilePrefab == null)
        {
            // Queued until EntityAttached sees an entity with this network id.
            mSimpleProjectilesWaitingIds.Add(hitInfo);
        }
        else
        {
            ISimpleProjectile proj = foundProjectilePrefab.gameObject.GetInterface<ISimpleProjectile>();
            proj.OnProjectileHit(hitInfo);
        }
    }

    public override void EntityAttached(BoltEntity entity)
    {
        // Every attached entity is checked, not only projectiles; entities with no waiting hit are
        // left alone.
        HandleProjectileAttached(entity);
    }

    void HandleProjectileAttached(BoltEntity entity)
    {
        bool found = false;
        ProjectileHitInfo obj = new ProjectileHitInfo();
        // Linear search for the first waiting hit with the same network id.
        for (int i = 0; i < mSimpleProjectilesWaitingIds.Count; i++)
        {
            var w = mSimpleProjectilesWaitingIds[i];
            if (w.networkId.Equals(entity.networkId))
            {
                found = true;
                obj = mSimpleProjectilesWaitingIds[i];
                break;
            }
        }
        if (found)
        {
            // Removed before replaying, so the hit is not delivered again on a later attach.
            mSimpleProjectilesWaitingIds.Remove(obj);
            ISimpleProjectile iproj = entity.gameObject.GetInterface<ISimpleProjectile>();
            iproj.OnProjectileHit(obj);
        }
    }

    public override void OnEvent(TellPlayerToSpawnCharacterNotification evnt)
    {
        Transform spawn = SpawnPointManager.Instance.GetSpawnTransform(evnt.id);
        // In team maps the event's team is used; otherwise the spawn id doubles as the team, so
        // each player is on a team of their own. Example: spawn 3 in a free-for-all gives team 3.
        int team = DataManager.Instance.CurrentMap.teamGame ? evnt.teamId : evnt.id;

        // Pitch is dropped, so the character spawns upright facing the spawn's yaw.
        Quaternion rot = Quaternion.Euler(0, spawn.rotation.eulerAngles.y, spawn.rotation.eulerAngles.z);
        CharacterSpawnToken token = new CharacterSpawnToken(evnt.id, team, evnt.skin, evnt.uid, evnt.playerName);
        BoltEntity p = BoltNetwork.Instantiate(BoltPrefabs.Player, token, spawn.position, rot);

        var state = p.GetState<ICharacterState>();

        // The name is written into networked state so other peers receive it.
        state.userName = evnt.playerName;

        InputControlsToken cToken = new InputControlsToken()
        {
            inputInstanceId = evnt.inputInstanceId
        };

        // The control token carries the input instance id so the controlled entity can be tied to
        // the right input.
        p.TakeControl(cToken);
    }

    public override void OnEvent(ProtectorGunHitSomeoneNotification evnt)
    {
        var pController = evnt.gunHolder.GetComponent<PowerUpController>();
        // The beam only starts if the holder's current weapon is a MedicGun.
        if (pController.CurrentWeapon is MedicGun)
        {
            (pController.CurrentWeapon as MedicGun).BeamActivated(evnt.target.transform);
        }
    }

    public override void OnEvent(ProtectorGunStopHitNotification evnt)
    {
        // Searches inactive children too, so the beam can be stopped even if the gun is no longer
        // active.
        var medGun = evnt.gunHolder.GetComponentsInChildren<MedicGun>(true)[0];
        medGun.BeamDeactivated(evnt.target.GetComponent<Character>());
    }

    public override void OnEvent(CapturableDroppedResponse evnt)
    {
        Capturable c = evnt.capturable.GetComponent<Capturable>();
        // The dropped object is either a Capturable, in which case both it and the carrying
        // character are told, or else a JuggernautPower.
        if(c != null)
        {
            c.OnCapturableDropped(evnt.characterDropping);
            evnt.characterDropping.GetComponent<Character>().OnCapturableDropped(c);
        }
        else
        {
            JuggernautPower obj = evnt.capturable.GetComponent<JuggernautPower>();
            obj.OnJuggernautDropped(evnt.characterDropping);
        }
    }

    public override void OnEvent(ResetSoccerNotification evnt)
    {
        SoccerBall.Instance.OnResetTrigger();
    }

    public override void OnEvent(RespawnSoccerNotification evnt)
    {
        SoccerBall.Instance.OnResetRespawn();
    }

    public override void OnEvent(CapturablePickedUpResponse evnt)
    {
        Capturable c = evnt.capturable.GetComponent<Capturable>();
        // Same split as for drops: Capturable notifies both sides, otherwise the JuggernautPower
        // handles it.
        if (c != null)
        {
            c.OnCapturablePickedUp(evnt.characterPickingUp);
            evnt.characterPickingUp.GetComponent<Character>().OnCapturablePickedUp(c);
        }
        else
        {
            JuggernautPower obj = evnt.capturable.GetComponent<JuggernautPower>();
            obj.OnJuggernautPickedUp(evnt.characterPickingUp);
        }
    }

    public override void OnEvent(FinalScoreNotification evnt)
    {
        Character player = evnt.character.GetComponent<Character>();
        // The server's final score overrides the local one before the character is stored in the
        // offline character data.
        player.Scoring.ForceScore(evnt.score);
        CharacterManager.Instance.AddOfflineCharacterData(player);
    }
}
