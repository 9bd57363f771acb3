using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame after StartGame caches the characters, the game is marked finished once one character
/// or none can still respawn.
/// </summary>
public class LifeLevelObjective : AbstractLevelObjective
{
	private List<Character> mCharacters;

	public override void StartGame()
	{
		base.StartGame();
		this.mCharacters = CharacterManager.Instance.Characters;
	}

	private void Update()
	{
		// Before StartGame the list is null and nothing is checked; once finished, the flag stays
		// true.
		if (this.mGameIsFinished || this.mCharacters == null)
		{
			return;
		}
		this.mGameIsFinished = (this.mCharacters.FindAll(delegate(Character c)
		{
			return c.CanRespawn;
		}).Count <= 1);
	}
}
