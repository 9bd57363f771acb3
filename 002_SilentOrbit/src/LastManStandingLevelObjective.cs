/*
 * Runs rounds in which characters cannot respawn, and the last character alive wins each round. On
 * the server, Update polls every 0.5 s while a round is live. When one character or none remains,
 * it notifies the other peers and calls FinishRound itself. FinishRound scores the winner or shows
 * a wipeout, then on the server uses Invoke to schedule a restart or the game end, depending on
 * whether the winner's score reached numberOfRounds. RestartRound starts a new round, kills a
 * surviving winner after 1 s and repositions everyone 0.5 s later; timer depletion marks the game
 * finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LastManStandingLevelObjective : AbstractLevelObjective
{
	private const string EMPTY_STR = "";

	private const string DO_RESTART_ROUND = "DoRestartRound";

	private const string DO_END_GAME = "DoEndGame";

	private const string CENTERED_FEEDBACKS = "CenteredFeedbacks";

	private const string COMPLETE_WIPEOUT = "CompleteWipeout";

	private const string COMPLETE = "feedback_complete";

	private const string WIPEOUT = "feedback_wipeout";

	private const string KILL_WINNER = "KillWinner";

	private const string RESET_CHARACTERS = "ResetCharacters";

	/// <summary>
	/// Non-ninja characters cached on the first StartGame; Update and ResetCharacters iterate this
	/// list.
	/// </summary>
	private List<Character> mCharacters;

	private int mCharacterAliveCount;

	/// <summary>
	/// Accumulates deltaTime between alive checks and is reset to 0 by StartGame and by each check.
	/// </summary>
	private float mGameEndCheckTimer;

	/// <summary>
	/// True while a round is in play; FinishRound clears it, so Update reports each round end only
	/// once.
	/// </summary>
	private bool mIsGameStarted;

	private bool mIsFirstSpawnDone;

	/// <summary>
	/// The last alive character found by the poll, or the winner passed to FinishRound; KillWinner
	/// uses it in the following round.
	/// </summary>
	private Character mCharacterWinner;

	public int numberOfRounds;

	private int mRoundsLeft;

	/// <summary>
	/// Holds the name clip so that the round-win line can be delayed by its length.
	/// </summary>
	private AudioObject mTempAudioObject;

	/// <summary>
	/// Subscribes to timer depletion once, and OnTimerDone unsubscribes, so the finish flag is set
	/// on the first depletion only; Kamikaze spawns are also made less likely.
	/// </summary>
	private void Start()
	{
		ScoreUI instance = ChainsawSingleton<ScoreUI>.Instance;
		instance.SetStaticText(string.Empty);
		ChainsawSingleton<ScoreUI>.Instance.OnTimerDepleted += new Action(this.OnTimerDone);
		PowerUpManager.Instance.ReduceSpawnChance(EPowerUp.Kamikaze);
	}

	public override void StartGame()
	{
		base.StartGame();
		if (this.mIsFirstSpawnDone)
		{
			if (BoltNetwork.isServer)
			{
				CharacterManager.Instance.KillNinjas();
				for (int i = 0; i < this.mCharacters.Count; i++)
				{
					// DoReset runs while CanRespawn is true, and respawning is blocked again right
					// after it.
					this.mCharacters[i].CanRespawn = true;
					this.mCharacters[i].DoReset();
					this.mCharacters[i].CanRespawn = false;
				}
			}
		}
		else
		{
			this.mCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
			// Respawning is blocked for the whole game from the first StartGame onward.
			for (int j = 0; j < this.mCharacters.Count; j++)
			{
				this.mCharacters[j].CanRespawn = false;
			}
			this.mIsFirstSpawnDone = true;
		}
		this.mIsGameStarted = true;
		this.mGameEndCheckTimer = 0f;
	}

	private void OnTimerDone()
	{
		ChainsawSingleton<ScoreUI>.Instance.OnTimerDepleted -= new Action(this.OnTimerDone);
		this.mGameIsFinished = true;
	}

	private void Update()
	{
		// Only the server decides when a round ends.
		if (this.mIsGameStarted && !this.mGameIsFinished && BoltNetwork.isServer)
		{
			this.mGameEndCheckTimer += Time.deltaTime;
			if (this.mGameEndCheckTimer >= 0.5f)
			{
				this.mGameEndCheckTimer = 0f;
				this.mCharacterAliveCount = 0;
				this.mCharacterWinner = null;
				for (int i = 0; i < this.mCharacters.Count; i++)
				{
					if (this.mCharacters[i].IsAlive)
					{
						this.mCharacterAliveCount++;
						this.mCharacterWinner = this.mCharacters[i];
					}
				}
				// With 0 alive, mCharacterWinner stays null and the notification carries the empty
				// entity as a wipeout; with 1 alive, it holds that character.
				if (this.mCharacterAliveCount <= 1)
				{
					// Sent to Others because the server calls FinishRound directly below.
					RoundFinishedNotification roundFinishedNotification = RoundFinishedNotification.Create(Bolt.GlobalTargets.Others);
					roundFinishedNotification.winner = ((!(this.mCharacterWinner == null)) ? this.mCharacterWinner.entity : KSNetworkUtils.EmptyEntity);
					roundFinishedNotification.Send();
					this.FinishRound(this.mCharacterWinner);
				}
			}
		}
	}

	public void FinishRound(Character aWinner)
	{
		CharacterManager.Instance.KillNinjas();
		this.mIsGameStarted = false;
		this.mCharacterWinner = aWinner;
		AudioController.Play(ESound.LmsWin.ToString());
		this.ShowCharacterWin(aWinner);
		if (aWinner != null)
		{
			// The name clip is picked by skin id and delayed 0.3 s, and the round-win line is
			// delayed by that clip's length, so the two play one after the other.
			this.mTempAudioObject = AudioController.Play("Name" + aWinner.SkinId.ToString(), 1f, 0.3f, 0f);
			AudioController.Play(ESound.WinsTheRound.ToString(), 1f, this.mTempAudioObject.clipLength, 0f);
		}
		if (BoltNetwork.isServer)
		{
			// A null winner always restarts. Otherwise, with numberOfRounds 3, a winner whose
			// Score is 2 restarts after 1.5 s, and one whose Score is 3 ends the game after 1.7 s.
			if (aWinner == null || aWinner.Scoring.Score < this.numberOfRounds)
			{
				// Invoke looks methods up by these name strings, so renaming DoRestartRound,
				// DoEndGame, KillWinner or ResetCharacters means changing the strings too.
				base.Invoke("DoRestartRound", 1.5f);
			}
			else
			{
				base.Invoke("DoEndGame", 1.7f);
			}
		}
	}

	private void DoRestartRound()
	{
		LastManStandingRestartRoundNotification.Create(Bolt.GlobalTargets.Everyone).Send();
	}

	private void DoEndGame()
	{
		LastManStandingEndGameNotification.Create(Bolt.GlobalTargets.Everyone).Send();
	}

	/// <summary>
	/// Only triggers the score UI end timer; in this class mGameIsFinished is set only by
	/// OnTimerDone.
	/// </summary>
	public void EndGame()
	{
		ChainsawSingleton<ScoreUI>.Instance.TriggerEndTimer();
	}

	private void ShowCharacterWin(Character aWinner)
	{
		// A null winner means a wipeout, so the centered two-text feedback and the wipeout sound
		// replace scoring.
		if (aWinner != null)
		{
			LastManStandingScoring lastManStandingScoring = aWinner.Scoring as LastManStandingScoring;
			lastManStandingScoring.WinRound();
		}
		else
		{
			Vector3 position = GameObject.Find("CenteredFeedbacks").transform.position;
			GameObject obj = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.COMPLETE_WIPE_OUT.Name, position);
			TwoTextsFeedback component = obj.GetComponent<TwoTextsFeedback>();
			component.ShowText("feedback_complete", "feedback_wipeout");
			AudioController.Play(ESound.CompleteWipeout.ToString());
		}
	}

	/// <summary>
	/// Runs on every peer; only the server shuffles the spawn points, and each peer schedules
	/// KillWinner for 1 s later.
	/// </summary>
	public void RestartRound()
	{
		LevelManager.Instance.StartNewRound();
		if (BoltNetwork.isServer)
		{
			SpawnPointManager.Instance.ShuffleSpawnPoints();
		}
		base.Invoke("KillWinner", 1f);
	}

	private void KillWinner()
	{
		// Any kamikaze is exploded before the suicide, and the repositioning is scheduled 0.5 s
		// later whether or not a winner survived.
		if (this.mCharacterWinner != null && this.mCharacterWinner.IsAlive)
		{
			this.mCharacterWinner.PowerUpController.ForceExplodeKamikaze();
			this.mCharacterWinner.Suicide(true);
		}
		base.Invoke("ResetCharacters", 0.5f);
	}

	private void ResetCharacters()
	{
		if (BoltNetwork.isServer)
		{
			for (int i = 0; i < this.mCharacters.Count; i++)
			{
				this.mCharacters[i].ResetPositionServer();
			}
		}
	}
}
