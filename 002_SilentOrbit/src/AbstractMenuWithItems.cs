/*
 * A menu that keeps its active AbstractMenuItem children sorted by orderIndex and tracks one
 * current item. It reads every control at once. Each unlocked frame, Update checks confirm,
 * cancel, vertical and horizontal input in that order and acts on only the first that applies.
 * Confirm goes to the current item and cancel goes to DoCancel. Vertical input moves the
 * selection, and horizontal input is passed to the item. A move fires once per push, and repeats
 * while held only if enabled: after 0.5 s, then every 0.1 s. Dropping below 0.2 on both axes
 * re-arms it.
 */
#region

using UnityEngine;
using System.Collections.Generic;

#endregion

public class AbstractMenuWithItems : BaseTransitioningMenu
{
    #region Fields

    protected const float HOLD_TIME_BEFORE_AUTO_MOVE = 0.5f;
    protected const float HOLD_TIME_AUTO_MOVE = 0.1f;

    #endregion
    #region performance optimizations

    protected List<AbstractMenuItem> mItems;
    protected AbstractMenuItem mCurrentItem;
    protected int mCurrentIndex;
    protected bool mCanMove;
    protected float mHoldTimeStart;
    protected float mHoldTimeMove;

    #endregion

    #region Callbacks

    /// <summary>
    /// Off by default; a subclass enables it to let a held vertical input keep stepping through
    /// items.
    /// </summary>
    protected bool mCanHoldVertMove;
    protected float mHoldTimeStartVertical;
    protected float mHoldTimeMoveVertical;
    protected AbstractControls[] mControls;

    protected virtual void Start()
    {
        // Passing false leaves out inactive children, so hidden items never join the list.
        mItems = new List<AbstractMenuItem>( GetComponentsInChildren<AbstractMenuItem>( false ) );
        mItems.Sort( ( a, b ) => a.orderIndex.CompareTo( b.orderIndex ) );
        // Runs after sorting but before controls are fetched and the first item is selected, so a
        // subclass can still change mItems here.
        AdditionalStartLogic();
		FetchControls();

        mCurrentIndex = 0;
        mCanMove = true;
        // Needs at least one item. The first item is selected silently, whatever its IsSelectable
        // value.
        SelectItem( mItems[ 0 ], false );
    }

    protected virtual void AdditionalStartLogic()
    {
    }

    protected virtual void FetchControls()
    {
		mControls = ControlsManager.Instance.AllControls.ToArray();
    }

    protected virtual void Update()
    {
        if ( Locked )
        {
            return;
        }

        AbstractControls lControls = ConfirmDown();
        AbstractControls lCancel = CancelDown();
        Vector2 lMove = ComputeMoveFromAllInputs();
        if ( lControls != null )
        {
            mCurrentItem.OnConfirmSelection( lControls );
        }
        else if ( lCancel != null )
        {
            DoCancel();
        }
        else if ( Mathf.Abs( lMove.y ) > 0.5f )
        {
            HandleVertical( lMove.y );
        }
        else if ( Mathf.Abs( lMove.x ) > 0.5f )
        {
            HandleHorizontal( lMove.x );
        }
        else if ( Mathf.Abs( lMove.y ) < 0.2f && Mathf.Abs( lMove.x ) < 0.2f )
        {
            mCanMove = true;
            mHoldTimeStart = 0.0f;
            mHoldTimeMove = 0.0f;
            mHoldTimeMoveVertical = 0.0f;
            mHoldTimeStartVertical = 0.0f;
        }
    }

    protected virtual AbstractControls ConfirmDown()
    {
		for( int i=0; i<mControls.Length; i++ ) {
			if( mControls[i].Confirm ) {
				return mControls[i];
			}
		}
		return null;
    }

    protected virtual AbstractControls CancelDown()
    {
		for( int i=0; i<mControls.Length; i++ ) {
			if( mControls[i].Cancel ) {
				return mControls[i];
			}
		}
		return null;
    }

    protected void HandleVertical( float aMovement )
    {
        mHoldTimeStartVertical += Time.deltaTime;
        mHoldTimeMoveVertical += Time.deltaTime;
        // Example of holding down: the first frame moves at once because mCanMove is true. Later
        // frames move only once the total hold passes 0.5 s and 0.1 s have passed since the last
        // step. The start timer is reset only on release, not after each step.
        if ( mCanMove || ( mCanHoldVertMove && mHoldTimeStartVertical > HOLD_TIME_BEFORE_AUTO_MOVE && mHoldTimeMoveVertical > HOLD_TIME_AUTO_MOVE ) )
        {
            mCanMove = false;
            // After the y flip in ComputeMoveFromAllInputs, a positive value steps to the next
            // index and a negative one to the previous.
            ChangeItem( aMovement > 0 ? 1 : -1 );
            mHoldTimeMoveVertical = 0.0f;
        }
    }

    protected void HandleHorizontal( float aMovement )
    {
        mHoldTimeStart += Time.deltaTime;
        mHoldTimeMove += Time.deltaTime;
        // Same timing as vertical, but repetition depends on the current item, and both axes share
        // the single mCanMove flag.
        if ( mCanMove || ( mCurrentItem.CanHoldHorizontalMove && mHoldTimeStart > HOLD_TIME_BEFORE_AUTO_MOVE && mHoldTimeMove > HOLD_TIME_AUTO_MOVE ) )
        {
            mCanMove = false;
            mCurrentItem.HorizontalMove( aMovement > 0 ? 1 : -1 );
            mHoldTimeMove = 0.0f;
        }
    }

    protected virtual void DoCancel()
    {
    }

    public void CallChange( int aMovement )
    {
        ChangeItem( aMovement );
    }

    protected virtual void ChangeItem( int aMovement )
    {
        int lNextIndex = (mCurrentIndex + aMovement).Modulo( mItems.Count );
        // Keeps stepping in the same direction past items whose IsSelectable is false.
        while ( !mItems[lNextIndex].IsSelectable )
        {
            lNextIndex = (lNextIndex + aMovement).Modulo( mItems.Count );
        }
        SelectItem( mItems[lNextIndex] );
    }

    private Vector2 ComputeMoveFromAllInputs()
    {
        Vector2 lMove = new Vector2();
		
		// Directions from all controls are summed and then clamped, so two devices pushing the
		// same way still give at most 1 per axis.
		for( int i=0; i<mControls.Length; i++ ) {
			lMove += mControls[i].Direction;
		}

        lMove.x = Mathf.Clamp( lMove.x, -1, 1 );
        lMove.y = Mathf.Clamp( lMove.y, -1, 1 );
        // The y axis is negated here; HandleVertical relies on this sign.
        lMove.y *= -1;
        return lMove;
    }

    public void SelectItem( AbstractMenuItem aMenuItem )
    {
        SelectItem( aMenuItem, true );
    }

    public virtual void SelectItem( AbstractMenuItem aMenuItem, bool aPlaySound )
    {
        // Reselecting the current item does nothing and plays no sound.
        if ( mCurrentItem == aMenuItem )
        {
            return;
        }
        if ( mCurrentItem != null )
        {
            mCurrentItem.Unselect();
        }
        mCurrentItem = aMenuItem;
        mCurrentItem.Select();
        // The index is synced so that a keyboard move after a mouse selection continues from the
        // hovered item.
        mCurrentIndex = mItems.IndexOf( mCurrentItem );
        if ( aPlaySound )
        {
            PlayNextSound();
        }
    }

    public override void Show()
    {
        base.Show();
        for ( int i = 0; i < mItems.Count; i++ )
        {
            mItems[i].OnMenuShown();
        }
    }

    public override void Hide()
    {
        base.Hide();
        for ( int i = 0; i < mItems.Count; i++ )
        {
            mItems[i].OnMenuHidden();
        }
    }

    public virtual void PlayNextSound()
    {
        AudioController.Play(ESound.Next.ToString());
    }
    #endregion

    #region public

    /// <summary>
    /// The inverse of the base class's mLocked. Setting it false locks the menu, so Update and item
    /// hover return early.
    /// </summary>
    public bool HasControl {
		get {
			return ! mLocked;
		}
		set {
			mLocked = !value;
		}
	}

    /// <summary>
    /// Re-arms a single step without waiting for the input to be released.
    /// </summary>
    public void ForceCanMove()
    {
        mCanMove = true;
    }

    public bool CanMove
    {
        get { return mCanMove; }
    }

    public AbstractMenuItem CurrentItem
    {
        get { return mCurrentItem; }
    }

    #endregion
}
