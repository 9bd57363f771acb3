/// <summary>
/// Unlock condition linked to the UnicornPicked stat with unlock value 0; no unlock id is assigned
/// here. Normal and forced unlocks both grant skin 10, and rollback locks it again.
/// </summary>
public class RainbowKnightUnlock : StatUnlockCondition
{
    public RainbowKnightUnlock()
    {
        this.mLinkedStat = ETrackedStat.UnicornPicked;
        this.mUnlockValue = 0;
    }

    public override void ForceUnlock ()
    {
        base.ForceUnlock ();
        DataManager.Instance.UnlockSkin(10);

    }

    public override void DoUnlock() {
        base.DoUnlock();
        DataManager.Instance.UnlockSkin(10);
        // Only the normal unlock path adds knight 11 to the menu's unlocked list. ForceUnlock does
        // not.
        KnightUnlockMenu.Instance.unlockedKnights.Add(11);

    }

    public override void RollbackUnlock() {
        base.RollbackUnlock();
        DataManager.Instance.LockSkin(10);

    }
}
