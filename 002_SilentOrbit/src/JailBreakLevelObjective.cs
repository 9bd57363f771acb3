/*
 * Runs a team round game between team 1 (blue) and team 2 (red), in which the first team to reach
 * roundsToWin round points ends the game. The first StartGame call caches the non-ninja characters
 * and subscribes to kill and timer events. Each later call, on the server, unjails, repositions
 * and resets every cached character, and the jail zones are reset on every peer. RoundOver takes a
 * winning team id, with 0 for a wipeout, and scores that team. On the server it then either sends
 * an end-of-game notification or starts a coroutine that kills everyone, repositions them and
 * sends the reset and restart notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JailBreakLevelObjective : AbstractLevelObjective
{
	private const string CENTERED_FEEDBACKS = "CenteredFeedbacks";

	private const string COMPLETE = "feedbacks_complete";

	private const string WIPEOUT = "feedbacks_wipeout";

	public int roundsToWin;

	private int mRoundIndex;

	private int mBluePoints;

	private int mRedPoints;

	/// <summary>
	/// False until the first StartGame; it selects between the one-time setup branch and the
	/// round-reset branch.
	/// </summary>
	private bool mIsFirstSpawnDone;

	/// <summary>
	/// Cached from CharacterManager.CharactersWithoutNinjas on the first StartGame; every loop in
	/// this class relies on it being set.
	/// </summary>
	private List<Character> mCharacters;

	private Character mLastKillerBlue;

	private Character mLastKillerRed;

	private int mMaxRoundCount = 10;

	public Character LastKillerBlue
	{
		get
		{
			return this.mLastKillerBlue;
		}
	}

	public Character LastKillerRed
	{
		get
		{
			return this.mLastKillerRed;
		}
	}

	public override void StartGame()
	{
		base.StartGame();
		if (this.mIsFirstSpawnDone)
		{
			// Character resets run only on the server, while the jail zone reset below runs on
			// every peer.
			if (BoltNetwork.isServer)
			{
				CharacterManager.Instance.KillNinjas();
				for (int i = 0; i < this.mCharacters.Count; i++)
				{
					this.mCharacters[i].IsJailed = false;
					this.mCharacters[i].ResetSpawnPosition();
					this.mCharacters[i].CanRespawn = true;
					this.mCharacters[i].ResetPositionServer();
					this.mCharacters[i].DoReset();
				}
			}
			JailZoneManager.Instance.Reset();
		}
		else
		{
			this.mCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
			LevelManager.Instance.OnPlayerKilled += new Action<Character>(this.OnPlayerKilled);
			ChainsawSingleton<ScoreUI>.Instance.OnTimerDepleted += new Action(this.OnTimerDone);
		}
		this.mIsFirstSpawnDone = true;
	}

	private void OnTimerDone()
	{
		ChainsawSingleton<ScoreUI>.Instance.OnTimerDepleted -= new Action(this.OnTimerDone);
		this.mGameIsFinished = true;
	}

	private void OnPlayerKilled(Character aKiller)
	{
		// Team ids other than 1 and 2 are ignored, so each team keeps its previous last killer.
		if (aKiller.TeamId == 1)
		{
			this.mLastKillerBlue = aKiller;
		}
		else
		{
			if (aKiller.TeamId == 2)
			{
				this.mLastKillerRed = aKiller;
			}
		}
	}

	/// <summary>
	/// aWinningTeamId 0 means no team won, so the wipeout feedback is shown and no points change.
	/// For a winning team the point is added first, and TakePoint is then told whether that point
	/// reached roundsToWin; for example, with roundsToWin 3 and blue at 2, blue goes to 3 and
	/// TakePoint(true) is called.
	/// </summary>
	public void RoundOver(int aWinningTeamId, Character aLastKiller)
	{
		if (aWinningTeamId == 0)
		{
			Vector3 position = GameObject.Find("CenteredFeedbacks").transform.position;
			GameObject obj = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.COMPLETE_WIPE_OUT.Name, position);
			TwoTextsFeedback component = obj.GetComponent<TwoTextsFeedback>();
			component.ShowText("feedbacks_complete", "feedbacks_wipeout");
		}
		else
		{
			if (aWinningTeamId == 1)
			{
				this.mBluePoints++;
				(aLastKiller.Scoring as JailBreakScoring).TakePoint(this.mBluePoints >= this.roundsToWin);
				AudioController.Play(ESound.BlueSquadWinsTheRound.ToString());
			}
			else
			{
				this.mRedPoints++;
				(aLastKiller.Scoring as JailBreakScoring).TakePoint(this.mRedPoints >= this.roundsToWin);
				AudioController.Play(ESound.RedSquadWinsTheRound.ToString());
			}
		}
		// Counted for every round, including wipeouts.
		this.mRoundIndex++;
		if (BoltNetwork.isServer)
		{
			// The winner id sent is 1 whenever blue has reached roundsToWin, and 2 otherwise.
			if (this.mBluePoints >= this.roundsToWin || this.mRedPoints >= this.roundsToWin)
			{
				this.SendEndOfGameEvent((this.mBluePoints >= this.roundsToWin) ? 1 : 2);
			}
			else
			{
				base.StartCoroutine(this.ResetAndRestartRoundCoroutine());
			}
		}
	}

	private void SendEndOfGameEvent(int aWinningTeam)
	{
		JailBreakEndOfGameNotification jailBreakEndOfGameNotification = JailBreakEndOfGameNotification.Create(Bolt.GlobalTargets.Everyone);
		jailBreakEndOfGameNotification.winningTeamId = aWinningTeam;
		jailBreakEndOfGameNotification.Send();
	}

	/// <summary>
	/// DoResetRound blocks respawn and detonates kamikazes before the score UI runs its end timer.
	/// </summary>
	public void EndOfGame()
	{
		Debug.Log("Game is over. Show winner!");
		this.DoResetRound();
		ChainsawSingleton<ScoreUI>.Instance.TriggerEndTimer();
	}

	/// <summary>
	/// After a 2 s pause it sends the reset notification and death responses for everyone, waits 1
	/// s, unjails and repositions, waits 0.5 s and sends the restart notification, about 3.5 s in
	/// all.
	/// </summary>
	private IEnumerator ResetAndRestartRoundCoroutine()
	{
		yield return new WaitForSeconds(2f);

		JailBreakResetRoundNotification.Create(Bolt.GlobalTargets.Everyone).Send();

		this.KillAll();

		yield return new WaitForSeconds(1f);
		
		for (int i = 0; i < this.mCharacters.Count; i++)
		{
			this.mCharacters[i].IsJailed = false;
			this.mCharacters[i].ResetPositionServer();
		}
		yield return new WaitForSeconds(0.5f);

		JailBreakRestartRoundNotification.Create(Bolt.GlobalTargets.Everyone).Send();
	}

	/// <summary>
	/// Sends one death response per character to all peers, with an empty killer, no skeleton and
	/// the server time as its timestamp.
	/// </summary>
	private void KillAll()
	{
		for (int i = 0; i < this.mCharacters.Count; i++)
		{
			PlayerDeathResponse playerDeathResponse = PlayerDeathResponse.Create(Bolt.GlobalTargets.Everyone);
			playerDeathResponse.dead = this.mCharacters[i].entity;
			playerDeathResponse.killer = KSNetworkUtils.EmptyEntity;
			playerDeathResponse.spawnSkeleton = false;
			playerDeathResponse.timestamp = BoltNetwork.serverTime;
			playerDeathResponse.Send();
		}
	}

	/// <summary>
	/// Kills ninjas and, for each cached character, forces any kamikaze explosion, blocks respawn
	/// and resets the spawn position; the next StartGame sets CanRespawn back to true.
	/// </summary>
	public void DoResetRound()
	{
		CharacterManager.Instance.KillNinjas();
		for (int i = 0; i < this.mCharacters.Count; i++)
		{
			this.mCharacters[i].PowerUpController.ForceExplodeKamikaze();
			this.mCharacters[i].CanRespawn = false;
			this.mCharacters[i].ResetSpawnPosition();
		}
	}
}
