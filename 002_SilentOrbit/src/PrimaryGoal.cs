/// <summary>
/// Base for primary goals. It keeps the owning GoalManager from Initialize and marks the starting
/// goal. By default, Resume sets the move timer to its delay, so a delay check passes on the next
/// update.
/// </summary>
public class PrimaryGoal : Goal {
	private bool	mIsFirstGoal;
	protected EPrimaryGoal	mGoalType;

	public virtual void Initialize(GoalManager aGoalManager){
		mGoalManager = aGoalManager;
	}

	public void SetAsFirstGoal(){
		mIsFirstGoal = true;
	}

	public virtual void UpdateSleepState (){}

	public virtual void Pause(){}

	public virtual void Resume(){
		mUpdateTargetTimer = mUpdateTargetDelay;
	}

	// -------------------------
	// PROPERTIES
	// -------------------------
	public EPrimaryGoal GoalType{
		get{ return mGoalType; }
	}

	public bool IsFirstGoal{
		get{ return mIsFirstGoal; }
	}
}
