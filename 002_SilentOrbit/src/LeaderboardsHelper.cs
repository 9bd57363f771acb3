/*
 * Builds the score for the current challenge map and hands it to the leaderboard menu. The map's
 * scene name selects a factory from a fixed table of six. The first factory reads kills, time and
 * waves from PermadeathHUD; the other five read kills from BossLeaderboardData and time from
 * BossHud.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LeaderboardsHelper
{
	/// <summary>
	/// Keyed by scene name; ShowLeaderboard throws KeyNotFoundException for a map that is not
	/// listed.
	/// </summary>
	private static Dictionary<string, Func<AbstractChallengeScore>> mLeaderboardActions = new Dictionary<string, Func<AbstractChallengeScore>>
	{
		{
			"Permadeath_01",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowBrownKnightChallengeLeaderboard)
		},
		{
			"Permadeath_02",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowNestChallengeLeaderboard)
		},
		{
			"Permadeath_03",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowWormChallengeLeaderboard)
		},
		{
			"Permadeath_04",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowShieldsChallengeLeaderboard)
		},
		{
			"Permadeath_05",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowDragonChallengeLeaderboard)
		},
		{
			"Permadeath_06",
			new Func<AbstractChallengeScore>(LeaderboardsHelper.ShowCrystalorChallengeLeaderboard)
		}
	};

	/// <summary>
	/// Depends on AbstractLeaderboardMenu.Instance having been set by a menu's Awake.
	/// </summary>
	public static void ShowLeaderboard()
	{
		AbstractLeaderboardMenu.Instance.HandleLeaderboard(LeaderboardsHelper.mLeaderboardActions[DataManager.Instance.CurrentMap.mapScene]());
	}

	private static AbstractChallengeScore ShowBrownKnightChallengeLeaderboard()
	{
		// Time is multiplied by 1000 and truncated to an int, so 12.3456 becomes 12345; the boss
		// factories below do the same.
		return new ChallengeDarkKnightScore(PermadeathHUD.Instance.NbrKills, (int)(PermadeathHUD.Instance.CurrentTime * 1000f), PermadeathHUD.Instance.NbrWaves);
	}

	private static AbstractChallengeScore ShowNestChallengeLeaderboard()
	{
		return new ChallengeNestLightningScore(BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills), (int)(BossHud.Instance.CurrentTime * 1000f));
	}

	private static AbstractChallengeScore ShowWormChallengeLeaderboard()
	{
		return new ChallengeWormScore(BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills), (int)(BossHud.Instance.CurrentTime * 1000f));
	}

	private static AbstractChallengeScore ShowShieldsChallengeLeaderboard()
	{
		return new ChallengeShieldScore(BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills), (int)(BossHud.Instance.CurrentTime * 1000f));
	}

	private static AbstractChallengeScore ShowDragonChallengeLeaderboard()
	{
		return new ChallengeDragonScore(BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills), (int)(BossHud.Instance.CurrentTime * 1000f));
	}

	private static AbstractChallengeScore ShowCrystalorChallengeLeaderboard()
	{
		return new ChallengeCrystalorScore(BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills), (int)(BossHud.Instance.CurrentTime * 1000f));
	}
}
