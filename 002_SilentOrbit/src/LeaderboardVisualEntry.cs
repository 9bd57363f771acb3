/*
 * One leaderboard row whose text meshes, sorted by object name, are addressed as columns by index.
 * A row is selectable only while it is linked to a non-null leaderboard entry, and confirming any
 * row restarts the map through the owning menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardVisualEntry : AbstractMenuItem
{
	private List<tk2dTextMesh> mColumns;

	private LeaderboardEntry mLinkedEntry;

	protected override void Awake()
	{
		base.Awake();
		this.mColumns = new List<tk2dTextMesh>(base.GetComponentsInChildren<tk2dTextMesh>());
		// Sorting by name makes the column order independent of hierarchy order.
		this.mColumns.Sort((tk2dTextMesh tm1, tk2dTextMesh tm2) => tm1.name.CompareTo(tm2.name));
		// Rows start unselectable until the LinkedEntry setter receives an entry.
		this.mIsSelectable = false;
	}

	public void SetColumn(int aIndex, string aData)
	{
		this.mColumns[aIndex].ValidateAndChangeText(aData);
		this.mColumns[aIndex].Commit();
	}

	public void ClearColumns()
	{
		foreach (tk2dTextMesh current in this.mColumns)
		{
			current.text = string.Empty;
			current.Commit();
		}
	}

	public override void OnConfirmSelection(AbstractControls aControls)
	{
		AbstractLeaderboardMenu abstractLeaderboardMenu = this.mMenu as AbstractLeaderboardMenu;
		abstractLeaderboardMenu.Restart();
	}

	public override void OnMouseEnter()
	{
	}

	public override void Select()
	{
	}

	/// <summary>
	/// Resets each non-null column to white; Select and OnMouseEnter are empty.
	/// </summary>
	public override void Unselect()
	{
		for (int i = 0; i < this.mColumns.Count; i++)
		{
			tk2dTextMesh tk2dTextMesh = this.mColumns[i];
			if (tk2dTextMesh != null)
			{
				tk2dTextMesh.color = Color.white;
			}
		}
	}

	public void SetAsPlayerEntry(tk2dFontData aFontData)
	{
		foreach (tk2dTextMesh current in this.mColumns)
		{
			current.font = aFontData;
			current.Commit();
		}
	}

	public LeaderboardEntry LinkedEntry
	{
		get
		{
			return this.mLinkedEntry;
		}
		set
		{
			this.mLinkedEntry = value;
			this.mIsSelectable = !(this.mLinkedEntry == null);
		}
	}
}
