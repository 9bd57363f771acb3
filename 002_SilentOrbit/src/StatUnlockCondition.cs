/// <summary>
/// RetrieveConditionValue caches the user's flushed int stat for mLinkedStat. IsUnlocked is true
/// once that cached value is at least mUnlockValue, so 10 against 10 unlocks.
/// </summary>
public class StatUnlockCondition : AbstractUnlockCondition
{
    protected ETrackedStat mLinkedStat;
    protected int mValue;
    protected int mUnlockValue;

    public override void RetrieveConditionValue(PlatformUser aUser)
    {
        mValue = PlatformManager.StatsTracker.GetFlushedIntStatValue(aUser, mLinkedStat);
    }
    
    public override bool IsUnlocked
    {
        get
        {
            return mValue >= mUnlockValue;
        }
    }
}
