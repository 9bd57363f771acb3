/// <summary>
/// Unlock condition linked to the DarkKnightsKilled stat, with unlock value 1 and id 1. Normal and
/// forced unlocks both grant skin 8, and rollback locks it again.
/// </summary>
public class DarkKnightUnlock : StatUnlockCondition {

    public DarkKnightUnlock()
    {
        this.mLinkedStat = ETrackedStat.DarkKnightsKilled;
        this.mUnlockValue = 1;
        this.mUnlockId = 1;
    }

    public override void DoUnlock() {
        base.DoUnlock();
        DataManager.Instance.UnlockSkin(8);
        // Only the normal unlock path adds knight 9 to the menu's unlocked list. ForceUnlock does
        // not.
        KnightUnlockMenu.Instance.unlockedKnights.Add(9);

    }

    public override void ForceUnlock ()
    {
        base.ForceUnlock ();
        DataManager.Instance.UnlockSkin(8);
    }

    public override void RollbackUnlock() {
        base.RollbackUnlock();
        DataManager.Instance.LockSkin(8);

    }
}
