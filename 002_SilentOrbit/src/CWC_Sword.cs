/*
 * Decides when a creature swings its sword. It swings at the closest living enemy within mRange
 * (2) whose signed angle from the creature's right vector lies inside ±55, or failing that at the
 * goal manager's secondary target when that target is within about 2.83 units (squared 8) and
 * inside the same angle. Nothing is checked while a swing is still in progress.
 */
using UnityEngine;

public class CWC_Sword : CreatureWeaponController
{    
    
    Character mClosestEnemy;
    float mSwingAngle;
    
    protected override void Awake()
    {
        base.Awake();
        
        // Reparents the weapon under the parent's child named "Weapon" and zeroes its local pose,
        // so the blade follows that child.
        mWeapon.transform.parent = transform.parent.gameObject.GetChildByName("Weapon").transform;
        mWeapon.transform.localPosition = Vector3.zero;
        mWeapon.transform.localRotation = Quaternion.identity;
    }
    
    protected override void SetDifficulty()
    {
        // Base SetDifficulty is not called here, so these three values are all this controller
        // sets.
        mReactionTime = Random.Range(0.05f, 0.1f);
        mSwingAngle = 55f;
        mRange = 2f;         
    }
    
    protected override void UpdateController()
    {
        if (mWeapon.IsBeingUsed)
        {
            return;
        }
        
        
        mClosestEnemy = CharacterManager.Instance.GetClosestEnemyInRangeAlive(mGoalManager.TeamId, mRange, mGoalManager.transform.position);
        if (mClosestEnemy != null)
        {
            float tempSwingAngle = Pathfinder2D.Instance.AngleSigned(mGoalManager.transform.right, mClosestEnemy.transform.position - mGoalManager.transform.position, mGoalManager.transform.forward);            
            if (tempSwingAngle > -mSwingAngle && tempSwingAngle <  mSwingAngle)
            {             
                UseWeapon();
                return;
            }
        }

        if (mGoalManager.SecondaryTarget != null)
        {
            float sqrDistance = (mGoalManager.SecondaryTarget.transform.position - mGoalManager.transform.position).sqrMagnitude; 
            if (sqrDistance <= 8)
            {
                float tempSwingAngle = Pathfinder2D.Instance.AngleSigned(mGoalManager.transform.right, mGoalManager.SecondaryTarget.transform.position - mGoalManager.transform.position, mGoalManager.transform.forward);            
                if (tempSwingAngle > -mSwingAngle && tempSwingAngle <  mSwingAngle)
                {
                    UseWeapon();
                    return;
                }
            }
        }

           

    }
    
}
