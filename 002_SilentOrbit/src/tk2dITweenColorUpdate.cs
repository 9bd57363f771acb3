/*
 * Copies each colour passed to OnColorUpdate onto the sprite, which is cached in Start.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dITweenColorUpdate : MonoBehaviour
{
    tk2dBaseSprite mSprite;

	void Start ()
    {
        mSprite = this.GetComponent<tk2dBaseSprite>();
    }

    protected void OnColorUpdate(Color value)
    {
        mSprite.color = value;
    }
}
