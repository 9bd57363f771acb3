/*
 * Each frame, makes the alpha of the attached sprite, or of the text mesh if there is no sprite,
 * bounce between startAlpha and endAlpha.
 */
using UnityEngine;

public class ColorOscillation : MonoBehaviour
{
    public float oscillationTime = 10;
    private tk2dSprite mVisual;
    private tk2dTextMesh mText;
	public float endAlpha;
	public float startAlpha;

    private void Start() {
        mVisual = GetComponent<tk2dSprite>();
        mText = GetComponent<tk2dTextMesh>();
    }

    private void Update() {
        if (mVisual != null) {
			Color color = mVisual.color;
			// For example, with startAlpha 0.2, endAlpha 1 and oscillationTime 10, time/10 rises
			// by 0.8 in 8 seconds, so alpha goes from 0.2 to 1 and back every 16 seconds.
			color.a = Mathf.PingPong(Time.time / oscillationTime, endAlpha - startAlpha) + startAlpha;
				mVisual.color = color;
        } else if (mText != null) {
			Color color = mText.color;
			color.a = Mathf.PingPong(Time.time / oscillationTime, endAlpha - startAlpha) + startAlpha;
			mText.color = color;
			mText.Commit();
        }
    }
}
