/*
 * Keeps a name tag's text up to date. Init caches the background sprite, its starting width and
 * the first child text mesh. Update then re-applies the text through ValidateAndChangeText
 * whenever it differs from the last applied value. Select and Deselect swap between the golden and
 * standard fonts.
 */
using System;
using UnityEngine;


public class NameTagHandler : ChainsawBehaviour
{
	private tk2dTextMesh mTxt;

	private tk2dSprite mNametagBg;

	private float mOriginalWidth;

	private string mLastText = string.Empty;

	public void Init()
	{
		mNametagBg = GetComponent<tk2dSprite>();
		mOriginalWidth = mNametagBg.GetBounds().size.x;
		mTxt = GetComponentsInChildren<tk2dTextMesh>(true)[0];
		mLastText = mTxt.text;
	}

	private void Update()
	{
		// Before Init runs, mTxt is null, so Update does nothing.
		if (mLastText == null || mTxt == null)
		{
			return;
		}
		if (!mLastText.Equals(mTxt.text))
		{
			ChangeName(mTxt.text);
		}
	}

	public void ChangeName(string aName)
	{
		mTxt.ValidateAndChangeText(aName);
		mLastText = mTxt.text;
	}

	public void Select()
	{
		mTxt.font = Fonts.GoldenFont;
		mTxt.Commit();
	}

	public void Deselect()
	{
		mTxt.font = Fonts.StandardFont;
		mTxt.Commit();
	}

	private void ResizeBackground()
	{
		float x = mTxt.GetEstimatedMeshBoundsForString(mTxt.text).size.x;
		// Pads the text width by a quarter: text 40 wide becomes 50, and with an original width of
		// 100 the sprite's x scale becomes 0.5.
		float paddedWidth = x + x * 0.25f;
		float scaleX = paddedWidth / mOriginalWidth;
		Vector3 scale = new Vector3(scaleX, mNametagBg.scale.y, mNametagBg.scale.z);
		mNametagBg.scale = scale;
	}
}
