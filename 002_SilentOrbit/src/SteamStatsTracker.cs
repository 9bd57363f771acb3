/*
 * Reads and writes Steam user stats, naming each stat by its ToString value. RequestUserStats
 * starts an asynchronous request whose result reaches OnStatsReceived through a CallResult, which
 * then applies the unlocks for the remembered user. Flushes either add to or replace the stored
 * value, and AdditionalFlushLogic commits them with StoreStats.
 */
using Steamworks;

public class SteamStatsTracker : AbstractPlatformStatsTracker
{
	private SteamPlatformUser mStatRequestedUser;

	private CallResult<UserStatsReceived_t> mStatsReceivedCallResult;

	public SteamStatsTracker()
	{
	}

	protected override void Init()
	{
		base.Init();
		// The CallResult is created here, so RequestUserStats must not run before Init.
		mStatsReceivedCallResult = new CallResult<UserStatsReceived_t>(OnStatsReceived);
	}

	public override void ClearStats()
	{
	}

	private void OnStatsReceived(UserStatsReceived_t param, bool bIOFailure)
	{
		ForceUnlocks(mStatRequestedUser);
		DebugStats();
	}

	public override void RequestUserStats(PlatformUser aUser)
	{
		mStatRequestedUser = aUser as SteamPlatformUser;
		// The request is for the local account's SteamID whatever user is passed; the passed user
		// is kept only for the unlock step.
		mStatsReceivedCallResult.Set(SteamUserStats.RequestUserStats(SteamUser.GetSteamID()));
	}

	private void DebugStats()
	{
		for (int i = 0; i < ETrackedStat.mTrackedStats.Count; i++)
		{
		}
	}

	public override int GetFlushedIntStatValue(PlatformUser aUser, ETrackedStat aStat)
	{
		int pData = 0;
		SteamUserStats.GetStat(aStat.ToString(), out pData);
		return pData;
	}

	public override float GetFlushedFloatStatValue(PlatformUser aUser, ETrackedStat aStat)
	{
		float pData = 0f;
		SteamUserStats.GetStat(aStat.ToString(), out pData);
		return pData;
	}

	protected override void FlushIntStat(PlatformUser aUser, ETrackedStat aStat, int aValue)
	{
		if (aStat.cumulative)
		{
			// Cumulative stats add the new amount to the stored one, so a stored 5 plus 3 is set
			// to 8; non-cumulative stats are overwritten.
			int getFlushedIntStatValue = GetFlushedIntStatValue(aUser, aStat);
			SteamUserStats.SetStat(aStat.ToString(), getFlushedIntStatValue + aValue);
		}
		else
		{
			SteamUserStats.SetStat(aStat.ToString(), aValue);
		}
	}

	protected override void FlushFloatStat(PlatformUser aUser, ETrackedStat aStat, float aValue)
	{
		if (aStat.cumulative)
		{
			float getFlushedFloatStatValue = GetFlushedFloatStatValue(aUser, aStat);
			SteamUserStats.SetStat(aStat.ToString(), getFlushedFloatStatValue + aValue);
		}
		else
		{
			SteamUserStats.SetStat(aStat.ToString(), aValue);
		}
	}

	public override void AdditionalFlushLogic()
	{
		// SetStat changes only the local copy; StoreStats sends the changes to Steam.
		SteamUserStats.StoreStats();
		DebugStats();
	}
}
