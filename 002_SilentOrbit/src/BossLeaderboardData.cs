/*
 * Per-level counters keyed by ELeaderboardData, reached through the static Instance;
 * LeaderboardsHelper reads the Kills counter from here when building boss scores. The class also
 * writes and restores the child BossLeaderboard's column title through the additional-data
 * dictionary, under the key Level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BossLeaderboardData : ChainsawBehaviour, IContainsAdditionalData
{
	private static BossLeaderboardData mInstance;

	private Dictionary<ELeaderboardData, int> mData;

	public static BossLeaderboardData Instance
	{
		get
		{
			return mInstance;
		}
	}

	private void Awake()
	{
		mInstance = this;
	}

	private void Start()
	{
		mData = new Dictionary<ELeaderboardData, int>();
	}

	/// <summary>
	/// Adds aValue to the counter, starting a missing key at 0; for example, two calls with 3 give
	/// 6.
	/// </summary>
	public void UpdateData(ELeaderboardData aKey, int aValue)
	{
		if (!mData.ContainsKey(aKey))
		{
			mData.Add(aKey, 0);
		}
		mData[aKey] += aValue;
	}

	public void SetMax(ELeaderboardData aKey, int aValue)
	{
		if (!mData.ContainsKey(aKey))
		{
			mData.Add(aKey, 0);
		}
		// Caps the value at aValue, the most the level holds.
		mData[aKey] = Mathf.Min(mData[aKey], aValue);
	}

	/// <summary>
	/// An absent key reads as 0 and is not added.
	/// </summary>
	public int GetData(ELeaderboardData aKey)
	{
		if (!mData.ContainsKey(aKey))
		{
			return 0;
		}
		return mData[aKey];
	}

	public void AddAdditionalData(Dictionary<string, object> aData)
	{
		aData.Add("Level", GetComponentInChildren<BossLeaderboard>().secondColumnTitle);
	}

	/// <summary>
	/// The dictionary indexer throws if Level is missing, and a value that is not a string becomes
	/// null.
	/// </summary>
	public void FillWithAdditionalData(Dictionary<string, object> aData)
	{
		GetComponentInChildren<BossLeaderboard>().secondColumnTitle = (aData["Level"] as string);
	}
}
