/*
 * Shows the online player-count screen on top of the shared character-selection base. Awake
 * publishes the instance, and Start sets the localized title and the ONLINE_MATCHMAKING status.
 * Slot setup and per-frame input are left empty. Readiness comes only from counting slots that are
 * not empty, so the screen counts as ready once at least one slot is filled.
 */
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using I2.Loc;

public class OnlineMatchmakingMenu : BaseCharacterSelectionMenu
{
    private static OnlineMatchmakingMenu mInstance = null;
    public static OnlineMatchmakingMenu Instance { get{ return mInstance; } }

    public OnlineMatchmakingMenu()
    {
    }

    private void Awake()
    {
        mInstance = this;
    }

    protected override void Start()
    {
        base.Start();

        var title = mVisual.getChildByName<TextField>("title_txt");
        title.text = LocalizationManager.GetTermTranslation("online_numberplayertitle");

        mMenuGameStatus = EGameStatus.ONLINE_MATCHMAKING;
    }

    protected override void SetupSlots()
    {
    }

    protected override void Update()
    {
        if (Locked) return;
    }

    public int NbrPlayers { get {
        return mSlots.FindAll((slot) => {
            return !(slot as PlayerJoinMultiSlot).IsEmpty;
        }).Count; } }

    protected override bool IsEmpty
    {
        get { return (NbrPlayers == 0); }
    }

    protected bool IsReady
    {
        get { return (NbrPlayers > 0); }
    }
}
