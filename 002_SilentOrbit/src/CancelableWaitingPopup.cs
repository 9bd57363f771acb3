/*
 * An error-style popup that stays open while something is waiting, such as matchmaking, and pulses
 * its scale up and down until then. SetupPopup fills in the matchmaking texts, records the
 * starting scale and starts the pulse loop. DoneWaiting clears the waiting flag and re-runs the
 * popup condition, which closes the popup once it is shown.
 */
using UnityEngine;
using System;

public class CancelableWaitingPopup : ErrorPopup
{
	private EasyEffects.ScaleByEffect	mScaleEffect;
	private Vector3						mStartScale;

	private bool						mStillWaiting = true;
	private bool						mStillCancelable = true;

	private Action						mAdditionalLogic;

	protected override void HandlePopupCondition()
	{
		if ((mStillWaiting == false) && mShown)
		{
			// Releases the control override on every control before the popup closes itself.
			ControlsManager.Instance.AllControls.ForEach((AbstractControls control) => control.OverriddenControls = false);
			// Stops the pulse so no further scale callbacks run on the closing popup.
			mScaleEffect.Stop();
			// Clears the stored callback before hiding.
			mCallback = null;
			Hide(null);
		}
		else
		{
			// Reached while still waiting, or when DoneWaiting runs before the popup is shown; the
			// extra logic runs first, and base handling follows only while the popup can still be
			// cancelled.
			ActionExtensions.Raise(mAdditionalLogic);

			if (mStillCancelable)
			{
				base.HandlePopupCondition();
			}
		}
	}

	protected override void SetupPopup(EPopupTypes aType)
	{
		if (aType == EPopupTypes.MATCHMAKING_POPUP)
		{
			// Texts are set before base.SetupPopup, because base setup measures them to size and
			// place the background.
			ShowMatchmakingPopup();
		}
		mStartScale = transform.localScale;
		// Starts the pulse loop from the recorded scale.
		OnScaleDownDone();
		base.SetupPopup(aType);
	}
	
	protected override void CommonButtonSetup()
	{
		mButton.ButtonTextMesh.text = I2.Loc.LocalizationManager.GetTermTranslation("popup_wait_matchmaking_button");
		mButton.ButtonTextMesh.Commit();
	}

	private void ShowMatchmakingPopup()
	{
		SetTextMeshText(TITLE_TXT_MESH, I2.Loc.LocalizationManager.GetTermTranslation("popup_wait_matchmaking_title"));
		SetTextMeshText(TEXT_TXT_MESH, I2.Loc.LocalizationManager.GetTermTranslation("popup_wait_matchmaking_text"));
	}

	private void OnScaleUpDone()
	{
		// Each half of the pulse first snaps to an exact scale, so small effect errors can't build
		// up over the loop.
		transform.localScale = mStartScale + new Vector3(0.05f, 0.05f);

		mScaleEffect = EasyEffects.ScaleByEffect.Create(gameObject, new Vector3(-0.05f, -0.05f), 1.0f, EasyEffects.Easings.EXPO_EASE_OUT, false);
		mScaleEffect.Start();
		mScaleEffect.OnFinished = OnScaleDownDone;
	}

	private void OnScaleDownDone()
	{
		transform.localScale = mStartScale;

		mScaleEffect = EasyEffects.ScaleByEffect.Create(gameObject, new Vector3(0.05f, 0.05f), 1.0f, EasyEffects.Easings.EXPO_EASE_IN, false);
		mScaleEffect.Start();
		mScaleEffect.OnFinished = OnScaleUpDone;
	}

	public void DoneWaiting()
	{
		mStillWaiting = false;
		HandlePopupCondition();
	}
}
