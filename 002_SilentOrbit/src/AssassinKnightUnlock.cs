/// <summary>
/// Unlock condition linked to the Kill stat, with unlock value 1000 and id 2. Normal and forced
/// unlocks both grant skin 9, and rollback locks it again.
/// </summary>
public class AssassinKnightUnlock : StatUnlockCondition
{
    public AssassinKnightUnlock()
    {
        this.mLinkedStat = ETrackedStat.Kill;
        this.mUnlockValue = 1000;
        this.mUnlockId = 2;
    }

    public override void ForceUnlock ()
    {
        base.ForceUnlock ();
        DataManager.Instance.UnlockSkin (9);
    }

    public override void DoUnlock() {
        base.DoUnlock();
        DataManager.Instance.UnlockSkin (9);
        // Only the normal unlock path adds knight 10 to the menu's unlocked list. ForceUnlock
        // leaves that list untouched.
        KnightUnlockMenu.Instance.unlockedKnights.Add(10);

    }

    public override void RollbackUnlock() {
        base.RollbackUnlock();
        DataManager.Instance.LockSkin (9);
    }
}
