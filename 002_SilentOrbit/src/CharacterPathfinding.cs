/*
 * Moves a character along a list of waypoints. The host steers the character and sets its
 * velocity, while a client only copies the walking flag from the networked state. MoveTo clamps a
 * goal into the map and then either sets a one-point path or hands the search to the base class,
 * whose path lists come back through SetList. On every fixed step on the host, UpdateMove steers
 * toward Path[0] by blending the new heading with the last one, removes waypoints as they are
 * reached and writes the velocity to the Rigidbody. VerifyIfStuck and
 * VerifyIfInfiniteLoopingAround then adjust the plan. Start must run before Activate or
 * FixedUpdate, because it fetches the Rigidbody and the components they use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPathfinding : Pathfinding2D
{
    #region Public Members
    public float interpolationBackTime = 0.1f;
    #endregion

    #region Protected Members
    protected EPathfindingOptimization mOptimization;
    /// <summary>
    /// Weight given to the new heading when UpdateMove blends it with the previous one: 0.2 turns a
    /// fifth of the way per step and 0.9 almost snaps. SetRotationLerpFactor picks a new value at
    /// each reached waypoint, and DirectMoveTo raises it for fast turns.
    /// </summary>
    protected float mLerpFactor = 0.8f;
    /// <summary>
    /// Difficulty-derived amount subtracted from every lerp factor chosen in SetRotationLerpFactor,
    /// so a higher difficulty value gives slower turning.
    /// </summary>
    protected float mLerpOptimization;
    protected int mLayerMask;
    /// <summary>
    /// Effective speed is min(mSpeed + mExtraSpeed, mMaxSpeed) * mSpeedFactor. The cap applies
    /// before the factor, so a factor above 1 can exceed mMaxSpeed.
    /// </summary>
    protected float mExtraSpeed;
    protected float mSpeed = 6.0f;
    protected float mMaxSpeed = 14.0f;
    protected float mSpeedFactor = 1.0f;
    protected float mStuckTimer;
    protected float mLoopCheckTimer;
    protected float mLastTimeStuck;
    /// <summary>
    /// Compared against a squared distance, so 0.3 means a waypoint counts as reached within about
    /// 0.55 units.
    /// </summary>
    protected float mDistanceToReachNode = 0.3f;
    /// <summary>
    /// Heading change in degrees between the last two steered steps, exposed through AngleDiff.
    /// </summary>
    protected float mAngleDiff;
    protected float mLastAngle;
    protected Vector3 mDirection;
    protected Vector3 mLastDirection;
    /// <summary>
    /// Latest destination. The stuck and loop checks measure against it.
    /// </summary>
    protected Vector3 mTarget;
    /// <summary>
    /// Position at the previous stuck check, used to measure movement per step.
    /// </summary>
    protected Vector3 mLastPosition;
    protected bool mIsCheckStuckActive = true;
    protected bool mHasReachedTarget;
    /// <summary>
    /// When set, SetRotationLerpFactor picks a sharper factor (0.6). VerifyIfInfiniteLoopingAround
    /// sets it, and MoveTo or an empty path clears it.
    /// </summary>
    protected bool mIsFastTurnActive;
    /// <summary>
    /// While set, MoveTo skips pathfinding and heads straight at the clamped target.
    /// </summary>
    protected bool mIsForcingDirectMove;
    protected bool mIsActive;
    protected AnimationHandler mAnimations;
    protected CharacterAI mCharacterAI;

    // predicted state
    protected Vector3 mLastPos;
    protected Quaternion mLastRot;
    protected bool mLastFrameMoving;

    // temp members
    protected float mTempFloat_1;

    protected Vector3 mTempVector3_1;
    protected Vector3 mTempVector3_2;

    protected float mNetworkGameTime;

    // dead reckoning state
    protected Vector3 mNetworkVelocity;
    protected Vector3 mCorrectPos;
    protected Quaternion mCorrectRotation;
    protected Vector3 mVelocity;
    #endregion

    #region Main Methods
    /// <summary>
    /// Components are fetched here, so they are not available before Start.
    /// </summary>
    protected virtual void Start()
    {
        SetPathfindingOptimization();
        // Takes the first AnimationHandler among the children, including inactive ones. Indexing
        // [0] throws if there is none.
        mAnimations = GetComponentsInChildren<AnimationHandler>(true)[0];
        mCharacterAI = GetComponent<CharacterAI>();
        // The raycasts in HasObstacleInFront hit only physics layers 8 and 9.
        int layerMask1 = 1 << 8;
        int layerMask2 = 1 << 9;

        mLayerMask = layerMask1 | layerMask2 | layerMask2;
        mCharacterController = GetComponent<Rigidbody>();

        // On clients the body is kinematic, so only host physics moves it and clients show the
        // replicated transform.
        mCharacterController.isKinematic = !BoltNetwork.isServer;
    }
    protected Rigidbody mCharacterController;
    protected int mStateCount;

    protected virtual void FixedUpdate()
    {
        // Nothing runs when there is no PauseManager or while the game is paused.
        if (PauseManager.Instance != null && !PauseManager.Instance.IsGamePaused)
        {
            if (mIsActive && mCharacterAI.IsAlive)
            {
                if (BoltNetwork.isServer)
                {
                    // This code runs in the host
                    UpdateMove();

                    if (mIsCheckStuckActive)
                        VerifyIfStuck();

                    VerifyIfInfiniteLoopingAround();
                }
                else
                {
                    // this runs in the client
                    HandleWalkingAnimation();
                }
            }
            else
            {
                // An inactive or dead character has its velocity zeroed on every step, so it halts
                // at once instead of decaying.
                mVelocity = Vector3.zero;
                mCharacterController.velocity = mVelocity;
            }

        }
    }

    /// <summary>
    /// Client-side: the walking flag comes from the state's isWalking, which the host writes in
    /// UpdateMove.
    /// </summary>
    protected void HandleWalkingAnimation()
    {
        mAnimations.isWalking = state.isWalking;

        mLastPos = transform.position;
        mLastRot = transform.rotation;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Seeding both headings from transform.right makes the first blend in UpdateMove start from
    /// the current facing instead of a zero vector.
    /// </summary>
    public void Activate()
    {
        mIsActive = true;
        mVelocity = Vector3.zero;
		mCharacterController.velocity = mVelocity;
        mDirection = transform.right;
        mLastDirection = transform.right;
    }

    public virtual void Deactivate()
    {
        mIsActive = false;
        mAnimations.isWalking = false;
    }

    /// <summary>
    /// Clears only the speed modifiers; mMaxSpeed and the current path are kept.
    /// </summary>
    public void Reset()
    {
        mExtraSpeed = 0.0f;
        mSpeedFactor = 1.0f;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// For a difficulty value n: heuristic aggression is 10n and the lerp reduction is 0.04n. For
    /// example, n = 3 gives 30 and 0.12. Path randomizing starts off.
    /// </summary>
    protected virtual void SetPathfindingOptimization()
    {
        mOptimization = (EPathfindingOptimization)CharacterManager.Instance.AiDifficulty;
        Pathfinder2D.Instance.HeuristicAggression = (int)mOptimization * 10;
        mLerpOptimization = (int)mOptimization * 0.04f;
        Pathfinder2D.Instance.RandomizePathFactor = 0;
    }

    /// <summary>
    /// Targets are clamped into the map rectangle on x and z before pathing. Calls are ignored on
    /// clients, when inactive or once the game has ended.
    /// </summary>
    public void MoveTo(Vector3 aTarget)
    {
        if (LevelManager.Instance.GameFinished)
        {
            return;
        }

        // Fast turn is cleared even when the call is then ignored because the character is
        // inactive or running on a client.
        mIsFastTurnActive = false;

        if (!mIsActive || !BoltNetwork.isServer)
        {
            return;
        }

        // The map limit is a Rect whose y range bounds world z.
        if (aTarget.x < Pathfinder2D.Instance.MapLimit.xMin)
            aTarget.x = Pathfinder2D.Instance.MapLimit.xMin;
        else if (aTarget.x > Pathfinder2D.Instance.MapLimit.xMax)
            aTarget.x = Pathfinder2D.Instance.MapLimit.xMax;

        if (aTarget.z < Pathfinder2D.Instance.MapLimit.yMin)
            aTarget.z = Pathfinder2D.Instance.MapLimit.yMin;
        else if (aTarget.z > Pathfinder2D.Instance.MapLimit.yMax)
            aTarget.z = Pathfinder2D.Instance.MapLimit.yMax;

        if (mIsForcingDirectMove)
        {
            DirectMoveTo(aTarget, false);
        }
        else
        {
            mTarget = aTarget;

            // Outside Soccer, a teammate within 2 units turns on path randomizing on the shared
            // pathfinder before the search runs.
            if (DataManager.Instance.CurrentMap.gameMode != EGameModes.Soccer)
                OffsetFromFriends();

            // The search starts from the current position toward the clamped target.
            FindPath(transform.position, aTarget);
        }
    }

    /// <summary>
    /// Replaces the whole path with the single target, flattened to y 0. The lerp factor changes
    /// only when aFastTurn is set.
    /// </summary>
    public void DirectMoveTo(Vector3 aTarget, bool aFastTurn)
    {
        mTarget = aTarget;
        mIsFastTurnActive = aFastTurn;

        if (mIsFastTurnActive)
        {
            mLerpFactor = 0.9f;
        }

        Path.Clear();
        Path.Add(aTarget);
        Path[0] = new Vector3(Path[0].x, 0.0f, Path[0].z);
        mHasReachedTarget = false;
    }

    public void Stop()
    {
        Path.Clear();
    }

    /// <summary>
    /// The base class stores the list first. After the game ends, the reached flag and corner
    /// cutting are left untouched.
    /// </summary>
    protected override void SetList(List<Vector3> path)
    {
        base.SetList(path);

        if (LevelManager.Instance.GameFinished)
        {
            return;
        }

        if (Path.Count > 0)
        {
            mHasReachedTarget = false;

            // With three or more waypoints and a clear line to the second one, the first is
            // dropped so the character cuts the corner. At most one is removed per call.
            if (Path.Count > 2 && !HasObstacleInFront(transform.position, Path[1]))
                Path.RemoveAt(0);
        }
    }

    /// <summary>
    /// Within 2 units of the closest living teammate (squared distance 4), path randomizing is set
    /// to 60; otherwise it is reset to 0. The setting lives on the singleton pathfinder and affects
    /// the next search.
    /// </summary>
    protected virtual void OffsetFromFriends()
    {
        CharacterAI ClosestFriendlyAIAlive = CharacterManager.Instance.GetClosestFriendlyAIAlive(mCharacterAI.TeamId, transform.position);

        if (ClosestFriendlyAIAlive == null)
        {
            return;
        }

        mTempVector3_1 = transform.position - ClosestFriendlyAIAlive.transform.position;

        if (mTempVector3_1.sqrMagnitude <= 4.0f)
        {
            Pathfinder2D.Instance.RandomizePathFactor = 60;
        }
        else
        {
            Pathfinder2D.Instance.RandomizePathFactor = 0;
        }
    }

    protected virtual void UpdateMove()
    {
        if (Path.Count > 0 && !LevelManager.Instance.GameFinished)
        {
            // The heading is flattened to the XZ plane and normalized before blending, so only
            // direction matters.
            mDirection = Path[0] - transform.position;
            mDirection.y = 0;
            mDirection.Normalize();
            // Blends the previous heading toward the waypoint by mLerpFactor. The normalize that
            // follows keeps the result a unit vector.
            mDirection = Vector3.Lerp(mLastDirection, mDirection, mLerpFactor) * (1 + BoltNetwork.frameDeltaTime);
            mDirection.Normalize();

            mTempFloat_1 = mSpeed + mExtraSpeed;
            // Example: 6 base + 10 extra = 16, capped to 14, times a factor of 0.5 gives 7 units
            // per second.
            mTempFloat_1 = Mathf.Min(mTempFloat_1, mMaxSpeed) * mSpeedFactor;

            mVelocity = mDirection * mTempFloat_1;

            // Heading angle is measured from world +x about +y, matching Activate's seeding from
            // transform.right.
            float angle = Pathfinder2D.Instance.AngleSigned(new Vector3(1.0f, 0.0f, 0.0f), mDirection, new Vector3(0.0f, 1.0f, 0.0f));
            mAngleDiff = angle - mLastAngle;
            transform.rotation = Quaternion.Euler(0, angle, 0);
            mLastAngle = angle;

            if ((transform.position - Path[0]).sqrMagnitude <= mDistanceToReachNode)
            {
                Path.RemoveAt(0);

                if (Path.Count == 0)
                {
                    mHasReachedTarget = true;
                }
                else
                {
                    // Same corner cut as in SetList once a waypoint is reached: if the line to the
                    // one after next is clear, skip ahead.
                    if (Path.Count > 1 && !HasObstacleInFront(transform.position, Path[1]))
                        Path.RemoveAt(0);

                    mTempVector3_1 = Path[0] - transform.position;
                    mTempVector3_1.z = 0;

                    mTempFloat_1 = (transform.position - Path[0]).sqrMagnitude;
                    // The new waypoint's squared distance and its angle from the current heading
                    // choose how fast the next turn blends.
                    SetRotationLerpFactor(mTempFloat_1, Vector3.Angle(mDirection, mTempVector3_1));
                }

            }

            mLastDirection = mDirection;
        }
        else
        {
            // An empty path ends fast-turn mode, and velocity is left to decay below.
            mIsFastTurnActive = false;
        }

        if (mAnimations != null)
        {
            // Walking means a squared speed of at least 0.05 (about 0.22 units per second). The
            // same flag is written to the networked state for clients.
            mAnimations.isWalking = mVelocity.sqrMagnitude >= 0.05f;
            state.isWalking = mVelocity.sqrMagnitude >= 0.05f;
        }

        mCharacterController.velocity = mVelocity;
        // Decays after applying: with no path, the applied speed goes 14, 11.9, 10.1 and so on, so
        // the character glides to a stop.
        mVelocity *= 0.85f;
    }

    /// <summary>
    /// If the target is not reached and the character moved less than about 0.03 units since the
    /// last step, time accumulates. After 1 second it retargets 4 units straight away from mTarget.
    /// The timer is not cleared when it fires, so the escape MoveTo repeats each step until the
    /// body moves.
    /// </summary>
    protected void VerifyIfStuck()
    {
        if (!mHasReachedTarget && (transform.position - mLastPosition).sqrMagnitude < 0.001f)
        {
            mStuckTimer += BoltNetwork.frameDeltaTime;

            if (mStuckTimer >= 1.0f)
            {
                Vector3 pos = transform.position + (transform.position - mTarget).normalized * 4;
                pos.y = 0;
                MoveTo(pos);
            }
        }
        else
        {
            mStuckTimer = 0.0f;
        }

        mLastPosition = transform.position;
    }

    /// <summary>
    /// Staying within 6 units of the target (squared 36) for 3 seconds in total turns on fast turn.
    /// Leaving that radius resets the count.
    /// </summary>
    protected void VerifyIfInfiniteLoopingAround()
    {
        if ((transform.position - mTarget).sqrMagnitude <= 36)
        {
            mLoopCheckTimer += BoltNetwork.frameDeltaTime;

            if (mLoopCheckTimer >= 3)
            {
                mIsFastTurnActive = true;
            }
        }
        else
        {
            mLoopCheckTimer = 0.0f;
        }
    }

    /// <summary>
    /// aDistance is the squared distance passed by UpdateMove. Example without fast turn: squared
    /// distance 3 and angle 70 fall in the second branch and give 0.3. A reduction of 0.08 then
    /// leaves 0.22. Close or sharp turns get 0.3 only above 140 degrees.
    /// </summary>
    protected virtual void SetRotationLerpFactor(float aDistance, float aAngle)
    {
        if (mIsFastTurnActive)
        {
            mLerpFactor = 0.6f;
        }
        else
        {
            mLerpFactor = 0.2f;

            if (aDistance < 1.5f || aAngle > 80)
            {
                mLerpFactor = 0.2f;

                if (aAngle > 140)
                {
                    mLerpFactor = 0.3f;
                }
            }
            else if (aDistance < 5.0f)
            {
                mLerpFactor = 0.2f;

                if (aAngle > 60)
                {
                    mLerpFactor = 0.3f;
                }
            }
        }

        mLerpFactor -= mLerpOptimization;
    }

    /// <summary>
    /// Casts two parallel rays along the segment, offset 0.35 to each side in the XZ plane, against
    /// layers 8 and 9. A hit on either ray counts as blocked. Callers pass the character's own
    /// position as the first point.
    /// </summary>
    protected bool HasObstacleInFront(Vector3 aNodePosition1, Vector3 aNodePosition2)
    {
        aNodePosition1.y = 0.0f;
        aNodePosition2.y = 0.0f;

        mTempVector3_1 = aNodePosition2 - aNodePosition1;
        // Rotates (x, z) by 90 degrees to (-z, x), giving the sideways offset direction.
        mTempVector3_2 = new Vector3(-mTempVector3_1.z, mTempVector3_1.y, mTempVector3_1.x);
        mTempVector3_2.Normalize();

        mTempFloat_1 = mTempVector3_1.magnitude;

        if (Physics.Raycast(transform.position + mTempVector3_2 * 0.35f, mTempVector3_1, mTempFloat_1, mLayerMask))
            return true;

        if (Physics.Raycast(aNodePosition1 - mTempVector3_2 * 0.35f, mTempVector3_1, mTempFloat_1, mLayerMask))
            return true;

        return false;
    }

    public void SetMaxSpeed(float aMaxSpeed)
    {
        mMaxSpeed = aMaxSpeed;
    }

    public void AddSpeed(float aSpeed)
    {
        mExtraSpeed += aSpeed;
    }

    public void ResetSpeed()
    {
        mExtraSpeed = 0.0f;
    }

    public void ChangeSpeedFactor(float aSpeedFactor)
    {
        mSpeedFactor = aSpeedFactor;
    }

    public void StartForceDirectMove()
    {
        mIsForcingDirectMove = true;
    }

    public void StopForceDirectMove()
    {
        mIsForcingDirectMove = false;
    }

    /// <summary>
    /// Sums squared segment lengths, not the square of the total. For segments of 3 and 4 it
    /// returns 9 + 16 = 25, not 49. The stretch from the character to Path[0] is excluded, and 0 or
    /// 1 waypoints give 0.
    /// </summary>
    public float GetPathLengthSqr()
    {
        mTempFloat_1 = 0.0f;

        for (int i = 0; i < Path.Count - 1; i++)
        {
            mTempFloat_1 += (Path[i + 1] - Path[i]).sqrMagnitude;
        }

        return mTempFloat_1;
    }

    /// <summary>
    /// Uses a squared-speed threshold of 0.1, higher than the 0.05 used for the walking flag.
    /// </summary>
    public bool IsMoving()
    {
        if (mVelocity.sqrMagnitude > 0.1f)
            return true;

        return false;
    }

    public void FixForDarkKnight()
    {
        mVelocity -= new Vector3(0.05f, 0.0f, 0.0f);
    }
    #endregion

    #region Properties
    public bool IsForcingDirectMove
    {
        get { return mIsForcingDirectMove; }
    }

    public bool IsActive
    {
        get { return mIsActive; }
    }

    public bool IsCheckStuckActive
    {
        get { return mIsCheckStuckActive; }
        set { mIsCheckStuckActive = value; }
    }

    /// <summary>
    /// Returns the decayed velocity, already multiplied by 0.85 after being applied.
    /// </summary>
    public Vector3 Velocity
    {
		get { return mVelocity; }
    }

    public float AngleDiff
    {
        get { return mAngleDiff; }
    }
    #endregion
}
