/*
 * A join slot where cancel on a filled slot leaves, except the first player's slot, whose leave
 * takes the whole menu back instead.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using Smooth.Slinq;
using Smooth.Pools;

public class PlayerJoinMultiSlot : BasePlayerJoinSlot
{
	public PlayerJoinMultiSlot (MovieClip aSlot, BaseCharacterSelectionMenu aMenu) : base(aSlot, aMenu)
	{}
	
	protected override void  UpdateControls ()
	{
		base.UpdateControls ();
		
		if (mControls.Cancel && !mIsEmpty)
		{
			Leave();
		}
	}
	
	public override void  Leave ()
	{
		if (isFirst)
		{
			mMenu.GoBack();
		}
		else
		{
			base.Leave();
		}
	}
}
