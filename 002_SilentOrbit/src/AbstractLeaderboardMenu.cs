/*
 * Shows an online leaderboard after a challenge run. HandleLeaderboard takes the run's score,
 * binds the first player's controls and uploads the score. The upload callback, OnScoreUploaded,
 * then fills up to eight rows, or shows an empty board with an error text, and hides the screen
 * transition. Subclasses add columns by overriding SetupTitles, ShowEntry and ShowCurrentScore,
 * and they may record a personal best in CheckForNewHighScore. Until the rows are filled the
 * cursor cannot move; afterwards confirm restarts the map and cancel returns to the menus, each
 * behind a transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbstractLeaderboardMenu : AbstractMenuWithItems
{
	/// <summary>
	/// Set in Awake, so the last menu to wake becomes the one LeaderboardsHelper reaches through
	/// Instance.
	/// </summary>
	private static AbstractLeaderboardMenu mInstance;

	public tk2dFontData goldenFont;

	protected ControlsVisual mControlsVisual;

	protected AudioObject mMusic;

	protected AbstractLeaderboardMenu.CurrentScoreVisual mCurrentScore;

	/// <summary>
	/// Rows taken from mItems in order; ShowEmptyLeaderboard and ShowLeaderboardEntries index rows
	/// 0 to 7, so at least eight items are needed.
	/// </summary>
	protected List<LeaderboardVisualEntry> mLeaderboardEntries;

	protected List<tk2dTextMesh> mColumnTitles;

	/// <summary>
	/// The score passed to HandleLeaderboard, kept so the upload callback can show it in the
	/// current-score row.
	/// </summary>
	protected AbstractChallengeScore mUploadedScore;

	protected bool mShown;

	/// <summary>
	/// False from HandleLeaderboard until the upload callback returns entries; Update uses it to
	/// block cursor movement and the gamer-card shortcut.
	/// </summary>
	protected bool mPopulated;

	public static AbstractLeaderboardMenu Instance
	{
		get
		{
			return AbstractLeaderboardMenu.mInstance;
		}
	}

	/// <summary>
	/// Wraps the row named Current: the text mesh named Title, plus the remaining meshes used as
	/// value columns by index.
	/// </summary>
	public class CurrentScoreVisual
	{
		private tk2dTextMesh mTitle;

		private List<tk2dTextMesh> mValues;

		public CurrentScoreVisual(GameObject aEntriesContainer)
		{
			// Value columns keep GetComponentsInChildren order rather than being sorted by name,
			// so index 0 is the first non-title mesh in the hierarchy.
			this.mValues = new List<tk2dTextMesh>(aEntriesContainer.GetComponentsInChildren<tk2dTextMesh>());
			this.mTitle = this.mValues.Find((tk2dTextMesh val) => val.name == "Title");
			this.mValues.Remove(this.mTitle);
		}

		public void SetColumn(int aIndex, string aValue)
		{
			this.mValues[aIndex].text = aValue;
			this.mValues[aIndex].Commit();
		}

		public void SetTitle(string aValue)
		{
			this.mTitle.text = aValue;
			this.mTitle.Commit();
		}
	}

	private void Awake()
	{
		AbstractLeaderboardMenu.mInstance = this;
	}

	/// <summary>
	/// base.Start must run first because GetLeaderboardVisualEntries reads mItems. Titles and
	/// controls are read from child objects before the menu deactivates itself, and it stays hidden
	/// until HandleLeaderboard activates it.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.GetLeaderboardVisualEntries();
		this.mCurrentScore = new AbstractLeaderboardMenu.CurrentScoreVisual(base.gameObject.GetChildByName("Current"));
		this.SetupTitles();
		this.SetControls();
		base.gameObject.SetActive(false);
	}

	protected void GetLeaderboardVisualEntries()
	{
		this.mLeaderboardEntries = new List<LeaderboardVisualEntry>();
		for (int i = 0; i < this.mItems.Count; i++)
		{
			// The as cast gives null for an item that is not a LeaderboardVisualEntry, which keeps
			// the indexes aligned with mItems.
			this.mLeaderboardEntries.Add(this.mItems[i] as LeaderboardVisualEntry);
		}
	}

	/// <summary>
	/// Left empty because the controls are set in HandleLeaderboard from the first player instead.
	/// </summary>
	protected override void FetchControls()
	{
	}

	protected void SetControls()
	{
		this.mControlsVisual = base.GetComponentInChildren<ControlsVisual>();
		this.mControlsVisual.SetTexts("leaderboard_restart", "leaderboard_back");
	}

	/// <summary>
	/// Entry point after a run. Only the first player's controls drive this menu, and mPopulated is
	/// reset so input stays blocked until the upload callback arrives.
	/// </summary>
	public void HandleLeaderboard(AbstractChallengeScore aCurrentScore)
	{
		PlatformManager.StatsTracker.FlushStats();
		base.gameObject.SetActive(true);
		this.mUploadedScore = aCurrentScore;
		this.mControls = new AbstractControls[1];
		this.mControls[0] = CharacterManager.Instance.Players[0].GetComponent<PlayerControls>().Controls;
		this.mControlsVisual.ForceToType(this.mControls[0]);
		this.mControls[0].AutoClear = true;
		this.mPopulated = false;
		// The result comes back through OnScoreUploaded, carrying either the top entries or null
		// plus a message.
		PlatformManager.Leaderboard.UploadLeaderboardScore(this.mControls[0].User, aCurrentScore, new Action<List<LeaderboardEntry>, string>(this.OnScoreUploaded));
	}

	/// <summary>
	/// A null list means the upload failed, and only then is the CannotConnect text shown. The
	/// handler subscribes to TransitionEndReached before calling Hide, so the end event cannot be
	/// missed.
	/// </summary>
	protected virtual void OnScoreUploaded(List<LeaderboardEntry> aEntries, string aFailedMessage)
	{
		this.mMusic = AudioController.Play(ESound.StatScreenMusic.ToString());
		if (aEntries != null)
		{
			this.ShowLeaderboardEntries(aEntries, this.mUploadedScore);
		}
		else
		{
			this.ShowEmptyLeaderboard(this.mUploadedScore, aFailedMessage);
		}
		this.mPopulated = (aEntries != null);
		base.gameObject.GetChildByName("CannotConnect").SetActive(aEntries == null);
		Transition.Instance.TransitionEndReached += new Action(this.OnTransitionHidden);
		Transition.Instance.Hide();
	}

	protected virtual void CheckForNewHighScore(LeaderboardEntry aEntry)
	{
	}

	/// <summary>
	/// Unsubscribes first so later transitions do not call back here, then unlocks input.
	/// </summary>
	protected override void OnTransitionHidden()
	{
		Transition.Instance.TransitionEndReached -= new Action(this.OnTransitionHidden);
		this.mShown = true;
		KSNetworkUtils.ClearConnection();
		this.Locked = false;
	}

	/// <summary>
	/// Blanks all eight rows and puts the failure message into the CannotConnect text mesh.
	/// </summary>
	protected void ShowEmptyLeaderboard(AbstractChallengeScore aCurrentScore, string aFailedMessage)
	{
		for (int i = 0; i < 8; i++)
		{
			this.mLeaderboardEntries[i].ClearColumns();
		}
		tk2dTextMesh component = base.gameObject.GetChildByName("CannotConnect").GetComponent<tk2dTextMesh>();
		component.text = aFailedMessage;
		component.Commit();
		this.ShowCurrentScore(aCurrentScore);
	}

	/// <summary>
	/// With 5 entries, rows 0 to 4 are filled and rows 5 to 7 are cleared; entries past the eighth
	/// are ignored.
	/// </summary>
	protected void ShowLeaderboardEntries(List<LeaderboardEntry> aEntries, AbstractChallengeScore aCurrentScore)
	{
		for (int i = 0; i < aEntries.Count && i < 8; i++)
		{
			this.ShowEntry(aEntries[i], this.mLeaderboardEntries[i]);
		}
		for (int j = aEntries.Count; j < 8; j++)
		{
			this.mLeaderboardEntries[j].ClearColumns();
		}
		this.ShowCurrentScore(aCurrentScore);
	}

	protected virtual void ShowCurrentScore(AbstractChallengeScore aCurrentScore)
	{
	}

	/// <summary>
	/// An entry whose playerId equals the first control's UID gets the golden font and triggers the
	/// high-score check. Setting LinkedEntry makes the row selectable.
	/// </summary>
	protected virtual void ShowEntry(LeaderboardEntry aEntry, LeaderboardVisualEntry aVisual)
	{
		if (aEntry.playerId == ControlsManager.Instance.FirstControl.User.UID)
		{
			aVisual.SetAsPlayerEntry(this.goldenFont);
			this.CheckForNewHighScore(aEntry);
		}
		aVisual.LinkedEntry = aEntry;
		aVisual.SetColumn(0, aEntry.rank.ToString());
		aVisual.SetColumn(1, aEntry.playerName);
	}

	/// <summary>
	/// Title meshes are sorted by object name, so title indexes follow name order, the same order
	/// LeaderboardVisualEntry uses for its columns.
	/// </summary>
	protected virtual void SetupTitles()
	{
		GameObject childByName = base.gameObject.GetChildByName("Titles");
		this.mColumnTitles = new List<tk2dTextMesh>(childByName.GetComponentsInChildren<tk2dTextMesh>());
		this.mColumnTitles.Sort((tk2dTextMesh t1, tk2dTextMesh t2) => t1.name.CompareTo(t2.name));
		this.SetTitleAt(0, "Rank");
		this.SetTitleAt(1, "Player");
	}

	protected void SetTitleAt(int aIndex, string aTitle)
	{
		this.mColumnTitles[aIndex].text = aTitle;
		this.mColumnTitles[aIndex].Commit();
	}

	protected override void Update()
	{
		// Movement stays off until the rows are populated.
		if (!this.mPopulated)
		{
			this.mCanMove = false;
		}
		// When the lobby button is pressed, input is unlocked and a row is selected, this opens
		// the platform profile of that row's player instead of running the base menu handling for
		// that frame.
		if (this.IsOpenGamerCardDown() && !this.Locked && this.mPopulated && this.mCurrentItem != null)
		{
			PlatformManager.Core.ShowPlayerInfos(this.mControls[0].User, (this.mCurrentItem as LeaderboardVisualEntry).LinkedEntry.playerId);
		}
		else
		{
			base.Update();
		}
	}

	/// <summary>
	/// True if any bound control pressed the lobby button; false before HandleLeaderboard sets
	/// mControls.
	/// </summary>
	private bool IsOpenGamerCardDown()
	{
		if (this.mControls == null)
		{
			return false;
		}
		for (int i = 0; i < this.mControls.Length; i++)
		{
			if (this.mControls[i] != null && this.mControls[i].NewLobbyPressed)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Called when a row is confirmed. It locks input and covers the screen, and the map reloads
	/// once the transition is idle.
	/// </summary>
	public void Restart()
	{
		if (this.mMusic != null)
		{
			this.mMusic.Stop(1f);
		}
		this.mShown = false;
		this.Locked = true;
		Transition.Instance.TransitionIdleReached += new Action(this.OnRestartTransitionShown);
		Transition.Instance.Show();
	}

	/// <summary>
	/// Uses the same lock-and-transition steps as Restart, but the idle handler returns to the
	/// menus.
	/// </summary>
	protected override void DoCancel()
	{
		if (this.mMusic != null)
		{
			this.mMusic.Stop(1f);
		}
		this.mShown = false;
		this.Locked = true;
		Transition.Instance.TransitionIdleReached += new Action(this.OnTransitionShownBackToMenu);
		Transition.Instance.Show();
	}

	/// <summary>
	/// Starts through the network path when a kmap file exists for the current map; otherwise it
	/// loads the scene directly.
	/// </summary>
	private void OnRestartTransitionShown()
	{
		Transition.Instance.TransitionIdleReached -= new Action(this.OnRestartTransitionShown);
		if (MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
		{
			KSNetworkUtils.StartGame();
		}
		else
		{
			Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
		}
	}

	private void OnTransitionShownBackToMenu()
	{
		Transition.Instance.TransitionIdleReached -= new Action(this.OnTransitionShownBackToMenu);
		MenuNavigator.Instance.GoBackToMenus();
	}
}
