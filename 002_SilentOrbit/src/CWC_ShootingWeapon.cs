/*
 * Decides on each controller update whether a creature's ranged weapon fires. UpdateController
 * walks the living enemies of the goal manager's team and acts on each one whose signed angle from
 * the creature's right vector lies inside ±mShootAngle. It fires at once if any enemy is within 3
 * units, or when the cached raycast hit in mHitPosition is not clearly nearer than that enemy.
 * ForceHitPosition lets other code overwrite that cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class CWC_ShootingWeapon : CreatureWeaponController
{    
    float mShootAngle = 0f;
    List<Character> mEnemies;    
    RaycastHit mHit;
    protected int mLayerMask;
    int mTeamId;
    int mUpdateCount = 2;
    Vector3 mHitPosition;   
    float mTempFloat_1;
    float mTempFloat_2;    
    Character mTempEnemy;
    
    protected override void Awake()
    {
        base.Awake();
        
        mUpdateDelay = 0.05f;
        
        int tempPlayer1 = 1 << 10;
        int tempPlayer2 = 1 << 8;
        int tempPlayer3 = 1 << 9;
        
        mLayerMask = tempPlayer1 | tempPlayer2 | tempPlayer3;
    }
    
    protected override void SetDifficulty()
    {
        base.SetDifficulty();
        
        // Runs after the base values are set, so the reaction time becomes a quarter of whatever
        // the base chose.
        mReactionTime = mReactionTime / 4;        
        mRange = 60;
        mShootAngle = 10;
    } 
    
    public override void Reset()
    {
        base.Reset();
        
        // The creature's own position gives a hit distance of 0. Until a raycast lands, the fire
        // test below passes only for enemies nearer than about 7.07 units (squared distance under
        // 50).
        mHitPosition = mGoalManager.transform.position;
    }
    
    protected override void UpdateController()
    {
        if (mWeapon.IsBeingUsed)
        {
            return;
        }
        
        mEnemies = CharacterManager.Instance.GetEnemiesAlive(mGoalManager.TeamId);
        
        for (int i = 0; i < mEnemies.Count; i++)
        {
            
            mTempFloat_1 = Pathfinder2D.Instance.AngleSigned(mGoalManager.transform.right, mEnemies[i].transform.position - mGoalManager.transform.position, mGoalManager.transform.forward);            
            
            // Enemies outside the window are skipped. An in-window enemy that fails both fire
            // tests lets the loop go on to the next enemy.
            if (mTempFloat_1 > -mShootAngle &&  mTempFloat_1 < mShootAngle)
            {
                mTempEnemy = CharacterManager.Instance.GetClosestEnemyInRangeAlive(mGoalManager.TeamId, 3f, mGoalManager.transform.position);              
                if (mTempEnemy != null)
                {                                        
                    UseWeapon();
                    return;
                }
                
                mUpdateCount++;
                if (mUpdateCount >= 2)
                {
                    // The counter is reset only on a hit, so after a miss the ray is cast again on
                    // every following in-window check. The cache stores the hit collider's
                    // transform position, not the exact hit point.
                    Physics.Raycast(mGoalManager.transform.position, mEnemies[i].transform.position - mGoalManager.transform.position, out mHit, 60, mLayerMask);
                    if (mHit.collider != null)
                    {
                        mHitPosition = mHit.collider.transform.position;                        
                        mUpdateCount = 0;
                    }                    
                }                
                mTempFloat_1 = (mHitPosition - mGoalManager.transform.position).sqrMagnitude;
                mTempFloat_2 = (mEnemies[i].transform.position - mGoalManager.transform.position).sqrMagnitude;
                // Fires when the cached hit is no more than 50 squared units nearer than the
                // enemy, or when the enemy is within 6 units. Example: enemy at 10 (100) and hit
                // at 8 (64) gives 64 > 50, so it fires; a hit at 7 (49) does not.
                if (mTempFloat_1 > mTempFloat_2 - 50 || mTempFloat_2 < 36)
                {
                    UseWeapon();                    
                    return;
                }                
            }
            
        }        
        
    }
    
    public void ForceHitPosition(Vector3 aHitPosition)
    {
        mHitPosition = aHitPosition;
        // 99 keeps the counter at 2 or above, so the next in-window check raycasts and may replace
        // the forced position.
        mUpdateCount = 99;
    }
    
    public int TeamId 
    {
        get { return mTeamId; }
        set { mTeamId = value; }        
    }
}
