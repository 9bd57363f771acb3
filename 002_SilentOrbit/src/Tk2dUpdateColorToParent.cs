/*
 * Each late update, also in edit mode, copies the color of the tk2dSprite two levels up onto this
 * object's sprite and text mesh. With updateOnlyAlpha set, each keeps its own RGB and takes only
 * that alpha; the text mesh is committed to apply it.
 */
using UnityEngine;


[ExecuteInEditMode]
public class Tk2dUpdateColorToParent : ChainsawBehaviour
{
	public	bool			updateOnlyAlpha	= false;
	tk2dSprite				mParent;
	tk2dSprite				mSprite;
	tk2dTextMesh			mText;

	void Start()
	{
		mSprite= GetComponent<tk2dSprite>();
		mText = GetComponent<tk2dTextMesh>();
	}

	void LateUpdate()
	{
		if( transform.parent == null
		|| transform.parent.parent == null)
		{
			return;
		}

		tk2dSprite	lParent = transform.parent.parent.GetComponent<tk2dSprite>();
		if( lParent == null)
		{
			return;
		}	

		Color lColor = lParent.color;
		if(mSprite != null)
		{
			if (updateOnlyAlpha) lColor = mSprite.color;
			lColor.a = lParent.color.a;
			mSprite.color = lColor;
		}
		if(mText != null)
		{
			if (updateOnlyAlpha) lColor = mText.color;
			lColor.a = lParent.color.a;
			mText.color = lColor;
			mText.Commit();
		}
	}
}
