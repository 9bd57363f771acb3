/*
 * A pooled trigger that WallManager places and takes back after one second. While it is active,
 * each live DestructibleWall it overlaps is either queued through WallManager or destroyed at
 * once.
 */
using UnityEngine;

public class WallExplosion : ChainsawBehaviour
{
    public bool needsBroadcasting;
    Character mPlayer;
    DestructibleWall mTempWall;
    
    public void Activate(Character aPlayer)
    {
        mPlayer = aPlayer;
        Invoke("Deactivate", 1f);
    }

    /// <summary>
    /// Leaves mPlayer as Deactivate last cleared it (null), so walls hit by a creature's blast
    /// carry no player.
    /// </summary>
    public void Activate(Creature aCreature)
    {
        Invoke("Deactivate", 1f);
    }

	void OnTriggerStay(Collider aCollider)
	{
		mTempWall = aCollider.GetComponent<DestructibleWall>();
			
		if (mTempWall != null && !mTempWall.isDead)
        { 
            if (needsBroadcasting)
            {
                WallManager.Instance.DestroyWall(aCollider.gameObject, mPlayer);
                mTempWall.isDead = true;
            }
            else
            {
			StatsTracker.Instance.UpdateStateWithPlayer(mPlayer, ETrackedStat.WallsDestroyed, 1);
            aCollider.gameObject.GetComponent<DestructibleWall>().Die();
            }
		}
	}

    void Deactivate()
    {
        WallManager.Instance.DeactivateExplosion(this);
        mPlayer = null;
	}
}
