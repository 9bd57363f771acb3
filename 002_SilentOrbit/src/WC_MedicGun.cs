/*
 * AI that calls UseWeapon on every controller tick while the weapon is idle, with no target check.
 */
using UnityEngine;

public class WC_MedicGun : WeaponController
{
    #region Public Methods

    protected override void UpdateController()
    {
        base.UpdateController();

        if (!mWeapon.IsBeingUsed)
        {
            UseWeapon();
        }

    }        

    #endregion
}	
