/*
 * Drives the match HUD: a countdown timer synced to network server time, and one score slot per
 * player (eight) or per team (two). Score updates flow through SetScoreForPlayer, which re-renders
 * the slot, re-orders the slots by score in non-team games, picks a sole leader, announces it by
 * voice, and raises OnLeaderChanged with that leader's colour. Update counts down from the shared
 * start time, speaks the last five seconds and a 30-second warning, and raises OnTimerDepleted at
 * zero. Start needs the current map data, because slot count, suffixes, sorting and leader rules
 * all depend on its mode and team flag.
 */
using System;
using System.Collections.Generic;
using pumpkin.display;
using Smooth.Delegates;
using Smooth.Slinq;
using Smooth.Slinq.Context;
using UnityEngine;

public class ScoreUI : ChainsawSingleton<ScoreUI>
{
	const string LEADER_PREFIX = "leader_";
	const string USER_PREFIX = "User";
	const string LEADER_GO_PREFIX = "Leader";
	const string POINTS_TXT = "Points";
	const string TEAM_PREFIX = "Team";

	/// <summary>
	/// Raised once by Update when the countdown hits zero, and again on each TriggerEndTimer call.
	/// </summary>
	public event Action OnTimerDepleted;
	public event Action<Color> OnLeaderChanged;
	public event Action OnScoreUIDestroyed;

	MovieClip mVisual;

	tk2dTextMesh mTimer;

	List<PlayerScoreHolder> mPlayerScoreHolders;

	/// <summary>
	/// Countdown length in seconds. mStartTime is the floored server time it counts from, and
	/// mTimeLeft is the last remaining value Update computed.
	/// </summary>
	int mTimeToGo;
	int mStartTime;
	int mTimeLeft;
	bool mStarted;
	bool mIs30SecsRemainingPlayed;
	/// <summary>
	/// Index 0 is second 1 and index 4 is second 5, so each of the last five seconds is spoken at
	/// most once. Nothing here clears them.
	/// </summary>
	List<bool> mCountDownVoicePlayed;

	PlayerScoreHolder mCurrentLeader;
	Character mTempCharacter;
	AudioObject mTempAudioObject;

	/// <summary>
	/// Reused buffer that SortPlayers refills from mPlayerScoreHolders on each sort.
	/// </summary>
	List<PlayerScoreHolder> mSortedSlots = new List<PlayerScoreHolder>();
	List<Transform> mSlotsPosition;

	/// <summary>
	/// Last minutes and seconds written to the timer text. Both start at 0, so a first ShowTime(0)
	/// leaves the text as it was.
	/// </summary>
	int mLastMinutes;
	int mLastSeconds;

	/// <summary>
	/// Cleared by PlayLeadVoice and set again by ResetLeadVoice half a second later, so leader
	/// announcements are spaced at least 0.5 seconds apart.
	/// </summary>
	bool mCanPlayLeadVoice = true;
	
	/// <summary>
	/// Wraps one slot object: its points text, its optional "Name" text and its leader highlight
	/// objects. The texts stay hidden until SetColor runs.
	/// </summary>
	public class PlayerScoreHolder
	{
		const string PTS_STRING = "pt";

		tk2dTextMesh mText;
		tk2dTextMesh mGamertagTxt;
		GameObject mLeader;
		GameObject mLeaderFlash;

		int mId;
		string mSuffix;
		string mSuffixPlural;
		int mCurrentScore;

		int mSkinId;

		GameObject mSlot;
		bool mHidden;

		public PlayerScoreHolder(GameObject aSlot, int aId)
		{
			mSlot = aSlot;
			mId = aId;
			mText = mSlot.GetChildByName(POINTS_TXT).GetComponent<tk2dTextMesh>();
			mLeader = mSlot.GetChildByName("LeaderBG");
			mLeaderFlash = mSlot.GetChildByName(LEADER_GO_PREFIX);
			GameObject name = mSlot.GetChildByName("Name");
			if (name != null)
			{
				mGamertagTxt = name.GetComponent<tk2dTextMesh>();
				mGamertagTxt.gameObject.SetActive(false);
			}

			mText.gameObject.SetActive(false);
			Unleaderize();
			// SetScore runs here before any suffix exists, giving plain "0". SetSuffix then
			// re-renders it with "pt"/"pts", which any mode not covered in InitScoreHolders keeps.
			SetScore(0);
			SetSuffix(PTS_STRING, "pts");
		}

		public int PlayerID { get { return mId; }  }
		public int Score { get { return mCurrentScore; }}
		public GameObject Slot { get { return mSlot; } }
		public bool Hidden { get { return mHidden; } }

		public void Leaderize()
		{
			mLeader.SetActive(true);
			mLeaderFlash.SetActive(true);
		}

		public void Unleaderize()
		{
			mLeader.SetActive(false);
			mLeaderFlash.SetActive(false);
		}

		public void SetScore(int aNewScore)
		{
			mCurrentScore = aNewScore;
			
			// Only scores above 1 take the plural suffix, so 0 and 1 read, for example, "0 PT" and
			// "1 PT", while 2 reads "2 PTS".
			if (aNewScore > 1)
			{
				mText.text = mCurrentScore + mSuffixPlural;
			}
			else
			{
				mText.text = mCurrentScore + mSuffix; 
			}

			// The text was just rebuilt from the number, so the rainbow prefix is added again on
			// each score change. Matching uses one less than RAINBOW's SkinId.
			if (mSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
			{
				RainbowColorize(mText);
			}

			mText.Commit();
		}

		/// <summary>
		/// Does nothing in team games. Otherwise it forces white and puts "^1" in front of the
		/// text, then commits.
		/// </summary>
		public void RainbowColorize(tk2dTextMesh aTextField)
		{
			if (DataManager.Instance.CurrentMap.teamGame)
			{
				return;
			}

			aTextField.color = Color.white;
			aTextField.text = "^1" + aTextField.text;
			aTextField.Commit();
		}

		/// <summary>
		/// Stores the skin id that later SetScore and SetUsername calls check for the rainbow case.
		/// </summary>
		public void SetColor(int aSkinId, Color aColor)
		{
			mSkinId = aSkinId;
			if (mGamertagTxt != null)
			{
				mGamertagTxt.gameObject.SetActive(true);
				mGamertagTxt.color = aColor;
				mGamertagTxt.Commit();
				if (aSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
				{
					RainbowColorize(mGamertagTxt);
				}
			}
			mText.gameObject.SetActive(true);
			mText.color = aColor;
			mText.Commit();
			if (aSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
			{
				RainbowColorize(mText);
			}
		}

		/// <summary>
		/// Marks the holder Hidden, which makes CompareScores put it after every visible slot.
		/// </summary>
		public void ForceHide()
		{
			if (mGamertagTxt != null)
			{
				mGamertagTxt.gameObject.SetActive(false);
			}
			mText.gameObject.SetActive(false);
			Unleaderize();

			mHidden = true;
		}

		public void SetUsername(string aUserName)
		{
			if (mGamertagTxt != null)
			{
				mGamertagTxt.ValidateAndChangeText(aUserName);
				if (mSkinId == CharacterSelectVisuals.RAINBOW.SkinId - 1)
				{
					RainbowColorize(mGamertagTxt);
				}
			}
		}

		/// <summary>
		/// Re-renders the current score at once, so changing the suffix mid-match updates the text.
		/// </summary>
		public void SetSuffix(string aSuffix, string aSuffixPlural)
		{
			mSuffix = aSuffix;
			mSuffixPlural = aSuffixPlural;
			SetScore(mCurrentScore);
		}
	}

	protected override void Awake ()
	{
		base.Awake();
		mCountDownVoicePlayed = new List<bool>();
		// Five flags, one for each of the counted-down seconds 5 to 1.
		for (int i = 0; i < 5; i++)
		{
			mCountDownVoicePlayed.Add(false);
		}
		InitTimer();		
	}

	void Start ()
	{
		mVisual = GetComponent<MovieClipBehaviour>().movieClip; 

		InitScoreHolders();
	}
	
	
	/// <summary>
	/// Team games get Slot1 and Slot2 with ids 1 and 2. Other games get Slot1 to Slot8 with ids 1
	/// to 8. Ids are later matched by GetPlayerById.
	/// </summary>
	void InitScoreHolders()
	{
		mPlayerScoreHolders = new List<PlayerScoreHolder>();
		bool isTeamGame = DataManager.Instance.CurrentMap.teamGame;
		int maxPlayer = isTeamGame ? 2 : 8;

		// because the players needs to be sorded, the positions of the slots is stored in a serializable list, knowing that all the joining scores changes at the same time. 
		// this way, in the case of a teamgame, the positions passed CANNOT be added to the list of postion, because it's not same way rendering. 
		if (!isTeamGame)
		{
			GetSlotsPositionHolders();
		}

		for (int i = 0; i < maxPlayer; i++)
		{
			GameObject phGO = gameObject.GetChildByName("Slot" + (i + 1));
			PlayerScoreHolder holder = new PlayerScoreHolder(phGO, (i + 1));
			// Modes not named here keep the constructor's "pt"/"pts".
			switch (DataManager.Instance.CurrentMap.gameMode)
			{
				case EGameModes.LastManStanding:
					{
						AbstractGameCondition condition = GameConditionsManager.GameConditions[EGameModes.LastManStanding];
						// The singular and plural suffixes match, so with a ConditionValueText of
						// "5" a score of 3 reads "3/5".
						holder.SetSuffix("/" + condition.ConditionValueText, "/" + condition.ConditionValueText);
					}
					break;
				case EGameModes.JailBreak:
					{
						AbstractGameCondition condition = GameConditionsManager.GameConditions[EGameModes.JailBreak];
						holder.SetSuffix("/" + condition.ConditionValueText, "/" + condition.ConditionValueText);
					}
					break;
				case EGameModes.Grail:
				case EGameModes.TeamDeathmatch:
				case EGameModes.Gladiator:
				case EGameModes.Permadeath:
				case EGameModes.KillThemAll:
				case EGameModes.Domination:
				case EGameModes.Moba:
					holder.SetSuffix(" PT", " PTS");
					break;
				case EGameModes.CaptureTheFlag:
					holder.SetSuffix(" FLAG", " FLAGS");
					break;
				case EGameModes.Soccer:
					holder.SetSuffix(" GOAL", " GOALS");
					break;
				case EGameModes.SoulHunter:
				case EGameModes.ArmsRace:
				case EGameModes.SerialKiller:
					holder.SetSuffix(string.Empty, string.Empty);
					break;
			}
			mPlayerScoreHolders.Add(holder);
		}
	}

	/// <summary>
	/// Stops at the first missing Position child, so the list can hold fewer than eight transforms.
	/// </summary>
	void GetSlotsPositionHolders()
	{
		mSlotsPosition = new List<Transform>();
		for (int i = 0; i < 8; i++)
		{
			GameObject slotposGO = gameObject.GetChildByName("Position" + (i + 1));
			if (slotposGO == null)
			{
				return;
			}
			mSlotsPosition.Add(slotposGO.transform);
		}
	}
	
	void InitTimer()
	{
		mTimer = GetComponentInChildren<tk2dTextMesh>();
	}

	public void SetTimer(int aSeconds)
	{
		mTimeToGo = aSeconds;
		mTimeLeft = aSeconds;
		ShowTime(aSeconds);
	}

	public void SetStaticText(string aText)
	{
		mTimer.text = aText;
		mTimer.Commit();
	}
	
	protected override void OnDestroy ()
	{
		if (OnScoreUIDestroyed != null)
		{
			OnScoreUIDestroyed();
		}
		OnScoreUIDestroyed = null;
		OnLeaderChanged = null;

		base.OnDestroy();
	}

	void ShowTime(int aTime)
	{
		// Example: 135 seconds gives minutes 2 and seconds 15, shown as "2:15".
		int minutes = aTime / 60;
		int seconds = aTime % 60;
		// The text is committed only when the shown minute or second changes, not on every frame.
		if (mLastMinutes != minutes || mLastSeconds != seconds)
		{
			string seconder = string.Format("{0:0}:{1:00}", minutes, seconds);
			mTimer.text = seconder;
			mTimer.Commit();
			mLastSeconds = seconds;
			mLastMinutes = minutes;
		}

	}

	/// <summary>
	/// The server writes its current time into shared map state. Clients poll for that value, and
	/// until it arrives they count from their own floored server time.
	/// </summary>
	public void StartTimer()
	{
		float startTime = 0f;
		if (BoltNetwork.isServer)
		{
			startTime = BoltNetwork.serverTime;
			MapData.Instance.state.startServerTime = startTime;
		} 
		else 
		{
			StartCoroutine(WaitForServerTimeSet());
		}
		mStartTime = Mathf.FloorToInt(BoltNetwork.serverTime);
		mStarted = true;
	}

	/// <summary>
	/// Checks every 0.2 seconds until the shared start time is non-zero, then replaces mStartTime
	/// with it.
	/// </summary>
	System.Collections.IEnumerator WaitForServerTimeSet()
	{
		IMapData data = null;
		while (data == null || data.startServerTime == 0f)
		{
			yield return new WaitForSeconds(0.2f);
			data = MapData.Instance.state;
		}
		mStartTime = Mathf.FloorToInt(data.startServerTime);
	}

	/// <summary>
	/// The id goes to FirstOrDefault as an argument, so the delegate captures nothing. Returns null
	/// when no holder has that id.
	/// </summary>
	PlayerScoreHolder GetPlayerById(int aId)
	{
		var holders = Smooth.Slinq.Slinqable.Slinq<PlayerScoreHolder>((IList<PlayerScoreHolder>)mPlayerScoreHolders);
		DelegateFunc<PlayerScoreHolder, int, bool> hasId = delegate(PlayerScoreHolder holder, int idToCheck) 
		{
			return holder.PlayerID == idToCheck;
		};
		PlayerScoreHolder wantedHolder = holders.FirstOrDefault<int>(hasId, aId);
		return wantedHolder;
	}

	/// <summary>
	/// Unknown ids are ignored. After the score is stored, the leader is recomputed, and only an
	/// actual change touches highlights, voice or events.
	/// </summary>
	public void SetScoreForPlayer(int aPlayerId, int aPlayerScore)
	{
		PlayerScoreHolder phWanted = GetPlayerById(aPlayerId);
		if (phWanted != null)
		{
			phWanted.SetScore(aPlayerScore);

			// Ordo the players
			if (!DataManager.Instance.CurrentMap.teamGame)
			{
				SortPlayers();
			}

			// Find the leader
			PlayerScoreHolder leader = FindLeader();

			// The same leader, or still no leader, means nothing else needs updating.
			if (leader == mCurrentLeader)
			{
				return;
			}

			if (mCurrentLeader != null)
			{
				mCurrentLeader.Unleaderize();
			}

			if (leader != null)
			{
				leader.Leaderize();
				if (LevelManager.Instance.GameStarted && !LevelManager.Instance.GameFinished)
				{
					PlayLeadVoice(leader.PlayerID);
				}
			}

			mCurrentLeader = leader;
			if (OnLeaderChanged != null && mCurrentLeader != null)
			{
				Character leaderCharacter = CharacterManager.Instance.GetCharacterById(mCurrentLeader.PlayerID);
				// In team games the leader's PlayerID is its team id, so team 1 maps to colour
				// index 0.
				OnLeaderChanged(DataManager.Instance.CurrentMap.teamGame ? ColorUtil.GetColorFromTeamId(mCurrentLeader.PlayerID - 1) : ColorUtil.GetColorFromSkinId(leaderCharacter.SkinId));
			}
			else if (OnLeaderChanged != null && mCurrentLeader == null)
			{
				// A tie leaves no leader, and listeners get a white colour at 0.1 alpha.
				OnLeaderChanged(new Color(1.0f, 1.0f, 1.0f, 0.1f));
			}
		}
	}

	bool mSortedDesc = false;
	/// <summary>
	/// Re-parents the slots in score order onto Position1, Position2 and so on, and zeroes their
	/// local offsets. This needs at least as many Position transforms as holders.
	/// </summary>
	public void SortPlayers()
	{
		mSortedSlots.Clear();

		mSortedSlots.AddRange(mPlayerScoreHolders);

		EGameModes gamMode = DataManager.Instance.CurrentMap.gameMode;
		mSortedDesc = gamMode == EGameModes.ArmsRace || gamMode == EGameModes.SerialKiller;

		mSortedSlots.Sort(CompareScores);
		for (int i = 0; i < mSortedSlots.Count; i++)
		{
			mSortedSlots[i].Slot.transform.parent = mSlotsPosition[i];
			mSortedSlots[i].Slot.transform.localPosition = Vector3.zero;
		}

	}

	/// <summary>
	/// Hidden holders go after all visible ones, and two hidden holders compare equal.
	/// </summary>
	int CompareScores(PlayerScoreHolder playerScoreHolder, PlayerScoreHolder scoreHolder)
	{
		if (playerScoreHolder.Hidden && scoreHolder.Hidden)
		{
			return 0;
		}

		if (playerScoreHolder.Hidden && !scoreHolder.Hidden)
		{
			// Hidden holders always go to the end, whatever the sort direction.
			return 1; 
		}

		if (!playerScoreHolder.Hidden && scoreHolder.Hidden)
		{
			return -1;
		}

		// With mSortedDesc set, lower scores come first: scores 4 and 1 put the 1 first. Otherwise
		// higher scores lead.
		if (mSortedDesc)
		{
			return playerScoreHolder.Score.CompareTo(scoreHolder.Score);
		}
		else
		{
			return scoreHolder.Score.CompareTo(playerScoreHolder.Score);
		}
	}

	/// <summary>
	/// Team modes announce blue for team id 1 and red for any other id. Free-for-all modes play the
	/// leader's "Name"+SkinId clip, then "TakesTheLead" timed from that clip's length less 0.3
	/// seconds. Other modes play nothing but still start the 0.5-second cooldown.
	/// </summary>
	void PlayLeadVoice(int aNewLeaderId)
	{
		if (mCanPlayLeadVoice)
		{
			if (DataManager.Instance.CurrentMap.gameMode == EGameModes.Domination
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.TeamDeathmatch)
			{
				if (aNewLeaderId == 1)
				{
					AudioController.Play(ESound.BlueSquadTakesTheLead.ToString());
				}
				else
				{
					AudioController.Play(ESound.RedSquadTakesTheLead.ToString());
				}
			}
			else if (DataManager.Instance.CurrentMap.gameMode == EGameModes.Grail
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.Gladiator
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.KillThemAll
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.ArmsRace
				|| DataManager.Instance.CurrentMap.gameMode == EGameModes.SerialKiller)
			{
				mTempCharacter = CharacterManager.Instance.GetCharacterById(aNewLeaderId);
				if (mTempCharacter != null)
				{
					mTempAudioObject = AudioController.Play("Name"+mTempCharacter.SkinId);
					AudioController.Play(ESound.TakesTheLead.ToString(), 1.0f, mTempAudioObject.clipLength - 0.3f, 0f);
				}
			}
			mCanPlayLeadVoice = false;
			Invoke("ResetLeadVoice", 0.5f);
		}
	}

	void ResetLeadVoice()
	{
		mCanPlayLeadVoice = true;
	}

	/// <summary>
	/// ArmsRace and SerialKiller use the lowest score as the lead. All other modes use the highest.
	/// Hidden holders count in both cases.
	/// </summary>
	PlayerScoreHolder FindLeader()
	{
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.ArmsRace || DataManager.Instance.CurrentMap.gameMode == EGameModes.SerialKiller)
		{
			return FindLowestScoreLeader();
		}
		return FindHighestScoreLeader();		
	}

	/// <summary>
	/// Returns null when the top score is shared. Scores 3, 3, 5 give the 5 holder, because a
	/// strictly higher score clears the tie flag. Scores 2, 5, 5 give null. All zeros at match
	/// start also give null.
	/// </summary>
	PlayerScoreHolder FindHighestScoreLeader()
	{
		// The start value sits below any score the slots start with, so the first holder always
		// becomes the provisional leader.
		int highestScore = -1000;
		PlayerScoreHolder topPlayer = null;
		bool isEqual = false;

		foreach (PlayerScoreHolder phCurr in mPlayerScoreHolders)
		{
			if (phCurr.Score > highestScore)
			{
				highestScore = phCurr.Score;
				topPlayer = phCurr;
				isEqual = false;
			}
			else if (phCurr.Score >= highestScore)
			{
				isEqual = true;
			}
		}

		return isEqual ? null : topPlayer;
	}

	PlayerScoreHolder FindLowestScoreLeader()
	{
		// Mirrors FindHighestScoreLeader. A shared lowest score returns null.
		int lowestScore = 9999999;
		PlayerScoreHolder topPlayer = null;
		bool isEqual = false;
		
		foreach (PlayerScoreHolder phCurr in mPlayerScoreHolders)
		{
			if (phCurr.Score < lowestScore)
			{
				lowestScore = phCurr.Score;
				topPlayer = phCurr;
				isEqual = false;
			}
			else if (phCurr.Score <= lowestScore)
			{
				isEqual = true;
			}
		}
		
		return isEqual ? null : topPlayer;
	}

	public void SetColorForPlayer(int aPlayerId, int aSkinId, Color aColor)
	{
		PlayerScoreHolder phWanted = GetPlayerById(aPlayerId);
		if (phWanted != null)
		{
			phWanted.SetColor(aSkinId, aColor);
		}
	}

	public void SetPlayerUser(int aPlayerId, string aUserName)
	{
		PlayerScoreHolder phWanted = GetPlayerById(aPlayerId);
		if (phWanted != null)
		{
			phWanted.SetUsername(aUserName);
		}
	}

	/// <summary>
	/// Free-for-all games hide the player's own slot. Team games hide that user's name inside the
	/// team slot.
	/// </summary>
	public void ForceHidePlayer(int aPlayerId, int aTeamId)
	{
		if (!DataManager.Instance.CurrentMap.teamGame)
		{
			PlayerScoreHolder phWanted = GetPlayerById(aPlayerId);
			if (phWanted != null)
			{
				phWanted.ForceHide();
			}
		}
		else
		{
			HideTeamUser(aPlayerId, aTeamId);
		}
	}

	/// <summary>
	/// Finds, under Slot{aTeamId}, the TeamScoreUISlot whose UserId matches and deactivates it. No
	/// match does nothing.
	/// </summary>
	void HideTeamUser(int aPlayerId, int aTeamId)
	{
		GameObject phGO = gameObject.GetChildByName("Slot" + aTeamId);
		TeamScoreUISlot[] slots = phGO.GetComponentsInChildren<TeamScoreUISlot>();
		var teamSlots = Smooth.Slinq.Slinqable.Slinq<TeamScoreUISlot>((IList<TeamScoreUISlot>)slots);
		DelegateFunc<TeamScoreUISlot, int, bool> hasUserId = delegate(TeamScoreUISlot slot, int playerIdToFind) 
		{
			return slot.UserId == playerIdToFind;
		};
		TeamScoreUISlot wantedSlot = teamSlots.FirstOrDefault<int>(hasUserId, aPlayerId);
		if (wantedSlot != null)
		{
			wantedSlot.HideUser();
		}
	}

	/// <summary>
	/// Per-team count of names placed so far. Each SetTeamPlayerName call takes the next User{n}
	/// child. Nothing here decreases these counts.
	/// </summary>
	int mTeam1NextRegisteredPlayer = 1;
	int mTeam2NextRegisteredPlayer = 1;
	public void SetTeamPlayerName(int aTeamId, int aSkinId, int aUserId, string aUserName)
	{
		// Team id 1 uses the first counter and any other id uses the second, so the first two
		// players of team 2 fill User1 and User2 under Slot2.
		int playerRegistrationOrder = aTeamId == 1 ? mTeam1NextRegisteredPlayer++ : mTeam2NextRegisteredPlayer++;
		GameObject teamSlot = gameObject.GetChildByName("Slot" + aTeamId);
		TeamScoreUISlot userName = teamSlot.GetChildByName(USER_PREFIX + playerRegistrationOrder).GetComponent<TeamScoreUISlot>();
		userName.SetSlotForUser(aSkinId, aUserId, aUserName);
	}

	/// <summary>
	/// Lists the ids of all holders, hidden ones included, in slot creation order.
	/// </summary>
	public List<int> PlayerIdsInHud 
	{ 
		get 
		{ 
			return Slinqable.Slinq<PlayerScoreHolder>((IList<PlayerScoreHolder>)mPlayerScoreHolders).Select(t => t.PlayerID).ToList(); 
		} 
	}

	public int TimeLeft { get { return mTimeLeft; } }

	/// <summary>
	/// Runs only after StartTimer and while the network session is up and the level is not being
	/// left.
	/// </summary>
	void Update()
	{
		if (!mStarted || 
			!BoltGameStarter.Instance.BoltRunning || 
			!BoltNetwork.isConnected || 
			LevelManager.Instance.LeavingGame)
		{
			return;
		}

		// Example: mStartTime 100, server time 145.7 and mTimeToGo 180 give 45 seconds elapsed and
		// 135 left.
		int time = Mathf.FloorToInt(BoltNetwork.serverTime) - mStartTime;

		int timeToShow = Mathf.Max(mTimeToGo - time, 0);
		mTimeLeft = timeToShow;
		ShowTime(timeToShow);
		if (timeToShow == 0)
		{
			// Clearing mStarted stops Update, so reaching zero raises OnTimerDepleted only once.
			mStarted = false;
			if (OnTimerDepleted != null)
			{
				OnTimerDepleted();
			}
		}
		else
		{
            PlayCountDownVoiceSound(timeToShow);

			// The 30-second warning shows once. DontShow30SecondsLeft sets the same flag
			// beforehand to skip it.
			if (timeToShow == 30 && !mIs30SecsRemainingPlayed)
			{
				mIs30SecsRemainingPlayed = true;
				Vector3 pos = GameObject.Find("CenteredFeedbacks").transform.position;
				GameObject text = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.THIRTY_SECONDS_LEFT.Name, pos - new Vector3(0f, 0f, 1f));
				SimpleTextFeedback txtFeedback = text.GetComponent<SimpleTextFeedback>();
				txtFeedback.ShowText("30 SEC LEFT");
                AudioController.Play("30SecondsLeft");
			}
		}
	}

	/// <summary>
	/// Raises OnTimerDepleted directly, without changing the countdown state.
	/// </summary>
	public void TriggerEndTimer()
	{
		if (OnTimerDepleted != null)
		{
			OnTimerDepleted();
		}
	}

	public void DontShow30SecondsLeft()
	{
		mIs30SecsRemainingPlayed = true;
	}

    private void PlayCountDownVoiceSound(int aTime)
    {
        if (aTime <= 5 && aTime > 0)
        {
            // aTime - 1 turns seconds 1 to 5 into indices 0 to 4. Each second plays its voice clip
            // and centred number once.
            if (!mCountDownVoicePlayed[aTime - 1])
            {
                mCountDownVoicePlayed[aTime - 1] = true;
                
                AudioController.Play(aTime.ToString());

                Vector3 pos = GameObject.Find("CenteredFeedbacks").transform.position;
                GameObject text = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.LAST_SECONDS.Name, pos - new Vector3(0f, 0f, 1f));
                SimpleTextFeedback txtFeedback = text.GetComponent<SimpleTextFeedback>();
                txtFeedback.ShowText(aTime.ToString());
            }            
        }
    }
}
