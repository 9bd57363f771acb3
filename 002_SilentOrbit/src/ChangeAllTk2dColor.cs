/*
 * Recolors every tk2d sprite and text mesh under this object, inactive ones included, and
 * remembers the last color applied. The children are gathered once, so objects added later are not
 * recolored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeAllTk2dColor : MonoBehaviour
{
	public ChangeAllTk2dColor()
	{
	}

	private const string SHADER_NAME = "Custom/Unlit/Greyscale";
	private const string ADD_COLOR_NAME = "_AddColor";

	List<tk2dSprite> mSprites;
	List<tk2dTextMesh> mTexts;
	
	Color mCurrentColor;
	
	private void Awake()
	{
		// Passing true also collects components on inactive children, so they keep the color when
		// shown.
		mSprites = new List<tk2dSprite>(GetComponentsInChildren<tk2dSprite>(true));
		mTexts = new List<tk2dTextMesh>(GetComponentsInChildren<tk2dTextMesh>(true));
	}
	
	public void ChangeColor(Color aColor)
	{
		// ChangeColor can run before Awake, for example on an inactive object, so the lists are
		// filled on demand.
		if(mSprites == null) { mSprites = new List<tk2dSprite>(GetComponentsInChildren<tk2dSprite>(true)); }
		if(mTexts == null) { mTexts = new List<tk2dTextMesh>(GetComponentsInChildren<tk2dTextMesh>(true)); }

		for (int i = 0; i < mSprites.Count; i++)
			SetTk2dSpriteColor(mSprites[i], aColor);
		
		for (int i = 0; i < mTexts.Count; i++)
			SetTk2dTextMeshColor(mTexts[i], aColor);
		
		// Stored only after every child is updated; the Color property returns it, and returns
		// default black before the first call.
		mCurrentColor = aColor;
	}
	
	private void SetTk2dSpriteColor(tk2dSprite aSprite, Color aColor)
	{
		Material material = aSprite.GetComponent<Renderer>().material;
		
		aSprite.color = aColor;
	}
	
	private void SetTk2dTextMeshColor(tk2dTextMesh aText, Color aColor)
	{
		Material material = aText.GetComponent<Renderer>().material;
		
		aText.color = aColor;
		// Text meshes need Commit to rebuild with the new color; sprites apply it when the color
		// is assigned.
		aText.Commit();
	}

	public Color Color {
        get {
            return mCurrentColor;
        }
    }
}
