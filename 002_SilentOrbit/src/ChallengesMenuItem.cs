/*
 * Runs a horizontal carousel of challenge entries. Entries are collected from children, sorted by
 * object name, and inactive ones are dropped. Each step away from the centred entry shrinks it and
 * darkens it. A horizontal move changes mIndex and tweens every entry's scale and colour plus this
 * object's position, and further input is ignored until the position tween completes. Confirming
 * targets the centred entry's map unless that entry is locked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Smooth.Collections;

public class ChallengesMenuItem : AbstractMenuItem
{
	private const float TIME_FOR_TWEEN = 0.25f;

	/// <summary>
	/// For an item d steps from the centre, scale is 1 - 0.25d and brightness is 1 - 0.30d; d = 2
	/// gives 0.5 and 0.4.
	/// </summary>
	private float distanceBetweenItems = 11.5f;
	private float scaleBetweenItems = 0.25f;
	private float colorChangeBetweenItems = -0.30f;

	/// <summary>
	/// Ordered by object name, which sets the left-to-right order.
	/// </summary>
	private List<ChallengeSubItem> mItems;
	/// <summary>
	/// Cached so that tweens can start from each item's current colour.
	/// </summary>
	private Dictionary<ChallengeSubItem, ChangeAllTk2dColor> mColorers;

	/// <summary>
	/// Index in mItems
	/// </summary>
	private int mIndex;

	/// <summary>
	/// True from the start of a move until OnTweenComplete; HorizontalMove ignores input during
	/// that time.
	/// </summary>
	private bool mTweening;
	/// <summary>
	/// Captured before base.Awake, and ForceToIndex offsets from this position.
	/// </summary>
	private Vector3 mStartLocalPos;

	protected override void Awake()
	{
		mStartLocalPos = transform.localPosition;

		base.Awake();
	}

	/// <summary>
	/// The list is built only once. Later calls refresh the texts and drop items that are no longer
	/// active in the hierarchy, iterating backwards so that RemoveAt keeps the remaining indices
	/// valid.
	/// </summary>
	public void InitializeItems()
	{
		if(mItems == null || mItems.Count == 0)
		{
			mItems = new List<ChallengeSubItem>(GetComponentsInChildren<ChallengeSubItem>(true));
			mItems.Sort(delegate(ChallengeSubItem item, ChallengeSubItem subItem){ return item.name.CompareTo(subItem.name);});
		}

		// Initialize status txt fields
		for(int i = mItems.Count - 1; i >= 0; i--)
		{
			ChallengeSubItem lItem = mItems[i];
			if(lItem.gameObject.activeInHierarchy)
			{
				lItem.FillTxtFields();
			}
			else
			{
				mItems.RemoveAt(i);
			}
		}
	}

	protected override void Start()
	{
		base.Start();

		InitializeItems();

		mColorers = new Dictionary<ChallengeSubItem, ChangeAllTk2dColor>();

		for(int i = 0; i < mItems.Count; i++)
		{
			ChallengeSubItem lItem = mItems[i];

			ChangeAllTk2dColor lChanger = lItem.GetComponent<ChangeAllTk2dColor>();
			mColorers.Add(lItem, lChanger);

			// Offsetting position of item
			lItem.transform.localPosition = new Vector3(distanceBetweenItems * i, 0f, 0f);

			// Increase brightness of item
			float lFinalOffset = 1f + (colorChangeBetweenItems * i);

			Color lColor = new Color(lFinalOffset, lFinalOffset, lFinalOffset, 1f);

			lChanger.ChangeColor(lColor);

			// Decrease scale of item
			float lFinalScale = 1f - scaleBetweenItems * i;

			lItem.transform.localScale = new Vector3(lFinalScale, lFinalScale, 1f);
		}

		SetToCurrentlyPlayed();
	}

	/// <summary>
	/// Only a current map whose scene name contains "Permadeath" moves the carousel; when no item
	/// matches, index 0 is used.
	/// </summary>
	public void SetToCurrentlyPlayed()
	{
		if(DataManager.Instance.CurrentMap == null)
		{
			return;
		}

		string lCurrentMapName = DataManager.Instance.CurrentMap.mapScene;

		if(lCurrentMapName.Contains("Permadeath"))
		{
			int lIndex = 0;

			for(int i = 0; i < mItems.Count; i++)
			{
				if(mItems[i].sceneName == lCurrentMapName)
				{
					lIndex = i;

					break;
				}
			}

			ForceToIndex(lIndex);
		}
	}

	/// <summary>
	/// Snaps without tweening. For example, index 2 moves this object 23 to the left of its start
	/// position.
	/// </summary>
	private void ForceToIndex(int aIndex)
	{
		mIndex = aIndex;

		transform.localPosition = mStartLocalPos + new Vector3(aIndex * -distanceBetweenItems, 0f, 0f);

		// Forcing sizing of elements

		List<ChallengeSubItem> lFirst = mItems.GetRange(0, mIndex);
		List<ChallengeSubItem> lSecond = mItems.GetRange(mIndex, mItems.Count - mIndex);

		lFirst.Reverse();

		ForceList(lFirst, 1);

		ForceList(lSecond, 0);
	}

	private void ForceList(List<ChallengeSubItem> aList, int aOffset)
	{
		for(int i = 0; i < aList.Count; i++)
		{
			ChallengeSubItem lItem = aList[i];

			ChangeAllTk2dColor lChanger = lItem.GetComponent<ChangeAllTk2dColor>();

			// Increase brightness of current item
			float lFinalOffset = 1f + (colorChangeBetweenItems * (i + aOffset));

			Color lColor = new Color(lFinalOffset, lFinalOffset, lFinalOffset, 1f);

			lChanger.ChangeColor(lColor);

			// Decrease scale of current item
			float lFinalScale = 1f - scaleBetweenItems * (i + aOffset);

			lItem.transform.localScale = new Vector3(lFinalScale, lFinalScale, 1f);

			// Replacing on z
			lItem.transform.SetZ(i + aOffset);
		}
	}

	public override void OnMenuShown()
	{
		InitializeItems();

		// Initialize status txt fields
		if(mItems == null)
		{
			return;
		}

		mItems.ForEach(item => item.OnMenuShown());
	}

	public override void Select()
	{
		mIsSelected = true;
	}

	public override void Unselect()
	{
		mIsSelected = false;
	}

	/// <summary>
	/// CurrentMap is assigned after the transition starts; ChallengesMenu reads it only in
	/// OnTransitionShownForGame.
	/// </summary>
	public override void OnConfirmSelection(AbstractControls aControls)
	{
		ChallengeSubItem lItem = mItems[mIndex];

		if(!lItem.Locked)
		{
			mMenu.ShowTransitionToGame();

			DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(lItem.sceneName);
		}
		else
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
		}
	}

	public override void HorizontalMove(int aMove)
	{
		base.HorizontalMove(aMove);

		// Rejects moves past either end and moves made during a tween. mIndex changes before
		// ApplyTweening, so the tween uses the new centre.
		if((mIndex <= 0 && aMove < 0) || (mIndex >= mItems.Count - 1 && aMove > 0) || mTweening)
		{
			return;
		}

		mIndex += aMove;

		ApplyTweening(aMove);

		AudioController.Play(ESound.Next2.ToString());
	}

	private void ApplyTweening(int aMove)
	{
		// Moving right (aMove 1) shifts this object by -11.5.
		float lChange = distanceBetweenItems * -aMove;

		List<ChallengeSubItem> lFirst = mItems.GetRange(0, mIndex);
		List<ChallengeSubItem> lSecond = mItems.GetRange(mIndex + 1, mItems.Count - (mIndex + 1));

		// We don't want the list sorted, but sorted oppositely, so reverse first
		lFirst.Reverse();

		// Tween the children that will be further from the middle to the left

		TweenList(lFirst, 1, aMove > 0);

		// When aMove is positive, items left of the new centre get colorChangeBetweenItems added,
		// making them 0.30 darker, and items on the right get it subtracted, making them 0.30
		// brighter. A negative move does the reverse. Each change is relative to the item's
		// current colour.
		TweenList(lSecond, 1, aMove < 0);

		ChallengeSubItem lItem = mItems[mIndex];

		// Tween the scale of it
		iTween.ScaleTo(lItem.gameObject, iTween.Hash("x", 1, "y", 1, "time", TIME_FOR_TWEEN, "easetype", iTween.EaseType.linear));

		// Tween the color of it and reset its Z offset
		iTween.ValueTo(lItem.gameObject, iTween.Hash("from", mColorers[lItem].Color, "to", new Color(1f, 1f, 1f), "time", TIME_FOR_TWEEN, "easetype", iTween.EaseType.linear, "onupdate", "ChangeColor"));
		lItem.transform.SetZ(0f);

		// Tween self to its new position
		iTween.MoveBy(gameObject, iTween.Hash("x", lChange, "time", TIME_FOR_TWEEN, "easetype", iTween.EaseType.linear, "oncomplete", "OnTweenComplete"));

		mTweening = true;
	}

	private void TweenList(List<ChallengeSubItem> aList, int aOffset, bool aBrighten)
	{
		for(int i = 0; i < aList.Count; i++)
		{
			ChallengeSubItem lItem = aList[i];

			// Rescale subitem
			float lFinalScale = 1f - scaleBetweenItems * (i + aOffset);

			iTween.ScaleTo(lItem.gameObject, iTween.Hash("x", lFinalScale, "y", lFinalScale, "time", TIME_FOR_TWEEN, "easetype", iTween.EaseType.linear)); 

			// Change colors
			iTween.ValueTo(lItem.gameObject, iTween.Hash("from", mColorers[lItem].Color, "to", GetNewColorWithOffset(aBrighten ? colorChangeBetweenItems : -colorChangeBetweenItems, mColorers[lItem].Color), "time", TIME_FOR_TWEEN, "easetype", iTween.EaseType.linear, "onupdate", "ChangeColor"));

			// Reorder
			lItem.transform.SetZ(i + 1);
		}
	}

	private Color GetNewColorWithOffset(float aOffset, Color aOriginal)
	{
		// The three-argument Color constructor sets alpha to 1.
		Color lColor = new Color(aOriginal.r + aOffset, aOriginal.g + aOffset, aOriginal.b + aOffset);

		return lColor;
	}

	private void OnTweenComplete()
	{
		mTweening = false;
	}
}
