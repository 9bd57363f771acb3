/*
 * A single-level staff. When base.DoUse accepts a use (reload set to 0.75 s in Awake), it spawns a
 * chaining lightning bolt and plays the cast sound and effect.
 */
using UnityEngine;

public class LightningStaff : Weapon {

    protected override void Awake() {
        base.Awake();
        mReloadTime = 0.75f;
        mWeaponType = EPowerUp.LightningStaff;
        mMaxLevel = 1;
        mDamage = 1;
    }

    public override bool DoUse(Vector2 aPosition, float aRotation) {
        if(base.DoUse(aPosition, aRotation)) {
            CastLightningBolt(aPosition.ToVector3WithYFromTrans(transform), aRotation.ToQuaternionWithTransValues(transform));
            StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.LightningBoltShot, 1);
            return true;
        }
        return false;
    }

    private void CastLightningBolt(Vector3 aPosition, Quaternion aRotation) {
        // Only the machine handling the wielder creates the networked bolt; the sound and effect
        // play wherever DoUse runs.
        if(Character.IsCharacterIsHandledByMe) {
            LightningBoltManager.Instance.ActivateLightningBolt(this);
        }
        AudioController.Play(ESound.StaffShoot.ToString(), transform);
        PlayShootFx();
    }

    public void PlayShootFx() {
        // The effect appears one unit ahead along the wielder's facing, at a fixed height of -2,
        // tinted with the wielder's colour.
        var aPosition = Character.transform.position + Character.transform.right;
        aPosition.y = -2;

        var aFx = FXSpawner.Instance.RequestFX(EFX.LIGHTNING_HIT_FX.Name, aPosition);
        var aSystems = aFx.GetComponentsInChildren<ParticleSystem>();

        Color aColor = ColorUtil.GetColor(Character);

        for (int i = 0; i < aSystems.Length; i++) {
            aSystems[i].startColor = aColor;
        }

        aSystems[0].Play();
    }
}
