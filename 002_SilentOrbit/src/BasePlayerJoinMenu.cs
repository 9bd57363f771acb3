/*
 * Builds the join slots from numbered children. For each index from 1 to nbrSlots, it pairs the
 * movie clip named "player_" plus the index with the child object named "Name" plus the index,
 * initialises that nametag, and passes both to CreateSlot.
 */
using pumpkin.display;
using UnityEngine;

public class BasePlayerJoinMenu : BaseCharacterSelectionMenu
{
	protected override void SetupSlots()
	{
		base.SetupSlots();

		for(int i = 1; i <= nbrSlots; i++)
		{
			MovieClip lSlotMC = mVisual.getChildByName<MovieClip>(PLAYER_SLOT_PREFIX + i);
			NameTagHandler lNameTag = GameObjectExtensions.GetChildByName(gameObject, "Name" + i).GetComponent<NameTagHandler>();
			lNameTag.Init();
			
			mSlots.Add(CreateSlot(lSlotMC, lNameTag));
		}
	}

	protected virtual BasePlayerJoinSlot CreateSlot(MovieClip aSlotVisual, NameTagHandler aNameTag)
	{
		return null;
	}

	public int NbrPlayers
	{
		get
		{
			// Counts the slots that are not empty; IsEmpty and IsReady both derive from this
			// count.
			return mSlots.FindAll((slot)=> !(slot as BasePlayerJoinSlot).IsEmpty).Count;
		}
	}

	protected override bool IsEmpty
	{
		get
		{
			return NbrPlayers == 0;
		}
	}

	protected bool IsReady
	{
		get
		{
			return NbrPlayers > 0;
		}
	}
}
