/*
 * A selectable menu entry. In Awake it finds its child text mesh and the menu above it, shows its
 * text localized and upper-cased, and subscribes to localization changes so the text is re-applied
 * in a new language; OnDestroy unsubscribes again. The owning menu calls Select and Unselect,
 * which swap between the standard and golden fonts. Mouse hover asks the menu to select this item,
 * and a click confirms it with the first control. Subclasses give the empty hooks for horizontal
 * moves, confirmation and menu show/hide their behaviour.
 */
#region

using UnityEngine;
using I2.Loc;

#endregion

/// <summary>
/// Unity sends OnMouseEnter and OnMouseUpAsButton only to objects with a collider, so mouse
/// selection depends on this.
/// </summary>
[RequireComponent(typeof (Collider))]
public class AbstractMenuItem : ChainsawBehaviour
{
    #region important

    public string text;
    //important order is the index, 0 is the higher item
    public int orderIndex;
    protected tk2dFontData unselectedFont;
    protected tk2dFontData selectedFont;

    #endregion
    #region performance optimization

    protected tk2dTextMesh mTextField;
    protected AbstractMenuWithItems mMenu;
    protected bool mIsSelected;
    protected bool mCanHoldHoriz;
    protected bool mIsSelectable = true;

    #endregion

    #region Callbacks

    protected virtual void Awake()
    {
        mTextField = GetComponentInChildren<tk2dTextMesh>();
        // OnMouseEnter and OnMouseUpAsButton dereference mMenu, so the item must sit below an
        // AbstractMenuWithItems.
        mMenu = this.GetComponentInParents<AbstractMenuWithItems> ();
        if (!string.IsNullOrEmpty( text ))
        {
            SetText( text );
        }
        // The fonts are set after the first SetText, and only Select and Unselect read them.
        unselectedFont = Fonts.StandardFont;
        selectedFont = Fonts.GoldenFont;
        LocalizationManager.OnLocalizeEvent += OnLocalizationChanged;
    }

    protected override void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizationChanged;
        base.OnDestroy();
    }

    private void OnLocalizationChanged() {
        if( !string.IsNullOrEmpty( text ))
        {
            SetText( text );
        }
    }

    public virtual void OnMouseEnter()
    {
        // Hover is ignored while the cursor is hidden or the menu is locked, so it cannot steal a
        // selection made with a pad.
        if ( !KSCursor.Instance.IsVisible() || mMenu.Locked)
        {
            return;
        }
        mMenu.SelectItem( this );
    }

    protected virtual void Start()
    {
        
        
    }

    protected virtual void OnMouseUpAsButton()
    {
        if ( mMenu.HasControl )
        {
            OnConfirmSelection( ControlsManager.Instance.FirstControl );
        }
    }

#endregion

    #region

    public virtual void Select()
    {
        mTextField.font = selectedFont;
        mTextField.Commit();
        mIsSelected = true;
    }

    public virtual void Unselect()
    {
        mTextField.font = unselectedFont;
        mTextField.Commit();
        mIsSelected = false;
    }

    public virtual void HorizontalMove( int aMove )
    {
    }

    public virtual void OnConfirmSelection( AbstractControls aControls )
    {
    }

    protected virtual void SetText( string aText )
    {
        // The text is treated as a localization term, and its translation is upper-cased before
        // the mesh is committed.
        mTextField.text = LocalizationManager.GetTermTranslation(aText).ToUpper ();
        mTextField.Commit();
    }

    public virtual void OnMenuShown()
    {
    }

    public virtual void OnMenuHidden()
    {
    }

    #endregion

    #region public

    /// <summary>
    /// Defaults to true; the menu's ChangeItem skips items where this is false.
    /// </summary>
    public bool IsSelectable
    {
        get { return mIsSelectable; }
    }


    /// <summary>
    /// Defaults to false; a subclass sets mCanHoldHoriz to allow repeated horizontal moves while a
    /// direction is held.
    /// </summary>
    public bool CanHoldHorizontalMove
    {
        get { return mCanHoldHoriz; }
    }

    #endregion
}
