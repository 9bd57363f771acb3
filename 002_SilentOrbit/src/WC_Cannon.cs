/*
 * Shooting-weapon AI whose raycast mask keeps layers 10 and 9 but drops the base's layer 8.
 */
using UnityEngine;

public class WC_Cannon : WC_ShootingWeapon
{
    #region Public Methods

    protected override void Awake()
    {
        base.Awake();

        int lLayerMaskCharacters = 1 << 10;
        int lLayerMaskWalls = 1 << 9;

        mLayerMask = lLayerMaskCharacters | lLayerMaskWalls;
    }

    #endregion         
}
