using System;
using UnityEngine;

public static class FloatExtensions
{
	/// <summary>
	/// A rotation of aYAngle degrees around Y that keeps the transform's X and Z angles.
	/// </summary>
	public static Quaternion ToQuaternionWithTransValues(this float aYAngle, Transform aTransform)
	{
		Vector3 lEuler = aTransform.eulerAngles;
		return Quaternion.Euler(lEuler.x, aYAngle, lEuler.z);
	}

	/// <summary>
	/// Drops the digits after aDecimals decimals, toward zero: 1.23456 to 3 gives 1.234.
	/// </summary>
	public static float TruncateToDecimal(this float aValue, int aDecimals)
	{
		double lFactor = Math.Pow(10, aDecimals);
		return (float)(Math.Truncate(aValue * lFactor) / lFactor);
	}
}
