/*
 * Base menu item for choosing one of several values with left and right input. A horizontal move
 * animates the matching arrow, plays a sound, wraps the index and hands it to SetSelectedIndex.
 * Subclasses supply the choice count through ItemCount and apply the choice by overriding
 * SetSelectedIndex. SetText can re-centre the two arrows around the label's rendered bounds.
 */
using UnityEngine;

public class SelectorMenuItem : AbstractMenuItem
{
    protected const string ARROW_MOVE = "SteelArrowMove";
    private const string STEEL_ARROW_SELECT = "SteelArrowSelect";
    protected GameObject mLeftArrow;
    protected GameObject mRightArrow;
    protected Animation mLeftAnimation;
    protected Animation mRightAnimation;
    protected int mCurrentSelected;
    protected bool mAdjustArrows = true;
    /// <summary>
    /// Subclasses can clear this to ignore left/right input, or clear mAdjustArrows to keep the
    /// arrows where they are.
    /// </summary>
    protected bool mAllowHorizontalMove = true;

    /* ------------------------------------------------- */
    #region INITIALISATION
    /* ------------------------------------------------- */

    public SelectorMenuItem()
        : base()
    {

    }

    protected override void Awake()
    {
        base.Awake();

        // The item needs children named "Left" and "Right", each with an Animation under it.
        this.mLeftArrow = this.gameObject.GetChildByName("Left");
        this.mRightArrow = this.gameObject.GetChildByName("Right");
        this.mLeftAnimation = this.mLeftArrow.GetComponentInChildren<Animation>();
        this.mRightAnimation = this.mRightArrow.GetComponentInChildren<Animation>();
    }
    #endregion

    /* ------------------------------------------------- */
    #region HANDLE LEFT AND RIGHT
    /* ------------------------------------------------- */

    public override void HorizontalMove(int aMove)
    {
        // ItemCount returns 0 in this class, so without an override in a subclass, horizontal
        // moves do nothing.
        if(!mAllowHorizontalMove || ItemCount == 0)
        {
            return;
        }

        // The base handler runs before the animation, sound and index change.
        base.HorizontalMove(aMove);

        // Play Animation
        if (aMove > 0)
        {
            mRightAnimation.Play(ARROW_MOVE);
        }
        else if (aMove < 0)
        {
            mLeftAnimation.Play(ARROW_MOVE);
        }

        // Play Sound
        AudioController.Play(ESound.Next2.ToString());

        // Set next value
        this.mCurrentSelected += aMove;
        // The raw sum can leave the range (for example 2 + 1 = 3 with three items, or 0 - 1 = -1).
        // It is passed through MathHelper.Modulo with ItemCount before being applied. A move of 0
        // still plays the sound but leaves the index unchanged.
        this.mCurrentSelected = MathHelper.Modulo(this.mCurrentSelected, ItemCount);
        this.SetSelectedIndex(mCurrentSelected);
    }
    #endregion

    /* ------------------------------------------------- */
    #region TEXT AND SELECT STYLE
    /* ------------------------------------------------- */

    protected override void SetText(string aText)
    {
        base.SetText(aText);

        if (mAdjustArrows)
        {
            // repositionne left et right
            Bounds b = this.mTextField.GetComponent<Renderer>().bounds;

            Vector3 pos = this.mLeftArrow.transform.position;
            pos.x = b.left().x - 1;
            this.mLeftArrow.transform.position = pos;

            pos = this.mRightArrow.transform.position;
            pos.x = b.right().x + 1;
            this.mRightArrow.transform.position = pos;
        }
    }

    /// <summary>
    /// Subclasses override this to apply the chosen value. HorizontalMove passes in the index it
    /// has already stored.
    /// </summary>
    protected virtual void SetSelectedIndex(int aIndex)
    {
        this.mCurrentSelected = aIndex;
    }

    override public void Select()
    {
        base.Select();

        // The null check lets Select run safely even if the arrow animations were not found in
        // Awake.
        if(mRightAnimation != null && mLeftAnimation != null)
        {
            mRightAnimation.Play(STEEL_ARROW_SELECT);
            mLeftAnimation.Play(STEEL_ARROW_SELECT);
        }
    }
    #endregion

    /* ------------------------------------------------- */
    #region VIRTUALS
    /* ------------------------------------------------- */

    virtual protected int ItemCount
    {
        get
        {
            return 0;
        }
    }
    #endregion

    /* ------------------------------------------------- */

    public int CurrentIndex
    {
        get { return mCurrentSelected; }
    }
}
