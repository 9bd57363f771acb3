/*
 * Forwards an achievement unlock from a controls object to the abstract per-user unlock, logging
 * the achievement name first.
 */
using UnityEngine;

public abstract class AbstractPlatformAchievements : AbstractPlatformLogic
{
    public abstract void UnlockAchievement(PlatformUser aUser, EPlatformAchievement aAchievement);

    public virtual void UnlockAchievement(AbstractControls aControls, EPlatformAchievement aAchievement)
    {
        // Null controls unlock and log nothing.
        if (aControls != null)
        {
            Debug.Log("********************* ACHIEVEMENT ****************************");
            Debug.Log(aAchievement.Name);
            UnlockAchievement(aControls.User, aAchievement);
        }
    }
}
