/*
 * Primary kill goal for an archer creature. It stands still while its weapon is firing; otherwise,
 * every mUpdateTargetDelay (0.5 s), it raycasts toward the closest enemy. When the ray's first
 * collider is tagged Creature, it steps one unit toward a point offset along the enemy's right
 * vector by an amount that grows with distance and speed. Otherwise it paths toward the enemy.
 */
using UnityEngine;

public class PGC_SkeletonArcher : PrimaryGoal
{
    
    Vector3 mMovePosition;    
    float mDiffRatio = 0;    
    Character mClosestEnemy;
    bool mIsUpdatingMove = false;
    CreatureGoalManager mCreatureGoalManager;
    
    protected override void Awake()
    {
        base.Awake();
        
        mGoalType = EPrimaryGoal.KillEnemy;
    }

    public override void Initialize(GoalManager aGoalManager)
    {
        base.Initialize(aGoalManager);
        
        mCreatureGoalManager = aGoalManager as CreatureGoalManager;
        mDiffRatio = 3;
        mUpdateTargetDelay = 0.5f;
    }

    public override void Enter()
    {
        base.Enter();

        mIsUpdatingMove = false;
    }

    public override void Exit()
    {
        base.Exit();
        
        CancelInvoke();
    }

    public override void Execute()
    {
        // Reloading does not count as firing, so the archer may move between shots.
        if (mCreatureGoalManager.Creature.Weapon.IsBeingUsed && !mCreatureGoalManager.Creature.Weapon.IsReloading)
        {
            mGoalManager.Pathfinding.Stop();
            return;
        }
        
        mClosestEnemy = mGoalManager.ClosestEnemy;
        // With no closest enemy nothing is done, and the timer does not advance.
        if (mClosestEnemy != null)
        {
            mUpdateTargetTimer += Time.deltaTime;            
            // After a blocked ray the timer is not reset, so the ray is cast again on every frame
            // until it hits a Creature-tagged collider.
            if (mUpdateTargetTimer >= mUpdateTargetDelay && !mIsUpdatingMove)
             {
                Physics.Raycast(mGoalManager.transform.position, mClosestEnemy.transform.position - mGoalManager.transform.position, out mRaycastHit, 60, mLayerMask);
                   if (mRaycastHit.collider != null && mRaycastHit.collider.gameObject.tag == Enums.Stringify(ETag.Creature))
                    {
                        UpdateAndAttack();
                       mUpdateTargetTimer = 0;
                    }
                    else
                    {
                        mGoalManager.Pathfinding.MoveTo(mClosestEnemy.transform.position);
                    }
                    
            }
            
        }
    }
    
    void UpdateAndAttack()
    {
       if (mClosestEnemy != null)
        {
            mTempVector3_1 = FindTargetPosition() - transform.position;
            mTempVector3_1.Normalize();
            // Moves only one unit along the direction to the aim point, so the aim is refreshed on
            // the next timed update.
            mGoalManager.Pathfinding.DirectMoveTo(transform.position + mTempVector3_1, true);
        }
    }

    void ResetUpdateMove()
    {
        mIsUpdatingMove = false;
    }

    Vector3 FindTargetPosition()
    {
        mTempFloat_1 = (mClosestEnemy.transform.position - mGoalManager.transform.position).magnitude;
        // Offset = distance / mDiffRatio × squared speed / 40, along enemy.right. Example:
        // distance 12 and squared speed 40 give 12 / 3 × 1 = 4 units; a stationary enemy gives no
        // offset.
        return mClosestEnemy.transform.position + (mClosestEnemy.transform.right * (mTempFloat_1 / mDiffRatio) * (mClosestEnemy.Velocity.sqrMagnitude / 40));
    }
}
