/// <summary>
/// Routes player-specific Character behaviour to its PlayerControls, which handle speed changes,
/// freezing and input clearing. Freeze also stops motion at once, so no leftover velocity carries
/// the player on. Update pauses the gallop sound while the controls report no movement and plays it
/// again once they do, but does nothing while the game is paused. RemoteDeath adds a 0.2 rumble on
/// the player's own controls, and the PlayerControls property exposes the same controller.
/// </summary>
public class CharacterPlayer : Character
{
    protected override void StopWeapon()
    {
        (mPowerUpController as PowerUpControllerPlayer).CurrentWeapon.StopUse();
    }

    public override void Reset()
    {
        base.Reset();
        mPlayerControls.ClearControls();
    }

    public override void AddSpeed(float aAmount)
    {
        mPlayerControls.AddSpeed(aAmount);
    }

    public override void Freeze()
    {
        base.Freeze();
        mPlayerControls.Freeze();
        mPlayerControls.StopMove();
    }

    public override void UnFreeze()
    {
        base.UnFreeze();
        mPlayerControls.Unfreeze();
    }

    protected override void Update()
    {
        base.Update();

        if (mHorseGallopSound != null && !PauseManager.Instance.IsGamePaused)
        {
            if (mHorseGallopSound.IsPlaying() && !mPlayerControls.IsMoving())
            {
                mHorseGallopSound.Pause();
            }
            else if (!mHorseGallopSound.IsPlaying() && mPlayerControls.IsMoving())
            {
                mHorseGallopSound.Play();
            }
        }
    }

    public override void RemoteDeath(Character aCharacter, bool aSpawnSkeleton, float aTimeStamp)
    {
        base.RemoteDeath(aCharacter, aSpawnSkeleton, aTimeStamp);
        RumbleManager.Instance.StartRumble(mPlayerControls.Controls, 0.2f);
    }

    public override void ChangeSpeedFactor(float aSpeedFactor)
    {
        mPlayerControls.ChangeSpeedFactor(aSpeedFactor);
    }

    public PlayerControls PlayerControls
    {
        get
        {
            return mPlayerControls;
        }
    }
}
