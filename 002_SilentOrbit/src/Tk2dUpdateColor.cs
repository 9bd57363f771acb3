using UnityEngine;



//Update sprite color at the end of the frame
[ExecuteInEditMode]
public class Tk2dUpdateColor : MonoBehaviour 
{
	tk2dSprite	mSprite;

	void Start()
	{
		mSprite = GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Reassigning the color through white forces the sprite to rebuild its color, as setting the
	/// same value may be ignored.
	/// </summary>
	void LateUpdate()
	{
		if(mSprite != null)
		{
			Color lCtransform	= mSprite.color;
			mSprite.color 		= Color.white;
			mSprite.color 		= lCtransform;
		}
	}

}
