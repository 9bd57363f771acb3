/*
 * Drives a ninja AI that chases the closest enemy within 12 units, or roams near its owner when
 * none is in range, and sends itself away when it lingers beside one target. Execute re-picks the
 * target on a timer whose period UpdateMoveAndAttack sets (0.2 s in range, 0.5 s otherwise).
 * CheckSpinAroundTarget runs every frame and shares mTarget and mTimeOnSameTarget with it.
 */
using UnityEngine;

public class PG_Ninja : PrimaryGoal {
	private Character mTarget;
	private Character mLastTarget;
	private float mTimeOnSameTarget;
	private float mSpinFleeDelay;
	private float mDiffRatio;
	private bool mIsCheckingForSpin;
	private Vector3 mSpinPosition;

	protected override void Awake()
	{
		base.Awake();

		mGoalType = EPrimaryGoal.Ninja;
	}
	
	public override void Initialize(GoalManager aGoalManager)
	{
		base.Initialize(aGoalManager);
		
		// Integer difficulty plus 3, used as a divisor in FindTargetPosition, so a larger
		// difficulty value gives a smaller sideways lead.
		mDiffRatio = (int)DataManager.Instance.AIDifficulty + 3;
	}

	public override void Enter()
	{
		base.Enter();
		
		mUpdateTargetDelay = 0.2f;
		mSpinFleeDelay = Random.Range(1.0f, 2.0f);
	}

	public override void Execute()
	{		
		//-- Move and attack enemy
		mUpdateTargetTimer += Time.deltaTime;
		if(mUpdateTargetTimer >= mUpdateTargetDelay) {
			mUpdateTargetTimer = 0.0f;
			UpdateMoveAndAttack();
		}
	
		CheckSpinAroundTarget();
	}
	
	//---------------------------------------------------------------------
	private void CheckSpinAroundTarget()
	{
		if(mTarget != null) {

			// A squared distance of 12 is about 3.46 units, much tighter than the chase range; the
			// spot where close contact begins is stored only once.
			if((mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < 12.0f) {
				
				if(!mIsCheckingForSpin) {
					mIsCheckingForSpin = true;
					mSpinPosition = mGoalManager.transform.position;
				}
				
				if((mSpinPosition - mGoalManager.transform.position).sqrMagnitude < 12.0f) {
					mTimeOnSameTarget += Time.deltaTime;

					// Once the random 1–2 s delay from Enter has passed near the same spot, the
					// ninja moves to a flee point and the timer restarts.
					if(mTimeOnSameTarget >= mSpinFleeDelay) {
						mTimeOnSameTarget = 0.0f;
						mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTarget.transform.position));
					}
				} else {
					mIsCheckingForSpin = false;
					mTimeOnSameTarget = 0.0f;
				}
				
				return;
			}
			
		}
		
		mIsCheckingForSpin = false;
		mTimeOnSameTarget = 0.0f;
	}
	
	private void UpdateMoveAndAttack()
	{
		bool currentAttackRange = false;

		mTarget = mGoalManager.ClosestEnemy;
		if(mTarget != null) {
			if((mGoalManager.transform.position - mTarget.transform.position).sqrMagnitude <= 12.0f * 12.0f) {
				mUpdateTargetDelay = 0.2f;
				
				if(mTarget != mLastTarget) {
					mTimeOnSameTarget = 0.0f;
				}

				mGoalManager.Pathfinding.MoveTo(FindTargetPosition());
				mLastTarget = mTarget;
			
				currentAttackRange = true;
			}
		}
		
		if(!currentAttackRange) {
			mUpdateTargetDelay = 0.5f;

			// Roams to a random point up to 3 units along x and z around its owner; this cast
			// assumes CharacterAI is a Ninja.
			mGoalManager.Pathfinding.MoveTo((mGoalManager.CharacterAI as Ninja).Owner.transform.position + new Vector3(Random.Range(-3.0f, 3.0f), 0.0f, Random.Range(-3.0f, 3.0f)));
		}
	}

	private Vector3 FindTargetPosition()
	{
		mTempFloat_1 = (mTarget.transform.position - mGoalManager.transform.position).magnitude;

		// Leads the target along its right axis: at 9 units away, ratio 3 and speed squared 40,
		// the aim point is 3 units to its right.
		return mTarget.transform.position + mTarget.transform.right * (mTempFloat_1 / mDiffRatio) * mTarget.Velocity.sqrMagnitude / 40.0f;
	}
}
