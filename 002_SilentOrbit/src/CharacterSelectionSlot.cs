/*
 * Holds per-player character selection. PlayingCharacterData carries a player's choice (skin,
 * controls type, team, input instance, user name and id) between spawn data and a serialized form.
 * CharacterSelectionSlot drives one on-screen slot that switches between an empty visual and a
 * joined visual. Input read in UpdateControls steps the slot through joining, browsing skins with
 * the stick, selecting and cancelling, and each step is reported to the owning
 * CharacterSelectionMenu. The menu and DataManager decide which skins may be browsed, and
 * SkinWasSelected moves this slot off a skin another player has taken.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.swf;

[System.Serializable]
public class PlayingCharacterData : System.Runtime.Serialization.ISerializable
{
	[System.NonSerialized]
	public object controlData;
	public int inputInstanceId;
	public string controlType;
	public int characterType;
	public int teamId = -1;
	public string userName = string.Empty;
	public string uid = string.Empty;
	public PlayingCharacterData()
	{

	}

	/// <summary>
	/// Copies every field but controlData from the spawn data; the spawn data's userId is stored as
	/// uid.
	/// </summary>
	public PlayingCharacterData(PlayerSpawnData aSpawnData)
	{
		controlType = aSpawnData.controlType;
		teamId = aSpawnData.teamId;
		characterType = aSpawnData.characterType;
		inputInstanceId = aSpawnData.inputInstanceId;
		userName = aSpawnData.userName;
		uid = aSpawnData.userId;
	}

	/// <summary>
	/// Serialization constructor: each key must match a name written in GetObjectData, since
	/// GetValue throws for a key that is not present.
	/// </summary>
	public PlayingCharacterData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		controlType 		= (string) info.GetValue("controlType", typeof(string));
		characterType 		= (int) info.GetValue("characterType", typeof(int));
		teamId 				= (int) info.GetValue("teamId", typeof(int));
		inputInstanceId 	= (int) info.GetValue("inputInstanceId", typeof(int));
		userName 			= (string) info.GetValue("userName", typeof(string));
		uid 				= (string) info.GetValue("uid", typeof(string));
	}

	static int ControlsToInt(string controlsType)
	{
		switch(controlsType)
		{
		case "KeyboardControls": return 1;
		case "GamepadControls": return 2;
		case "XboxOneControls": return 3;
		default: return -1;
		}
	}

	static string IntToControls(int controlsType)
	{ 
		switch(controlsType)
		{
		case 1: return "KeyboardControls";
		case 2: return "GamepadControls";
		case 3: return "XboxOneControls";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Inverse of the spawn-data constructor: writes the same six fields back into an existing
	/// object, mapping uid to userId.
	/// </summary>
	public void ToPlayerSpawnData(PlayerSpawnData aSpawnData)
	{
		aSpawnData.characterType = characterType;
		aSpawnData.controlType = controlType;
		aSpawnData.inputInstanceId = inputInstanceId;
		aSpawnData.teamId = teamId;
		aSpawnData.userName = userName;
		aSpawnData.userId = uid;
	}

	public void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		info.AddValue("controlType", controlType);
		info.AddValue("characterType", characterType);
		info.AddValue("teamId", teamId);
		info.AddValue("inputInstanceId", inputInstanceId);
		info.AddValue("userName", userName);
		info.AddValue("uid", uid);
	}
}

/// <summary>
/// One player's slot in the selection menu; mCurrentSkin here is zero-based, while the nested
/// JoinedSlot looks up its characters under the key one higher.
/// </summary>
public class CharacterSelectionSlot : BaseSelectionSlot 
{
	private const string EMPTY_NAME = "empty";
	private const string JOINED_NAME = "joined";
	private const string IDLE = "idle";
	private const string CHANGE = "change";
	private const string IN = "in";
	private const string OUT = "out";
	private const string END = "end";

	/// <summary>
	/// Wraps one child MovieClip and toggles it through its visible flag; subclasses add the
	/// content.
	/// </summary>
	public class AbstractSubSlot
	{
		protected MovieClip mVisual;

		public AbstractSubSlot(MovieClip aVisual)
		{
			mVisual = aVisual;
		}

		public virtual void Hide()
		{
			mVisual.visible = false;
		}

		public virtual void Show()
		{
			mVisual.visible = true;
		}

		public bool Visible
		{
			get{return mVisual.visible;}
		}
	}

	public class EmptySlot : AbstractSubSlot
	{
		private const string TXT = "txt";
		private const string CHARSELECT_PRESS = "charselection_pressbutton";
		private TextField mText;

		/// <summary>
		/// The prompt text is set only here, from its localized term, at construction.
		/// </summary>
		public EmptySlot(MovieClip aVisual):base(aVisual)
		{
			mText = mVisual.getChildByName<TextField>(TXT);
			mText.text = I2.Loc.LocalizationManager.GetTermTranslation(CHARSELECT_PRESS);
		}
	}
	
	public class JoinedSlot : AbstractSubSlot
	{
		private const string FLAG = "flag";
		private const string CHARACTER_SKIN = "character_skin";
		private const string CHARACTER = "character";

		private const string RIGHT_ARROW = "right_arrow";
		private const string LEFT_ARROW = "left_arrow";

		private UIArrow mRightArrow;
		private UIArrow mLeftArrow;

		private MovieClip mCharacterContainerAnim;
		private MovieClip mCharacterContainer;
		private MovieClip mFlagAnim;
		private MovieClip mFlag;

		private CharacterMenuAnimationWrapper mCurrentShownCharacter;
		private Dictionary<int, CharacterMenuAnimationWrapper> mCharacters;
		private int mCurrentSkin;
		private bool mStartedAnim;

		/// <summary>
		/// mCurrentSkin starts at 1 so that a Show before any ChangeSkin looks up key 1, which is
		/// slot skin 0.
		/// </summary>
		public JoinedSlot(MovieClip aVisual):base(aVisual)
		{
			SetupArrows();
			SetupCharacterContainer();
			SetupFlag();
			GetAllCharacters();

			mCurrentSkin = 1;
		}

		private void GetAllCharacters()
		{
			// Keyed by each visual's SkinId; Dictionary.Add throws if two visuals share an id.
			mCharacters = new Dictionary<int, CharacterMenuAnimationWrapper>();

			foreach(CharacterSelectVisuals visual in CharacterSelectVisuals.VISUAL_LIST)
			{
				mCharacters.Add(visual.SkinId, new CharacterMenuAnimationWrapper(visual));
			}
		}

		/// <summary>
		/// Puts the character back to idle, plays the flag out and shows the arrows before hiding,
		/// so the slot looks unselected when it is shown again.
		/// </summary>
		public override void Hide()
		{
			ForceDeselection();
			base.Hide();
		}

		private void ForceDeselection()
		{
			if(mCurrentShownCharacter != null)
				mCurrentShownCharacter.ForceIdle();

			if(mFlagAnim != null)
				mFlagAnim.gotoAndPlay(OUT);
			
			ArrowsVisible = true;
		}

		/// <summary>
		/// localToGlobal gives stage coordinates; half the stage size is added, then dividing by
		/// the stage-to-screen ratio yields pixels, e.g. a stage 1920 wide on a 960-pixel screen
		/// gives ratio 2, so stage x 1000 becomes pixel 500, and the main camera maps that to world
		/// space.
		/// </summary>
		public Vector3 GetSlotPositionInWorld()
		{
			Vector2 pos = mVisual.localToGlobal(new Vector2(0,0));
			pos.x += mVisual.stage.width/2.0f;
			pos.y += mVisual.stage.height/2.0f;

			float X = (float)mVisual.stage.width/(float)Screen.width;
			float Y = (float)mVisual.stage.height/(float)Screen.height;

			pos.x /= X;
			pos.y /= Y;

			Vector3 convertedPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
			return convertedPos;
		}

		/// <summary>
		/// Returns false with no change when the shown character cannot be selected; otherwise
		/// plays its select animation and sound at the slot, sets the flag frame to the one-based
		/// skin number, plays the flag in and hides the arrows.
		/// </summary>
		public bool Select()
		{
			if(!CanJoin())
				return false;

			mCurrentShownCharacter.PlaySelected();

			Vector3 pos = GetSlotPositionInWorld();
			pos.z = 0;
			AudioController.Play(mCurrentShownCharacter.VisualInfo.SelectSound, pos);

			mFlag.gotoAndStop(mCurrentSkin);
			mFlagAnim.gotoAndPlay(IN);

			ArrowsVisible = false;
			return true;
		}

		public bool CanJoin()
		{
			return mCurrentShownCharacter != null && mCurrentShownCharacter.CanSelect;
		}

		/// <summary>
		/// Subtracting 1 undoes the +1 applied in ChangeSkin, so the same skin is re-applied to the
		/// container.
		/// </summary>
		public override void Show()
		{
			base.Show ();
			ChangeSkin(mCurrentSkin-1);
		}

		/// <summary>
		/// Refuses when nothing is shown, or when the character cannot be unselected and aForce is
		/// false; aForce bypasses only the CanUnselect check.
		/// </summary>
		public bool CancelSelection(bool aForce)
		{
			if(mCurrentShownCharacter == null || (!mCurrentShownCharacter.CanUnselect && !aForce))
				return false;

			mCurrentShownCharacter.PlayUnselected(aForce);
			mFlagAnim.gotoAndPlay(OUT);
			ArrowsVisible = true;
			return true;
		}

		public bool CancelSelection()
		{
			return CancelSelection(false);
		}

		private void SetupFlag()
		{
			mFlagAnim = mVisual.getChildByName<MovieClip>(FLAG);
			mFlag = mFlagAnim.getChildByName<MovieClip>(FLAG);

			mFlagAnim.gotoAndStop(1);
			mFlagAnim.addEventListener(CEvent.ENTER_FRAME, OnFlagEnterFrame);
		}

		/// <summary>
		/// Stops the flag timeline on the end or idle label so the in and out animations play once
		/// and then hold; when mStartedAnim is set, one frame is let through first.
		/// </summary>
		private void OnFlagEnterFrame(CEvent aEvent)
		{
			if(mStartedAnim)
			{
				mStartedAnim = false;
				return;
			}

			if(mFlagAnim.currentLabel == END || mFlagAnim.currentLabel == IDLE)
				mFlagAnim.stop();
		}

		private void SetupCharacterContainer()
		{
			mCharacterContainerAnim = mVisual.getChildByName<MovieClip>(CHARACTER_SKIN);
			mCharacterContainerAnim.gotoAndStop(IDLE);

			mCharacterContainer = mCharacterContainerAnim.getChildByName<MovieClip>(CHARACTER);
			mCharacterContainer.gotoAndStop(0);

			mCharacterContainerAnim.addEventListener(CEvent.ENTER_FRAME, EnterFrame);
		}

		public bool ArrowsVisible
		{
			set
			{
				mRightArrow.Visual.visible = value;
				mLeftArrow.Visual.visible = value;
			}
		}

		private void SetupArrows()
		{
			mRightArrow = new UIArrow(mVisual.getChildByName<MovieClip>(RIGHT_ARROW));
			mLeftArrow = new UIArrow(mVisual.getChildByName<MovieClip>(LEFT_ARROW));
		}

		/// <summary>
		/// Takes the slot's zero-based skin and shows the character stored under aSkin+1, e.g. skin
		/// 0 shows key 1; a key with no entry makes the indexer throw KeyNotFoundException.
		/// </summary>
		public void ChangeSkin(int aSkin)
		{
			mCharacterContainer.removeAllChildren();

			mCurrentSkin = aSkin+1;
			mCurrentShownCharacter = mCharacters[mCurrentSkin];

			mCharacterContainer.addChild(mCurrentShownCharacter.Visual);
			mCurrentShownCharacter.ForceIdle();
		}

		/// <summary>
		/// Only animates the right arrow and the container's change label; the caller picks the new
		/// skin with ChangeSkin.
		/// </summary>
		public void Next()
		{
			mRightArrow.Animate();
			mCharacterContainerAnim.gotoAndPlay(CHANGE);
		}

		public void Previous()
		{
			mLeftArrow.Animate();
			mCharacterContainerAnim.gotoAndPlay(CHANGE);
		}

		/// <summary>
		/// Holds the container on its idle label once the change animation reaches it.
		/// </summary>
		private void EnterFrame(CEvent aEvent)
		{
			if(mCharacterContainerAnim.currentLabel == IDLE)
				mCharacterContainerAnim.stop();
		}

		/// <summary>
		/// Removes both frame listeners and lets the arrows release their own handlers.
		/// </summary>
		public void OnDestroy()
		{
			mCharacterContainerAnim.removeEventListener(CEvent.ENTER_FRAME, EnterFrame);
			mFlagAnim.removeEventListener(CEvent.ENTER_FRAME, OnFlagEnterFrame);

			mRightArrow.OnDestroy();
			mLeftArrow.OnDestroy();
		}

		/// <summary>
		/// Reads the shown character directly, so ChangeSkin must have run first.
		/// </summary>
		public bool CanUnselect { get { return mCurrentShownCharacter.CanUnselect; } }
	}

	protected EmptySlot mEmpty;
	protected JoinedSlot mJoined;
	protected MovieClip mVisual;
	public string extraData;
	protected CharacterSelectionMenu mMenu;
	protected bool mIsSelected;
	protected int mCurrentSkin = 0;
	/// <summary>
	/// False right after joining so the press that joined does not also select; UpdateControls sets
	/// it true at the end of each update.
	/// </summary>
	private bool mReadyForSelect;

	/// <summary>
	/// Stick latches: cleared by a move, set again once the stick leaves that side and 0.15 s of
	/// real time have passed since the last move.
	/// </summary>
	private bool mReadyForRight;
	private bool mReadyForLeft;
	private float mLastMoveTime;
	private MovieClip mShadow;
	protected Vector3 mSoundPosition;

	/// <summary>
	/// Starts empty with the joined visual hidden, and caches the world position used for this
	/// slot's 3D sounds with z zeroed.
	/// </summary>
	public CharacterSelectionSlot(MovieClip aVisual, MovieClip aShadow, CharacterSelectionMenu aMenu)
	{
		mShowNametag = false;
		mVisual = aVisual;
		mMenu = aMenu;
		mShadow = aShadow;

		mEmpty = new EmptySlot(mVisual.getChildByName<MovieClip>(EMPTY_NAME));
		mJoined = new JoinedSlot(mVisual.getChildByName<MovieClip>(JOINED_NAME));

		mJoined.Hide();
		mEmpty.Show();
		mCurrentSkin = 0;
		mIsEmpty = true;

		mSoundPosition = GetSlotPositionInWorld();
		mSoundPosition.z = 0;
	}
	
	/// <summary>
	/// Same conversion as JoinedSlot.GetSlotPositionInWorld, applied to the whole slot clip.
	/// </summary>
	public Vector3 GetSlotPositionInWorld()
	{
		Vector2 pos = mVisual.localToGlobal(new Vector2(0,0));
		pos.x += mVisual.stage.width/2.0f;
		pos.y += mVisual.stage.height/2.0f;

		float X = (float)mVisual.stage.width/(float)Screen.width;
		float Y = (float)mVisual.stage.height/(float)Screen.height;

		pos.x /= X;
		pos.y /= Y;

		Vector3 convertedPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));

		return convertedPos;
	}
	
	public void OnDestroy()
	{
		mJoined.OnDestroy();
	}

	/// <summary>
	/// Cancel on an unselected slot leaves it and ends the update. Cancel on a selected slot tries
	/// to cancel; if that works mIsSelected turns false and the rest of the update runs in the same
	/// frame. A slot still selected ignores confirm and movement.
	/// </summary>
	protected override void UpdateControls()
	{
		if(mControls.Cancel && !mIsSelected)
		{
			Leave();
			return;
		}

		if(mControls.Cancel && mIsSelected)
		{
			CancelSelection();
		}
			
		if(mIsSelected)
			return;

		if(mControls.Confirm && mReadyForSelect)
		{
			Select();
		}

		UpdateHorizontalMovement();

		// Set last, so a Confirm on the first update after joining is ignored.
		mReadyForSelect = true;
	}

	/// <summary>
	/// Only a successful JoinedSlot.Select marks the slot selected and reports the skin to the
	/// menu.
	/// </summary>
	protected virtual void Select()
	{
		if(mJoined.Select())
		{
			mNametagHandler.Select();
			mMenu.PlayerSelect(mCurrentSkin, this);
			mIsSelected = true;
		}
	}

	/// <summary>
	/// Each side fires once per push past 0.4: a move clears its latch, which is re-armed when the
	/// stick is back inside the threshold and 0.15 s have passed, so holding the stick right moves
	/// one skin only.
	/// </summary>
	private void UpdateHorizontalMovement()
	{
		if(mIsSelected)
			return;

		if(mControls.Direction.x > 0.4f && mReadyForRight)
		{
			GotoNext();
			AudioController.Play(ESound.Next2_3d.ToString(), mSoundPosition);
			mLastMoveTime = Time.realtimeSinceStartup;
		}
		else if(mControls.Direction.x < 0.4f && mLastMoveTime + 0.15f < Time.realtimeSinceStartup)
		{
			mReadyForRight = true;
		}
		
		if(mControls.Direction.x < -0.4f && mReadyForLeft)
		{
			AudioController.Play(ESound.Next2_3d.ToString(), mSoundPosition);
			GotoPrevious();
			mLastMoveTime = Time.realtimeSinceStartup;
		}
		else if(mControls.Direction.x > -0.4f && mLastMoveTime + 0.15f < Time.realtimeSinceStartup)
		{
			mReadyForLeft = true;
		}
	}

	public void SetToCharacterFromDataWithControls(int aSkinId, AbstractControls aControls)
	{
		SetCharacterData(aSkinId, null, aControls);
	}

	public void SetToCharacterFromDataWithPlatformUser(int aSkinId, PlatformUser aUser)
	{
		SetCharacterData(aSkinId, aUser, null);
	}

	/// <summary>
	/// Sets the skin first, then joins only if the slot is empty, using the controls when given and
	/// the platform user otherwise; SkinChanged runs in either case.
	/// </summary>
	void SetCharacterData(int aSkinId, PlatformUser aUser, AbstractControls aControls)
	{
		mCurrentSkin = aSkinId;

		mJoined.ChangeSkin(mCurrentSkin);

		if(mIsEmpty)
		{
			if(aControls != null)
				Join(aControls);
			else
				Join(aUser);
		}

		SkinChanged();
	}

	/// <summary>
	/// DoCancel runs only if the joined visual accepted the cancel.
	/// </summary>
	public virtual void CancelSelection(bool aForce)
	{
		if(mJoined.CancelSelection(aForce))
			DoCancel();
	}

	public bool CanUnselect()
	{
		return mJoined.Visible && mJoined.CanUnselect;
	}
	
	public void CancelSelection()
	{
		CancelSelection(false);
	}

	/// <summary>
	/// Plays the cancel sound, frees the skin in the menu, clears the selected flag and deselects
	/// the nametag.
	/// </summary>
	public virtual void DoCancel()
	{
		AudioController.Play(ESound.Cancel_3d.ToString(), mSoundPosition);
		mMenu.PlayerUnselect(mCurrentSkin, this);
		mIsSelected = false;
		mNametagHandler.Deselect();
	}

	/// <summary>
	/// GetFreeSkinInDirection returns the current skin when no other skin qualifies; then nothing
	/// changes and the latch stays armed.
	/// </summary>
	void GotoNext()
	{
		int tryingToGotoSkin = GetFreeSkinInDirection(1);

		if(tryingToGotoSkin == mCurrentSkin)
			return;

		mJoined.Next();
		mReadyForRight = false;
		mJoined.ChangeSkin(tryingToGotoSkin);
		mCurrentSkin = tryingToGotoSkin;

		SkinChanged();
	}

	void GotoPrevious()
	{
		int tryingToGotoSkin = GetFreeSkinInDirection(-1);

		if(tryingToGotoSkin == mCurrentSkin)
			return;

		mJoined.Previous();
		mReadyForLeft = false;
		mJoined.ChangeSkin(tryingToGotoSkin);
		mCurrentSkin = tryingToGotoSkin;

		SkinChanged();
	}

	protected virtual void SkinChanged()
	{

	}

	/// <summary>
	/// Walks the skin ring from the next index in aDirection and returns the first skin the menu
	/// reports available and DataManager reports unlocked; adding NBR_SKINS keeps the value
	/// non-negative for -1. With four skins and current 0, direction -1 checks 3, 2, 1 and returns
	/// 0 if none qualify.
	/// </summary>
	int GetFreeSkinInDirection(int aDirection)
	{
		for(int i = (mCurrentSkin + aDirection + CharacterConsts.NBR_SKINS) % CharacterConsts.NBR_SKINS; i != mCurrentSkin; i = (i + aDirection + CharacterConsts.NBR_SKINS) % CharacterConsts.NBR_SKINS)
		{
			if(mMenu.CheckSkinAvailable(i) && DataManager.Instance.SkinIsUnlocked(i))
				return i;

		}
		return mCurrentSkin;
	}

	/// <summary>
	/// Resets without the cancel sound or the first-slot check done in Leave, and calls PlayerLeave
	/// with false.
	/// </summary>
	public override void Clear ()
	{
		base.Clear ();
		mIsSelected = false;
		mMenu.PlayerUnselect(mCurrentSkin, this);
		mEmpty.Show();
		mJoined.Hide();
		mIsEmpty = true;
		mMenu.PlayerLeave(this, false);
		mControls = null;
		mShadow.visible = true;
	}

	/// <summary>
	/// The first slot does not leave; it makes the menu go back instead. Any other slot returns to
	/// empty, hides the nametag and drops its controls.
	/// </summary>
	public override void Leave ()
	{
		if(isFirst)
		{
			mMenu.GoBack();
		}
		else
		{
			AudioController.Play(ESound.Cancel_3d.ToString(), mSoundPosition);
			mEmpty.Show();
			mJoined.Hide();
			mIsEmpty = true;
			mNametagHandler.gameObject.SetActive(false);
			mMenu.PlayerLeave(this);
			mControls = null;
			mShadow.visible = true;
		}
	}

	public override void Join (AbstractControls aControls)
	{
		base.Join (aControls);
		DoJoin();
	}

	public override void Join (PlatformUser aUser)
	{
		base.Join (aUser);
		DoJoin();
	}

	/// <summary>
	/// Shared by both Join overloads once the base join has run.
	/// </summary>
	private void DoJoin()
	{
		mEmpty.Hide();
		mJoined.Show ();
		AudioController.Play(ESound.PreSelect_3d.ToString(), mSoundPosition);
		mReadyForRight = true;
		mReadyForLeft = true;
		mReadyForSelect = false;
		mIsEmpty = false;
		mShadow.visible = false;
	}

	/// <summary>
	/// Called with a skin that has been taken; if it is this slot's skin, the slot moves forward to
	/// the next free one.
	/// </summary>
	public void SkinWasSelected(int aSkin)
	{
		if(mCurrentSkin == aSkin)
		{
			ForceUnselection();			
			SkinChanged();
		}
	}

	private void ForceUnselection()
	{
		mCurrentSkin = GetFreeSkinInDirection(1);
		mJoined.ChangeSkin(mCurrentSkin);
	}

	public bool IsSelected
	{
		get
		{
			return mIsSelected;
		}
	}

	/// <summary>
	/// Null while empty; otherwise builds a new object on each read from the current skin and
	/// controls, so mControls and its User must be set. controlType is the runtime type name of the
	/// controls.
	/// </summary>
	public PlayingCharacterData SlotData
	{
		get
		{ 
			if(mIsEmpty)
				return null;

			return new PlayingCharacterData() {
				characterType 	= mCurrentSkin, 
				controlType 	= mControls.GetType().ToString(), 
				controlData 	= mControls.ControlsData, 
				inputInstanceId = mControls.GetInstanceID(),
				userName		= mControls.User.UserName,
				uid				= mControls.User.UID};			
		}
	}
}
