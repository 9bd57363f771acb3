using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a creature's goals. Awake activates the chosen goal first, then collects and initializes
/// the active primary goals. Each frame while active and alive, Update looks up the closest enemy
/// and runs the current primary goal.
/// </summary>
public class CreatureGoalManager : GoalManager
{
	#region Protected Members

	protected GameObject mSecondaryTarget;

	#endregion

	#region Private Members

	private Creature mCreature;

	#endregion

	#region Main Methods

	protected override void Awake()
	{
		mCreature = GetComponent<Creature>();

		// Must run before the collection loop, because it sets the activation and first-goal flags
		// that the loop reads.
		GetComponentInChildren<CreatureGoalInit>().Initialize(this);

		mFrontTrigger = GetComponentInChildren<FrontTrigger>();
		mFrontTrigger.Init(this);

		mAllPrimaryGoals = new List<PrimaryGoal>();
		Goal[] primaryGoals = GetComponentsInChildren<PrimaryGoal>();

		for (int i = 0; i < primaryGoals.Length; i++)
		{
			// Only active goals are initialized and kept. If several are marked first, the last
			// one found wins.
			if (primaryGoals[i].IsActive)
			{
				(primaryGoals[i] as PrimaryGoal).Initialize(this);
				mAllPrimaryGoals.Add(primaryGoals[i] as PrimaryGoal);

				if ((primaryGoals[i] as PrimaryGoal).IsFirstGoal)
				{
                    mCurrentPrimaryGoal = primaryGoals[i] as PrimaryGoal;
                    mFirstPrimaryGoal = mCurrentPrimaryGoal;
				}
			}
		}
	}

	/// <summary>
	/// Exits the current goal and re-enters the first one; both must be set.
	/// </summary>
	public override void Reset()
	{
		mCurrentSecondaryGoal = null;
        mCurrentPrimaryGoal.Exit();
		mCurrentPrimaryGoal = mFirstPrimaryGoal;
        mCurrentPrimaryGoal.Enter();
    }

    protected override void Update()
	{
		if (mIsActive && mCreature.IsAlive && !LevelManager.Instance.GameFinished)
		{
			mClosestEnemy = CharacterManager.Instance.GetClosestEnemyAlive(TeamId, transform.position);

            if (mCurrentPrimaryGoal != null)
                mCurrentPrimaryGoal.Execute();
		}
	}
	#endregion

	#region Public Methods

    public void SetSecondaryTarget(GameObject aTarget)
	{
        mSecondaryTarget = aTarget;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Every creature reports team 99, which is what the closest-enemy lookup receives.
    /// </summary>
    public override int TeamId
	{
        get { return 99; }
	}

	public GameObject SecondaryTarget
	{
		get { return mSecondaryTarget; }
	}

	public Creature Creature
	{
		get { return mCreature; }
	}
	#endregion
}
