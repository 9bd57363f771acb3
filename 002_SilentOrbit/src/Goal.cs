/*
 * Base for AI goals run by a GoalManager. Enter resets the timers and wall-check state, Execute is
 * the per-frame hook that subclasses fill in, and Exit cancels pending invokes. UpdateDrillMove
 * moves directly toward a target, but switches to pathfinding while a layer-9 collider lies ahead
 * or the creature has barely moved; invoked ResetWallCheck calls set the pace of its raycasts.
 * FindFleePosition picks a point 5 units from a threat that stays inside the map limit.
 */
using UnityEngine;
using System.Linq;

public class Goal : ChainsawBehaviour
{
    protected GoalManager mGoalManager;  
    protected bool mIsActive = false;
    float mInvokeTime = 2;  
    bool mIsFacingIndestructibleWall;
    bool mIsReadyForWallCheck;

    protected RaycastHit mRaycastHit;
    protected int mLayerMask;

    protected float mUpdateTargetDelay = 0.8f;
    protected float mUpdateTargetTimer;

    float mUpdateDrillTargetDelay = 0.8f;
    float mUpdateDrillTargetTimer;
    
    protected Vector3 mLastDirectMovePosition;
    float mStuckTimer;

    protected Vector3 mTempVector3_1;
    protected Vector3 mTempVector3_2;
    protected Vector3 mTempVector3_3;
    protected float mTempFloat_1;
    protected float mTempFloat_2;
    protected float mTempFloat_3;

    protected virtual void Awake()
    {
        int tempPlayer1 = 1 << 10;
        int tempPlayer2 = 1 << 8;
        int tempPlayer3 = 1 << 9;        

        mLayerMask = tempPlayer1 | tempPlayer2 | tempPlayer3;
    }
        
    protected virtual void Start()
    {
        
    }

    public void Activate()
    {
        mIsActive = true;
    }
  
    public virtual void Enter()
    {              
        // Starting the timers at their delays lets the first timed update happen at once instead
        // of after a full delay.
        mUpdateTargetTimer = mUpdateTargetDelay;   
        mUpdateDrillTargetTimer = mUpdateDrillTargetDelay;

        mIsFacingIndestructibleWall = false;
        mIsReadyForWallCheck = true;

        // A fixed starting point for the first 2-second stuck check, since no earlier position
        // exists yet.
        mLastDirectMovePosition = new Vector3(100, 100, 100);
    }
        
    public virtual void Execute()
    {
        
        
    }

    public virtual void Exit()
    {
        CancelInvoke();

    }  

    protected void UpdateDrillMove(Vector3 aTargetPosition)
    {      
        if (mIsReadyForWallCheck)
        {
            // The next check comes after 0.2 s when the way is clear, or after 1.4 s when a
            // layer-9 collider is the first hit within 10 units.
            mInvokeTime = 0.2f;
            mUpdateDrillTargetTimer = mUpdateDrillTargetDelay;
            mIsReadyForWallCheck = false;
            mIsFacingIndestructibleWall = false;
            if (Physics.Raycast(mGoalManager.transform.position, aTargetPosition - mGoalManager.transform.position, out mRaycastHit, 10, mLayerMask))
            {                                
                if (mRaycastHit.collider.gameObject.layer == 9)
                {
                    mStuckTimer = 0;
                    mIsFacingIndestructibleWall = true;
                    mInvokeTime = 1.4f;
                }
            }
            Invoke("ResetWallCheck", mInvokeTime);
        }
        
        if (mIsFacingIndestructibleWall)
        {
            mUpdateDrillTargetTimer += Time.deltaTime;
            if (mUpdateDrillTargetTimer >= mUpdateDrillTargetDelay)
            {               
                mUpdateDrillTargetTimer = 0;                
                      
               mGoalManager.Pathfinding.MoveTo(aTargetPosition);
               
                // Within 2 units (squared 4) the timer restarts at 0.1, so the next repath comes
                // after 0.7 s instead of 0.8.
                if ((mGoalManager.transform.position - aTargetPosition).sqrMagnitude <= 4)
                {
                    mUpdateDrillTargetTimer = 0.1f;
                }
                
            }
        }
        else
        {           

            mStuckTimer += Time.deltaTime;
            // Every 2 s the current position is compared with the one saved 2 s earlier.
            if (mStuckTimer >= 2f)
            {
                // If the distance is less than 5m to last position
                if ((mGoalManager.transform.position - mLastDirectMovePosition).sqrMagnitude <= 25)
                {                    
                    mIsFacingIndestructibleWall = true;
                    mIsReadyForWallCheck = false;
                    // CancelInvoke drops any pending ResetWallCheck, so wall checks resume exactly
                    // 1 s from now.
                    CancelInvoke();
                    Invoke("ResetWallCheck", 1);
                }
                
                mStuckTimer = 0;
                mLastDirectMovePosition = mGoalManager.transform.position;
            }

            if (mIsFacingIndestructibleWall)
            {
                // Sidesteps to a point 4 units along this component's negative right vector. From
                // the next frame on, the facing branch above repaths to the target every 0.8 s.
                mGoalManager.Pathfinding.MoveTo(transform.position - transform.right * 4);
                return;
            }

            mGoalManager.Pathfinding.DirectMoveTo(aTargetPosition, false);
        }
    }

    void ResetWallCheck()
    {        
        mIsReadyForWallCheck = true;        
    } 

    protected virtual Vector3 FindFleePosition(Vector3 aTargetPosition)
    {  
        // Example: creature at the origin and threat at (3, 0, 4). The away direction (-0.6, 0,
        // -0.8) scaled to 5 gives (-3, 0, -4). If that is outside the limit, the rotated candidate
        // is (4, 0, -3) or (-4, 0, 3), and then its mirror.
        mTempVector3_1 = mGoalManager.transform.position - aTargetPosition;
        mTempVector3_1.Normalize();
        mTempVector3_1 *= 5;
        mTempVector3_1 += mGoalManager.transform.position;

        if (Pathfinder2D.Instance.MapLimit.Contains(new Vector2(mTempVector3_1.x, mTempVector3_1.z)) == true)
        {
            return mTempVector3_1;
        }
        else
        {
            int tempInt = 1;
            // Picks the rotation direction with an even chance.
            if (Random.Range(0, 100) < 50)
            {
                tempInt = -tempInt;
            }

            // Rotates the offset from the creature by 90 degrees in the XZ plane, with a random
            // sign.
            mTempVector3_1 -= mGoalManager.transform.position;
            float tempFloat = mTempVector3_1.x;
            mTempVector3_1.x = -mTempVector3_1.z;
            mTempVector3_1.z = tempFloat;

            mTempVector3_1 *= tempInt;
            mTempVector3_1 += mGoalManager.transform.position;

            if (Pathfinder2D.Instance.MapLimit.Contains(new Vector2(mTempVector3_1.x, mTempVector3_1.z)) == true)
            {                
                return mTempVector3_1;
            }
            else
            {
                // The other side: the offset mirrored through the creature.
                mTempVector3_1 = mGoalManager.transform.position * 2 - mTempVector3_1;
                if (Pathfinder2D.Instance.MapLimit.Contains(new Vector2(mTempVector3_1.x, mTempVector3_1.z)) == true)
                {
                    return mTempVector3_1;
                }
            }                        
        }

        // Vector3.zero is returned when none of the three candidates lies inside the map limit,
        // checked on x and z.
        return Vector3.zero;
    }

    public bool IsActive
    {
        get { return mIsActive; }
    }

}
