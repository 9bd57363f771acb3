/*
 * Reports DLC ownership by asking Steam whether the single app id in DLC_APP_ID is installed,
 * whatever user or DLC is passed; the store hook does nothing.
 */
using UnityEngine;
using Steamworks;

public class SteamPlatformMarketplace : AbstractPlatformMarketplace
{
    // Steam app id of the DLC
    const uint DLC_APP_ID = 0;

    #region implemented abstract members of AbstractPlatformMarketplace
    public override bool IsDLCUnlocked(PlatformUser aUser, PossibleDLC aDLC)
    {
        return SteamApps.BIsDlcInstalled(new AppId_t(DLC_APP_ID));
    }
    
    public override void ShowStoreToPurchaseItem(PlatformUser aUser, PossibleDLC aDLC, System.Action<bool> aCallback)
    {

    }
    #endregion
}
