/*
 * Shooting-weapon AI that runs the base targeting, then clears mCanSnipe so CanSnipe reads false
 * after every update.
 */
using UnityEngine;

public class WC_Boomerang : WC_ShootingWeapon
{
    #region Public Methods

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void UpdateController()
    {
        base.UpdateController();

        mCanSnipe = false;
    }

    #endregion
}
