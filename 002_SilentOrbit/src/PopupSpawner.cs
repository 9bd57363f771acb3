/*
 * Instantiates popup prefabs as children of this singleton and remembers the newest popup of each
 * EPopupTypes instance. ClearAllPopups force-hides the tracked popups except the listed kinds.
 * GetActivePopupOfType returns the latest popup of a kind.
 */
using System.Collections.Generic;
using Smooth.Slinq;
using UnityEngine;

public class PopupSpawner : ChainsawSingleton<PopupSpawner>
{
	private static int popupID = 0;

	private Dictionary<EPopupTypes, AbstractPopup> mActivePopups;

	private void Start()
	{
		mActivePopups = new Dictionary<EPopupTypes, AbstractPopup>();
	}

	public AbstractPopup ShowPopup(EPopupTypes aPopupType)
	{
		return ShowPopup(aPopupType, null);
	}

	public AbstractPopup ShowPopup(EPopupTypes aPopupType, System.Action<AbstractControls> aCallback)
	{
		return ShowPopup(aPopupType, aCallback, null, null);
	}

	public AbstractPopup ShowPopup(EPopupTypes aPopupType, System.Action<AbstractControls> aCallback, AbstractControls aInControl, params object[] aAdditionalData)
	{
		GameObject gameObject = ResourcesLoader.Instantiate(aPopupType.ResourcePath);
		gameObject.transform.parent = base.transform;
		popupID++;
		// Each spawn moves 0.01 further along negative local z, so the third popup sits at z
		// -0.03, in front of earlier ones. The counter is static and is never reset.
		gameObject.transform.localPosition = new Vector3(0f, 0f, -0.01f * popupID);
		AbstractPopup component = gameObject.GetComponent<AbstractPopup>();
		component.Show(aPopupType, aCallback, aInControl, aAdditionalData);
		if (mActivePopups.ContainsKey(aPopupType))
		{
			// Showing a kind again overwrites its entry, so only the most recent popup of that
			// kind can be cleared or fetched.
			mActivePopups[aPopupType] = component;
		}
		else
		{
			mActivePopups.Add(aPopupType, component);
		}
		return component;
	}

	public void ClearAllPopups(params EPopupTypes[] aPopupsToKeep)
	{
		foreach (KeyValuePair<EPopupTypes, AbstractPopup> mActivePopup in mActivePopups)
		{
			// Destroyed popups compare equal to null under Unity's equality and are skipped;
			// entries are never removed from the dictionary.
			if (!aPopupsToKeep.Slinq().Contains(mActivePopup.Key) && !(mActivePopup.Value == null))
			{
				mActivePopup.Value.ForceHide();
			}
		}
	}

	public T GetActivePopupOfType<T>(EPopupTypes aType) where T : AbstractPopup
	{
		if (!mActivePopups.ContainsKey(aType))
		{
			return (T)null;
		}
		// Returns null when the kind was never shown or the stored popup is not a T; after
		// ForceHide the entry still holds the destroyed object.
		return mActivePopups[aType] as T;
	}
}
