/*
 * Drives a bot's primary goal in the jail-break mode, running only on the Bolt server. Each
 * Execute picks kamikaze, jailed or free behaviour, then hands the chosen mTargetPosition to the
 * base go-to-target logic. A free bot counts jailed teammates. With more than two jailed it heads
 * for its team's door button. Otherwise only the non-jailed AI teammate nearest the button goes
 * there, and the rest take a KillEnemy secondary goal. UpdateSleepState makes a similar choice,
 * and it reads mIsSomeoneFromMyTeamInJail as Execute last stored it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PG_JailBreak : PG_GoToTarget {
	
	/// <summary>
	/// Jail lookup result from the last Execute. SetButtonAsTarget uses it to drop the random
	/// offset, and UpdateSleepState uses it to decide whether to recheck the button.
	/// </summary>
	private bool mIsSomeoneFromMyTeamInJail;
	private List<CharacterAI> mTempCharacterAis;
	private List<Character> mTempCharacters;
	/// <summary>
	/// Non-jailed AI teammate nearest the team's door button after the last
	/// FindClosestTeamAiFromButton call. It is null when every AI teammate is jailed or none is
	/// alive.
	/// </summary>
	private CharacterAI mClosestCharacterAiFromButton;
	
	public PG_JailBreak()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
		
		mGoalType = EPrimaryGoal.JailBreak;
	}
	
	public override void Enter()
	{
		base.Enter();
		
		// Random.Range with ints excludes the upper bound, so values 0–49 of 0–99 add FindWeapon,
		// about half the time.
		if (Random.Range(0, 100) < 50)
		{
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
		}
		mGoalManager.SecondaryGoalController.Activate();
	}
	
	public override void Execute()
	{
		// Clients return before base.Execute too, so mTargetPosition only changes on the server.
		if (!BoltNetwork.isServer) return;
		
		mIsSomeoneFromMyTeamInJail = JailZoneManager.Instance.IsSomeoneFromMyTeamInJail(mGoalManager.TeamId);
		
		// Kamikaze is tested before the jailed state, so a jailed bot with kamikaze active takes
		// the kamikaze branch.
		if (mGoalManager.PowerUpControllerAI.IsKamikazeActive)
		{
			ExecuteKamikaze();
		}
		else if (mGoalManager.CharacterAI.IsJailed)
		{
			ExecuteIsJailed();
		}
		else
		{
			ExecuteAttack();
		}
		
		base.Execute();
	}

	private void ExecuteKamikaze()
	{
		mGoalManager.SecondaryGoalController.Activate();
		mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
	}
	
	private void ExecuteIsJailed()
	{
		mGoalManager.SecondaryGoalController.Activate();
		// Once the team's own door button is activated and no secondary goal is running, a jailed
		// bot fights the closest enemy if there is one, or else looks for a weapon and a power-up.
		if (mGoalManager.TeamId == 1 && JailZoneManager.Instance.RedDoorButton.IsActivated &&
			mGoalManager.CurrentSecondaryGoal == null)
		{
			if (mGoalManager.ClosestEnemy != null)
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
			else
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
			}
		}
		else if (mGoalManager.TeamId == 2 && JailZoneManager.Instance.BlueDoorButton.IsActivated
		         && mGoalManager.CurrentSecondaryGoal == null)
		{
			if (mGoalManager.ClosestEnemy != null)
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			}
			else
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
			}
		}
		else
		{
			// Otherwise the bot drops its secondary goals and wanders to a point within ±2 units
			// in x and z of where it stands.
			mGoalManager.ClearSecondaryGoals();
			mTargetPosition = transform.position + new Vector3(Random.Range(-2f, 2f), 0f, Random.Range(-2f, 2f));
		}
	}
	
	private void ExecuteAttack()
	{
		// Counts the living friendlies of this team that are jailed.
		int count = 0;
		mTempCharacters = CharacterManager.Instance.GetFriendliesAlive(mGoalManager.TeamId);
		for (int i = 0; i < mTempCharacters.Count; i++)
		{
			if (mTempCharacters[i].IsJailed)
			{
				count++;
			}
		}
		
		bool isGoingButton = false;
		// With at most two jailed, only the one free AI teammate nearest the button goes; with
		// three or more, every free bot goes. Example: one jailed, this bot 10 units from the
		// button and another 4 units away, so the other bot goes and this one fights.
		if (count <= 2)
		{
			FindClosestTeamAiFromButton();
			if (mClosestCharacterAiFromButton != null && mGoalManager.CharacterAI == mClosestCharacterAiFromButton)
			{
				isGoingButton = true;
			}
		}
		else
		{
			isGoingButton = true;
		}
		
		if (isGoingButton)
		{
			SetButtonAsTarget();
		}
		else
		{
			mGoalManager.SecondaryGoalController.Activate();
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
		}
	}
	
	private void FindClosestTeamAiFromButton()
	{
		mClosestCharacterAiFromButton = null;
		
		// The starting bound is 99999 squared units, about 316 units; an AI farther away than that
		// is never picked.
		float sqrDist = 99999f;
		float testSqrDist = 0f;
		
		Vector3 targetPosition = Vector3.zero;
		if (mGoalManager.TeamId == 1)
		{
			targetPosition = JailZoneManager.Instance.RedDoorButton.transform.position;
		}
		else
		{
			targetPosition = JailZoneManager.Instance.BlueDoorButton.transform.position;
		}
		
		mTempCharacterAis = CharacterManager.Instance.GetFriendliesAiAlive(mGoalManager.TeamId);
		for (int i = 0; i < mTempCharacterAis.Count; i++)
		{
			// Jailed teammates are never picked.
			if (mTempCharacterAis[i].IsJailed)
			{
				continue;
			}
			
			testSqrDist = (mTempCharacterAis[i].transform.position - targetPosition).sqrMagnitude;
			if (testSqrDist < sqrDist)
			{
				sqrDist = testSqrDist;
				
				mClosestCharacterAiFromButton = mTempCharacterAis[i];
			}
		}
	}
	
	/// <summary>
	/// Aims the bot at its team's door button. It adds a random x/z offset of up to ±6 units when
	/// nobody on the team is jailed and aims exactly at the button when someone is. Secondary goals
	/// are deactivated and cleared so only this move remains.
	/// </summary>
	private void SetButtonAsTarget()
	{
		Vector3 randomPosition = new Vector3(Random.Range(-6f, 6f), 0f, Random.Range(-6f, 6f));
		if (mIsSomeoneFromMyTeamInJail)
		{
			randomPosition = Vector3.zero;
		}
		
		mGoalManager.SecondaryGoalController.Deactivate();
		mGoalManager.ClearSecondaryGoals();
		
		if (mGoalManager.TeamId == 1)
		{
			mTargetPosition = JailZoneManager.Instance.RedDoorButton.transform.position;
		}
		else
		{
			mTargetPosition = JailZoneManager.Instance.BlueDoorButton.transform.position;
		}
		mTargetPosition += randomPosition;
	}
	
	public override void Exit()
	{
		base.Exit();
		// Cancels any pending Invoke calls on this component when the goal ends.
		CancelInvoke();
	}
	
	/// <summary>
	/// While not jailed, the button-nearest AI heads for the button. Other bots count the jailed AI
	/// teammates other than themselves. With more than two jailed and an enemy at least sqrt 5
	/// (about 2.24 units) away, secondary goals are cleared. Otherwise, if someone on the team is
	/// jailed, the nearest-to-button check runs again.
	/// </summary>
	public override void UpdateSleepState()
	{
		base.UpdateSleepState();
		
		if (!mGoalManager.CharacterAI.IsJailed)
		{
			FindClosestTeamAiFromButton();
			
			if (mClosestCharacterAiFromButton != null && mGoalManager.CharacterAI == mClosestCharacterAiFromButton)
			{
				SetButtonAsTarget();
			}
			else
			{
				int count = 0;
				// Unlike the count in ExecuteAttack, this one covers only AI teammates and leaves
				// out the bot itself.
				mTempCharacterAis = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);
				for (int i = 0; i < mTempCharacterAis.Count; i++)
				{
					if (mTempCharacterAis[i].IsJailed)
					{
						count++;
					}
				}
				
				if (count > 2 && mGoalManager.ClosestEnemy != null)
				{
					float sqrDist = (transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
					if (sqrDist >= 5f)
					{
						mGoalManager.ClearSecondaryGoals();
					}
				}
				else if (mIsSomeoneFromMyTeamInJail)
				{
					FindClosestTeamAiFromButton();
					if (mClosestCharacterAiFromButton != null && mGoalManager.CharacterAI == mClosestCharacterAiFromButton)
					{
						SetButtonAsTarget();
					}
				}
			}
		}
	}
}
