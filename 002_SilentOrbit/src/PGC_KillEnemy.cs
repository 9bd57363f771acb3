/*
 * A primary goal that chases the closest enemy. On every fixed step it sets the parent creature's
 * Rigidbody velocity and facing toward a point ahead of the target and sets the animation moving
 * flag. With no living target, the creature stops and keeps its last facing.
 */
using System;
using UnityEngine;

public class PGC_KillEnemy : PrimaryGoal
{
	#region Private Members
	private Character mTarget;
    /// <summary>
    /// Fixed chase speed in units per second, independent of the pathfinding speed fields.
    /// </summary>
    private float mSpeed = 2.5f;
    private float mDiffRatio;
    private Rigidbody mRigidbody;
    private Vector3 mDirection;
    private CreatureAnimationHandler mCreatureAnimationHandler;
    #endregion

    #region Main Methods
    protected override void Awake()
    {
        base.Awake();

		mGoalType = EPrimaryGoal.KillEnemy;

        mRigidbody = transform.parent.gameObject.GetComponent<Rigidbody>();
        mCreatureAnimationHandler = transform.parent.gameObject.GetComponentInChildren<CreatureAnimationHandler>();
    }

    public override void Initialize(GoalManager aGoalManager)
	{

        base.Initialize(aGoalManager);
        mDiffRatio = 3.0f;
        // Each creature gets its own retarget delay between 0.3 and 0.6 seconds.
        mUpdateTargetDelay = UnityEngine.Random.Range(0.3f, 0.6f);
	}

    public override void Enter()
    {

        base.Enter();
    }

    private void FixedUpdate()
    {

        mTarget = mGoalManager.ClosestEnemy;

        if (mTarget != null && mTarget.IsAlive)
        {
            Vector3 targetPosition = FindTargetPosition();

            mDirection = targetPosition - transform.position;
            mDirection.y = 0;
            mDirection.Normalize();
            // Turns a fifth of the way from the parent's current facing toward the aim point each
            // step.
            mDirection = Vector3.Lerp(transform.parent.right, mDirection, 0.2f);

            mRigidbody.velocity = mDirection * mSpeed;
            // Facing follows movement through the parent's right axis.
            transform.parent.right = mDirection;

            mCreatureAnimationHandler.mIsMoving = true;
        }
        else
        {
            mRigidbody.velocity = Vector3.zero;
            // Keeps the last chase direction as the facing while idle.
            transform.parent.right = mDirection;

            mCreatureAnimationHandler.mIsMoving = false;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Leads the target along its right axis by (distance / 3) * squaredSpeed / 40. Example: at
    /// distance 9 with a squared speed of 40, the aim point is 3 units ahead. The lead grows with
    /// the square of the target's speed.
    /// </summary>
    Vector3 FindTargetPosition()
    {
		float distance = ( mTarget.transform.position - mGoalManager.transform.position ).magnitude;
		return mTarget.transform.position + mTarget.transform.right * ( distance / mDiffRatio ) * mTarget.Velocity.sqrMagnitude / 40;
    }

    

    #endregion
}
