/*
 * A team-selection slot that shows one player's or bot's knight and moves it between three
 * columns: center (0), blue (1) and red (2). SetupSlot binds a controls object or a platform user,
 * and SetupBotSlot makes it a grey AI slot. Update reads horizontal input once per push and asks
 * HandleMovement for the next team. HandleMovement checks the edge of the row and the parent
 * menu's IsTeamFull before DoMove, which subclasses can override.
 */
using UnityEngine;

public class NewTeamSelectionSlot : ChainsawBehaviour
{
	// The locations of each team squares
	private const float			BLUE_POSITION = -7.9f;					// The x added to transform, when we're on blue team
	private const float			RED_POSITION = 17.4f;					// The x added to transform, when we're on red team
	private const float			CENTER_POSITION = 4.95f;				// The x added to transform, when we're on center
	/// <summary>
	/// Indexed by team number: 0 center, 1 blue, 2 red. This must stay in the same order as
	/// PREFIXES.
	/// </summary>
	private readonly float[]	POSITIONS = new float[]					// The offset global array
	{
		CENTER_POSITION,
		BLUE_POSITION,
		RED_POSITION
	};
	
	// The prefixes of each sprite depending on the current team
	private const string	NEUTRE = "neutre";
	private const string	COLOR_PREFIX = "color_";
	private const string	RED_PREFIX = "red_";
	private const string	BLUE_PREFIX = "blue_";
	private readonly string[]	PREFIXES = new string[]						// The prefix global array
	{
		COLOR_PREFIX,
		BLUE_PREFIX,
		RED_PREFIX
	};
	
	// Some names defined as consts
	private const string	KNIGHT_SPRITE = "Knight";
	private const string	BG_SPRITE = "BG";
	
	// Final class vars
	protected tk2dTextMesh mTextMesh;
	protected tk2dSprite mKnightSprite;
	protected tk2dSprite mBGSprite;
	
	protected int mSkinId;
	protected int mCurrentTeam;
	
	// Related to controls
	protected AbstractControls		mControls;
	protected PlatformUser			mUser;

	protected bool	mIsAI;

	// Who's the father ?
	protected NewTeamSelectionMenu	mMenu;
	
	////////////////////////////////////////////////////////////////////////////////////////////
	// BASIC UNITY FUNCTIONS

	private void Awake()
	{
		mTextMesh = GetComponentInChildren<tk2dTextMesh>();
		mKnightSprite = gameObject.GetChildByName(KNIGHT_SPRITE).GetComponent<tk2dSprite>();
		mBGSprite = gameObject.GetChildByName(BG_SPRITE).GetComponent<tk2dSprite>();
		// Takes the owning menu from a parent object, so the slot has to sit under a
		// NewTeamSelectionMenu.
		mMenu = this.GetComponentInParents<NewTeamSelectionMenu>();
	}
	
	public virtual void OnMenuShown()
	{
	}
	
	public virtual void OnMenuHidden()
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// UTILITY FUNCTIONS
	
	public void SetupSlot(AbstractControls aControls, int aSkinId)
	{
		mControls = aControls;
		SetupSlot(mControls.User, aSkinId);
	}

	public void SetupSlot(PlatformUser aUser, int aSkinId)
	{
		mUser = aUser;

		HandleKnightColor(aSkinId, Color.white);
		MoveToTeam(0);
		mIsAI = false;

		// Setup text mesh from database
		if (string.IsNullOrEmpty(mUser.UserName) || !(this is SteamNewTeamSelectionSlot))
		{
			// Skin ids are 1-based, so skin 1 reads SKINS_NAME[0]. Only the Steam subclass with a
			// non-empty user name shows the user's name instead.
			mTextMesh.text = I2.Loc.LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[aSkinId - 1]);
		}
		else
		{
			mTextMesh.ValidateAndChangeText(mUser.UserName);
		}
		mTextMesh.color = Color.white;
		mTextMesh.Commit();
	}
	
	public void SetupBotSlot(int aSkinId)
	{
		mUser = null;
		mControls = null;
		mIsAI = true;

		// Grey tints the background and knight to mark the slot as a bot.
		HandleKnightColor(aSkinId, Color.gray);
		MoveToTeam(0);
		// Replaces the team sprite MoveToTeam just set with the neutral one.
		mKnightSprite.SetSprite(NEUTRE);

		mTextMesh.text = I2.Loc.LocalizationManager.GetTermTranslation("team_selection_bot");
		mTextMesh.color = Color.gray;
		mTextMesh.Commit();

	}

	protected void HandleKnightColor(int aSkinId, Color aColor)
	{
		mSkinId = aSkinId;
		mBGSprite.color = aColor;
		mKnightSprite.SetSprite(COLOR_PREFIX + aSkinId);
		mKnightSprite.color = aColor;
	}

	protected virtual void DoMove(int aTeam)
	{
		MoveToTeam(aTeam);
	}

	public virtual void MoveToTeam(int aTeam)
	{
		// Any team number other than 0, 1 or 2 is ignored and leaves the slot unchanged.
		if ((aTeam < 0) || (aTeam >= POSITIONS.Length))
		{
			return;
		}

		mCurrentTeam = aTeam;
		transform.SetLocalX(POSITIONS[aTeam]);
		// Sprite name is team prefix plus skin id, for example team 2 with skin 3 gives "red_3".
		mKnightSprite.SetSprite(PREFIXES[aTeam] + mSkinId);
	}

	protected virtual void Update()
	{
		if (ShouldLockUpdate)
		{
			return;
		}

		// Acts only when the stick crosses 0.4 this frame from below 0.4 last frame, so holding it
		// moves one step.
		if (Mathf.Abs(mControls.Direction.x) > 0.4f)
		{
			if (Mathf.Abs(mControls.LastDirection.x) < 0.4f)
			{
				HandleMovement();
			}
		}
	}

	private void HandleMovement()
	{
		float	lX = mControls.Direction.x;
		int		lNewTeam = mCurrentTeam;

		// Pushing left while on blue, or right while on red, would leave the row, so only the
		// disabled sound plays.
		if (((lX < 0) && (mCurrentTeam == 1)) || ((lX > 0) && (mCurrentTeam == 2)))
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
			return;
		}

		if (lX > 0)
		{
			// Right goes from center to red, and from blue back to center; left works the same way
			// toward blue.
			lNewTeam = ((mCurrentTeam == 0) || (mCurrentTeam == 2)) ? 2 : 0;
		}
		else if (lX < 0)
		{
			lNewTeam = (mCurrentTeam == 0 || mCurrentTeam == 1) ? 1 : 0;
		}

		// Even a move back to center is checked against the menu's IsTeamFull.
		if (mMenu.IsTeamFull(lNewTeam))
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
			return;
		}

		AudioController.Play(ESound.Next.ToString());
		DoMove(lNewTeam);
	}

	protected virtual bool ShouldLockUpdate
	{
		get
		{
			// Slots with no controls, such as bots and remote users, never read input.
			return (mControls == null) || mMenu.Locked;
		}
	}

	public int CurrentTeam
	{
		get { return mCurrentTeam; }
		set { mCurrentTeam = value; }
	}

	public bool IsTeamLess
	{
		get { return mCurrentTeam == 0; }
	}

	public virtual bool HandledByMe
	{
		get
		{
			return (mControls != null);
		}
	}

	public int SkinId
	{
		get { return mSkinId; }
	}

	public PlatformUser User
	{
		get { return mUser; }
	}

	public bool IsAI
	{
		get { return mIsAI; }
	}
}
