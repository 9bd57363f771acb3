/*
 * Shooting-weapon AI that adds nothing; all behavior comes from WC_ShootingWeapon.
 */
using UnityEngine;

public class WC_LightningStaff : WC_ShootingWeapon
{
    #region Public Methods

    #endregion        
}
