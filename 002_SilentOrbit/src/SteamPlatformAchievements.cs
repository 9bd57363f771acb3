/*
 * Unlocks a Steam achievement by the achievement's name; the user argument is not used.
 */
using UnityEngine;
using Steamworks;

public class SteamPlatformAchievements : AbstractPlatformAchievements 
{
    #region implemented abstract members of AbstractPlatformAchievements
    public override void UnlockAchievement(PlatformUser aUser, EPlatformAchievement aAchievement)
    {
        SteamUserStats.SetAchievement(aAchievement.Name);
    }
    #endregion
}
