/// <summary>
/// Picks the ninja's upper-body clip while no new weapon is equipped. When the weapon changes, the
/// idle and walk clip names are rebuilt by appending the weapon. It blends to idle or walk only
/// when no weapon animation plays and that clip isn't already current, or when forceAnimReset
/// forces idle.
/// </summary>
public class NinjaAnimationHandler : AnimationHandler
{
    protected override void UpdateAnimations()
    {
        if (!mIsWithNewWeapon)
        {
            if (lastWeapon != currentWeapon)
            {
                mIdleWithWeapon = IDLE + currentWeapon;
                mWalkWithWeapon = WALK + currentWeapon;
            }

            if (forceAnimReset || (!isWalking && !isPlayingWeapon && mCurrentTopAnim != mIdleWithWeapon))
            {
                BlendTopAnimation(mIdleWithWeapon);
            }
            else if (isWalking && !isPlayingWeapon && mCurrentTopAnim != mWalkWithWeapon)
            {
                BlendTopAnimation(mWalkWithWeapon);
            }

            lastWeapon = currentWeapon;
        }
    }
}
