/*
 * Wall-placing AI that reads its spawn position once in Start and, while the weapon is idle, uses
 * it only when the goal manager is more than 4 units from that spawn.
 */
using UnityEngine;

public class WC_WallCreator : WeaponController
{
    #region Public Methods

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        mSpawnPosition = SpawnPointManager.Instance.GetSpawnPosition(mGoalManager.CharacterAI.Id);
    }

    protected override void UpdateController()
    {
        // Make Sure we don't put one on the spawn

        if (!mWeapon.IsBeingUsed)
        {
            // Squared distance against 16, so more than 4 units.
            if ((mGoalManager.transform.position - mSpawnPosition).sqrMagnitude > 4 * 4)
            {
                UseWeapon();
            }
        }
    }

    #endregion

    #region Private Attributes

    private Vector3 mSpawnPosition;

    #endregion
}
