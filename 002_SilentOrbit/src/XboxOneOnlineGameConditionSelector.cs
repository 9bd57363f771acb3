/*
 * Game-condition selector that keeps its value in LevelMenuData. Horizontal moves write the new
 * condition value. The event registered in Start and removed in OnDestroy forces the owner's value
 * onto non-owners. Confirming hands off to the level-select menu, and mouse hover is ignored.
 */
using UnityEngine;

public class XboxOneOnlineGameConditionSelector : OnlineGameConditionSelection
{
    public XboxOneOnlineGameConditionSelector()
    {
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvents.RegisterEvent(LevelMenuData.AdditionalInfoChangedEvent, OnGameConditionChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.UnregisterEvent(LevelMenuData.AdditionalInfoChangedEvent, OnGameConditionChanged);
    }

    private void OnGameConditionChanged(GlobalEventObject obj)
    {
        if (LevelMenuData.Instance.entity.isOwner) return;
        ForceData((int) obj.parameters[0]);
    }

    public override void HorizontalMove(int aMove)
    {
        base.HorizontalMove(aMove);
        LevelMenuData.Instance.ChangeAdditionalInfo(mCondition.ConditionValue);
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        (mMenu as XboxOneOnlineLevelSelect).OnSelectedPlayerConfirmsLevel();
    }

    public override void OnMouseEnter()
    {
        // do nothing
    }
}
