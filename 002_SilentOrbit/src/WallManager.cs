/*
 * Tracks destructible walls and turns blasts into wall destruction. DestroyWalls places a pooled
 * WallExplosion. Its trigger calls DestroyWall, which marks walls dead and queues them, and
 * LateUpdate batches the queue into one DestroyWallToken per player, sent to the server.
 * DoWallDestruction takes a grid id and a player, credits that player and kills the wall. The
 * class also converts world positions to Pathfinder2D grid ids for temp walls and collision marks,
 * and keeps the share of walls destroyed.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Bolt;

public class WallManager : ChainsawBehaviour
{
    private const string DO_WALL_DESTRUCTION = "DoWallDestruction";

    public GameObject mTempWallTemplate;
    List<WallExplosion> mWallExplosions;
	private float mDestroyedWallPercent = 1f;


	int mTotalDestructibleWallCount;
	int mCurrentDestructibleWallCount;
    List<DestructibleWall> mDestroyableWalls;
    List<DestructibleWall> mWallsToDestroy;
	DestructibleWall mTempDestructibleWall;
    AbstractScoring mTempScoring;

    static WallManager mInstance;

    public static WallManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
        // Every child explosion starts disabled and pooled; DestroyWalls takes from the front of
        // the pool and DeactivateExplosion appends to it.
        mWallExplosions = new List<WallExplosion>();
        WallExplosion[] temp = GetComponentsInChildren<WallExplosion>();
        
        for(int i = 0; i < temp.Length; i++)
        {
            mWallExplosions.Add(temp[i]);
            temp[i].gameObject.SetActive(false);
        }
        mDestroyableWalls = new List<DestructibleWall>(FindObjectsOfType<DestructibleWall>());
        mWallsToDestroy = new List<DestructibleWall>();
		// The total counts every active GameObject on layer 8, not DestructibleWall components,
		// and it is the denominator of DestroyedWallPercent.
		mTotalDestructibleWallCount = GetDestructibleWallCount();
		mCurrentDestructibleWallCount = mTotalDestructibleWallCount;
    }

	int GetDestructibleWallCount()
	{
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		List<GameObject> walls = new List<GameObject>();
		for(int i = 0; i < allObjects.Length; i++)
		{
			if(allObjects[i].layer == 8)
			{
				walls.Add(allObjects[i]);
			}
		}	
		return walls.Count;
	}
	
	public void DestroyWalls(Vector3 aPosition, float aRadius, Character aPlayer)
	{
		DestroyWalls(aPosition, aRadius, aPlayer, true);
	}

	public void DestroyWalls(Vector3 aPosition, float aRadius, Character aPlayer, bool aNeedsBroadcasting)
    {
        // With the pool empty, the request is dropped silently.
        if (mWallExplosions.Count > 0)
        {
            mWallExplosions[0].gameObject.transform.position = aPosition;
            mWallExplosions[0].gameObject.SetActive(true);
            (mWallExplosions[0].gameObject.GetComponent<Collider>() as SphereCollider).radius = aRadius;
			mWallExplosions[0].Activate(aPlayer);
            mWallExplosions[0].needsBroadcasting = aNeedsBroadcasting;
            mWallExplosions.RemoveAt(0);
        }
    }

    public void DestroyWall(GameObject aGameObject, Character aCharacter)
    {
        // Temporary walls are cut short directly. Other walls are marked dead, so a second overlap
        // cannot queue them twice, and then wait for LateUpdate.
        if (aGameObject.tag == ETag.TempWall.Stringify())
		{
            aGameObject.GetComponent<TempWall>().DestroyBeforeTime();
		}
		else
		{
			
			mTempDestructibleWall = aGameObject.GetComponent<DestructibleWall>();
				if (!mTempDestructibleWall.isDead)
				{
			       	mTempDestructibleWall.destroyingPlayer = aCharacter;
			        mTempDestructibleWall.isDead = true;
			        mWallsToDestroy.Add(mTempDestructibleWall);
				} 

        }
    }

    public void DoWallDestruction(Vector2 aWallsId, Character aDestroyingPlayer)
    {
        Vector2 tempVector = aWallsId;
        mTempDestructibleWall = GetWallById(tempVector);

        // A null player still lets the wall die, only without score or stats.
        if (aDestroyingPlayer != null)
        {
            mTempScoring = aDestroyingPlayer.GetComponent<AbstractScoring>();

            if (mTempScoring != null && mTempDestructibleWall != null)
            {
                mTempScoring.DestroyWall(mTempDestructibleWall.transform);
            }

            StatsManager.Instance.UpdateStatForPlayer(aDestroyingPlayer.Id, EStats.WallDestroyed, 1);
            StatsTracker.Instance.UpdateStateWithPlayer(aDestroyingPlayer, ETrackedStat.WallsDestroyed, 1);
        }
        else
        {
            Debug.Log("CHARACTER " + aDestroyingPlayer + " IS NULL WHEN DESTROYING THIS WALL " + aWallsId + " !");
        }

        if (mTempDestructibleWall != null)
        {
            mTempDestructibleWall.Die();
            // Removing the wall means a repeat of the same id finds nothing and causes no second
            // Die.
            mDestroyableWalls.Remove(mTempDestructibleWall);
        }
    }

    private DestructibleWall GetWallById(Vector2 aId)
    {
        for (int i = 0, count = mDestroyableWalls.Count; i < count; i++)
        {
            if (mDestroyableWalls[i].mId.Equals(aId))
            {
                return mDestroyableWalls[i];
            }
        }

        return null;
    }

    void LateUpdate()
    {
        if (mWallsToDestroy.Count > 0)
        {
            // The stable sort groups walls by player id. For queued players 2, 1, 2 the loop sends
            // player 1 one id and player 2 two ids.
            mWallsToDestroy = mWallsToDestroy.OrderBy(wall => wall.destroyingPlayer.Id).ToList();

        DestroyWallToken token = null;

        for (int i = 0; i < mWallsToDestroy.Count; i++)
        {
            DestructibleWall wall = mWallsToDestroy[i];

            // A new token starts whenever the destroying character differs from the current
            // token's; the last open token is sent after the loop.
            if (token == null || (token.destroyer != wall.destroyingPlayer))
            {
                if (token != null)
                {
                    SendWallDestruction(token);
                }
                token = new DestroyWallToken();
                token.destroyer = wall.destroyingPlayer;
                token.wallIds = new List<Vector2>();
            }
            token.wallIds.Add(wall.mId);
        }

        if (token != null)
        {
            SendWallDestruction(token);
        }
        mWallsToDestroy.Clear();
        }
    }

    private void SendWallDestruction(DestroyWallToken aToken)
    {
        var e = DestroyWallResponse.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        e.token = aToken;
        e.Send();
    }

    public void DeactivateExplosion(WallExplosion aExplosion)
    {
        aExplosion.gameObject.SetActive(false);
        mWallExplosions.Add(aExplosion);
    }

	public void AddTempWall(Vector3 aPosition)
	{
		// Snaps to whole units first. Only a walkable tile gets a temp wall, which blocks the tile
		// in the pathfinder, takes the same grid id and raises the wall count.
		aPosition.Set(
			(int)Mathf.Floor(aPosition.x),
			(int)Mathf.Floor(aPosition.y),
			(int)Mathf.Floor(aPosition.z));
		Vector2 id = GetWallId(aPosition);
		if(Pathfinder2D.Instance.IsTileWalkable(id))
		{
			Pathfinder2D.Instance.AddCollisionToMap(id);
			(Instantiate(mTempWallTemplate, Pathfinder2D.Instance.GetPositionFromId(id), Quaternion.identity)as GameObject).GetComponent<DestructibleWall>().SetId((int)(id.x), (int)(id.y));
			DestructibleWallAdded();
		}
	}
	
	public bool IsTileWalkable(Vector3 aPosition)
	{
		aPosition.Set(
			(int)Mathf.Floor(aPosition.x),
			(int)Mathf.Floor(aPosition.y),
			(int)Mathf.Floor(aPosition.z));
		Vector2 id = GetWallId(aPosition);
		return Pathfinder2D.Instance.IsTileWalkable(id);
	}
	
	public void DestructibleWallAdded()
	{
		mCurrentDestructibleWallCount++;
		// With 40 counted walls and 30 remaining, 1 - 30/40 = 0.25. Temp walls can push the
		// current count past the total and the result below zero, and a total of zero gives a
		// non-finite float rather than an exception.
		mDestroyedWallPercent = 1f - (float)mCurrentDestructibleWallCount / (float)mTotalDestructibleWallCount;
	}
	
	public void DestructibleWallRemoved()
	{
		mCurrentDestructibleWallCount--;
		mDestroyedWallPercent = 1f - (float)mCurrentDestructibleWallCount / (float)mTotalDestructibleWallCount;
	}
	
	public void AddCollisionToMap(Vector3 aPosition)
	{
		Vector2 id = GetWallId(aPosition);
		Pathfinder2D.Instance.AddCollisionToMap(id);
	}
	
	public void RemoveCollisionFromMap(Vector3 aPosition)
	{
		Vector2 id = GetWallId(aPosition);
		Pathfinder2D.Instance.RemoveCollisionFromMap(id);
	}
	
	private Vector2 GetWallId(Vector3 aPosition)
	{
		// Floors x and z, ignores y, and offsets by 21 and 11: (-3.4, 0, 5.9) gives (-4+21, 5+11)
		// = (17, 16).
		return new Vector2((int)(Mathf.Floor(aPosition.x) + 21), (int)(Mathf.Floor(aPosition.z) + 11));
	}

	public float DestroyedWallPercent {
		get {
			return mDestroyedWallPercent; 
		}
	}
	
}

/// <summary>
/// Packs one player's destroyed wall ids for the network; Read must consume the fields in the same
/// order and widths that Write uses.
/// </summary>
public class DestroyWallToken : IProtocolToken
{
    public List<Vector2> wallIds;
    public Character destroyer;

    public void Read(UdpKit.UdpPacket packet)
    {
        wallIds = new List<Vector2>();

        var count = packet.ReadInt(8);

        for (var i = 0; i < count; i++)
        {
            var t = new Vector2(packet.ReadInt(7), packet.ReadInt(7));
            wallIds.Add(t);
        }

        destroyer = CharacterManager.Instance.GetCharacterById(packet.ReadInt(4));
    }

    public void Write(UdpKit.UdpPacket packet)
    {
        // The widths bound the values: 8 bits for the count (up to 255), 7 bits per coordinate (up
        // to 127) and 4 bits for the player id (up to 15).
        packet.WriteInt(wallIds.Count, 8);

        for (var i = 0; i < wallIds.Count; i++)
        {
            packet.WriteInt((int)wallIds[i].x, 7);
            packet.WriteInt((int)wallIds[i].y, 7);
        }

        packet.WriteInt(destroyer.Id, 4);
    }
}
