/*
 * Online game-mode selector synced through LevelMenuData. Index changes send the mode, and a mode
 * switch also sends the current map and condition. Non-owners apply the mode carried by the
 * mode-changed event. Confirming hands off to the level-select menu.
 */
using UnityEngine;

public class XboxOneOnlineGameModeSelector : OnlineGameModeSelector
{
    public XboxOneOnlineGameModeSelector()
    {
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvents.RegisterEvent(LevelMenuData.GameModeChangedEvent, OnGameModeChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.UnregisterEvent(LevelMenuData.GameModeChangedEvent, OnGameModeChanged);
    }

    public override void ForceRefreshModes()
    {
        // The owner chooses from its unlocked online modes, while other peers get the full list so
        // any mode the owner's event forces can be shown.
        if (LevelMenuData.Instance != null && LevelMenuData.Instance.entity.isOwner)
            mGameModes = DataManager.Instance.UnlockedOnlineModes;
        else
            mGameModes = DataManager.Instance.AllGameModes;
    }

    private void OnGameModeChanged(GlobalEventObject obj)
    {
        // The owner set the mode itself, so only non-owners apply the event's first parameter as
        // an EGameModes.
        if (LevelMenuData.Instance.entity.isOwner) return;
        ForceData((EGameModes) obj.parameters[0]);
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        (mMenu as XboxOneOnlineLevelSelect).OnSelectedPlayerConfirmsLevel();
    }

    public override void OnMouseEnter()
    {
        // do nothing
    }

    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);
        var data = LevelMenuData.Instance;
        if (data != null)
            data.ChangeGameMode((int) mCurrentGameMode);
    }
    
    protected override void AdditionalSwitchGameModeLogic()
    {
        var data = LevelMenuData.Instance;
        if (data != null)
        {
            // After a mode switch, the map and condition shown in the level-select menu are
            // written as well, so peers receive the whole setup.
            data.ChangeMap(levelSelectMenu.LevelSelector.CurrentData.mapScene);
            data.ChangeAdditionalInfo(levelSelectMenu.ConditionSelector.CurrentConditionValue);
        }
    }
}
