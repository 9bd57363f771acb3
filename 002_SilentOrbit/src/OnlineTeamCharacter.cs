/*
 * Team-selection character tied to a Steam user and that user's local player index. A move by the
 * local user goes to the host as a request and locks the character until StopWaiting. Characters
 * of other users follow the team published in their owner's "team__" user data.
 */
using pumpkin.display;
using Steamworks;

public class OnlineTeamCharacter : TeamCharacter
{
    public CSteamID steamUser = CSteamID.Nil;
    public int steamUserPlayerId = 0;

    protected bool mWaitingForServer = false;

    public OnlineTeamCharacter(MovieClip aVisual, TeamSelectionMenu aMenu) : base(aVisual, aMenu) { }

    public override void Update()
    {
        base.Update();

        // Only other users' characters poll; the local user's team comes from the host's response
        // instead.
        if (steamUser != CSteamID.Nil && steamUser != SteamUser.GetSteamID())
        {
            string team = SteamLobbyManager.Instance.GetDataForUser(steamUser, "team__" + steamUserPlayerId.ToString());
            if (string.IsNullOrEmpty(team))
                return;

            int serverTeam = int.Parse(team);
            if (serverTeam != mTeamId)
            {
                ForceToTeam(serverTeam);
            }
        }
    }

    protected override bool ShouldLockUpdate
    {
        get
        {
            return base.ShouldLockUpdate || mWaitingForServer;
        }
    }

    protected override void DoMove(TeamCharacterColor aNewColor, int aMoveOffset, int aResultingTeam)
    {
        // No local move happens here; the character stays locked until the host's response reaches
        // StopWaiting.
        mWaitingForServer = true;
        SteamUserCharacterInfo slotInfo = SlotInfo;
        slotInfo.teamId = aResultingTeam;
        (mMenu as SteamTeamSelectionMenu).RequestTeamChange(slotInfo);
    }

    public void StopWaiting()
    {
        mWaitingForServer = false;
    }

    public void CharacterHasLeft()
    {
        ForceToTeam(-1);
        mVisual.colorTransform = UnityEngine.Color.gray;
        steamUser = CSteamID.Nil;
        steamUserPlayerId = -1;
    }

    public SteamUserCharacterInfo SlotInfo
    {
        get
        {
            return new SteamUserCharacterInfo(steamUser, steamUserPlayerId, mPlayerId, mTeamId, false);
        }
    }
}
