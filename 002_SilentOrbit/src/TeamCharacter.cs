/*
 * One player slot on the team selection screen: three overlaid color visuals, one shown at a time,
 * and a team id of -1 (none), 1 (blue) or 2 (red). Update turns each push of the slot's controls
 * into at most one step, and DoMove and MovePlayer swap the visible color and set the y position;
 * subclasses may override these and TeamChanged.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

public class TeamCharacter : MovieClipWrapper 
{
	//Visuals
	private const string		RED				= "red";
	private const string		BLUE			= "blue";
	private const string		COLOR			= "color";

	//Positions
	private const int			UP_POS			= 200;
	private const int			DOWN_POS		= -200;
	protected const int			INITIAL_Y		= 0;

	//Reference
	protected TeamCharacterColor	mRed;
	protected TeamCharacterColor	mColor;
	protected TeamCharacterColor	mBlue;
	protected TeamCharacterColor 	mCurrentColor;
	protected int					mTeamId			= -1;
	protected int					mPlayerId		= -1;

	//Controls
	protected AbstractControls		mControls;

	//Menu
	protected TeamSelectionMenu		mMenu;

	/// <summary>
	/// Push latch, false at start: cleared after each accepted or refused step and set again only
	/// once the stick's vertical value is back within ±0.5, so a held push yields one step.
	/// </summary>
	private bool					mCanMove;

	public TeamCharacter(MovieClip aVisual, TeamSelectionMenu aMenu) : base(aVisual)
	{
		mMenu = aMenu;
		Init();
	}

	private void Init()
	{
		//Get Character Color
		mRed 		= new TeamCharacterColor(mVisual.getChildByName<MovieClip>(RED));
		mBlue 		= new TeamCharacterColor(mVisual.getChildByName<MovieClip>(BLUE));
		mColor 		= new TeamCharacterColor(mVisual.getChildByName<MovieClip>(COLOR));
		mCurrentColor = mColor;

		mRed.Hide();
		mBlue.Hide();

		mColor.Show();
	}


	public virtual void Update()
	{
		if(ShouldLockUpdate)
			return;

		// A value above 0.5 steps with -1, from neutral to team 1 at y -200; below -0.5 steps with
		// +1, to team 2 at y 200; from a team the opposite push returns to neutral.
		if(mControls.Direction.y > 0.5f && mCanMove && CanMoveInDirection(-1))
		{
			ChangeTeam(-1);
			mCanMove = false;
		}
		else if(mControls.Direction.y < -0.5f && mCanMove && CanMoveInDirection(1))
		{
			ChangeTeam(1);
			mCanMove = false;
		}
		else if( ( mControls.Direction.y > 0.5f && mCanMove && !CanMoveInDirection(-1) ) || ( mControls.Direction.y < -0.5f && mCanMove && !CanMoveInDirection(1) ) )
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
			mCanMove = false;
		}
		else if(Mathf.Abs(mControls.Direction.y) < 0.5f)
		{
			mCanMove = true;
		}
	}

	protected virtual bool ShouldLockUpdate
	{
		get
		{
			return mControls == null;
		}
	}

	/// <summary>
	/// Only leaving neutral can be refused: for example team -1 with direction +1 targets team 2,
	/// allowed while the menu counts fewer than four there.
	/// </summary>
	private bool CanMoveInDirection(int aDirection)
	{
		int lTeamToGoTo;
		if(aDirection > 0 && mTeamId == -1)
		{
			lTeamToGoTo = 2;
		}
		else if(aDirection < 0 && mTeamId == -1)
		{
			lTeamToGoTo = 1;
		}
		else
		{
			lTeamToGoTo = -1;
		}

		if(lTeamToGoTo == -1)
		{
			return true;
		}

		return !mMenu.IsTeamFull(lTeamToGoTo);
	}

	/// <summary>
	/// A step beyond the outer team, such as -1 while already blue, matches no branch and does
	/// nothing.
	/// </summary>
	private void ChangeTeam(int aPosition)
	{
		if(aPosition > 0)
		{
			if(mCurrentColor == mColor)
			{
				DoMove(mRed, UP_POS, 2);
			}
			else if(mCurrentColor == mBlue)
			{
				DoMove(mColor, INITIAL_Y, -1);
			}
		}
		else if(aPosition < 0)
		{
			if(mCurrentColor == mColor)
			{
				DoMove(mBlue, DOWN_POS, 1);
			}
			else if(mCurrentColor == mRed)
			{
				DoMove(mColor, INITIAL_Y, -1);
			}
		}

	}

	protected virtual void DoMove(TeamCharacterColor aNewColor, int aMoveOffset, int aResultingTeam)
	{
		int lPreviousTeam = mTeamId;
		MovePlayer(aNewColor, aMoveOffset);
		mTeamId = aResultingTeam;

		if(lPreviousTeam != mTeamId)
			TeamChanged();
	}

	/// <summary>
	/// Skips the capacity check and TeamChanged; an id other than -1, 1 or 2 changes no visual but
	/// is still stored.
	/// </summary>
	public void ForceToTeam(int aTeam)
	{
		//Move player to the right team
		if(aTeam == 1)
		{
			mColor.Hide();
			mRed.Hide();
			mBlue.Show();

			MovePlayer(mBlue, DOWN_POS);

			mCurrentColor = mBlue;
		}
		else if(aTeam == 2)
		{
			mColor.Hide();
			mRed.Show();
			mBlue.Hide();
			
			MovePlayer(mRed, UP_POS);
			
			mCurrentColor = mRed;
		}
		else if(aTeam == -1)
		{
			mColor.Show();
			mRed.Hide();
			mBlue.Hide();

			MovePlayer(mColor, INITIAL_Y);
			
			mCurrentColor = mColor;
		}

		//Store team
		mTeamId = aTeam;
	}


	protected virtual void MovePlayer(TeamCharacterColor aNewColor, int aPosition)
	{
		AudioController.Play(ESound.Next.ToString());
		mCurrentColor.Hide();
		mCurrentColor = aNewColor;
		mCurrentColor.Show();
		
		mVisual.y = aPosition;
	}
	
	protected virtual void TeamChanged()
	{
	}
	
	
	// Properties
	public bool IsTeamLess
	{
		get { return mTeamId == -1; }
	}

	public int TeamId { get { return mTeamId; } }
	public AbstractControls Controls { get { return mControls; } set { mControls = value; } }

	public int PlayerId {get { return mPlayerId;} set { mPlayerId = value;} }
}
