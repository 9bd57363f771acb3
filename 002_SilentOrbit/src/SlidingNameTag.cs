/*
 * Slides a name tag between a hidden local position and a shown position offset sideways by the
 * content's width. Start must run first, since it caches the text mesh and the "Content" child.
 * Show and Hide tween and skip a repeated request. ForceShow and ForceHide jump there at once.
 * mShown is the shared state that lets each pair undo the other.
 */
using UnityEngine;

public class SlidingNameTag : ChainsawBehaviour
{
	public Vector3 hiddenLocalPosition;
	public bool movingLeft;
	
	bool mShown;
	tk2dTextMesh mTextMesh;
	protected GameObject mContent;
	
	void Start ()
	{
		transform.localPosition = hiddenLocalPosition;
		mTextMesh = GetComponentInChildren<tk2dTextMesh>();
		mContent = gameObject.GetChildByName("Content");
	}

	public void ForceShow(string aUserName)
	{
		mShown = true;
		mTextMesh.ValidateAndChangeText(aUserName);
		mTextMesh.Commit();
		Vector3 posOffsetForContent = GetPositionOffsetForContent();
		transform.localPosition = hiddenLocalPosition + (movingLeft ? -posOffsetForContent : posOffsetForContent);
	}

	public void ForceHide()
	{
		mShown = false;
		transform.localPosition = hiddenLocalPosition;
	}
	
	/// <summary>
	/// Stops any running tween first, so a slide already under way cannot fight the new one.
	/// </summary>
	public void Show(string aUserName)
	{
		if (mShown)
		{
			return;
		}
		
		mTextMesh.ValidateAndChangeText(aUserName);
		mTextMesh.Commit();
		
		// The text is resized before the bounds are measured, so the slide distance matches the
		// new name's width.
		mTextMesh.GetComponent<AutoResizingText>().HandleResize();
		
		Vector3 posOffsetForContent = GetPositionOffsetForContent();
		
		Vector3 pos = hiddenLocalPosition + (movingLeft ? -posOffsetForContent : posOffsetForContent);	
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", pos, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		
		mShown = true;
	}
	
	public void Hide()
	{
		if (!mShown)
		{
			return;
		}
		
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", hiddenLocalPosition, "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
		
		mShown = false;
	}

	/// <summary>
	/// Scales the content bounds by this tag's local scale and adds a 55-unit margin on x. Y and z
	/// are zeroed so the tag moves only horizontally. Example: width 100 at scale 2 gives 255.
	/// </summary>
	protected Vector3 GetPositionOffsetForContent()
	{
		Bounds myBoundsForChildren = mContent.ComputeBounds();
		Vector3 size = Vector3Extensions.MultiplyMembers(myBoundsForChildren.size, transform.localScale);
		size.x += 55f;
		size.y = 0f;
		size.z = 0f;

		return size;
	}
}
