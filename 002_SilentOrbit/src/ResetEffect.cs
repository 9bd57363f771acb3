/*
 * Tints and plays a cached set of particle systems in the colour of the character passed to
 * Activate.
 */
using UnityEngine;

public class ResetEffect : ChainsawBehaviour {

    private ParticleSystem[] mResetFx;

    private void Awake()
    {
        // Cached once here; Activate runs after Awake and needs at least one particle system under
        // the "ResetFx" child.
        mResetFx = GameObjectExtensions.GetChildByName(this.gameObject, "ResetFx").GetComponentsInChildren<ParticleSystem>();
    }

    public void Activate(Character aCharacter)
    {

        var col = ColorUtil.GetColor(aCharacter);

        for (var i = 0; i < mResetFx.Length; i++)
        {
            mResetFx[i].startColor = col;
        }

        // ParticleSystem.Play also plays child systems by default, so starting the first entry
        // also starts the systems beneath it.
        mResetFx[0].Play();
    }
}
