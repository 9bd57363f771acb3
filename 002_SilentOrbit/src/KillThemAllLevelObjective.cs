/*
 * Timed objective that drops ResetAll from the power-up spawns at InitGame and stores a juggernaut
 * character, which GetTarget returns.
 */
using UnityEngine;

public class KillThemAllLevelObjective : TimedLevelObjective
{
	private Character mJuggernaut;

	public override void InitGame()
	{
		base.InitGame();
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.ResetAll);
	}

	private void EndGame()
	{
		this.mGameIsFinished = true;
	}

	public void SetNewJuggernaut(Character aNewJuggernaut)
	{
		this.mJuggernaut = aNewJuggernaut;
	}

	/// <summary>
	/// Null until SetNewJuggernaut is called.
	/// </summary>
	public Character GetTarget()
	{
		return this.mJuggernaut;
	}
}
