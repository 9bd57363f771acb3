/*
 * Keeps a tk2d text mesh within maxWidth by shrinking its uniform scale whenever the text changes,
 * never above maxScale.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class AutoResizingText : ChainsawBehaviour
{
	public float maxWidth;
	public float maxScale = 1.0f;
	
	tk2dTextMesh mTextMesh;
	string mLastText;
	
	void Start()
	{
		mTextMesh = GetComponent<tk2dTextMesh>();
	}
	
	void Update()
	{
		if (mTextMesh.text != mLastText)
		{
			HandleResize();
			mLastText = mTextMesh.text;
		}
	}
	
	public void HandleResize()
	{
		// Set to original 
		mTextMesh.scale = new Vector3(maxScale, maxScale, 1);
		mTextMesh.Commit();
		
		string textWithoutStyling = GetTextWithoutStyling(mTextMesh.text);
		// Only as many characters as maxChars allows are measured.
		string textToUse = textWithoutStyling.Substring(0, Mathf.Min(mTextMesh.maxChars, textWithoutStyling.Length));
		
		// Example: maxWidth 4 and an estimated width of 8 give 0.5; a width of 2 gives 2, clamped
		// to maxScale.
		float offsetNeeded = maxWidth / mTextMesh.GetEstimatedMeshBoundsForString(textToUse).size.x;
		offsetNeeded = Mathf.Min(offsetNeeded, maxScale);
		
		mTextMesh.scale = new Vector3(offsetNeeded, offsetNeeded, 1);
		mTextMesh.Commit();
	}
	
	string GetTextWithoutStyling(string aText)
	{
		string result = aText;
		// Scanning backwards keeps unvisited positions stable; each '^' goes with the character
		// after it, so "a^1bc" becomes "abc".
		for (int i = result.Length-1; i >= 0; i--)
		{
			if (result[i] == '^')
			{
				result = result.Substring(0, i) + result.Substring(Mathf.Min(i + 2, result.Length));
			}
		}
		return result;
	}
}
