/*
 * Draggable handle of a SliderMenuItem, which must be its parent. A press on the handle, or on the
 * slider track through SliderMenuItem, marks it held. While held, each frame moves it to the mouse
 * x, clamped between the slider's min and max. It also reports ValueChanged to the slider. The
 * hold ends on the first frame mouse button 0 is up.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SliderDot : MonoBehaviour
{
    const string SELECTED_DOT = "clou_selected";
    const string UNSELECTED_DOT = "clou_non_selected";
    tk2dSprite mSprite;
    bool mIsHeld;
    SliderMenuItem mSliderItem;
    Camera mMainCamera;

    /*--------------------------------------------------------------------------*/

    private void Awake()
    {
        mSprite = GetComponent<tk2dSprite>();
        // The camera is looked up by the object name "Main Camera", so the scene must contain one.
        mMainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        mSliderItem = transform.parent.GetComponent<SliderMenuItem>();
    }

    void OnMouseEnter()
    {
        // Hover over the handle is forwarded so the slider item reacts as if the pointer were over
        // it.
        mSliderItem.OnMouseEnter();
    }

    public void OnMouseDown()
    {
        // Public so SliderMenuItem can start a drag after a click on the track.
        mIsHeld = true;
    }

    public void Select()
    {
        mSprite.SetSprite(SELECTED_DOT);
    }

    public void Unselect()
    {
        mSprite.SetSprite(UNSELECTED_DOT);
    }

    /*--------------------------------------------------------------------------*/

    private void Update()
    {
        if (mIsHeld)
        {
            Vector3 worldPos = transform.position;
            Vector3 mousePos = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
            worldPos.x = mousePos.x;
            // Only x follows the mouse; y and z keep the handle's own position.
            worldPos.x = Mathf.Clamp(mousePos.x, mSliderItem.MinPos.x, mSliderItem.MaxPos.x);
            transform.position = worldPos;
            mSliderItem.ValueChanged();
        }
        // This check comes after the move, so the frame of release still updates the position
        // once.
        if (!Input.GetMouseButton(0))
        {
            mIsHeld = false;
        }
    }
}
