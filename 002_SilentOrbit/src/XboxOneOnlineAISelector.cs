/*
 * Online bot-difficulty selector kept in sync through LevelMenuData. Local changes go out through
 * SetSelectedIndex. The difficulty-changed event is registered in Start and removed in OnDestroy,
 * and it forces the owner's choice onto the other peers. Confirming hands off to the level-select
 * menu.
 */
using I2.Loc;

public class XboxOneOnlineAISelector : BotsDifficultySelector
{
    public XboxOneOnlineAISelector()
    {
    }

    protected override void Start()
    {
        base.Start();
        GlobalEvents.RegisterEvent(LevelMenuData.BotDifficultyChangedEvent, OnDifficultyChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvents.UnregisterEvent(LevelMenuData.BotDifficultyChangedEvent, OnDifficultyChanged);
    }

    protected override void CheckForChangeList()
    {
        // The base list check runs only while the Bolt session is up.
        if(BoltGameStarter.Instance.BoltRunning)
            base.CheckForChangeList();
    }

    private void OnDifficultyChanged(GlobalEventObject obj)
    {
        // The owner already set this value itself, so only non-owners apply the event's first
        // parameter as an EAiDifficulty.
        if (LevelMenuData.Instance.entity.isOwner) return;
        ForceData((EAiDifficulty) obj.parameters[0]);
    }

    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);
        var data = LevelMenuData.Instance;
        if (data != null)
            data.ChangeAIDifficulty((int) CurrentDiff);
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        (mMenu as XboxOneOnlineLevelSelect).OnSelectedPlayerConfirmsLevel();
    }

    public override void OnMouseEnter()
    {
        // do nothing
    }

    protected override int NumberPlayers
    {
        get
        {
            // While connected or hosting, this counts every networked menu player, so three
            // entries in AllMenuPlayerData give 3. Otherwise it reports 1.
            if (BoltGameStarter.Instance.BoltRunning && (BoltNetwork.isConnected || BoltNetwork.isServer))
                return PlayerMenuData.AllMenuPlayerData.Count;
            return 1;
        }
    }
}
