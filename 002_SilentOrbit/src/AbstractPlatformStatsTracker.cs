/*
 * Buffers stat changes in memory, grouped by stat and then by user, until FlushStats sends them
 * through the subclass's FlushIntStat and FlushFloatStat and empties the buffer. Cumulative stats
 * add to the buffered value; other stats replace it and are only sent when higher than the value
 * already stored. The same class holds a fixed list of unlock conditions that are checked against
 * a user, re-applied or rolled back. ETrackedStat defines the stats, and each instance records
 * itself in a static registry.
 */
using System;
using System.Collections.Generic;
using Smooth.Slinq;
using Smooth.Delegates;


public abstract class AbstractPlatformStatsTracker : AbstractPlatformLogic
{
	/// <summary>
	/// One UserStat per user in each list; the whole dictionary is emptied at the end of every
	/// FlushStats call.
	/// </summary>
	protected Dictionary<ETrackedStat, List<UserStat>>	mUnflushedStats	= null;
	
	/// <summary>
	/// The four conditions built in the constructor; ForceUnlocks, CheckForUnlocks and
	/// RollbackUnlocks walk them in this order.
	/// </summary>
	protected List<AbstractUnlockCondition> mUnlocks	= null;
	
	protected AbstractPlatformStatsTracker()
	: base()
	{
		List<AbstractUnlockCondition> unlocks	= new List<AbstractUnlockCondition>();
		
		unlocks.Add(new DarkKnightUnlock());
		unlocks.Add(new AssassinKnightUnlock());
		unlocks.Add(new CrystalKnightUnlock());
		unlocks.Add(new DLC1Unlocks());
		
		mUnlocks		= unlocks;
	}
	
	/// <summary>
	/// The base constructor calls this before this class's constructor body runs, so the dictionary
	/// already exists when mUnlocks is assigned.
	/// </summary>
	protected override void Init()
	{
		mUnflushedStats = new Dictionary<ETrackedStat, List<UserStat>>();
	}
	
	public abstract void RequestUserStats(PlatformUser aUser);
	
	/// <summary>
	/// A cumulative stat adds to the buffered value, so calls with 3 and then 2 buffer 5. A
	/// non-cumulative stat keeps only the last value given.
	/// </summary>
	public virtual void UpdateStatForPlayer(PlatformUser aUser, ETrackedStat aStat, int aValue)
	{
		List<UserStat>	statList	= GetOrCreateUserStatListForStat(aStat);
		UserStat		userStat	= GetOrCreateUserStatForList(statList, aUser);
		
		if(aStat.cumulative)
			userStat.intValue += aValue;
		else
			userStat.intValue = aValue;
	}
	
	/// <summary>
	/// Same as the int overload but writes floatValue on the same UserStat entry, so one user and
	/// stat can hold both values.
	/// </summary>
	public virtual void UpdateStatForPlayer(PlatformUser aUser, ETrackedStat aStat, float aValue)
	{
		List<UserStat>	statList	= GetOrCreateUserStatListForStat(aStat);
		UserStat		userStat	= GetOrCreateUserStatForList(statList, aUser);
		
		if(aStat.cumulative)
			userStat.floatValue += aValue;
		else
			userStat.floatValue = aValue;
	}
	
	/// <summary>
	/// Creates and stores an empty list the first time a stat is updated after a flush.
	/// </summary>
	private List<UserStat> GetOrCreateUserStatListForStat(ETrackedStat aStat)
	{
		List<UserStat>	statList	= null;
		
		if(!mUnflushedStats.TryGetValue(aStat, out statList))
		{
			statList = new List<UserStat>();
			mUnflushedStats.Add(aStat, statList);
		}
		
		return statList;
	}
	
	/// <summary>
	/// Finds the user's entry by Equals with a linear search. A new entry starts with both values
	/// at zero.
	/// </summary>
	private UserStat GetOrCreateUserStatForList(List<UserStat> aList, PlatformUser aUser)
	{
		for(int i = 0; i < aList.Count; i++)
		{
			if (aList[i].user.Equals(aUser))
				return aList[i];
		}
		
		UserStat us	= new UserStat();
		us.user			= aUser;
		
		aList.Add(us);
		
		return us;
	}
	
	public abstract void ClearStats();
	
	/// <summary>
	/// If any flush call throws, the remaining entries are skipped. AdditionalFlushLogic still runs
	/// and the buffer is still cleared, so the unsent values are dropped.
	/// </summary>
	public virtual void FlushStats()
	{
		try
		{
			foreach(KeyValuePair<ETrackedStat, List<UserStat>> kvp in mUnflushedStats)
			{
				for(int i = 0; i < kvp.Value.Count; i++)
				{
					UserStat	us	= kvp.Value[i];
					// The float value takes priority: an entry with both values set sends only the
					// float. Zero or negative values are never sent.
					if(us.floatValue > Single.Epsilon)
					{
						// A non-cumulative value is sent only when it beats the stored one: stored
						// 12 with buffered 10 sends nothing, while buffered 15 sends 15.
						if(kvp.Key.cumulative || (!kvp.Key.cumulative && GetFlushedFloatStatValue(us.user, kvp.Key) < us.floatValue))
							FlushFloatStat(us.user, kvp.Key, us.floatValue);
					}
					else if(us.intValue > 0)
					{
						if(kvp.Key.cumulative || (!kvp.Key.cumulative && GetFlushedIntStatValue(us.user, kvp.Key) < us.intValue))						
							FlushIntStat(us.user, kvp.Key, us.intValue);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		
		// This runs after the loop, even if the loop threw, and before the buffer is cleared.
		AdditionalFlushLogic();
		
		mUnflushedStats.Clear();
	}
	
	public virtual void TraceStats()
	{
	}
	
	public virtual void AdditionalFlushLogic()
	{
		
	}
	
	protected abstract void FlushIntStat(PlatformUser aUser, ETrackedStat aStat, int aValue);
	protected abstract void FlushFloatStat(PlatformUser aUser, ETrackedStat aStat, float aValue);
	
	public abstract int GetFlushedIntStatValue(PlatformUser aUser, ETrackedStat aStat);
	public abstract float GetFlushedFloatStatValue(PlatformUser aUser, ETrackedStat aStat);
	
	/// <summary>
	/// Re-applies every condition that is currently met or has a saved unlock, whether or not it
	/// was applied before, then saves the game data.
	/// </summary>
	public virtual void ForceUnlocks(PlatformUser aUser)
	{
		for(int i = 0; i < mUnlocks.Count; i++)
		{
			AbstractUnlockCondition	condition	= mUnlocks[i];
			
			condition.RetrieveConditionValue(aUser);
			
			if(condition.IsUnlocked || condition.HasSavedUnlock()) 
				condition.ForceUnlock();
		}
		
		//Save the game here so we keep the unlocked stuff for the user.
		DataManager.Instance.SaveGameData();
	}
	
	/// <summary>
	/// Unlike ForceUnlocks, this applies only conditions that are met and not already done, then
	/// saves the game data.
	/// </summary>
	public void CheckForUnlocks(PlatformUser aUser)
	{
		for(int i = 0; i < mUnlocks.Count; i++)
		{
			AbstractUnlockCondition	condition	= mUnlocks[i];
			
			condition.RetrieveConditionValue(aUser);
			
			if(condition.IsUnlocked && !condition.UnlockWasDone)
				condition.DoUnlock();
		}
		
		DataManager.Instance.SaveGameData();
	}
	
	/// <summary>
	/// Calls RollbackUnlock on every condition; no save is made here.
	/// </summary>
	public void RollbackUnlocks(PlatformUser aUser)
	{
		mUnlocks.Slinq().ForEach(
			delegate (AbstractUnlockCondition condition)
			{
				condition.RollbackUnlock();
			}
		);
	}
}

/// <summary>
/// The buffered value for one user and one stat; which field is used depends on the
/// UpdateStatForPlayer overload.
/// </summary>
public class UserStat
{
	public PlatformUser user;
	
	public int intValue;
	
	public float floatValue;
}

/// <summary>
/// Each constructor call appends the instance to mTrackedStats. Static initializers run in textual
/// order, so the list must stay declared above the instances; otherwise the first Add would find it
/// null.
/// </summary>
public class ETrackedStat
{
	public static List<ETrackedStat>	mTrackedStats			= new List<ETrackedStat>();
	
	public static ETrackedStat GamesPlayed						= new ETrackedStat(true,0, "GamesPlayed");
	public static ETrackedStat Death							= new ETrackedStat(true,1, "Death");
	public static ETrackedStat Kill								= new ETrackedStat(true,2, "Kill");
	
	public static ETrackedStat ArrowsShot						= new ETrackedStat(true,3, "ArrowsShot");
	public static ETrackedStat LaserShot						= new ETrackedStat(true,4, "LaserShot");
	public static ETrackedStat BoomerangShot					= new ETrackedStat(true,5, "BoomerangShot");
	public static ETrackedStat LightningBoltShot				= new ETrackedStat(true,6, "LightningBoltShot");
	public static ETrackedStat SwordHit							= new ETrackedStat(true,7, "SwordHit");
	public static ETrackedStat RipperShot						= new ETrackedStat(true,8, "RipperShot");
	public static ETrackedStat WallsDestroyed					= new ETrackedStat(true,9, "WallsDestroyed");
	public static ETrackedStat DarkKnightsKilled				= new ETrackedStat(false,10, "DarkKnightsKilled");
	public static ETrackedStat BombThrown						= new ETrackedStat(true,11, "BombThrown");
	public static ETrackedStat DrillUsed						= new ETrackedStat(true,12, "DrillUsed");
	public static ETrackedStat AutoDrillTime					= new ETrackedStat(true,13, "AutoDrillTime");
	public static ETrackedStat HorsePicked						= new ETrackedStat(true,14, "HorsePicked");
	public static ETrackedStat UnicornPicked					= new ETrackedStat(true,15, "UnicornPicked");
	public static ETrackedStat CrystalDestroyed					= new ETrackedStat(true,16, "CrystalDestroyed");
	
	/// <summary>
	/// Names need not match field names; lookups by name and ToString use this string.
	/// </summary>
	public static ETrackedStat GrailGameFinished				= new ETrackedStat(true,17, "ModeGrailGameFinished");
	public static ETrackedStat CTFGameFinished					= new ETrackedStat(true,18, "ModeCaptureTheFlagGameFinished");
	public static ETrackedStat SoccerGameFinished				= new ETrackedStat(true,19, "ModeSoccerGameFinished");
	public static ETrackedStat LMSGameFinished					= new ETrackedStat(true,20, "ModeLastManStandingGameFinished");
	public static ETrackedStat TeamDeathmatchGameFinished		= new ETrackedStat(true,21, "ModeTeamDeathmatchGameFinished");
	public static ETrackedStat GladiatorGameFinished			= new ETrackedStat(true,22, "ModeGladiatorGameFinished");
	public static ETrackedStat JailBreakGameFinished			= new ETrackedStat(true,23, "ModeJailBreakGameFinished");
	public static ETrackedStat SoulHunterGameFinished			= new ETrackedStat(true,24, "ModeSoulHunterGameFinished");
	public static ETrackedStat SerialKillerGameFinished			= new ETrackedStat(true,25, "ModeSerialKillerGameFinished");
	public static ETrackedStat JuggernautGameFinished			= new ETrackedStat(true,26, "ModeKillThemAllGameFinished");
	public static ETrackedStat ArmsRaceGameFinished				= new ETrackedStat(true,27, "ModeArmsRaceGameFinished");
	public static ETrackedStat MobaGameFinished					= new ETrackedStat(true,28, "ModeMobaGameFinished");
	public static ETrackedStat DominationGameFinished			= new ETrackedStat(true,29, "ModeDominationGameFinished");
	
	
	public bool cumulative;
	public int id;
	public string name;
	
	public ETrackedStat(bool aCumulative, int aId, string aName)
	{
		cumulative					= aCumulative;
		id							= aId;
		name						= aName;
		
		mTrackedStats.Add(this);
	}
	
	/// <summary>
	/// Linear search that returns the first match, or null when no stat has that id.
	/// </summary>
	public static ETrackedStat GetStatById(int aId)
	{
		for(int i = 0; i < mTrackedStats.Count; i++)
		{
			if(mTrackedStats[i].id == aId)
				return mTrackedStats[i];
		}
		
		return null;
	}
	
	public static ETrackedStat GetStatByName(string aName)
	{
		for(int i = 0; i < mTrackedStats.Count; i++)
		{
			if(mTrackedStats[i].name == aName)
				return mTrackedStats[i];
		}
		
		return null;
	}
	
	public override string ToString()
	{
		return name;
	}
	
	/// <summary>
	/// Returns the names in registration order, which is declaration order.
	/// </summary>
	public static string[] GetAllTrackedStatsName()
	{
		string[]	returnValue	= new string[mTrackedStats.Count];

		for(int i = 0; i < mTrackedStats.Count; i++)
			returnValue[i] = mTrackedStats[i].name;
		
		return returnValue;
	}
}
