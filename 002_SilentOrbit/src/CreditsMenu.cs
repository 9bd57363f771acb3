/*
 * Shows scrolling credits: Show resets the text to textStartPos, a 30-second linear iTween then
 * moves it to textEndPos, and reaching the end or any button press on any controls returns to the
 * main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;

public class CreditsMenu : BaseTransitioningMenu 
{
	private static CreditsMenu mInstance;

	public float textStartPos;
	public float textEndPos;

	List<AbstractControls> mControls;
	private GameObject mCreditsMove;

	public static CreditsMenu Instance
	{
		get
		{
			return mInstance;
		}
	}

	/// <summary>
	/// Registers the instance and caches the text object and control list, then deactivates itself
	/// until shown.
	/// </summary>
	private void Awake()
	{
		mInstance = this;
		mCreditsMove = gameObject.GetChildByName("MovingText");
		mControls = ControlsManager.Instance.AllControls;

		gameObject.SetActive(false);
	}

	public override void Show()
	{
		base.Show ();
		Vector3 pos = mCreditsMove.transform.position;
		pos.y = textStartPos;
		mCreditsMove.transform.position = pos;
		GameStatus.SetGameStatus(EGameStatus.CREDITS_MENU);
	}

	protected override void OnTransitionHidden()
	{
		base.OnTransitionHidden();
		iTween.MoveTo(mCreditsMove, iTween.Hash(
			"name", "CreditsMove",
			"y", textEndPos, 
			"time", 30, 
			"easetype", iTween.EaseType.linear, 
			"oncomplete", "OnMoveComplete",
			"oncompletetarget", gameObject));
	}

	private void OnMoveComplete()
	{
		TransitionToNextMenu(MainMenu.Instance);
	}

	/// <summary>
	/// Stops the named scroll tween so a running scroll does not later trigger OnMoveComplete.
	/// </summary>
	protected override void OnTransitionShown()
	{
		base.OnTransitionShown();
		iTween.StopByName(mCreditsMove, "CreditsMove");
	}

	void Update () 
	{
		if(Locked)
			return;

		if(mControls.Exists(control=>control.AnyButtonDown))
		{
			TransitionToNextMenu(MainMenu.Instance);
		}
	}
}
