/*
 * Fixed set of named effects, each carrying how many copies to preload. Every instance adds itself
 * to a static registry in its constructor, so GetFXByName can find any of them by name. FXSpawner
 * looks up each prefab's name here and uses NbrToSpawn as that pool's preload amount. This means
 * every prefab in its list needs an entry with exactly the same name.
 */
using System;
using System.Collections.Generic;
public class EFX
{
    /// <summary>
    /// Must stay declared above the effect fields. Static fields initialise in textual order, and
    /// the constructors add to this list, so it has to exist first.
    /// </summary>
    private static List<EFX> ALL_EFX = new List<EFX>();

    /// <summary>
    /// Preload count for the effect's pool; 0 preloads nothing, and copies are then made only when
    /// first spawned.
    /// </summary>
    private int mNbrToSpawn;
	public int NbrToSpawn { 
        get {
            return mNbrToSpawn;
        }
    }

	private string mName;
    public string Name {
        get {
            return mName;
        }
    }

    /// <summary>
    /// Private, so the only instances are the static fields below. Creating one registers it
    /// permanently.
    /// </summary>
    private EFX(string aName, int aNbrToSpawn) {
        mNbrToSpawn = aNbrToSpawn;
        mName = aName;

        ALL_EFX.Add(this);
    }

    /// <summary>
    /// Linear, case-sensitive search in declaration order. With duplicate names the first wins, and
    /// an unknown name returns null.
    /// </summary>
    public static EFX GetFXByName(string aName) {
        for (int i = 0; i < ALL_EFX.Count; i++)
        {
            if (ALL_EFX[i].Name.Equals(aName))
            {
                return ALL_EFX[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each string must match the effect prefab's object name, since that is the key used for
    /// lookup.
    /// </summary>
    public static EFX RAIL_HIT_FX = new EFX("RailHitFx", 5);
    public static EFX BERSERKER_EXPLOSION = new EFX("BerserkerExplosion", 5);
    public static EFX WALL_EXPLOSION = new EFX("WallExplosion", 5);
    public static EFX ARROW_EXPLOSION = new EFX("ArrowExplosion", 5);
    public static EFX RESPAWN_FX = new EFX("RespawnFX", 7);
    public static EFX PICKUP_POWER_UP = new EFX("PickupPowerUp", 5);
    public static EFX NINJA_SPAWN = new EFX("NinjaSpawn", 4);
    public static EFX POWERUP_SPAWN_FX = new EFX("PowerupSpawnFx", 5);
    public static EFX HORSE_DEATH = new EFX("HorseDeath", 2);
    public static EFX WALL_EXPLOSION_CAVE = new EFX("WallExplosionCave", 5);
    /// <summary>
    /// These zero-count effects get pools but no preloaded copies.
    /// </summary>
    public static EFX KILL_THEM_ALL_TRAIL_FX = new EFX("KillThemAllTrailFx", 0);
    public static EFX BLUE_CRYSTAL_HIT = new EFX("BlueCrystalHit", 5);
    public static EFX RED_CRYSTAL_HIT = new EFX("RedCrystalHit", 5);
    public static EFX BLUE_CRYSTAL_EXPLOSION = new EFX("BlueCrystalExplosion", 2);
    public static EFX RED_CRYSTAL_EXPLOSION = new EFX("RedCrystalExplosion", 2);
    public static EFX WORM_TAIL_HIT = new EFX("WormTailHit", 5);
    public static EFX NEST_EXPLOSION = new EFX("NestExplosion", 5);
    public static EFX PICKUP_INFINITE_FX = new EFX("PickupInfiniteFx", 5);
    public static EFX WORM_EXPLOSION = new EFX("WormExplosion", 2);
    public static EFX BOMB_EXPLOSION = new EFX("BombExplosion", 5);
    public static EFX RETURN_FLAG_BLUE_FX = new EFX("ReturnFlagBlueFx", 1);
    public static EFX RETURN_FLAG_RED_FX = new EFX("ReturnFlagRedFx", 1);
    public static EFX LIGHTNING_HIT_FX = new EFX("LightningHitFx", 5);
    public static EFX RAINBOW_HIT = new EFX("RainbowHit", 1);
    public static EFX CANNON_SHOT_FX = new EFX("CannonShotFx", 5);
    public static EFX CANNON_BALL_EXPLOSION = new EFX("CannonBallExplosion", 5);
    public static EFX MINIGUN_BULLET_HIT = new EFX("MinigunBulletHit", 5);
    public static EFX SNOW_STORM = new EFX("SnowStorm", 1);
    public static EFX ELECTRIC_STORM = new EFX("ElectricStorm", 1);
    public static EFX ICE_EXPLOSION = new EFX("IceExplosion", 7);
    public static EFX WALL_EXPLOSION_FOREST = new EFX("WallExplosionForest", 5);
    public static EFX SHIELD_EXPLOSION = new EFX("ShieldExplosion", 5);
    public static EFX MEGA_EXPLOSION = new EFX("MegaExplosion", 5);
    public static EFX GREEN_GEM_PICKUP = new EFX("GreenGemPickup", 0);
    public static EFX GREEN_GEM_EXPLOSION = new EFX("GreenGemExplosion", 0);
    /// <summary>
    /// The death effects are declared out of numeric order; lookup is by name, so the order only
    /// matters if names were duplicated.
    /// </summary>
    public static EFX DIE_FX_0 = new EFX("DieFx_0", 1);
    public static EFX DIE_FX_6 = new EFX("DieFx_6", 1);
    public static EFX DIE_FX_5 = new EFX("DieFx_5", 1);
    public static EFX DIE_FX_7 = new EFX("DieFx_7", 1);
    public static EFX DIE_FX_1 = new EFX("DieFx_1", 1);
    public static EFX DIE_FX_3 = new EFX("DieFx_3", 1);
    public static EFX DIE_FX_2 = new EFX("DieFx_2", 1);
    public static EFX DIE_FX_4 = new EFX("DieFx_4", 1);
    public static EFX PLAYER_DEATH = new EFX("PlayerDeath", 4);
    public static EFX DIE_FX_8 = new EFX("DieFx_8", 1);
    public static EFX SMOKE_VIOLET = new EFX("SmokeViolet", 0);
    public static EFX DIE_FX_9 = new EFX("DieFx_9", 1);
    public static EFX DIE_FX_10 = new EFX("DieFx_10", 1);
    public static EFX DIE_FX_11 = new EFX("DieFx_11", 1);
    public static EFX DIE_FX_12 = new EFX("DieFx_12", 1);
    public static EFX DIE_FX_13 = new EFX("DieFx_13", 1);
    public static EFX GOLD_KNIGHT_FX = new EFX("GoldKnightFx", 2);
    public static EFX DRAGON_KILL_FX = new EFX("DragonKillFx", 5);
    public static EFX CAPTURE_SOULS_FX = new EFX("CaptureSoulsFx", 5);
    public static EFX CAPTURE_SINGLE_SOUL_FX = new EFX("CaptureSingleSoulFx", 5);
}
