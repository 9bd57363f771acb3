/// <summary>
/// Paid unlock with id 4. Its state comes from the platform market's DLC check for the first
/// control's user, not from saved data. Unlocking, normal or forced, grants skins 10, 12 and 13
/// plus four game modes, while rollback relocks only the skins.
/// </summary>
public class DLC1Unlocks : PaidUnlockCondition {

    /// <summary>
    /// Skin ids shared by the unlock, force-unlock and rollback loops, so all three act on the same
    /// set.
    /// </summary>
    private readonly int[] KNIGHT_UNLOCKS = {
        10,
        12,
        13
    };

    public DLC1Unlocks() {
        mUnlockId = 4;
    }

    public override void DoUnlock() {
        base.DoUnlock();

        for (var i = 0; i < KNIGHT_UNLOCKS.Length; i++) {
            DataManager.Instance.UnlockSkin(KNIGHT_UNLOCKS[i]);
        }

        UnlockGameModes();
    }

    public override void RollbackUnlock() {
        base.RollbackUnlock();

        for (var i = 0; i < KNIGHT_UNLOCKS.Length; i++) {
            DataManager.Instance.LockSkin(KNIGHT_UNLOCKS[i]);
        }
    }

    public override void ForceUnlock() {
        base.ForceUnlock();

        for (var i = 0; i < KNIGHT_UNLOCKS.Length; i++) {
            DataManager.Instance.UnlockSkin(KNIGHT_UNLOCKS[i]);
        }

        UnlockGameModes();
    }

    private void UnlockGameModes() {
        DataManager.Instance.UnlockGameMode(EGameModes.JailBreak, true);
        DataManager.Instance.UnlockGameMode(EGameModes.ArmsRace, true);
        DataManager.Instance.UnlockGameMode(EGameModes.SerialKiller, true);
        DataManager.Instance.UnlockGameMode(EGameModes.SoulHunter, true);
    }

    /// <summary>
    /// Reports no saved unlock. Ownership is instead re-queried from the market each time
    /// IsUnlocked is read.
    /// </summary>
    public override bool HasSavedUnlock() {
        return false;
    }

    public override bool IsUnlocked { 
        get {
            var control = ControlsManager.Instance.FirstControl;
            // With no first control, or a control with no user, the DLC counts as not owned.
            if (control != null && control.User != null) {
                return PlatformManager.Market.IsDLCUnlocked(control.User, PossibleDLC.MORE_MODES_AND_KNIGHTS);
            }
            return false;
        }
    }

}
