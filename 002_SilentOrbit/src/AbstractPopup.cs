/*
 * Base behaviour for a popup object. Show stores the callback and extra data, chooses which
 * controls the popup answers to, and sets OverriddenControls on every registered controls object.
 * While the popup is shown, Update calls the HandlePopupCondition hook each frame so subclasses
 * can watch for input. Hide runs HideLogic, which resets every controls object and then invokes
 * the stored callback with the controls that closed the popup, before HideVisual destroys it.
 * Subclasses fire OnPopupShown and OnPopupHidden through PopupShown and PopupHidden, which drop
 * all subscribers after one raise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbstractPopup : ChainsawBehaviour
{
	protected tk2dTextMesh[] mTextMeshes;

	protected bool mShown;

	protected Action<AbstractControls> mCallback;

	protected List<AbstractControls> mControls;

	protected object[] mAdditionalData;

	public event Action OnPopupHidden;

	public event Action OnPopupShown;

	protected virtual void Awake()
	{
		// Text meshes are gathered once, from the child named "Texts"; GetTextMesh searches only
		// this array, so meshes added later are not found.
		mTextMeshes = GameObjectExtensions.GetChildByName(base.gameObject, "Texts").GetComponentsInChildren<tk2dTextMesh>();
		// The popup survives scene loads, so it lives until Hide or ForceHide destroys it.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public virtual void Show(EPopupTypes aType, Action<AbstractControls> aCallback, AbstractControls aControls, object[] aAdditionalData)
	{
		mCallback = aCallback;
		mAdditionalData = aAdditionalData;
		// Controls are wrapped before SetupPopup so subclasses can read mControls there; mShown is
		// set last, so Update starts checking only after setup.
		WrapControls(aControls);
		SetupPopup(aType);
		mShown = true;
	}

	public void ForceHide()
	{
		// ForceHide bypasses the overridable HideVisual and destroys the object at once, and the
		// callback receives null instead of controls.
		HideLogic(null);
		mShown = false;
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	protected void Hide(AbstractControls aControls)
	{
		HideLogic(aControls);
		mShown = false;
		HideVisual();
	}

	protected virtual void HideVisual()
	{
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	protected void PopupShown()
	{
		ActionExtensions.Raise(this.OnPopupShown);
		// Subscribers are cleared after one raise, so each listener hears the event at most once.
		this.OnPopupShown = null;
	}

	protected void PopupHidden()
	{
		ActionExtensions.Raise(this.OnPopupHidden);
		this.OnPopupHidden = null;
	}

	protected virtual void HideLogic(AbstractControls aControls)
	{
		ClearControls();
		// Controls are reset before the callback runs, so the callback sees them already released.
		ActionExtensions.Raise(mCallback, aControls);
	}

	/// <summary>
	/// Resets every registered controls object, not only mControls, which undoes the override set
	/// in SetupPopup.
	/// </summary>
	protected void ClearControls()
	{
		List<AbstractControls> allControls = ControlsManager.Instance.AllControls;
		for (int i = 0; i < allControls.Count; i++)
		{
			allControls[i].OverriddenControls = false;
			allControls[i].ClearControls();
			allControls[i].ClearMovement();
		}
	}

	protected virtual void SetupPopup(EPopupTypes aType)
	{
		List<AbstractControls> allControls = ControlsManager.Instance.AllControls;
		for (int i = 0; i < allControls.Count; i++)
		{
			allControls[i].OverriddenControls = true;
		}
	}

	protected void WrapControls(AbstractControls aControls)
	{
		if (aControls == null)
		{
			// With no specific controls, the popup shares the manager's live list rather than a
			// copy.
			mControls = ControlsManager.Instance.AllControls;
			return;
		}
		mControls = new List<AbstractControls>();
		mControls.Add(aControls);
	}

	protected void SetTextMeshText(string aTextMeshName, string aLocalizedText)
	{
		tk2dTextMesh textMesh = GetTextMesh(aTextMeshName);
		if (textMesh == null)
		{
			Debug.LogError("AbstractPopup - SetTextMeshText - You are trying to set the text on a textmesh that doesn't exist.");
			return;
		}
		textMesh.text = aLocalizedText;
		textMesh.Commit();
	}

	protected tk2dTextMesh GetTextMesh(string aTextMeshName)
	{
		// Returns the first mesh whose GameObject name matches exactly, or null if none does.
		tk2dTextMesh result = null;
		for (int i = 0; i < mTextMeshes.Length; i++)
		{
			if (mTextMeshes[i].name == aTextMeshName)
			{
				result = mTextMeshes[i];
				break;
			}
		}
		return result;
	}

	private void Update()
	{
		if (mShown)
		{
			HandlePopupCondition();
		}
	}

	/// <summary>
	/// Empty hook that runs every frame, but only while mShown is true.
	/// </summary>
	protected virtual void HandlePopupCondition()
	{
	}
}
