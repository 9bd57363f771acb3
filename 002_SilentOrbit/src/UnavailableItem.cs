/*
 * A disabled wheel entry. It stays gray whether selected or not, plays a refusal sound instead of
 * acting on confirm, and repaints its slot sprite gray every frame while keeping that sprite's
 * alpha.
 */
using UnityEngine;

public class UnavailableItem : MainMenuItem 
{
	protected override void Start()
	{
		base.Start();
		mTextField.color = Color.gray;
		mTextField.Commit();
		// Only the alpha follows the parent, so the gray set here is not overwritten.
		GetComponent<Tk2dUpdateColorToParent>().updateOnlyAlpha = true;
	}
	
	public override void OnConfirmSelection(AbstractControls aControls)
	{
        // Base is not called, so there is no kickback effect and no action.
        AudioController.Play(ESound.SelectDisabled.ToString());
	}
	
	public override void Select()
	{
		mTextField.color = Color.gray;
		mTextField.Commit();
	}

	public override void Unselect()
	{
		mTextField.color = Color.gray;
		mTextField.Commit();
	}

	private void LateUpdate()
	{
		// The item has no slot while FillWithOffset has it detached.
		if (transform.parent == null || transform.parent.parent == null)
		{
            return;
        }     

		// Runs in LateUpdate so the slot sprite two levels up ends each frame gray at its current
		// alpha.
		tk2dSprite lSprite = transform.parent.parent.GetComponent<tk2dSprite>();
		Color lColor = Color.gray;
		lColor.a = lSprite.color.a;
		lSprite.color = lColor;		
	}
}
