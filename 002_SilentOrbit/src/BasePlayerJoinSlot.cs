/*
 * Shows one join slot as either an "empty" clip with a press-button prompt or a "joined" clip with
 * a keyboard or controller icon. Join, Leave and Clear switch between the two states, and Leave
 * and Clear also report the slot to the menu through PlayerLeave.
 */
using UnityEngine;

using pumpkin.display;
using pumpkin.text;

public class BasePlayerJoinSlot : BaseSelectionSlot
{
	protected TextField mText;

	protected BaseCharacterSelectionMenu mMenu;

	protected MovieClip mSlot;
	protected MovieClip mEmpty;
	protected MovieClip mJoined;
	protected MovieClip mController;
	protected MovieClip mKeyboard;

	public BasePlayerJoinSlot(MovieClip aSlot, BaseCharacterSelectionMenu aMenu )
	{
		// This is set before any Join, so the base Join passes the joining user to the nametag
		// instead of null.
		mShowNametag = true;

		mMenu = aMenu;

		mSlot = aSlot;

		mIsEmpty = true;

		mEmpty = mSlot.getChildByName<MovieClip>( "empty" );
		mText = mEmpty.getChildByName<TextField>( "txt" );
		mText.text = I2.Loc.LocalizationManager.GetTermTranslation("charselection_pressbutton",false);

		mJoined = mSlot.getChildByName<MovieClip>( "joined" );
		mJoined.visible = false;

		mController = mJoined.getChildByName<MovieClip>( "controller" );
		mKeyboard = mJoined.getChildByName<MovieClip>( "keyboard" );
	}

	public override void Leave()
	{
		base.Leave();
		mIsEmpty = true;
		mJoined.visible = false;
		mEmpty.visible = true;
		// The menu is told while mControls still holds the leaving controls. They are dropped only
		// on the next line.
		mMenu.PlayerLeave(this);
		mControls = null;
	}

	public override void Join(AbstractControls aControls)
	{
		base.Join(aControls);
		
		mJoined.visible = true;
		mEmpty.visible = false;
		mIsEmpty = false;

		// Any controls that are not KeyboardControls show the controller icon.
		bool lIsKeyboard = aControls is KeyboardControls;
		mController.visible = !lIsKeyboard;
		mKeyboard.visible = lIsKeyboard;
	}

	public override void Clear()
	{
		base.Clear();
		
		mIsEmpty = true;
		mJoined.visible = false;
		mEmpty.visible = true;
		// This is the same reset as Leave, but PlayerLeave gets false as its second argument.
		mMenu.PlayerLeave(this, false);
		mControls = null;
	}
}
