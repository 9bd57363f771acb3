/*
 * Drives a popup's show and hide animations and sizes its background to fit its text. Awake caches
 * the child sprites and the background's starting bounds. SetupPopup then positions everything
 * once the text is known. Show fades a dark backdrop in while the popup scales with a kickback,
 * and reports PopupShown when the fade ends. HideVisual fades the backdrop, text and background
 * out while shrinking the popup, then clears controls, reports PopupHidden and destroys the
 * object.
 */
using UnityEngine;
using System;

public class BaseKSPopup : AbstractPopup
{
	protected const string	TITLE_TXT_MESH = "Title";
	protected const string	TEXT_TXT_MESH = "Text";
	protected const float	BG_SHOWN_ALPHA = 0.3f;

	protected tk2dSprite	mBG;
	protected tk2dSprite	mAlphaBG;
	protected GameObject	mPopupContainer;
	protected Bounds		mBGStandardBounds;

	///////////////////////////////////////////////////////////////////
	// SETUP

	protected override void Awake()
	{
		base.Awake();
		mBG = gameObject.GetChildByName("BG").GetComponent<tk2dSprite>();
		mPopupContainer = gameObject.GetChildByName("Popup") as GameObject;
		mAlphaBG = gameObject.GetChildByName("BlackBG").GetComponent<tk2dSprite>();
		// Captured before any resize, so ResizeBGFromBounds always scales against the sprite's
		// original size rather than a size it set earlier.
		mBGStandardBounds = mBG.GetBounds();
	}

	protected override void SetupPopup(EPopupTypes aType)
	{
		base.SetupPopup(aType);
		// Runs after base setup, so it can measure the texts that setup has already filled in.
		PositionEverything();
	}

	///////////////////////////////////////////////////////////////////
	// SHOW POP UP
	
	public override void Show(EPopupTypes aType, Action<AbstractControls> aCallback, AbstractControls aControls, object[] aAdditionalData)
	{
		base.Show(aType, aCallback, aControls, aAdditionalData);
		// Starts the backdrop fully transparent so the tween below fades it in from nothing.
		mAlphaBG.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// The same 0.3 constant is passed as this effect's third argument and is also the
		// backdrop's final alpha.
		var lShownEffect = EasyEffects.TweenFloatEffect.Create(0.0f, 1.0f, BG_SHOWN_ALPHA, OnShowAlphaValueTweened).Start();
		lShownEffect.OnFinished = OnPopupEndShowTween;

		KickbackScaleEffect.Create(mPopupContainer, new Vector3(0.1f, 0.1f),
		                           BG_SHOWN_ALPHA, EasyEffects.Easings.ELASTIC_EASE_OUT).Start();
	}
	
	private void OnPopupEndShowTween()
	{
		PopupShown();
	}
	
	private void OnShowAlphaValueTweened(float obj)
	{
		Color	lColor = Color.white;
		// Maps tween progress onto the backdrop alpha, so it ends at 0.3 and not 1; for example,
		// progress 0.5 gives alpha 0.15.
		lColor.a = obj * BG_SHOWN_ALPHA;
		mAlphaBG.color = lColor;
	}

	///////////////////////////////////////////////////////////////////
	// HIDE POP UP
	
	protected override void HideVisual()
	{
		var lHideEffect = EasyEffects.TweenFloatEffect.Create(0.0f, 1.0f, 0.4f, OnHideAlphaValueTweened).Start();
		// Teardown hangs off the alpha tween, not the scale effect, even though the callback is
		// named for scaling.
		lHideEffect.OnFinished = OnScaleFinished;
		EasyEffects.ScaleByEffect.Create(mPopupContainer, new Vector3(-0.3f, -0.3f),
		                                 BG_SHOWN_ALPHA, EasyEffects.Easings.BACK_EASE_IN).Start();
	}
	
	protected virtual void OnHideAlphaValueTweened(float obj)
	{
		Color	lColor = Color.white;
		// The backdrop falls from 0.3 to 0 while text and background fall from 1 to 0; at progress
		// 0.25 the backdrop is 0.225 and the text is 0.75.
		lColor.a = BG_SHOWN_ALPHA - (obj * BG_SHOWN_ALPHA);
		mAlphaBG.color = lColor;

		lColor.a = 1.0f - obj;
		for (int i=0; i < mTextMeshes.Length; i++)
		{
			mTextMeshes[i].color = lColor;
			// Each text mesh must be committed for its new color to show.
			mTextMeshes[i].Commit();
		}
		mBG.color = lColor;
	}
	
	private void OnScaleFinished()
	{
		ClearControls();
		PopupHidden();
		// DestroyImmediate comes last because the object is gone after it, and the calls before it
		// still need this popup.
		DestroyImmediate(gameObject);
	}

	///////////////////////////////////////////////////////////////////
	// POSITIONING OPERATIONS

	protected void PositionEverything()
	{
		// The title is measured without a null check, so every popup using this needs a "Title"
		// text mesh; the body "Text" mesh is optional.
		tk2dTextMesh	lTextMesh = GetTextMesh(TITLE_TXT_MESH);

		Bounds			lTextBounds = lTextMesh.gameObject.ComputeBounds();
		lTextMesh = GetTextMesh(TEXT_TXT_MESH);
		if (lTextMesh != null)
		{
			lTextBounds.Encapsulate(lTextMesh.gameObject.ComputeBounds());
		}

		lTextBounds = AdditionalPositioningOperations(lTextBounds);
		ResizeBGFromBounds(lTextBounds);
		// After resizing, the background's own bounds are merged in, so centering uses the whole
		// visible popup and not just the text.
		lTextBounds.Encapsulate(mBG.gameObject.ComputeBounds());

		// Shifts the container vertically so the combined bounds center sits on the spawner's
		// world Y.
		mPopupContainer.transform.SetLocalY(ChainsawSingleton<PopupSpawner>.Instance.transform.position.y - lTextBounds.center.y);
	}

	/// <summary>
	/// Hook for subclasses to grow or move the measured bounds before the background is fitted; the
	/// base returns them unchanged.
	/// </summary>
	protected virtual Bounds AdditionalPositioningOperations(Bounds aBounds)
	{
		return aBounds;
	}

	protected void ResizeBGFromBounds(Bounds aBounds)
	{
		float	lX = aBounds.size.x / mBGStandardBounds.size.x;
		float	lY = aBounds.size.y / mBGStandardBounds.size.y;
		// Scale is the ratio to the original bounds plus a 20% margin; text 8 wide over a standard
		// width of 4 gives 2 × 1.2 = 2.4.
		mBG.scale = new Vector2(lX * 1.2f, lY * 1.2f);
		mBG.transform.position = aBounds.center;
		// Depth is reset after the world position is set, because the bounds center can carry a Z
		// value.
		mBG.transform.SetLocalZ(0.0f);
	}
}
