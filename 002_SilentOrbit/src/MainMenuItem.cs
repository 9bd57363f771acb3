/*
 * Base class for wheel entries: it ignores hover, accepts a mouse click only on the current item,
 * and adds a kickback scale effect to the item's slot on confirm.
 */
using UnityEngine;

public class MainMenuItem : AbstractMenuItem
{
	public override void OnMouseEnter()
	{

	}

	protected override void OnMouseUpAsButton()
	{
		if (mMenu.CurrentItem == this) 
		{
			base.OnMouseUpAsButton();
		}
	}

	public override void OnConfirmSelection(AbstractControls aControls)
	{
		base.OnConfirmSelection(aControls);
		// parent.parent is the slot, because FillWithOffset parents items under the slot's
		// TextMesh child.
		EffectKickbackScaleElastic.AddEffect(transform.parent.parent.gameObject, 0.15f, 0.15f, 0.15f);
	}
}
