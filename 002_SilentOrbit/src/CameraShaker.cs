/*
 * Keeps the camera's starting position and replaces any running shake with a new EffectShake
 * component, resetting the old one and snapping back to that position first so repeated shakes do
 * not drift.
 */
using UnityEngine;

public class CameraShaker : ChainsawSingleton<CameraShaker>
{
	private Vector3 mOriginalPosition;

	private EffectShake mCurrentShake;

	private void Start()
	{
		mOriginalPosition = transform.position;
	}

	public void ShakeCamera(ShakeValues aValues)
	{
		if (mCurrentShake != null)
		{
			mCurrentShake.Reset();
		}
		transform.position = mOriginalPosition;
		mCurrentShake = EffectShake.AddEffect(base.gameObject, aValues.Value.x, aValues.Value.y);
		mCurrentShake.speedFadeX = 0.6f;
		mCurrentShake.speedFadeY = 0.6f;
	}
}
