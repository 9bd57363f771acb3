/*
 * Runs a wave survival mode against pooled AI knights. Start builds one deactivated AI per enemy
 * spawn point and hides the scene's fixed powerups; each wave n then readies n pooled AIs in
 * InitGame and activates them in StartGame. Update sweeps dead enemies every half second and, once
 * none remain, schedules the next wave, whose powerup spawn, init, start sound and start are
 * chained by timed Invokes. The player's death finishes the game, and reaching wave 30 invokes
 * Win.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PermadeathLevelObjective : AbstractChallengeLevelObjective
{
	private List<CharacterAI> mEnemyPool;
	private List<CharacterAI> mActiveEnemies;
	private Dictionary<int, PermaEnemySpawn> mEnemySpawnPoints;
	
	/// <summary>
	/// Also the number of enemies in the current wave; wave 1 has one enemy.
	/// </summary>
	private int mWaveCount = 1;
	/// <summary>
	/// Next network id for a pooled AI, counting up from 20 with one id per spawn point.
	/// </summary>
	private int mAiId = 20;
	private bool mIsFirstSpawnDone;
	private bool mIsWaveCompleted;
	
	private FixedPowerUp mSwordPowerup;
	private FixedPowerUp mBowPowerup;
	
	public PermadeathLevelObjective()
	{}
	
	private void Start()
	{
		mActiveEnemies = new List<CharacterAI>();
		mEnemyPool = new List<CharacterAI>();
		mEnemySpawnPoints = new Dictionary<int, PermaEnemySpawn>();
		
		PermaEnemySpawn[] spawnPoints = (FindObjectsOfType(typeof(PermaEnemySpawn)) as PermaEnemySpawn[]);
		for(int i = 0; i < spawnPoints.Length; i++)
		{
			// Spawn points are keyed by their id, and AddAIs looks them up as 0 to wave count
			// minus one, so those ids must exist; the pool holds one AI per spawn point, which
			// bounds the wave size.
			mEnemySpawnPoints.Add(spawnPoints[i].id, spawnPoints[i]);
			mEnemyPool.Add(CreateDeactivatedAiCharacter(8, 99));
		}
		
		PowerUpManager.Instance.DisableAllPowerups();
		
		FixedPowerUp[] aPowerups = FindObjectsOfType(typeof(FixedPowerUp)) as FixedPowerUp[];
		for(int i = 0; i < aPowerups.Length; i++)
		{
			// Only a Sword type fills the sword slot; any other type goes to the bow slot, the
			// last one found winning.
			if (aPowerups[i].mType == EPowerUp.Sword)
			{
				mSwordPowerup = aPowerups[i];
			}
			else
			{
				mBowPowerup = aPowerups[i];
			}
			// Fixed powerups are removed here and brought back only by SpawnPowerupsForWave.
			aPowerups[i].RemoveAndStopSpawn();
		}
	}
	
	public override void InitGame()
	{
		base.InitGame();
		mIsWaveCompleted = false;
		
		AudioController.Play(ESound.SpawnPlayer.ToString(), new Vector3(3,0,-4), null);
		
		AddAIs();
	}
	
	private void PlayStartSound()
	{
		AudioController.Play(ESound.PermaStartWave.ToString());
	}
	
	public override void StartGame()
	{
		base.StartGame();
		ActivateAIs();
		
		// The HUD timer starts only on the first wave, so it keeps running across waves.
		if(mIsFirstStart)
		{
			PermadeathHUD.Instance.StartTimer();
			mIsFirstStart = false;
		}
	}
	
	private void SpawnPowerup()
	{
		SpawnPowerupsForWave();
	}
	
	private void StartNewWave()
	{
		mWaveCount ++;
		// Checked after the increment, so waves 1 to 29 are played and the 30th is never spawned.
		if (mWaveCount == 30)
		{
			ChallengeCompleteAchievement(EChallenges.DARK_KNIGHTS);
			Invoke("Win", 1.5f);
		}
		else
		{
			// Order matters: powerups at 0.5 s, InitGame readies the AIs at 1 s, the start sound
			// at 2 s, and StartGame activates them at 2.5 s, after InitGame has added them.
			Invoke("SpawnPowerup", 0.5f);
			Invoke("InitGame", 1);
			Invoke("PlayStartSound", 2);
			Invoke("StartGame", 2.5f);
			
			PermadeathHUD.Instance.NextWave();
		}
	}
	
	private float mEndGameUpdateTimer;
	private void Update()
	{
		// mIsWaveCompleted blocks further sweeps and a second StartNewWave while the next wave is
		// being scheduled.
		if(!mGameIsFinished && mIsGameStarted && !mIsWaveCompleted)
		{
			mEndGameUpdateTimer += Time.deltaTime;
			// The dead-enemy sweep runs at most every 0.5 s, while the player check below runs
			// every frame.
			if(mEndGameUpdateTimer >= 0.5f)
			{
				mEndGameUpdateTimer = 0;
				
				for(int i=0; i<mActiveEnemies.Count; i++)
				{
					if(!mActiveEnemies[i].IsAlive)
					{
						CharacterManager.Instance.RemoveCharacterAI(mActiveEnemies[i]);
						mActiveEnemies[i].Deactivate();
						
						mActiveEnemies.RemoveAt(i);
						// Stepping back after RemoveAt keeps the element that moved into slot i
						// from being skipped.
						i--;
					}
				}
				if(mActiveEnemies.Count == 0)
				{
					AudioController.Play(ESound.PermaWaveEnd.ToString(), 1, 0.5f, 0);
					mIsGameStarted = false;
					mIsWaveCompleted = true;
					Invoke("StartNewWave", 1);
				}
			}
			if(!mPlayer.IsAlive)
			{
				mGameIsFinished = true;
			}
		}
	}
	
	private void AddAIs()
	{
		for(int i=0; i<mWaveCount; i++)
		{
			// Each AI is reset in this order: respawn allowed while it is placed at its spawn
			// point, turned to face 180 degrees about Y and reset, then respawn is turned off
			// again.
			mEnemyPool[i].ChangeDeathCount(1);
			mEnemyPool[i].CanRespawn = true;
			mEnemyPool[i].Deactivate ();
			mEnemyPool[i].mInvincibleTime = 1.8f;
			mEnemyPool[i].SetCustomResetPosition(mEnemySpawnPoints[i].transform.position);
			mEnemyPool[i].ResetPositionServer();
			mEnemyPool[i].transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			mEnemyPool[i].Reset ();
			mEnemyPool[i].CanRespawn = false;
			// The skin is hidden here and shown 0.05 s later by Test.
			mEnemyPool[i].SkinHandler.gameObject.SetActive(false);

			mActiveEnemies.Add(mEnemyPool[i]);
			
			// i + 1 is the enemy's position in the wave, which picks its weapon tier after a
			// random 0.5 to 1.5 s delay.
			StartCoroutine(SetWeaponCoroutine(mEnemyPool[i], i + 1));
			StartCoroutine(Test(mEnemyPool[i]));
			CharacterManager.Instance.AddCharacterAI(mEnemyPool[i]);
		}
	}
	
	private IEnumerator Test(CharacterAI aCharacter)
	{
		yield return new WaitForSeconds(0.05f);
		aCharacter.SkinHandler.gameObject.SetActive(true);
	}
	
	protected CharacterAI CreateDeactivatedAiCharacter(int aSkinId, int aTeamId)
	{
		// Post-increment: the first AI gets 20, the next 21.
		int aiId = mAiId ++;
		
		CharacterSpawnToken token = new CharacterSpawnToken(aiId, aTeamId, aSkinId, string.Empty, string.Empty);
		
		// Spawned at (50, 0, 50), parented under this object, marked not alive and taken under
		// this peer's control until AddAIs places it.
		BoltEntity ninja = BoltNetwork.Instantiate(BoltPrefabs.DarkKnight, token, new Vector3(50, 0, 50), Quaternion.identity);
		ninja.transform.parent = transform;
		
		CharacterAI c = ninja.GetComponent<CharacterAI>();
		c.IsAlive = false;
		
		ninja.TakeControl();
		return c;
	}
	
	private void ActivateAIs()
	{
		for(int i=0; i<mWaveCount; i++)
		{
			mEnemyPool[i].Activate();
		}
	}
	
	private IEnumerator SetWeaponCoroutine(CharacterAI aEnemy, int aCount)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
		SetWeaponForEnemy(aEnemy, aCount);
	}
	
	private void SetWeaponForEnemy(CharacterAI aEnemy, int aCount)
	{
		// Tiers by position in the wave: 1 to 3 get nothing, 4 to 6 a drill, 7 to 9 a sword, 10 to
		// 12 two swords, and so on, with nothing forced above 25. In wave 8, enemies 1 to 3 are
		// unarmed, 4 to 6 get a drill, and 7 and 8 a sword.
		if(aCount <= 3)
		{
			return;
		}
		else if(aCount <= 6)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Drill);
		}
		else if(aCount <= 9)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Sword);
		}
		else if(aCount <= 12)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Sword);
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Sword);
		}
		else if(aCount <= 15)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Bow);
		}
		else if(aCount <= 17)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Bow);
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Bow);
		}
		else if(aCount <= 19)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Crossbow);
		}
		else if(aCount <= 21)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Boomerang);
		}
		else if(aCount <= 22)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.RailGun);
		}
		else if(aCount <= 23)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.BombSpawner);
		}
		else if(aCount <= 24)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.Cannon);
		}
		else if(aCount <= 25)
		{
			aEnemy.PowerUpController.ForcePowerup(EPowerUp.LightningStaff);
		}
	}
	
	private void SpawnPowerupsForWave()
	{
		// Called from StartNewWave after the increment, so the value is the wave about to start;
		// waves not listed spawn nothing.
		switch (mWaveCount)
		{
			case 1:
				break;
			case 3:
				mSwordPowerup.Spawn(null);
				break;
			case 4:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boots);
				break;
			case 6:
				mSwordPowerup.Spawn(null);
				break;
			case 7:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Shield);
				break;
			case 9:
				mBowPowerup.Spawn(null);
				break;
			case 10:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boomerang);
				break;
			case 11:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boots);
				break;
			case 13:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Horse);
				break;
			case 14:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Crossbow);
				break;
			case 16:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Shield);
				break;
			case 18:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.BombSpawner);
				break;
			case 20:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boots);
				break;
			case 22:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.RailGun);
				break;
			case 24:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Cannon);
				break;
			case 26:
				PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.LightningStaff);
				break;
		}
	}
}
