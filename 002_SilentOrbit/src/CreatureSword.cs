/*
 * A melee weapon whose trigger collider is live only during a swing. Use starts the attack
 * animation and sound, clears the per-swing hit list and enables the collider; OnWeaponUsed,
 * invoked mUseTime (0.2 s) later, disables it again. While the collider is enabled, OnTriggerStay
 * passes layer-10 objects to HitTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatureSword : CreatureWeapon
{    
    List<GameObject> mTargetHit;    
    
    protected override void Awake()
    {
        base.Awake();
        
        mTargetHit = new List<GameObject>();
        
        mUseTime = 0.2f;
        mReloadTime = 0.15f;
       
    }
    
    protected override void Start()
    {
        // Keeps the blade from hitting anything before the first swing.
        collider.enabled = false;
        
        base.Start();
    }
    
    public override void Reset()
    {
        base.Reset();
        
        collider.enabled = false;
    }
    
    
    public override bool Use()
    {
        if (mIsBeingUsed == false)
        {       
            mCreature.AnimHandler.Attack();
            
            mIsBeingUsed = true;
            // Cleared on each swing so a target struck last swing can be struck again.
            mTargetHit.Clear();

            AudioController.Play("SwordSwing1", transform);            
            collider.enabled = true;
            
            Invoke("OnWeaponUsed", mUseTime);            
           
            return true;
        }
        return false;
    }
    
    protected void EndSwordSwing()
    {      
    }
    
    protected override void OnWeaponUsed()
    {        
        collider.enabled = false;
        base.OnWeaponUsed();
    }
    
    void OnTriggerStay(Collider aCollider)
    {  
        if (aCollider.gameObject.layer == 10)
        {
            HitTarget(aCollider.gameObject);
        }        
    }
    
    public override bool HitTarget(GameObject aGameObject)
    {        
        // OnTriggerStay repeats every physics step while objects overlap, so this list limits each
        // object to one hit per swing. Objects without IHitable are never added and are rechecked
        // each step.
        if (mTargetHit.Contains(aGameObject) == false)
        {            
            IHitable tempHitable = aGameObject.GetInterface<IHitable>();
            if (tempHitable != null)
            {                
                AudioController.Play(ESound.SwordHit.ToString(), this.transform.position, null);
                mTargetHit.Add(aGameObject);
                tempHitable.OnHit(null, mWeaponType, 1);
                return true;
            }            
        }
        return false;
    }

}
