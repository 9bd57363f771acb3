using UnityEngine;

public class Lamp : MonoBehaviour
{
	tk2dSprite mLampSprite;
	float mBaseAlpha;

	// Use this for initialization
	private void Start ()
	{
		mLampSprite = GetComponent<tk2dSprite>();
		mBaseAlpha = mLampSprite.color.a;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		Color lColor = mLampSprite.color;
		// Alpha swings by plus or minus 0.125 around the starting value, about 0.64 cycles per
		// second.
		float lOffset = Mathf.Sin (Time.time * 4) / 8;
		lColor.a = mBaseAlpha + lOffset;
		mLampSprite.color = lColor;
	}
}
