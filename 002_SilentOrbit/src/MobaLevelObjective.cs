/*
 * Ends a crystal match when a team has no crystal alive: StartGame splits the scene's crystals
 * into team 1 and everyone else, and Update polls both lists, finishing the game a second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobaLevelObjective : AbstractLevelObjective
{
	private List<MobaCrystal> mTeam1Crystals;
	private List<MobaCrystal> mTeam2Crystals;
	private bool mIsGameOver;
	private int mCrystalLife;
	private bool mIsReady;

	public MobaLevelObjective() { }
	
	public override void StartGame ()
	{
		base.StartGame();

		mTeam1Crystals = new List<MobaCrystal>();
		mTeam2Crystals = new List<MobaCrystal>();

		MobaCrystal[] crystals = FindObjectsOfType(typeof(MobaCrystal)) as MobaCrystal[];
		for (int i = 0; i < crystals.Length; i++)
		{
			// Any team id other than 1 counts as team 2.
			if(crystals[i].mTeamId == 1)
			{
				mTeam1Crystals.Add(crystals[i]);
			}
			else
			{
				mTeam2Crystals.Add(crystals[i]);
			}
		}
		mIsReady = true;
	}
	
	private void Update ()
	{
		// mIsReady keeps Update idle until StartGame has built the lists; mIsGameOver stops a
		// second Invoke during the one-second delay.
		if(mGameIsFinished || mIsGameOver || !mIsReady) return;
		
		bool aAllCrystalAreDead = true;
		// An empty team list leaves the flag true, so a side with no crystals ends the game at
		// once; team 1 is checked first when both are wiped out.
		for (int i = 0; i < mTeam1Crystals.Count; i++)
		{
			if(mTeam1Crystals[i].IsAlive)
			{
				aAllCrystalAreDead = false;
				break;
			}
		}
		
		if(aAllCrystalAreDead)
		{
			mIsGameOver = true;
			Invoke ("EndGame", 1);
			return;
		}
		
		aAllCrystalAreDead = true;
		for (int i = 0; i < mTeam2Crystals.Count; i++)
		{
			if(mTeam2Crystals[i].IsAlive)
			{
				aAllCrystalAreDead = false;
				break;
			}
		}
		
		if(aAllCrystalAreDead)
		{
			mIsGameOver = true;
			Invoke ("EndGame", 1);
			return;
		}
	}
	
	private void EndGame ()
	{
		mGameIsFinished = true;
	}
	
	public int CrystalLife
	{
		get { return mCrystalLife; }
		set { mCrystalLife = value; }
	}
}
