/*
 * Lays out a centred row of button prompts for confirm, cancel, create-lobby and refresh, each an
 * icon plus a text. SetTexts localises and upper-cases the terms, hides groups whose text is empty
 * and re-centres the row. Update watches every control scheme; when a different scheme gets input,
 * all icons switch to that scheme's keys or buttons and the row is re-centred. Instance is set in
 * Awake and used by ButtonGroup to re-parent shown groups.
 */
using UnityEngine;
using System.Linq;
using I2.Loc;
using System;
using Smooth.Slipo;

public class ControlsVisual : ChainsawBehaviour
{
	const float SPACE_BETWEEN_GROUPS = 0.6f;
	
	const string EMPTY_STR = "";
	const string CANCEL = "Cancel";
	const string CONFIRM = "Confirm";
	const string CREATE = "CreateLobby";
	const string REFRESH = "Refresh";
	
	const string ESCAPE = "esc";
	const string R_KEY = "RKey";
	const string N_KEY = "NKey";
	const string SPACEBAR = "space";
	
	const string B_BUTTON = "BButton";
	const string A_BUTTON = "AButton";
	const string X_BUTTON = "XButton";
	const string Y_BUTTON = "YButton";
	
	/// <summary>
	/// Pairs a "Sprite" icon and a "Text" label under one parent and places them relative to each
	/// other.
	/// </summary>
	public class ButtonGroup
	{
		const string TEXT_STR = "Text";
		const string SPRITE_STR = "Sprite";
		
		tk2dTextMesh mText;
		tk2dSprite mSprite;
		GameObject mParent;
		
		bool mAlignLeft;
		
		public ButtonGroup(GameObject aParent, bool aAlignLeft)
		{
			mAlignLeft = aAlignLeft;
			mParent = aParent;
			mText = mParent.GetChildByName(TEXT_STR).GetComponent<tk2dTextMesh>();
			mSprite = mParent.GetChildByName(SPRITE_STR).GetComponent<tk2dSprite>();
		}
		
		public void SetText(string aText)
		{
			mText.text = aText;
			// Committing first makes the mesh bounds match the new text before alignment measures
			// them.
			mText.Commit();
			
			if (!string.IsNullOrEmpty(aText))
			{
				if (mAlignLeft)
				{
					AlignLeft();
				}
				else
				{
					AlignRight();
				}
				
				// Shown groups are parented under the bar. Empty ones are detached and
				// deactivated, so NewCenterEverything skips them.
				mParent.transform.parent = ControlsVisual.Instance.transform;
			}
			else
			{
				mParent.transform.parent = null;
			}
			
			mParent.SetActive(!string.IsNullOrEmpty(aText));
		}
		
		public void SetSprite(string aSprite)
		{
			mSprite.SetSprite(aSprite);
			
			if (mAlignLeft)
			{
				AlignLeft();
			}
			else
			{
				AlignRight();
			}
		}
		
		void AlignLeft()
		{
			Bounds parentBounds = Parent.ComputeBounds();
			Bounds spriteBounds = mSprite.gameObject.ComputeBounds();
			
			// scale times parent width equals the sprite width, so the icon sits at its own width
			// and the text 0.2 beyond. Example: parent 4 wide, sprite 1 wide put the icon at 1 and
			// the text at 1.2.
			float scale = spriteBounds.size.x / parentBounds.size.x;
			
			Vector3 newPos = new Vector3(parentBounds.size.x * scale, mSprite.transform.localPosition.y, mSprite.transform.localPosition.z);
			mSprite.transform.localPosition = newPos;
		
			newPos.Set(parentBounds.size.x * scale + 0.2f, mSprite.transform.localPosition.y, mSprite.transform.localPosition.z);
			mText.transform.localPosition = newPos;
		}
		
		void AlignRight()
		{
			Bounds textBounds = mText.gameObject.ComputeBounds();
			
			// Icon goes one text-width left of the origin, text 0.2 right of the icon.
			Vector3 newSpritePos = new Vector3(-textBounds.size.x, mSprite.transform.localPosition.y, mSprite.transform.localPosition.z);
			mSprite.transform.localPosition = newSpritePos;
		
			newSpritePos.Set(-textBounds.size.x + 0.2f, mSprite.transform.localPosition.y, mSprite.transform.localPosition.z);
			mText.transform.localPosition = newSpritePos;
		}
		
		public tk2dSprite Sprite
		{
			get { return mSprite; }
		}
		
		public GameObject Parent
		{
			get { return mParent; }
		}
		
		public tk2dTextMesh Text
		{
			get { return mText; }
		}
		
		public Bounds Bounds
		{
			get { return Parent.ComputeBounds(); }
		}
	}
	
	private static ControlsVisual mInstance;
	
	Vector3 mStartPos;
	ButtonGroup mCancel;
	ButtonGroup mConfirm;
	ButtonGroup mRefresh;
	ButtonGroup mCreate;
	
	AbstractControls[] mControls;
	Type mCurrentActiveControlType;

	public static ControlsVisual Instance
	{
		get { return mInstance; }
	}
	
	Vector2 mOffset;
	Vector2 mButtonsOffset;
	
	ButtonGroup[] mButtons;
	
	void Awake()
	{
		mInstance = this;
		
		mCancel = new ButtonGroup(gameObject.GetChildByName(CANCEL), true);
		mConfirm = new ButtonGroup(gameObject.GetChildByName(CONFIRM), true);
		mRefresh = new ButtonGroup(gameObject.GetChildByName(REFRESH), true);
		mCreate = new ButtonGroup(gameObject.GetChildByName(CREATE), true);
		// This order is the left-to-right order NewCenterEverything uses.
		mButtons = new ControlsVisual.ButtonGroup[] {mConfirm, mCancel, mCreate, mRefresh};
		
		mRefresh.SetText(string.Empty);
		mCreate.SetText(string.Empty);
		mCancel.SetText(string.Empty);
		mConfirm.SetText(string.Empty);
		
		// The scheme list is copied once, so ControlsManager.Instance must exist when this Awake
		// runs.
		mControls = ControlsManager.Instance.AllControls.ToArray();
	}
	
	public void SetTexts(string aConfirm, string aCancel, Vector2 aOffset)
	{
		SetTexts(aConfirm, aCancel, string.Empty, string.Empty, aOffset);
	}
	
	public void SetTexts(string aConfirm, string aCancel, string aRefresh, string aNew, Vector2 aOffset)
	{
		SetTexts(aConfirm, aCancel, aRefresh, aNew, aOffset, aOffset);
	}
	
	public void SetTexts(string aConfirm, string aCancel, string aRefresh, string aNew, Vector2 aOffset, Vector2 aButtonsOffset)
	{
		transform.SetLocalX(0);
		mOffset = aOffset;
		mButtonsOffset = aButtonsOffset;
		
		// Terms are translated and upper-cased before SetText decides whether the group is shown.
		mCreate.SetText(LocalizationManager.GetTermTranslation(aNew, false).ToUpper());
		mRefresh.SetText(LocalizationManager.GetTermTranslation(aRefresh, false).ToUpper());
		mCancel.SetText(LocalizationManager.GetTermTranslation(aCancel, false).ToUpper());
		mConfirm.SetText(LocalizationManager.GetTermTranslation(aConfirm, false).ToUpper());
		
		NewCenterEverything();
	}
	
	public void SetTexts(string aConfirm, string aCancel)
	{
		SetTexts(aConfirm, aCancel, Vector2.zero);
	}
	
	void NewCenterEverything()
	{
		transform.SetX(0);
		
		Bounds result;
		result = new Bounds();
		
		// Each active group is placed at the width gathered so far, plus 0.6 for every array index
		// after the first, then added to the running box.
		for (int i = 0; i < mButtons.Length; i++)
		{
			ButtonGroup buttonToEncapsulate = mButtons[i];
			if (!buttonToEncapsulate.Parent.activeInHierarchy) continue;
			
			buttonToEncapsulate.Parent.transform.localPosition = new Vector3(result.size.x + (i > 0 ? SPACE_BETWEEN_GROUPS : 0f), 0);
			result.Encapsulate(buttonToEncapsulate.Bounds);
		}
		
		// Shifting left by half the total width centres the row; mOffset.x then moves it sideways.
		transform.SetLocalX(-result.size.x / 2f + (0.7795007f) + mOffset.x);
	}
	
	public void Hide()
	{
		SetTexts(string.Empty, string.Empty);
	}
	
	void Update()
	{
		// Get current control type
		AbstractControls usedControls = null;
		// The first scheme reporting input wins this frame; with no input nothing changes.
		foreach (AbstractControls controls in mControls)
		{
			if (controls.IsAnythingDownTouched)
			{
				usedControls = controls;
				break;
			}
		}
		
		// Icons are swapped only when the scheme type changes, not on every press.
		if (usedControls != null && mCurrentActiveControlType != usedControls.GetType())
		{
			mCurrentActiveControlType = usedControls.GetType();
			ChangeSprite(mCurrentActiveControlType);
		}
	}
	
	void ChangeSprite(Type aControlsType)
	{
		if (aControlsType == typeof(KeyboardControls))
		{
			mCancel.SetSprite(ESCAPE);
			mConfirm.SetSprite(SPACEBAR);
			mCreate.SetSprite(N_KEY);
			mRefresh.SetSprite(R_KEY);
		}
		else if (aControlsType == typeof(GamepadControls))
		{
			mCancel.SetSprite(B_BUTTON);
			mConfirm.SetSprite(A_BUTTON);
			mCreate.SetSprite(X_BUTTON);
			mRefresh.SetSprite(Y_BUTTON);
		}
		else if (aControlsType == typeof(SteamControllerControls))
		{
			
		}
		
		// Icon widths differ between schemes, so the row is re-centred after each swap.
		NewCenterEverything();
	}

	public void ForceToType(AbstractControls aNewControls)
	{
		// Sets icons before any input arrives; later input from another scheme still switches
		// them.
		mCurrentActiveControlType = aNewControls.GetType();
		ChangeSprite(mCurrentActiveControlType);
	}
}
