/// <summary>
/// Unlock condition linked to the CrystalDestroyed stat, with unlock value 20 and id 3. Normal and
/// forced unlocks both grant skin 11, and rollback locks it again.
/// </summary>
public class CrystalKnightUnlock : StatUnlockCondition
{
    public CrystalKnightUnlock()
    {
        this.mLinkedStat = ETrackedStat.CrystalDestroyed;
        this.mUnlockValue = 20;
        this.mUnlockId = 3;
    }

    public override void DoUnlock() {
        base.DoUnlock();
        DataManager.Instance.UnlockSkin(11);
        // Only the normal unlock path adds knight 12 to the menu's unlocked list. ForceUnlock does
        // not.
        KnightUnlockMenu.Instance.unlockedKnights.Add(12);

    }

    public override void ForceUnlock ()
    {
        base.ForceUnlock ();
        DataManager.Instance.UnlockSkin(11);

    }

    public override void RollbackUnlock() {
        base.RollbackUnlock();
        DataManager.Instance.LockSkin(11);

    }
}
