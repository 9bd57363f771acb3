/*
 * Preset shake strengths stored as vectors, STRONG 12, MEDIUM 9 and WEAK 7 on x with zero y, which
 * CameraShaker reads through Value.
 */
using UnityEngine;

public class ShakeValues
{
	public static ShakeValues STRONG = new ShakeValues(12f, 0f);

	public static ShakeValues MEDIUM = new ShakeValues(9f, 0f);

	public static ShakeValues WEAK = new ShakeValues(7f, 0f);

	private Vector2 mShakeValue;

	public Vector2 Value
	{
		get
		{
			return mShakeValue;
		}
	}

	public ShakeValues(float aX, float aY)
	{
		mShakeValue = new Vector2(aX, aY);
	}
}
