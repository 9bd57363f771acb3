/*
 * Read-only holder for one power-up type's settings: spawn chance, weapon, special and team-only
 * flags, and a list of int values, all filled by a single SetData call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpData
{
	private int mSpawnChance;
	private bool mIsWeapon;
	private bool mIsSpecial;
	private bool mIsForTeamGameOnly;
	private List<int> mValues;

	public int SpawnChance
	{
		get { return mSpawnChance; }
	}

	public bool IsWeapon
	{
		get { return mIsWeapon; }
	}

	public bool IsSpecial
	{
		get { return mIsSpecial; }
	}

	public bool IsForTeamGameOnly
	{
		get { return mIsForTeamGameOnly; }
	}

	public List<int> Values
	{
		get { return mValues; }
	}

	/// <summary>
	/// aValues is stored by reference, so later changes to the caller's list show through Values.
	/// </summary>
	public void SetData(int aSpawnChance, bool aIsWeapon, bool aIsSpecial, bool aTeamOnly, List<int> aValues)
	{
		this.mSpawnChance = aSpawnChance;
		this.mIsWeapon = aIsWeapon;
		this.mIsSpecial = aIsSpecial;
		this.mIsForTeamGameOnly = aTeamOnly;
		this.mValues = aValues;
	}
}
