/*
 * Networked results screen: it builds one slot per numbered child, fills each with menu data
 * looked up by skin id, and counts as ready once every player's networked state reports its stats
 * ready or 30 seconds after it was shown. Leaving destroys this client's owner entity and, when
 * this peer owns it, the map entity, clears the scene, and on the server alone loads the menu
 * scene half a second later.
 */
using Bolt;
using System.Collections.Generic;
using UnityEngine;


public class XboxOneOnlineStatsScreen : BaseStatsScreen
{
	protected override bool IsReady
	{
		get
		{
			return mShownTime + 30 < Time.time || CheckAllDataReady();
		}
	}

	protected override void InitializeStatSlots()
	{
		EGameModes lCurrentMode = DataManager.Instance.CurrentMap.gameMode;
		
		mSlots = new List<BaseStatSlot>();
		// Slots run from 1 to numberOfSlots inclusive, matching child names such as SLOT_PREFIX
		// followed by 1.
		for(int i = 1, c = numberOfSlots; i <= c; i++)
		{
			GameObject lTextSlot = GameObjectExtensions.GetChildByName(gameObject, SLOT_TEXTS + i);
			XboxOneOnlineStatsSlot lSlot = new XboxOneOnlineStatsSlot(mVisual.getChildByName<pumpkin.display.MovieClip>(SLOT_PREFIX + i), lTextSlot, mStatsToShowPerGameMode[lCurrentMode]);
			mSlots.Add(lSlot);
		}
	}

	protected override void AdditionalSlotPopulate(OfflineCharacterData offlineCharacterData, BaseStatSlot statSlot)
	{
		PlayerMenuData data = PlayerMenuData.GetDataForPlayerBySkinId(offlineCharacterData.skinId);
		if (data != null)
		{
			(statSlot as XboxOneOnlineStatsSlot).SetData(data);
		}
	}

	protected override void BeginShowLogic()
	{
		GameStatus.SetGameStatus(EGameStatus.RESULT_SCREEN);
	}

	protected override void GoBackToMenus()
	{
		BoltNetwork.Destroy(ClientDataHandler.OwnerInstance.entity.gameObject);

		if(MapData.Instance != null && MapData.Instance.entity.isAttached && MapData.Instance.entity.isOwner)
		{
			BoltNetwork.Destroy(MapData.Instance.entity.gameObject);
		}

		KSNetworkUtils.ClearScene();

		if(BoltNetwork.isServer)
		{
			Invoke("LoadMenus", 0.5f);
		}
	}

	protected void LoadMenus()
	{
		BoltNetwork.LoadScene("StartMenus");
	}
	
	protected bool CheckAllDataReady() 
	{ 
		for (int i = 0, count = PlayerMenuData.AllMenuPlayerData.Count; i < count; i++)
		{
			if (!PlayerMenuData.AllMenuPlayerData[i].state.statsReady)
				return false;
		}

		return true;
	}
}
