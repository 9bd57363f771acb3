/*
 * Horizontal slider menu item whose value is the handle's position between the "Min" and "Max"
 * child markers, read as a fraction. The handle can move by keyboard steps, by a click on the
 * track or by dragging it through SliderDot. Every path ends in ValueChanged, which subclasses
 * override to apply the value. Select and Unselect only swap the handle's sprite.
 */
using UnityEngine;

public class SliderMenuItem : AbstractMenuItem
{
    private Transform mMaxPosition;
    private Transform mMinPosition;
    private Transform mDotPosition;
    private SliderDot mDotLogic;
    private Camera mMainCamera;

    /*--------------------------------------------------------------------------*/

    protected override void Awake()
    {
        base.Awake();

        mMainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        mMaxPosition = this.gameObject.GetChildByName("Max").transform;
        mMinPosition = this.gameObject.GetChildByName("Min").transform;
        mDotPosition = this.gameObject.GetChildByName("Dot").transform;
        mDotLogic = mDotPosition.GetComponent<SliderDot>();
    }

    public override void HorizontalMove(int aMove)
    {
        base.HorizontalMove(aMove);

        // Each unit of aMove shifts the handle by 1% of the track width, clamped to the ends. With
        // Min.x = -2 and Max.x = 2, one step is 0.04.
        float increment =(MaxPos.x - MinPos.x) *0.01f;

        Vector3 dotPos = mDotPosition.position;
        dotPos.x = Mathf.Clamp(dotPos.x + increment * aMove, MinPos.x, MaxPos.x);
        mDotPosition.position = dotPos;

        mMenu.ForceCanMove();

        ValueChanged();
    }

    public override void Select()
    {
        mDotLogic.Select();
    }

    public override void Unselect()
    {
        mDotLogic.Unselect();
    }

    /// <summary>
    /// This is an empty hook here; subclasses override it to react to every change of the handle.
    /// </summary>
    public virtual void ValueChanged()
    {

    }


    /// <summary>
    /// A click on the track jumps the handle to the pointer's x. It then starts a drag, so holding
    /// the button keeps moving it.
    /// </summary>
    void OnMouseDown()
    {
        Vector3 dotPos = mDotPosition.position;
        dotPos.x = Mathf.Clamp(mMainCamera.ScreenToWorldPoint(Input.mousePosition).x, MinPos.x, MaxPos.x);
        mDotPosition.position = dotPos;
        mDotLogic.OnMouseDown();

        ValueChanged();
    }

    /*--------------------------------------------------------------------------*/

    public float CurrentValue
    {
        // Returns the handle's fraction of the track width. With Min.x = -2, Max.x = 2 and the
        // handle at x = 1, it returns (1 + 2) / 4 = 0.75.
        get
        {
            float fullInterval = MaxPos.x - MinPos.x;
            float interval = mDotPosition.position.x - MinPos.x;

            return interval / fullInterval;
        }
        set
        {
            // This inverts the getter: with the same markers, a value of 0.25 puts the handle at
            // -2 + 4 × 0.25 = -1.
            float fullInterval = MaxPos.x - MinPos.x;
            float interval = fullInterval * value;

            Vector3 dotPos = mDotPosition.position;
            dotPos.x = MinPos.x + interval;
            mDotPosition.position = dotPos;

            ValueChanged();
        }
    }

    public Vector3 MaxPos 
    {
        // The marker positions are read in world space each time, so moving the markers changes
        // the range at once.
        get { return mMaxPosition.position; }
    }

    public Vector3 MinPos
    {
        get { return mMinPosition.position; }
    }
}
