/// <summary>
/// Provides a fixed set of named sound identifiers as static ESound instances, each wrapping only
/// the string passed to its constructor. ToString is the only member that exposes that string. The
/// class does not override Equals or GetHashCode, so two instances are equal only when they are the
/// same object. Compare against these static fields or against ToString results; a newly
/// constructed ESound with a matching name is a different object.
/// </summary>
public class ESound
{
    /// <summary>
    /// Set only by the constructor; nothing in this class changes it afterwards.
    /// </summary>
    private string mName;

    /// <summary>
    /// Public, so code can create identifiers outside this list. Such an instance is still a
    /// separate object from any static field that carries the same name.
    /// </summary>
    public ESound(string aSoundName)
    {
        mName = aSoundName;
    }

    /// <summary>
    /// Each field's string equals its field name, so renaming only one side makes ToString differ
    /// from the field's name. The fields are static but not readonly, so an assignment to one
    /// changes what every later reader sees.
    /// </summary>
    public static ESound Next = new ESound("Next");
    /// <summary>
    /// Next_3d is its own instance with its own name. Nothing in this class links it to Next, and
    /// the same holds for every other name ending in _3d below.
    /// </summary>
    public static ESound Next_3d = new ESound("Next_3d");
    /// <summary>
    /// Next2 is a separate identifier from Next; the trailing digit is part of the string.
    /// </summary>
    public static ESound Next2 = new ESound("Next2");
    public static ESound Next2_3d = new ESound("Next2_3d");
    public static ESound Select = new ESound("Select");
    public static ESound Select_3d = new ESound("Select_3d");
    public static ESound Pause = new ESound("Pause");
    public static ESound UnPause = new ESound("UnPause");
    public static ESound PreSelect = new ESound("PreSelect");
    public static ESound PreSelect_3d = new ESound("PreSelect_3d");
    public static ESound SelectDisabled = new ESound("SelectDisabled");
    public static ESound Cancel = new ESound("Cancel");
    public static ESound Cancel_3d = new ESound("Cancel_3d");
    public static ESound MainMenuChange = new ESound("MainMenuChange");
    /// <summary>
    /// Transition1 and Transition2 differ only by their final digit, like MenuWhoosh1 and
    /// MenuWhoosh2 below, so the exact string must match character for character.
    /// </summary>
    public static ESound Transition1 = new ESound("Transition1");
    public static ESound Transition2 = new ESound("Transition2");
    public static ESound MenuMusic = new ESound("MenuMusic");
    public static ESound StatScreenMusic = new ESound("StatScreenMusic");
    public static ESound MenuWhoosh1 = new ESound("MenuWhoosh1");
    public static ESound MenuWhoosh2 = new ESound("MenuWhoosh2");
    public static ESound LogoImpact = new ESound("LogoImpact");
    /// <summary>
    /// WhooshRandom is a single fixed name like the others; this class does no random choice.
    /// </summary>
    public static ESound WhooshRandom = new ESound("WhooshRandom");
    public static ESound ShowNotification = new ESound("ShowNotification");
    public static ESound HideNotification = new ESound("HideNotification");
	
	/// <summary>
	/// Static field initializers run once, in the order written, before the first static field of
	/// this class is read, so every entry here exists by then.
	/// </summary>
	public static ESound Die = new ESound("Die");
	public static ESound SmokeDie = new ESound("SmokeDie");
	public static ESound DragonFireKill = new ESound("DragonFireKill");
	
	/// <summary>
	/// Bow1Shot and Arrow1HitWall carry a digit inside the name, and it belongs to the string.
	/// </summary>
	public static ESound Bow1Shot = new ESound("Bow1Shot");
	public static ESound Arrow1HitWall = new ESound("Arrow1HitWall");
	public static ESound PickupBow = new ESound("PickupBow");
	public static ESound PickupCrossbow = new ESound("PickupCrossbow");
	public static ESound ArrowExplosion = new ESound("ArrowExplosion");
	public static ESound ArrowFlyBy = new ESound("ArrowFlyBy");
	public static ESound ArrowHitPlayer = new ESound("ArrowHitPlayer");
	public static ESound ExplosiveArrowFlyBy = new ESound("ExplosiveArrowFlyBy");
	public static ESound CrossbowShot = new ESound("CrossbowShot");
	
	public static ESound SwordSwing = new ESound("SwordSwing");
    public static ESound SwordSpawn = new ESound("SwordSpawn");
	public static ESound PickupSword = new ESound("PickupSword");
	public static ESound SwordHit = new ESound("SwordHit");
	
	/// <summary>
	/// DrillLoop and DrillSingle are distinct identifiers; this class holds only names and no
	/// playback mode.
	/// </summary>
	public static ESound DrillGrind = new ESound("DrillGrind");
	public static ESound DrillLoop = new ESound("DrillLoop");
    public static ESound DrillSingle = new ESound("DrillSingle");
	public static ESound PickupDrill = new ESound("PickupDrill");
	
	public static ESound RailgunFire = new ESound("RailgunFire");
	public static ESound RailTrail = new ESound("RailTrail");
	public static ESound RailHit = new ESound("RailHit");
	public static ESound PickupRailgun = new ESound("PickupRailgun");
	
	public static ESound BombExplosion = new ESound("BombExplosion");
	public static ESound PickupBomb = new ESound("PickupBomb");
	public static ESound ThrowBomb = new ESound("ThrowBomb");
	public static ESound BombSpark = new ESound("BombSpark");
	
	/// <summary>
	/// PickupBoomerang follows the Pickup-first naming that most pickup entries use.
	/// </summary>
	public static ESound PickupBoomerang = new ESound("PickupBoomerang");
	public static ESound ThrowBoomerang = new ESound("ThrowBoomerang");
	public static ESound BoomerangLoop = new ESound("BoomerangLoop");
	public static ESound BoomerangHit = new ESound("BoomerangHit");
	public static ESound BoomerangHitWall = new ESound("BoomerangHitWall");
	
	public static ESound MedicGun = new ESound("MedicGun");
	public static ESound MedicGunLoop = new ESound("MedicGunLoop");
	public static ESound PickupMedicGun = new ESound("PickupMedicGun");
	
	public static ESound PickupStaff = new ESound("PickupStaff");
	public static ESound StaffHit = new ESound("StaffHit");
	public static ESound StaffShoot = new ESound("StaffShoot");
	
	public static ESound CannonBallExplosion = new ESound("CannonBallExplosion");
	public static ESound CannonBallRebound = new ESound("CannonBallRebound");
	public static ESound CannonShot = new ESound("CannonShot");
	public static ESound PickupCannon = new ESound("PickupCannon");
	public static ESound CannonBallHit = new ESound("CannonBallHit");
    
    /// <summary>
    /// The Minigun entries share a prefix with their neighbours, but each is an independent object.
    /// </summary>
    public static ESound MinigunBulletHit = new ESound("MinigunBulletHit");
    public static ESound MinigunShotLoop = new ESound("MinigunShotLoop");
    public static ESound PickupMinigun = new ESound("PickupMinigun");
	
	public static ESound PickupBoots = new ESound("PickupBoots");
	public static ESound PickupShield = new ESound("PickupShield");
	public static ESound ShieldBlock = new ESound("ShieldBlock");
	
	public static ESound Kamikaze = new ESound("Kamikaze");
	public static ESound KamikazeExplosion = new ESound("KamikazeExplosion");
	
	public static ESound SpawnPowerup = new ESound("SpawnPowerup");
	public static ESound PickupNinja = new ESound("PickupNinja");
	public static ESound SkeletonDie = new ESound("SkeletonDie");	

    /// <summary>
    /// Named HorsePickup, unlike the Pickup-first names such as PickupUnicorn below, so its string
    /// does not start with "Pickup".
    /// </summary>
    public static ESound HorsePickup = new ESound("HorsePickup");	
	public static ESound HorseGallop = new ESound("HorseGallop");
	public static ESound HorseDie = new ESound("HorseDie");
	public static ESound PickupUnicorn = new ESound("PickupUnicorn");
	
	public static ESound FreezeAll = new ESound("FreezeAll");
	public static ESound UnFreezeAll = new ESound("UnFreezeAll");
    public static ESound ResetAll = new ESound("ResetAll");
	public static ESound BreakIce = new ESound("BreakIce");
	public static ESound BreakIceComplete = new ESound("BreakIceComplete");
    public static ESound SpawnPlayer = new ESound("SpawnPlayer");
    
    public static ESound BreakRockWall = new ESound("BreakRockWall");
    public static ESound BreakForestWall = new ESound("BreakForestWall");
    
    public static ESound CountDown = new ESound("CountDown");
	public static ESound CountDownEnd = new ESound("CountDownEnd");
    public static ESound EndGame = new ESound("EndGame");
    
	/// <summary>
	/// TakeGrail and CaptureGrail are distinct from GrailStolen and GrailCaptured further down.
	/// Each string is its own identifier.
	/// </summary>
	public static ESound TakeGrail = new ESound("TakeGrail");
	public static ESound CaptureGrail = new ESound("CaptureGrail");
	public static ESound DropGrail = new ESound("DropGrail");
	/// <summary>
	/// FlagSaved, FlagStolen, FlagCaptured and FlagReturned are separate names; none is an alias of
	/// another.
	/// </summary>
	public static ESound FlagSaved = new ESound("FlagSaved");
	public static ESound Go = new ESound("Go");
	public static ESound LmsWin = new ESound("LmsWin");
    public static ESound DominationZone = new ESound("DominationZone");

	public static ESound CrystalHit = new ESound("CrystalHit");
	public static ESound CrystalExplosion = new ESound("CrystalExplosion");
	public static ESound Flamethrower = new ESound("Flamethrower");
	public static ESound BarrelExplosion = new ESound("BarrelExplosion");
	
	public static ESound PointPop = new ESound("PointPop");
	
	public static ESound BallistaShot = new ESound("BallistaShot");
	public static ESound BallistaReload = new ESound("BallistaReload");
	
	public static ESound IceExplosion = new ESound("IceExplosion");
	
	public static ESound DoorOpen = new ESound("DoorOpen");
	public static ESound DoorClose = new ESound("DoorClose");
	
	public static ESound KillAllWhoosh = new ESound("KillAllWhoosh");
	
	public static ESound SerialKill = new ESound("SerialKill");
	
	public static ESound CaptureSoul = new ESound("CaptureSoul");
	public static ESound SoulPoint = new ESound("SoulPoint");
	public static ESound SoulsKilled = new ESound("SoulsKilled");
  /// <summary>
  /// TransferSouls belongs to the soul group with the entries above; only its indentation differs.
  /// </summary>
  public static ESound TransferSouls = new ESound("TransferSouls");
  
	public static ESound ArmsRaceUpgrade = new ESound("ArmsRaceUpgrade");
	
	public static ESound PermaPowerup = new ESound("PermaPowerup");
	public static ESound PermaStartWave = new ESound("PermaStartWave");
	public static ESound PermaSpawnWave = new ESound("PermaSpawnWave");
	public static ESound PermaWaveEnd = new ESound("PermaWaveEnd");
      
	/// <summary>
	/// These names differ from the earlier grail entries only in word order, which is enough to
	/// make them different strings.
	/// </summary>
	public static ESound GrailStolen = new ESound("GrailStolen");
	public static ESound GrailCaptured = new ESound("GrailCaptured");
	public static ESound FlagStolen = new ESound("FlagStolen");
	public static ESound FlagCaptured = new ESound("FlagCaptured");
	public static ESound FlagReturned = new ESound("FlagReturned");
	
	public static ESound GameOver = new ESound("GameOver");
	public static ESound Goal = new ESound("Goal");
	public static ESound BlueCrystalDestroyed = new ESound("BlueCrystalDestroyed");
	public static ESound RedCrystalDestroyed = new ESound("RedCrystalDestroyed");
	public static ESound FreezeVoice = new ESound("FreezeVoice");
	public static ESound ResetVoice = new ESound("ResetVoice");
	/// <summary>
	/// Team-specific names come in Blue and Red pairs, with a team-free form such as Wins or
	/// TakesTheLead beside them. Nothing in this class chooses between them.
	/// </summary>
	public static ESound BlueSquadTakesTheLead = new ESound("BlueSquadTakesTheLead");
	public static ESound RedSquadTakesTheLead = new ESound("RedSquadTakesTheLead");
	public static ESound Wins = new ESound("Wins");
	public static ESound BlueSquadWins = new ESound("BlueSquadWins");
	public static ESound RedSquadWins = new ESound("RedSquadWins");
	public static ESound Draw = new ESound("Draw");
	public static ESound WinsTheRound = new ESound("WinsTheRound");
	public static ESound CompleteWipeout = new ESound("CompleteWipeout");
	public static ESound WipedOut = new ESound("WipedOut");
	public static ESound BlueSquadWinsTheRound = new ESound("BlueSquadWinsTheRound");
	public static ESound RedSquadWinsTheRound = new ESound("RedSquadWinsTheRound");
	public static ESound TakesTheLead = new ESound("TakesTheLead");
	
	/// <summary>
	/// SoccerBallWarp1 and SoccerBallWarp2 again differ only by their trailing digit.
	/// </summary>
	public static ESound SoccerBallWarp1 = new ESound("SoccerBallWarp1");
	public static ESound SoccerBallWarp2 = new ESound("SoccerBallWarp2");
	public static ESound SoccerBallRumble = new ESound("SoccerBallRumble");
	public static ESound SoccerBallHit = new ESound("SoccerBallHit");

	public static ESound NestSpawn = new ESound("NestSpawn");
	public static ESound NestHit = new ESound("NestHit");
	public static ESound NestDie = new ESound("NestDie");
	public static ESound NestProtectHit = new ESound("NestProtectHit");

	public static ESound WormHit = new ESound("WormHit");
	public static ESound WormMove = new ESound("WormMove");
	public static ESound WormStun = new ESound("WormStun");

	public static ESound TrollHit = new ESound("TrollHit");
	public static ESound TrollIdle = new ESound("TrollIdle");
	public static ESound TrollCharge = new ESound("TrollCharge");
	public static ESound TrollPikeOut = new ESound("TrollPikeOut");
	public static ESound TrollPikeShoot = new ESound("TrollPikeShoot");
	public static ESound TrollLaugh = new ESound("TrollLaugh");
	public static ESound TrollPrepare = new ESound("TrollPrepare");
	public static ESound TrollDie = new ESound("TrollDie");
	public static ESound TrollImpact = new ESound("TrollImpact");
	public static ESound TrollHitShield = new ESound("TrollHitShield");

	public static ESound DragonDie = new ESound("DragonDie");
	public static ESound DragonHit = new ESound("DragonHit");
	public static ESound DragonIdle = new ESound("DragonIdle");
	public static ESound DragonShoot = new ESound("DragonShoot");
	public static ESound DragonFireballWhoosh = new ESound("DragonFireballWhoosh");
	public static ESound DragonSpitFireLoop = new ESound("DragonSpitFireLoop");
	public static ESound DragonSpitFireRoar = new ESound("DragonSpitFireRoar");

	/// <summary>
	/// The Crystalor entries all share the same prefix; the part after it decides which string a
	/// caller gets.
	/// </summary>
	public static ESound CrystalorIdle = new ESound("CrystalorIdle");
	public static ESound CrystalorHit = new ESound("CrystalorHit");
	public static ESound CrystalorDie = new ESound("CrystalorDie");
	public static ESound CrystalorFinal = new ESound("CrystalorFinal");
	public static ESound CrystalorRebound = new ESound("CrystalorRebound");
	public static ESound CrystalorMoveLoop = new ESound("CrystalorMoveLoop");
	public static ESound CrystalorChargeLaser = new ESound("CrystalorChargeLaser");
	public static ESound CrystalorChargeProjectile = new ESound("CrystalorChargeProjectile");
	public static ESound CrystalorShootLaser = new ESound("CrystalorShootLaser");
	public static ESound CrystalorShootProjectile = new ESound("CrystalorShootProjectile");

	/// <summary>
	/// These names continue the Crystalor prefix; the rest of the string is kept exactly as
	/// written.
	/// </summary>
	public static ESound CrystalorPoissonHit = new ESound("CrystalorPoissonHit");
	public static ESound CrystalorPoissonDie = new ESound("CrystalorPoissonDie");

    /// <summary>
    /// A real instance named "None", not null, so it can be passed wherever a non-null ESound is
    /// needed. Telling it apart takes a reference check against this field or a check of its name.
    /// </summary>
    public static ESound None = new ESound("None");

    /// <summary>
    /// Returns the constructor's string unchanged. String concatenation and interpolation with an
    /// ESound go through this method, so they produce this name.
    /// </summary>
    public override string ToString()
    {
        return mName;
    }
}
