/*
 * Holds the child worms and disables all power-ups once, on the first frame PowerUpManager exists.
 * When WormKilled empties the list, it completes the worm challenge and wins 1.5 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class WormManager : ChainsawBehaviour 
{
	private static WormManager mInstance;
	private List<Worm> mWorms;
	private bool mIsInit;
	
	void Awake()
	{
		mInstance = this;
		mWorms = new List<Worm>();
		// Only worms under this object are tracked.
		var worms = GetComponentsInChildren<Worm>();
		for(int i = 0; i < worms.Length; i++)
		{
			mWorms.Add(worms[i]);
		}
	}
	
	void Update()
	{
			if( mIsInit == false && PowerUpManager.Instance != null)
			{
					mIsInit = true;
					PowerUpManager.Instance.DisableAllPowerups();
			}
	}
		
	public void WormKilled(Worm aWorm)
	{
		mWorms.Remove(aWorm);
		if(mWorms.Count == 0)
		{
			BossLevelObjective.Instance.ChallengeCompleteAchievement(EChallenges.WORM);
			Invoke("WinGame", 1.5f);
		}
	}
	
	private void WinGame()
	{
		BossLevelObjective.Instance.Win();
	}
	
	public static WormManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	
}
