/*
 * Lets any player's controls pause the game, shows the pause menu for whoever asked, and later
 * resumes play. Once the level manager reports game start, it records one pause entry per
 * character that has player controls, and falls back to the first known controls when there are
 * none. Update polls these entries each frame while the game runs. A pause freezes time, audio,
 * tweens and the platform session only when offline, and unpausing runs a coroutine that waits a
 * tenth of a real second before restoring everything. The just-paused and just-unpaused flags stop
 * a pause and an unpause from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages pausing, unpausing and the game being paused.
/// </summary>
public class PauseManager : ChainsawBehaviour
{
	private const string UNPAUSE_FUNC = "Unpause";
	private const string MUSIC_CATEGORY = "Music";

	private static PauseManager	mInstance;

	private bool mJustPaused;
	private bool mIsGamePaused;
	private PausePlayerControl mPausingPlayer;

	private List<PausePlayerControl> mPausePlayerControls;
	
	private bool mJustUnpaused;
	
	public static PauseManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	void Awake()
	{
		mInstance = this;
	}

	void Start()
	{
		// Subscription is deferred because the level manager singleton may not exist yet when this
		// Start runs.
		StartCoroutine(WaitForLevelManager());
	}

	IEnumerator WaitForLevelManager()
	{

		while (LevelManager.Instance == null)
			yield return null;
		//init only once the level manager callback
		LevelManager.Instance.OnGameStart += OnGameStarted;
	}

	void OnGameStarted()
	{
		// Unsubscribing at once means a later game-start event does not rebuild the list.
		LevelManager.Instance.OnGameStart -= OnGameStarted;
		//initializing the players controls
		mPausePlayerControls = new List<PausePlayerControl>();
		Character[] characters = FindObjectsOfType<Character>();
		foreach (Character character in characters)
		{
			PlayerControls controls = character.GetComponent<PlayerControls>();
			if (controls == null)
				continue;

			PausePlayerControl pauseControl = new PausePlayerControl();
			pauseControl.controls = controls.Controls;
			pauseControl.playerSkin = character.SkinId;
			pauseControl.player = controls;
			mPausePlayerControls.Add(pauseControl);
		}

		//if there are no players yet (can happen in tutorial mode wave control where we hide players), add the first controls that we find
		if (mPausePlayerControls.Count == 0)
		{
			PausePlayerControl pauseControl = new PausePlayerControl();
			pauseControl.controls = ControlsManager.Instance.FirstControl;
			pauseControl.playerSkin = CharacterSelectVisuals.WHITE.SkinId - 1;
			pauseControl.player = null;
			mPausePlayerControls.Add(pauseControl);
		}
	}

	public void ForcePause()
	{
		// Skips RequestPause's guards and hands every registered control to the menu;
		// mPausingPlayer is left as it is, and it is null outside a pause.
		Pausing(ControlsManager.Instance.AllControls.ToArray(), CharacterSelectVisuals.WHITE.SkinId-1);
	}

	void RequestPause(PausePlayerControl aControls)
	{
		// Ignored while paused, after the game ends, or during the frame-delayed transitions, so
		// one press cannot pause twice or pause during an unpause.
		if (mIsGamePaused || LevelManager.Instance.GameFinished || mJustPaused || mJustUnpaused)
			return;

		mPausingPlayer = aControls;

		Pausing(new[] { aControls.controls }, aControls.playerSkin);
	}
	
	void Pausing(AbstractControls[] aControls, int aPlayerSkin)
	{
        // Disable logic
		if ( !DataManager.Instance.IsOnline ) {
			Time.timeScale = 0;
			AudioController.PauseAll();
			if (iTween.Count() > 0)
				iTween.Pause();

			PlatformManager.Core.PauseSession();
		}

		// Only the player whose press caused the pause has its input disabled; Unpause re-enables
		// it.
		if (mPausingPlayer != null && mPausingPlayer.player != null)
			mPausingPlayer.player.mIsEnabled = false;

		AudioController.Play(ESound.Pause.ToString());

		mIsGamePaused = true;
		mJustPaused = true;
		PauseMenu.Instance.SetPlayer(aControls, aPlayerSkin);
		PauseMenu.Instance.Show();
	}
	
	void Update()
	{
		//until fully initialized, return
		if (mPausePlayerControls == null)
			return;

		if (!mIsGamePaused)
		{
			HandlePauseCheck();
		}
		else
		{
            // Disable logic
			if (!DataManager.Instance.IsOnline ) {
				// Reapplied on every paused frame while offline, so anything that resets the time
				// scale during the pause is overridden.
				Time.timeScale = 0;
			}

			// Cleared one frame after pausing, so DoUnpause ignores a request made in the same
			// frame as the pause.
			mJustPaused = false;
		}
	}

	public void DoUnpause(bool aIsResuming)
	{
		if (!mJustPaused && mIsGamePaused && !mJustUnpaused)
		{
			mJustUnpaused = true;
			StartCoroutine(Unpause(aIsResuming));
		}
	}

	IEnumerator Unpause(bool aIsResuming)
	{
		if ( aIsResuming ) {
			AudioController.Play( ESound.UnPause.ToString());
		} else {
			AudioController.StopAll();
		}

		// A real-time wait is needed because the time scale is still zero here, which would stall
		// a scaled-time wait.
		yield return StartCoroutine(WaitForRealSeconds(0.1f));

		if ( !DataManager.Instance.IsOnline ) {
			PlatformManager.Core.ResumeSession();
		}
		mJustUnpaused = false;
		
		// Restored whether or not the session is online.
		Time.timeScale = 1;
		iTween.Resume();
		AudioController.UnpauseAll();

		// Presses the other players made while paused stay latched in their controls (nothing
		// clears them then); dropped here so they do not pause the game again at once.
		ControlsManager.Instance.AllControls.ForEach(c => c.ClearControls());
		mIsGamePaused = false;

		if (mPausingPlayer != null && mPausingPlayer.player != null)
			mPausingPlayer.player.mIsEnabled = true;

		mPausingPlayer = null;
		PauseMenu.Instance.Hide();
	}

	#region Input
	void HandlePauseCheck()
	{
		for (int i = 0; i < mPausePlayerControls.Count; i++)
		{
			if (mPausePlayerControls[i] == null || mPausePlayerControls[i].controls == null)
				continue;
			
			bool aPauseKeyDown = mPausePlayerControls[i].controls.PauseGame;
			if (aPauseKeyDown)
			{
				RequestPause(mPausePlayerControls[i]);
				return;
			}
		}
	}
	#endregion
	IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
	
	public bool IsGamePaused
	{
		get { return mIsGamePaused && !DataManager.Instance.IsOnline; }
	}

	public class PausePlayerControl
	{
		public AbstractControls controls;
		public int playerSkin;
		public PlayerControls player;
	}
}
