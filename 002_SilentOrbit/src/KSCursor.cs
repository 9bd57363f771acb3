/*
 * Hides the system cursor at startup and, once Show allows it, shows a software cursor when the
 * mouse moves or the left button is clicked, hiding it again after the pointer rests. Timing uses
 * real time, so changes to timeScale do not affect it.
 */
using UnityEngine;

public class KSCursor : MonoBehaviour
{
    private const float TIME_TO_HIDE = 3.0f;
    private static KSCursor mInstance;

    public Texture2D cursorUp;
    private Vector2 mHotspot;


    private Vector3 mLastMousePos;

    private bool mCanBeShown;

    private float mLastMoveTime;
    public static KSCursor Instance
    {
        get
        {
            return mInstance;
        }
    }
    // Use this for initialization
    void Awake()
    {
        mInstance = this;
        mHotspot = new Vector2(1, 2);
        mLastMousePos = Input.mousePosition;
        Hide();
    }

    public void Hide()
    {
        mCanBeShown = false;
        Cursor.visible = false;
    }

    /// <summary>
    /// Does not set Cursor.visible itself; the cursor appears on the first Update where the mouse
    /// has moved more than three units or the left button is pressed.
    /// </summary>
    public void Show()
    {
        mCanBeShown = true;
        mLastMousePos = Input.mousePosition;
        mLastMoveTime = Time.realtimeSinceStartup;
        Cursor.SetCursor(cursorUp, mHotspot, CursorMode.ForceSoftware);
    }

    public bool IsVisible()
    {

        return Cursor.visible;
    }

    void Update()
    {

        if (!Cursor.visible && !mCanBeShown)
        {
            return;
        }

        float dist = Vector3.Distance(mLastMousePos, Input.mousePosition);
        if (dist > TIME_TO_HIDE || Input.GetMouseButtonDown(0))
        {
            if (mCanBeShown && !Cursor.visible)
            {
                Cursor.visible = true;
            }

            mLastMoveTime = Time.realtimeSinceStartup;
            mLastMousePos = Input.mousePosition;
        }
        else if (dist < TIME_TO_HIDE && Cursor.visible && mCanBeShown &&
                  Time.realtimeSinceStartup - mLastMoveTime > TIME_TO_HIDE)
        {
            // Reached when the pointer moved less than three units and more than three real
            // seconds have passed since the last move; a distance of exactly three triggers
            // neither branch.
            mLastMousePos = Input.mousePosition;
            Cursor.visible = false;
        }
    }

}
