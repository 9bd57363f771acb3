/*
 * Base for secondary goals. Initialize links the goal manager and controller, and that link must
 * be set before Enter or Execute use them. Enter schedules removal of the goal by its type once
 * mRemoveAfterTime seconds have passed.
 */
using UnityEngine;

public class SecondaryGoal : Goal {
	protected ESecondaryGoal mGoalType;
	protected SecondaryGoalController mSecondaryGoalController;
	
	// <0 = infinite
	protected int mRemoveAfterTime = -1;

	public SecondaryGoal() : base() { }

	protected override void Awake() {
		base.Awake();
	}

	public virtual void Initialize(GoalManager aGoalManager, SecondaryGoalController aSecondaryGoalController) {
		mGoalManager = aGoalManager;
		mSecondaryGoalController = aSecondaryGoalController;
	}

	public override void Enter() {
		base.Enter();

		// Only positive values schedule removal, so 0 also means no time limit.
		if (mRemoveAfterTime > 0)
			Invoke("RemoveGoal", mRemoveAfterTime);
	}

	/// <summary>
	/// Removal goes by goal type through the manager, so it acts on whichever goal of that type the
	/// manager holds.
	/// </summary>
	void RemoveGoal() {
		mGoalManager.RemoveSecondaryGoal(mGoalType);
	}

	public override void Execute() {
		base.Execute();
	}
	
	public override void Exit() {
		base.Exit();
	}

	public ESecondaryGoal GoalType { get { return mGoalType; } }
}
