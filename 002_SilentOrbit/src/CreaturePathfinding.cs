/*
 * Adapts character pathfinding to creatures. Start leaves the animation handler unset and does not
 * change kinematic state. FixedUpdate steers without a host check and sets the creature's moving
 * flag from the Rigidbody's real speed. Spacing uses the nearest creature, and turn smoothing is
 * fixed by ForceLerpFactor or DirectMoveTo because SetRotationLerpFactor does nothing here.
 */
using UnityEngine;

public class CreaturePathfinding : CharacterPathfinding
{
    #region Private Members
    private Creature mCreature;
    private CreatureAnimationHandler mCreatureAnimationHandler;
    #endregion

    #region Main Methods
    protected override void Start()
    {
        mCreature = GetComponent<Creature>();
        mCreatureAnimationHandler = GetComponentInChildren<CreatureAnimationHandler>();

        // Also rewrites the shared pathfinder settings on the singleton, as in the base.
        SetPathfindingOptimization();

        mCharacterAI = GetComponent<CharacterAI>();
        int layerMask1 = 1 << 8;
        int layerMask2 = 1 << 9;

        // Raycasts hit layers 8 and 9, the same as the base.
        mLayerMask = layerMask1 | layerMask2 | layerMask2;
		mCharacterController = GetComponent<Rigidbody>();

    }

    public override void Deactivate()
    {
        mIsActive = false;
    }

    /// <summary>
    /// Since mAnimations stays unset, UpdateMove skips its walking-flag and networked-state writes
    /// for creatures.
    /// </summary>
    protected void FixedUpdate()
    {
        if (PauseManager.Instance != null && !PauseManager.Instance.IsGamePaused)
        {
            if (mIsActive && mCreature.IsAlive)
            {
                UpdateMove();
            }
            else
            {
				// Only the stored velocity is cleared here; the Rigidbody's velocity is not
				// written in this branch.
				mVelocity = Vector3.zero;
            }

            // Moving means a squared Rigidbody speed above 0.1, about 0.32 units per second.
            if (mCharacterController.velocity.sqrMagnitude > 0.1f)
            {
                mCreatureAnimationHandler.mIsMoving = true;
            }
            else
            {
                mCreatureAnimationHandler.mIsMoving = false;
            }
        }
    }

    #endregion

    #region Protected Methods
    /// <summary>
    /// Same 2-unit spacing rule as the base, measured to the closest registered creature.
    /// </summary>
    protected override void OffsetFromFriends()
    {
        Creature closestCreature = CreatureManager.Instance.GetClosestCreature(transform.position);

        if (closestCreature == null)
        {
            return;
        }

        mTempVector3_1 = transform.position - closestCreature.transform.position;

        if (mTempVector3_1.sqrMagnitude <= 4.0f)
        {
            Pathfinder2D.Instance.RandomizePathFactor = 60;
        }
        else
        {
            Pathfinder2D.Instance.RandomizePathFactor = 0;
        }
    }

    protected override void SetRotationLerpFactor(float aDistance, float aAngle)
    {
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// With SetRotationLerpFactor empty, this value persists across waypoints and no difficulty
    /// reduction is applied.
    /// </summary>
    public void ForceLerpFactor(float aLerpFactor)
    {
        mLerpFactor = aLerpFactor;
    }
    #endregion
}
