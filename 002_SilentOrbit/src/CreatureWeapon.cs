/*
 * Base for weapons held by a creature. Use plays the creature's attack animation, marks the weapon
 * busy and schedules OnWeaponUsed by name after mUseTime. InitializeForCreature must run before
 * Use, because Use dereferences mCreature.
 */
using UnityEngine;

public class CreatureWeapon : Weapon
{    
    protected Creature mCreature;
    
    public void InitializeForCreature(Creature aCreature)
    {        
        mCreature = aCreature;
    }
    
    /// <summary>
    /// This empty override makes no base call, so Weapon.Start does not run for creature weapons.
    /// </summary>
    protected override void Start()
    {
       
    }
    
    public override bool Use()
    {
        if (mIsBeingUsed == false)
        {
            mCreature.AnimHandler.Attack();
            mIsBeingUsed = true;            
            Invoke("OnWeaponUsed", mUseTime);
            return true;
        }
        
        return false;
    }


    public override bool DoUse(Vector2 aPosition, float aRotation)
    {


        return base.DoUse(aPosition, aRotation);
    }

    public override bool HitTarget(GameObject aGameObject)
    {
        IHitable tempHitable = aGameObject.GetInterface<IHitable>();
        if (tempHitable != null)
        {            
            tempHitable.OnHit(null, mWeaponType, 1);
            return true;
        }
        return false;
    }
    
    public Creature Creature 
    {
        get { return mCreature; }
    }
}
