/*
 * Implements a left/right arrow picker over a list of items. Move steps the index with
 * wrap-around, animates the matching arrow and calls SetIndex, which stores the index and redraws
 * the text. The generic BaseArrowSelector supplies the items, turns each into a localization key
 * with a converter, shows the translation and raises OnChanged. SetSelected and SetUnselected
 * recolor or change the font of the text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using pumpkin.display;

public abstract class AbstractBaseArrowSelector
{
	private const string TXT_ANIM = "gamemode";
	private const string LEFT_ARROW = "left_arrow";
	private const string RIGHT_ARROW = "right_arrow";
	private const string TXT = "txt";
	private const string IDLE = "idle";
	private const string CHANGE = "change";

	protected MovieClip mVisual;

	protected UIArrow mLeftArrow;
	protected UIArrow mRightArrow;

	protected int mCurrentIndex;
	protected object mData;
	protected tk2dTextMesh mTxt;

	public AbstractBaseArrowSelector(MovieClip aVisual, tk2dTextMesh aTextField)
	{
		mVisual = aVisual;
		mTxt = aTextField;
		
		GetArrows();
	}

	protected virtual void SetupText()
	{
		ChangeText();
	}

	protected void GetArrows()
	{
		mLeftArrow = new UIArrow(mVisual.getChildByName<MovieClip>(LEFT_ARROW));
		mRightArrow = new UIArrow(mVisual.getChildByName<MovieClip>(RIGHT_ARROW));
	}

	/// <summary>
	/// Overshoot lands on the opposite end rather than wrapping modulo: with 3 items, index 2 plus
	/// 1 gives 0, index 0 minus 1 gives 2, and index 1 plus 5 gives 0. A movement of 0 animates no
	/// arrow.
	/// </summary>
	public virtual void Move(int aMovement)
	{
		int newIndex = mCurrentIndex + aMovement;
		if(newIndex < 0)
			newIndex = (ItemCount-1);
		else if(newIndex >= ItemCount)
			newIndex = 0;
		
		if(aMovement > 0)
			mRightArrow.Animate();
		else if(aMovement < 0)
			mLeftArrow.Animate();

		SetIndex(newIndex);
	}

	public void OnDestroy()
	{
		mRightArrow.OnDestroy();
		mLeftArrow.OnDestroy();
	}

	/// <summary>
	/// Out-of-range indexes are ignored, which also covers an empty item list.
	/// </summary>
	public virtual void SetIndex(int aIndex)
	{
		if(aIndex < 0 || aIndex >= ItemCount)
			return;

		mCurrentIndex = aIndex;
		ChangeText();
	}

	protected virtual void ChangeText()
	{

	}

	public void SetSelected()
	{
		SetSelected(null);

	}
	/// <summary>
	/// Without a font the text turns yellow; with one only the font changes. Commit applies the
	/// change to the tk2d text mesh.
	/// </summary>
	public void SetSelected(tk2dFontData aNewFont)
	{
		if( mTxt != null && aNewFont == null)
		{
			mTxt.color = Color.yellow;
			mTxt.Commit();
		}
		else if (mTxt != null && aNewFont != null)
		{
			mTxt.font = aNewFont;
			mTxt.Commit();
		}
	}

	public void SetUnselected()
	{
		SetUnselected(null);
	}

	public void SetUnselected(tk2dFontData aNewFont)
	{
		if( mTxt != null && aNewFont == null)
		{
			mTxt.color = Color.white;
			mTxt.Commit();
		}
		else if (mTxt != null && aNewFont != null)
		{
			mTxt.font = aNewFont;
			mTxt.Commit();
		}
	}
	
	public virtual string CurrentElement
	{
		get
		{
			return string.Empty;
		}
	}

	public object Data
	{
		get 
		{
			return mData;
		}
		set
		{
			mData = value;
		}
	}

	public virtual int ItemCount
	{
		get
		{
			return 0;
		}
	}
}

public class BaseArrowSelector<T> : AbstractBaseArrowSelector
{
	private const string BAD_KEY = "BAD KEY";

	public event Action<T> OnChanged;


	protected Func<T, string> mConverter;
	protected T[] mElements;
	protected string mLocalePrefix = string.Empty;

	public BaseArrowSelector(MovieClip aVisual, T[] aElements, Func<T, string> aConverter, tk2dTextMesh aTextfield) : base(aVisual, aTextfield)
	{
		Init(aVisual, aElements, aConverter);
	}

	public BaseArrowSelector(MovieClip aVisual, List<T> aElements, Func<T, string> aConverter, tk2dTextMesh aTextfield) : base(aVisual, aTextfield)
	{
		Init(aVisual, aElements.ToArray(), aConverter);
	}

	/// <summary>
	/// SetupText runs here, after mElements and mConverter are set, because ChangeText reads both.
	/// </summary>
	protected void Init(MovieClip aVisual, T[] aElements, Func<T, string> aConverter)
	{
		mConverter = aConverter;
		mElements = aElements;
		mCurrentIndex = 0;
		SetupText();
	}

	/// <summary>
	/// OnChanged fires after the base call even when the index was out of range and left unchanged.
	/// </summary>
	public override void SetIndex (int aIndex)
	{
		base.SetIndex (aIndex);
		if(OnChanged != null)
			OnChanged(mElements[mCurrentIndex]);
	}

	/// <summary>
	/// Looks up LocalePrefix plus the converted key, and shows the key itself when the translation
	/// comes back as BAD KEY.
	/// </summary>
	protected override void ChangeText()
	{
		base.ChangeText();

		string key = mConverter(mElements[mCurrentIndex]);
		string translation = I2.Loc.LocalizationManager.GetTermTranslation(LocalePrefix+key);
		if(mTxt != null)
		{
			mTxt.text = translation == BAD_KEY ? key : translation;
			mTxt.Commit();
		}
	}

	/// <summary>
	/// Resets to the first element, redraws and raises OnChanged.
	/// </summary>
	public void ChangeElementSet(T[] aElements)
	{
		mElements = aElements;
		mCurrentIndex = 0;
		ChangeText();
		if(OnChanged != null)
			OnChanged(mElements[mCurrentIndex]);
	}

	public void ChangeElementSet(List<T> aElements)
	{
		ChangeElementSet(aElements.ToArray());
	}

	public T[] Elements
	{
		get
		{
			return mElements;
		}
	}

	public T CurrentUnconvertedElement
	{
		get
		{
			return mElements[mCurrentIndex];
		}
	}

	public override string CurrentElement
	{
		get
		{
			return mConverter(mElements[mCurrentIndex]);
		}
	}

	public override int ItemCount
	{
		get
		{
			return mElements.Length;
		}
	}

	public string LocalePrefix
	{
		get{return mLocalePrefix;}
		// Setting the prefix redraws the text at once.
		set
		{
			mLocalePrefix = value;
			ChangeText();
		}
	}
}
