/// <summary>
/// Tracks one unlock, identified by mUnlockId, and whether it was applied in this session.
/// Subclasses implement RetrieveConditionValue to read state from a platform user, and override
/// IsUnlocked, which is false here. DoUnlock and ForceUnlock both set the done flag and, when save
/// data exists, add the id to it. RollbackUnlock clears only the flag and leaves saved ids as they
/// are.
/// </summary>
public abstract class AbstractUnlockCondition
{
    private bool mUnlockDone;
    protected int mUnlockId;
    public abstract void RetrieveConditionValue(PlatformUser aUser);
    
    public virtual void DoUnlock()
    {
        mUnlockDone = true;
        if (DataManager.Instance.SaveData != null)
        {
            DataManager.Instance.SaveData.AddUnlock(mUnlockId);
        }
    }

    public virtual void ForceUnlock()
    {
        mUnlockDone = true;
        if (DataManager.Instance.SaveData != null)
        {
            DataManager.Instance.SaveData.AddUnlock(mUnlockId);
        }
    }

    public virtual bool HasSavedUnlock()
    {
        return DataManager.Instance != null && DataManager.Instance.SaveData != null && 
            DataManager.Instance.SaveData.UnlockIds != null && DataManager.Instance.SaveData.UnlockIds.Contains(mUnlockId);
    }

    public virtual void RollbackUnlock()
    {
        mUnlockDone = false;
    }

    public virtual bool IsUnlocked
    {
        get
        {
            return false;
        }
    }

    public bool UnlockWasDone
    {
        get
        {
            return mUnlockDone;
        }
    }

    public int UnlockID
    {
        get
        {
            return mUnlockId;
        }
    }
}
