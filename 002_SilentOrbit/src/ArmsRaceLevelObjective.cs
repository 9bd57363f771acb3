/// <summary>
/// Level objective that removes a fixed set of power-ups from the shared spawn list in InitGame and
/// only marks the game finished when EndGame is called.
/// </summary>
public class ArmsRaceLevelObjective : AbstractLevelObjective
{
	public int mKillCountForNextWeapon = 1;

	public override void InitGame()
	{
		// The base hook runs before the power-up list is trimmed.
		base.InitGame();
		this.InitPowerups();
	}

	/// <summary>
	/// Removes eleven power-ups one by one through the PowerUpManager singleton, so any power-up
	/// not named here stays spawnable.
	/// </summary>
	private void InitPowerups()
	{
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.BombSpawner);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Boomerang);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Bow);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Cannon);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Crossbow);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Drill);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Kamikaze);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.LightningStaff);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.RailGun);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.ResetAll);
		PowerUpManager.Instance.RemovePowerUpFromSpawnList(EPowerUp.Sword);
	}

	public void EndGame()
	{
		// Sets the inherited flag that GameFinished returns; nothing in this class clears it
		// again.
		this.mGameIsFinished = true;
	}
}
