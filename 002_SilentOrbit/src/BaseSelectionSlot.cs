/*
 * Holds the shared state of a selection slot. A slot is held either by controls or by a platform
 * user, never both, and its nametag follows whichever joined. Update forwards to UpdateControls
 * only while controls are set and the slot is unlocked. The handler must be assigned through
 * NametagHandler before Join, Leave, Clear or SetNametag run, because each of them dereferences
 * it.
 */
using UnityEngine;

using Smooth.Slinq;
using Smooth.Delegates;

public class BaseSelectionSlot
{
	public bool isFirst;
	
	protected bool mShowNametag = false;
	protected NameTagHandler mNametagHandler = null;

	protected AbstractControls mControls;

	protected PlatformUser mUser;
	protected bool mIsLocked;

	/// <summary>
	/// The base never changes this flag; subclasses set it when a player joins or leaves.
	/// </summary>
	protected bool mIsEmpty = true;

	public BaseSelectionSlot()
	{
	}

	public virtual void Join(AbstractControls aControls)
	{
		mControls = aControls;
		mUser = null;
		SetNametag(mShowNametag ? aControls.User : null);
	}

	public virtual void Join(PlatformUser aUser)
	{
		// Clearing the controls means Update does nothing for a slot joined by a user.
		mControls = null;
		mUser = aUser;
		SetNametag(mShowNametag ? aUser : null);
	}

	public void SetNametag( PlatformUser aUser )
	{
		if(aUser != null)
		{
			mNametagHandler.ChangeName( aUser.UserName );
		}
		// A user with a null or empty name keeps the tag hidden, even though ChangeName was
		// called.
		mNametagHandler.gameObject.SetActive( aUser != null && !string.IsNullOrEmpty(aUser.UserName) );
	}

	public void SetNametag( string aGamerName )
	{
		mNametagHandler.ChangeName( aGamerName );
		mNametagHandler.gameObject.SetActive( !string.IsNullOrEmpty(aGamerName) );
	}

	public virtual void Update()
	{
		if (mControls == null || mIsLocked)
		{
			return;
		}

		UpdateControls();
	}

	public bool IsEmpty
	{
		get
		{
			return mIsEmpty;
		}
	}

	public virtual void Leave()
	{
		mNametagHandler.gameObject.SetActive(false);
	}

	public virtual void Clear()
	{
		mNametagHandler.Deselect();
		mNametagHandler.gameObject.SetActive(false);
	}

	protected virtual void UpdateControls()
	{
	}

	public AbstractControls Controls
	{
		get
		{
			return mControls;
		}
	}

	public NameTagHandler NametagHandler
	{
		set
		{
			mNametagHandler = value;
			// The tag is hidden on assignment and only appears once a join passes a named user.
			mNametagHandler.gameObject.SetActive( false );
		}
	}
}
