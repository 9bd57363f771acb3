/*
 * Steps a character through a fixed weapon ladder. Every mKillCountForNextWeapon kills, a count
 * read from the level objective, it moves to the next entry, forces that powerup and updates the
 * scoring countdown. Kills count only while mIsReadyForNextWeapon is set. Passing the last entry
 * ends the game through the objective.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArmsRace : ChainsawBehaviour 
{
	#region Members
	private Character mCharacter;
	private ArmsRaceScoring mScoring;
	private int mWeaponId;
	private int mKillCount;
	private int mKillCountForNextWeapon;
	private List<EPowerUp> mWeaponList;
	private bool mIsReadyForNextWeapon;
	
	#endregion

	#region API
	public void Init(Character aCharacter)
	{
		mCharacter = aCharacter;
		mScoring = aCharacter.Scoring as ArmsRaceScoring;
		mWeaponList = new List<EPowerUp>();
		// Eleven entries; indices 4 and 5 repeat Sword and Bow, and the countdown starts at 11.
		mWeaponList.Add(EPowerUp.Sword);
		mWeaponList.Add(EPowerUp.Bow);
		mWeaponList.Add(EPowerUp.Boomerang);
        mWeaponList.Add(EPowerUp.Crossbow);

        mWeaponList.Add(EPowerUp.Sword);
        mWeaponList.Add(EPowerUp.Bow);
		mWeaponList.Add(EPowerUp.BombSpawner);
		mWeaponList.Add(EPowerUp.RailGun);
		mWeaponList.Add(EPowerUp.Cannon);
		mWeaponList.Add(EPowerUp.LightningStaff);
		mWeaponList.Add(EPowerUp.Drill);
		
        mScoring.UpdateWeaponCountDown(mWeaponList.Count);
        mIsReadyForNextWeapon = true;
		mKillCountForNextWeapon = (LevelManager.Instance.Objective as ArmsRaceLevelObjective).mKillCountForNextWeapon;
	}

	public void OnEnemyKilled()
	{
		if(mIsReadyForNextWeapon)
		{
			mKillCount++;
			if(mKillCount >= mKillCountForNextWeapon)
			{
				mKillCount = 0;
				mWeaponId++;
                // With 3 kills per weapon, the third kill moves to index 1 (Bow) and shows 10; the
                // step past index 10 shows 0, clamps the index back to 10 and ends the game.
                mScoring.UpdateWeaponCountDown(mWeaponList.Count - mWeaponId);
				if(mWeaponId >= mWeaponList.Count)
				{
					mWeaponId = mWeaponList.Count - 1;
					(LevelManager.Instance.Objective as ArmsRaceLevelObjective).EndGame();
				}
				else
				{
					// Kills during the following one-second delay are not counted.
					mIsReadyForNextWeapon = false;
					UpgradeWeapon();
					AudioController.Play(ESound.ArmsRaceUpgrade.ToString(), transform.position, null);
					Invoke("SetReadyForNextWeapon", 1); //Time to get to next weapon
				}
			}
		}
	}

	private void UpgradeWeapon()
	{
		mCharacter.PowerUpController.ForcePowerup(mWeaponList[mWeaponId]);
        // Index 4 forces the powerup three times, index 5 and the last index twice, and every
        // other index once.
        if (mWeaponId == 4 || mWeaponId == 5 || mWeaponId == mWeaponList.Count - 1)
        {
            mCharacter.PowerUpController.ForcePowerup(mWeaponList[mWeaponId]);
            if (mWeaponId == 4)
            {
                mCharacter.PowerUpController.ForcePowerup(mWeaponList[mWeaponId]);
            }
        }


	}

	public void OnCharacterReset()
	{
        // Re-applies the current weapon after a reset; at index 0 nothing is forced.
        if(mWeaponId > 0)
        {
            UpgradeWeapon();
        }
	}

	private void SetReadyForNextWeapon()
	{
		mIsReadyForNextWeapon = true;
	}
	#endregion
}
