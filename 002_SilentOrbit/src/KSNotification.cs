/*
 * Runs one pop-up text notification through a show, wait, hide cycle: Show sets the text and
 * slides it up, iTween then calls OnShown by name, which schedules DoHide two seconds later, and
 * DoHide slides it back down to OnHidden, which clears Busy and raises OnNotificationFree. Busy
 * stays true across the whole cycle; ForceHide instead resets at once without raising the event.
 */
using UnityEngine;
using System;

public class KSNotification : ChainsawBehaviour 
{
	private const float		Y_MOVE_VALUE	= 1.5f;
	private const string	DO_HIDE			= "DoHide";
	private const string	ON_HIDDEN		= "OnHidden";
	private const string	ON_SHOWN		= "OnShown";

	private bool mBusy;
	private string mMessage;

	public event Action<KSNotification>		OnNotificationFree;

	private tk2dTextMesh mTextMesh;

	void Awake()
	{
		mTextMesh = GetComponentInChildren<tk2dTextMesh>();
	}

	public void Show(string aMessage)
	{
		mBusy = true;
		mMessage = aMessage;
		mTextMesh.ValidateAndChangeText(aMessage);
		AudioController.Play(ESound.ShowNotification.ToString());
		iTween.MoveBy(gameObject, iTween.Hash("time", 0.3f, "y", Y_MOVE_VALUE, "oncomplete", ON_SHOWN, "easetype", iTween.EaseType.easeOutBack));

	}

	private void OnShown()
	{
		Invoke(DO_HIDE, 2.0f);
	}

	private void DoHide()
	{
		AudioController.Play(ESound.HideNotification.ToString());
		iTween.MoveBy(gameObject, iTween.Hash("time", 0.5f, "y", -Y_MOVE_VALUE, "oncomplete", ON_HIDDEN, "easetype", iTween.EaseType.easeInExpo));
	}
	
	private void OnHidden()
	{
		mBusy = false;

		OnNotificationFree.Raise(this);
	}

	public void ForceHide()
	{
		mBusy = false;
		transform.SetLocalY(-Y_MOVE_VALUE);
	}

	public bool Busy { get { return mBusy; } }
	public string Message { get { return mMessage; } }

}
