/*
 * Stretches the attached tk2d sprite, in the editor too, to cover its children's combined bounds
 * plus padding, rescaling only when that size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoResizedSprite : ChainsawBehaviour
{
	tk2dSprite mSprite;
	Vector3 mLastSize = new Vector3();
	Vector3 mOriginalSize = new Vector3();
	public float extraScalePaddingX = 0.25f;
	public float extraScalePaddingY = 0.25f;
	
	void Start()
	{
		mSprite = GetComponent<tk2dSprite>();
		
		// Set the sprite scale to 1 so everything works right
		mSprite.scale = new Vector3(1,1,1);
		
		// Measured at scale 1, this is the unscaled size ResizeSprite divides by.
		mOriginalSize = mSprite.GetComponent<Renderer>().bounds.size;
	}
	
	void Update()
	{
		Vector3 childrenSize = ComputeChildrenBounds().size;
		if (Vector3.Distance(childrenSize, mLastSize) > float.Epsilon)
		{
			// Resize sprite
			ResizeSprite(childrenSize);
		}
		
		mLastSize = childrenSize;
	}
	
	void ResizeSprite(Vector3 aNewChildrenSize)
	{
		// Example: original 2x1, children 4x3 and padding 0.25 give scale 2.5 x 3.75.
		aNewChildrenSize.x /= mOriginalSize.x;
		aNewChildrenSize.y /= mOriginalSize.y;
		
		// Add extra to avoid straight line
		aNewChildrenSize.x *= 1+extraScalePaddingX;
		aNewChildrenSize.y *= 1+extraScalePaddingY;
		
		mSprite.scale = aNewChildrenSize;
	}
	
	Bounds ComputeChildrenBounds()
	{
		// A zero-size box at this object's position keeps that point inside the result.
		Bounds result = new Bounds(transform.position, Vector3.zero);
		
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			
			result.Encapsulate(child.ComputeBounds());
		}
		
		return result;
	}
}
