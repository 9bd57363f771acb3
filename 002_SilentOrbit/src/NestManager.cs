/*
 * Keeps the list of living nests and, once every nest is gone and no creature is active, completes
 * the nest challenge and wins two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class NestManager : ChainsawBehaviour
{
	private static NestManager mInstance;
	private List<Nest> mNests;
	private bool mIsGameover;
	private bool mIsInit;
	
	void Awake()
	{
		mInstance = this;
		mNests = new List<Nest>();
	}
	
	
	public void AddNest(Nest aNest)
	{
		mNests.Add(aNest);
		mIsInit = true;
	}
	
	public void RemoveNest(Nest aNest)
	{
		mNests.Remove(aNest);
	}
	
	void Update()
	{
		// mIsInit waits for the first AddNest, so an empty list at load doesn't count as a win;
		// mIsGameover makes the win fire only once.
		if(mIsInit && mIsGameover == false && mNests.Count <= 0 && CreatureManager.Instance.ActiveCreatureCount <= 0)
		{
			mIsGameover = true;
			BossLevelObjective.Instance.ChallengeCompleteAchievement(EChallenges.NEST);
			Invoke("Win", 2f);
		}
	}
	
	private void Win()
	{
		BossLevelObjective.Instance.Win();
	}
	
	public int ActiveNestCount
	{
		get
		{
			return mNests.Count;
		}
	}
	
	public List<Nest> Nests
	{
		get
		{
			return mNests;
		}
	}
	
	public static NestManager Instance
	{
		get
		{
			return mInstance;
		}
	}
}
