/*
 * Registers the Bolt prefabs whose instances are recycled through a spawn pool, pairing each
 * PrefabId with the pool name used to spawn it. Every constructed instance adds itself to one
 * shared static list, so the static fields below fill that list when the class is first used, and
 * lookups by PrefabId search it in registration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Bolt;

public class EBoltPoolableEntity
{
    private PrefabId mId;
    private string mPoolName;

    public EBoltPoolableEntity(PrefabId aId, string aPoolName)
    {
        mId = aId;
        mPoolName = aPoolName;
        mAllPoolables.Add(this);
    }

    /// <summary>
    /// Declared above the static instances because static initializers run in textual order; placed
    /// after them, the list would still be null when their constructors call Add.
    /// </summary>
    private static List<EBoltPoolableEntity> mAllPoolables = new List<EBoltPoolableEntity>();

    public static EBoltPoolableEntity BOMBS = new EBoltPoolableEntity(BoltPrefabs.Bomb, "Bomb");
    public static EBoltPoolableEntity BOOMERANG = new EBoltPoolableEntity(BoltPrefabs.Boomerang, "Boomerang");
    public static EBoltPoolableEntity RIPPER = new EBoltPoolableEntity(BoltPrefabs.CannonBall, "CannonBall");
    public static EBoltPoolableEntity LIGHTNING = new EBoltPoolableEntity(BoltPrefabs.LightningBolt, "LightningBolt");
    public static EBoltPoolableEntity POWERUP_BOMB = new EBoltPoolableEntity(BoltPrefabs.PowerUp_Bomb, "PowerUp_Bomb");
    public static EBoltPoolableEntity POWERUP_BOOMERANG = new EBoltPoolableEntity(BoltPrefabs.PowerUp_Boomerang, "PowerUp_Boomerang");
    public static EBoltPoolableEntity POWERUP_BOOTS = new EBoltPoolableEntity(BoltPrefabs.PowerUp_Boots, "PowerUp_Boots");
    public static EBoltPoolableEntity POWERUP_RIPPER = new EBoltPoolableEntity(BoltPrefabs.PowerUp_Cannon, "PowerUp_Cannon");
    public static EBoltPoolableEntity POWERUP_CROSSBOW = new EBoltPoolableEntity(BoltPrefabs.PowerUp_Crossbow, "PowerUp_Crossbow");
    public static EBoltPoolableEntity SOUL = new EBoltPoolableEntity(BoltPrefabs.Soul, "Soul");
    public static EBoltPoolableEntity ARROW = new EBoltPoolableEntity(BoltPrefabs.Arrow, "Arrow");
    public static EBoltPoolableEntity CROSSBOW_ARROW = new EBoltPoolableEntity(BoltPrefabs.CrossbowArrow, "CrossbowArrow");
    public static EBoltPoolableEntity MINIGUN_BULLET = new EBoltPoolableEntity(BoltPrefabs.MinigunBullet, "MinigunBullet");
    public static EBoltPoolableEntity ICE_ARROW = new EBoltPoolableEntity(BoltPrefabs.IceArrow, "IceArrow");

    public PrefabId Id
    {
        get { return mId; }
    }

    public string PoolName
    {
        get { return mPoolName; }
    }

    /// <summary>
    /// Linear search in registration order that returns the first entry whose Id equals aId, so
    /// with duplicate ids the earlier entry wins. It returns null for an unregistered prefab, which
    /// callers treat as not pooled.
    /// </summary>
    public static EBoltPoolableEntity GetPoolableEntityByPrefabId(PrefabId aId)
    {
        for (int i = 0; i < mAllPoolables.Count; i++)
        {
            if (mAllPoolables[i].Id.Equals(aId))
                return mAllPoolables[i];
        }
        return null;
    }

    public static List<EBoltPoolableEntity> AllPoolableEntities
    {
        get { return mAllPoolables; }
    }
}
