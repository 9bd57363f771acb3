/*
 * Runs a bot's combat goal against its closest enemy. Execute throttles UpdateMoveAndAttack to
 * once every mUpdateTargetDelay seconds, and the move depends on the weapon. A drill or kamikaze
 * charges straight in. A shooting weapon alternates snipe bursts, short impulses and flee moves,
 * driven by Invoke callbacks that flip the flags UpdateShootMove reads. Any other weapon chases a
 * led aim point. Every frame CheckSpinAroundTarget also catches the bot circling near its target
 * and sends it away.
 */
using UnityEngine;

public class PG_KillEnemy : PrimaryGoal {
	
	protected Character mTarget;

	private Character mLastTarget;
	/// <summary>
	/// Shoot updates since the last snipe burst. A burst needs at least mBowSnipeModeDelay of them:
	/// 4 the first time, then a random 4 to 8.
	/// </summary>
	private int mBowSnipeModeTimer;
	private int mBowSnipeModeDelay = 4;
	private bool mIsSnipeModeActive = false;
	/// <summary>
	/// Squared distance below which a shooting bot backs off. Enter sets it to 16–40, which is 4 to
	/// about 6.3 units.
	/// </summary>
	protected float mFleeDistanceSqr;
	/// <summary>
	/// Cooldown before the next flee, 0.5 plus mFleeDistanceSqr / 40, so 0.9 to 1.5 seconds.
	/// </summary>
	private float mFleeTime;
	private bool mIsReadyToFlee;
	private float mTimeOnSameTarget = 0;
	private float mSpinFleeDelay;
	/// <summary>
	/// Divides the sideways lead in FindTargetPosition; it is the AIDifficulty value plus 3, so a
	/// higher value gives a smaller lead.
	/// </summary>
	private float mDiffRatio;
	private bool mIsCheckingForSpin;
	private bool mIsReadyForImpulse = false;
	private Vector3 mSpinPosition;
	private Rect mFleeLimits;
	
	public PG_KillEnemy()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mGoalType = EPrimaryGoal.KillEnemy;
		// Flee targets are only taken while the bot is inside this area, from (0.5, 0.5) to (36.5,
		// 17.5) in x/z.
		mFleeLimits = new Rect(new Vector2(0.5f, 0.5f), new Vector2(36f, 17f));
	}
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
		mDiffRatio = (int) DataManager.Instance.AIDifficulty + 3;
	}
	
	public override void Enter()
	{
		mUpdateTargetDelay = 0.5f;
		mIsReadyToFlee = true;
		mFleeDistanceSqr = Random.Range(16f, 40f);
		mFleeTime = 0.5f + mFleeDistanceSqr/40;
		mSpinFleeDelay = Random.Range(1f, 2f);
		mGoalManager.Pathfinding.StopForceDirectMove();
		mIsReadyForImpulse = true;
		base.Enter();
	}
	
	public override void Execute()
	{
		// Target choice and movement are throttled, but the spin check below runs every frame.
		mUpdateTargetTimer += Time.deltaTime;
		
		if (mUpdateTargetTimer >= mUpdateTargetDelay)
		{
			mUpdateTargetTimer = 0;
			
			UpdateMoveAndAttack();
			UpdateUpdateDelay();
		}
		
		CheckSpinAroundTarget();
	}

	private void CheckSpinAroundTarget()
	{
		// Squared 12 is about 3.46 units. The spin position is latched on the first close frame.
		// While the bot stays within that radius of it, time accumulates, and past mSpinFleeDelay
		// (1–2 s) the bot is sent to a flee position and the timer restarts. Leaving the radius,
		// or losing the target, resets the check.
		if (mTarget != null && (mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < 12)
		{
			if (!mIsCheckingForSpin)
			{
				mIsCheckingForSpin = true;
				mSpinPosition = mGoalManager.transform.position;
			}
			
			if ((mSpinPosition - mGoalManager.transform.position).sqrMagnitude < 12)
			{
				mTimeOnSameTarget += Time.deltaTime;
				if (mTimeOnSameTarget >= mSpinFleeDelay)
				{
					mTimeOnSameTarget = 0;
					mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTarget.transform.position));
				}
			}
			else
			{
				mIsCheckingForSpin = false;
				mTimeOnSameTarget = 0;
			}
		}
		else
		{
			mIsCheckingForSpin = false;
			mTimeOnSameTarget = 0;
		}
	}

	protected virtual void UpdateUpdateDelay()
	{
		// The default is 0.5 s. A sword within sqrt 12 of the target refreshes every 0.2 s, a
		// drill or kamikaze every frame (0), and snipe mode every 0.65 s.
		mUpdateTargetDelay = 0.5f;
		
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Sword)
		{
			if (mTarget != null && (mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < 12)
			{
				mUpdateTargetDelay = 0.2f;
			}
		}
		else if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill ||
					mGoalManager.PowerUpControllerAI.IsKamikazeActive)
		{
			mUpdateTargetDelay = 0f;
		}
		else if (mIsSnipeModeActive)
		{
			mUpdateTargetDelay = 0.65f;
		}
	}
	
	protected virtual void FindTarget()
	{
		mTarget = mGoalManager.ClosestEnemy;
	}

	protected virtual void UpdateMoveAndAttack()
	{
		FindTarget();
		
		// A target with kamikaze active counts as no target, so the KillEnemy secondary goal is
		// removed.
		if (mTarget != null && !mTarget.IsKamikazeActive)
		{
			// A new target restarts the spin timer shared with CheckSpinAroundTarget.
			if (mTarget != mLastTarget)
			{
				mTimeOnSameTarget = 0;
			}

			if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill ||
				mGoalManager.PowerUpControllerAI.IsKamikazeActive)
			{
				UpdateDrillMove(mTarget.transform.position);
			}
			else if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.IsShootingWeapon)
			{
				UpdateShootMove();
			}
			else
			{
				mGoalManager.Pathfinding.MoveTo(FindTargetPosition());
			}

			mLastTarget = mTarget;
		}
		else
		{
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.KillEnemy);
		}
	}
	
	/// <summary>
	/// Outside snipe mode, each call bumps the counter, and once it reaches the delay with a weapon
	/// that can snipe, snipe mode runs for 2–4 s. In snipe mode, at most every 0.4 s, the bot
	/// nudges half a unit toward the led aim point. If the weapon can no longer snipe, snipe mode
	/// ends at once and fleeing is re-armed.
	/// </summary>
	private void UpdateShootMove()
	{
		bool canSnipe = mGoalManager.PowerUpControllerAI.CurrentWeaponController.CanSnipe;
		if (!mIsSnipeModeActive)
		{
			mBowSnipeModeTimer++;
			if (mBowSnipeModeTimer >= mBowSnipeModeDelay && canSnipe)
			{
				mBowSnipeModeTimer = 0;
				mBowSnipeModeDelay = Random.Range(4, 9);
				mIsSnipeModeActive = true;
				Invoke("StopSnipeMode", Random.Range(2f, 4f));
			}
		}
		else if (mIsReadyForImpulse)
		{
			if (!canSnipe)
			{
				CancelInvoke("StopSnipeMode");
				StopSnipeMode();
				mIsReadyToFlee = true;
			}
			
			mTempVector3_1 = mGoalManager.transform.position;
			mTempVector3_1 += (FindTargetPosition() - mGoalManager.transform.position).normalized/2f;
			mGoalManager.Pathfinding.DirectMoveTo(mTempVector3_1, true);
			mIsReadyForImpulse = false;
			Invoke("SetReadyForImpulse", 0.4f);
		}
		
		// Fleeing needs the target inside mFleeDistanceSqr, the cooldown ready and the bot inside
		// mFleeLimits. Failing that, the bot chases the aim point only when fleeing is ready and
		// snipe mode is off, so nothing here moves it during the flee cooldown.
		if ((mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < mFleeDistanceSqr && mIsReadyToFlee && mFleeLimits.Contains(new Vector2(mGoalManager.transform.position.x, mGoalManager.transform.position.z)))
		{
			mIsReadyToFlee = false;
			Invoke("ReadyToFlee", mFleeTime);
			mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTarget.transform.position));
		}
		else if (mIsReadyToFlee && !mIsSnipeModeActive)
		{
			mGoalManager.Pathfinding.MoveTo(FindTargetPosition());
		}
	}
	
	private void SetReadyForImpulse()
	{
		mIsReadyForImpulse = true;
	}
	
	/// <summary>
	/// Runs mFleeTime after a flee. With a shooting weapon it starts a 2 s snipe burst, nudges half
	/// a unit toward the target and forces the shot at the target's current position.
	/// </summary>
	private void ReadyToFlee()
	{
		mIsReadyToFlee = true;
		
		if (mTarget != null && mGoalManager.PowerUpControllerAI.CurrentWeaponController.IsShootingWeapon)
		{
			mIsSnipeModeActive = true;
			mTempVector3_1 = mGoalManager.transform.position;
			mTempVector3_1 += (mTarget.transform.position - mGoalManager.transform.position).normalized/2f;
			mGoalManager.Pathfinding.DirectMoveTo(mTempVector3_1, true);
			((WC_ShootingWeapon)mGoalManager.PowerUpControllerAI.CurrentWeaponController).ForceHitPosition(mTarget.transform.position);
			Invoke("StopSnipeMode", 2f);
		}
	}
	
	private void StopSnipeMode()
	{
		mIsSnipeModeActive = false;
	}
	
	/// <summary>
	/// Leads the aim along the target's right axis by distance / mDiffRatio times speed squared /
	/// 40. Example: 8 units away, mDiffRatio 4 and speed 4 give 8 / 4 * 16 / 40 = 0.8 units.
	/// </summary>
	private Vector3 FindTargetPosition()
	{
		mTempFloat_1 = (mTarget.transform.position - mGoalManager.transform.position).magnitude;
		return mTarget.transform.position + mTarget.transform.right*(mTempFloat_1/mDiffRatio) * mTarget.Velocity.sqrMagnitude/40f;
	}
	
	public Character Target
	{
		get
		{
			return mTarget;
		}
	}
}
