/// <summary>
/// Held-button weapon base: use and stop set the synced holdingAttack flag, and Awake marks it
/// non-standard.
/// </summary>
public class HoldButtonWeapon : Weapon {

    protected override void Awake() {
        base.Awake();
        mIsStandardWeapon = false;
    }

    protected override void SendUseNetwork() {
        Character.state.holdingAttack = true;
    }

    protected override void SendStopUseNetwork() {
        Character.state.holdingAttack = false;
    }
}
