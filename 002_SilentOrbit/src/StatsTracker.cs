/// <summary>
/// Forwards stat updates for a player to PlatformManager.StatsTracker, but only when a platform
/// user is found for that player. The Character overloads also skip null players, AI characters and
/// characters not handled locally before they read Controls.User. The AbstractControls overloads
/// check only for null controls and a null user. Instance is set in Awake, so it is null until a
/// tracker has awoken and then refers to the last one that did.
/// </summary>
public class StatsTracker : ChainsawBehaviour
{
    private static StatsTracker mInstance;

    public static StatsTracker Instance {get {return mInstance;}}
    
    void Awake()
    {
        mInstance = this;
    }
    
    /// <summary>
    /// Takes a float amount. Each guard returns silently, so a skipped update leaves no trace.
    /// </summary>
    public void UpdateStateWithPlayer(Character aPlayer, ETrackedStat aStat, float aUpdateBy)
    {
        if(aPlayer == null)
        {
            return;
        }
        if(aPlayer is CharacterAI)
        {
            return;
        }
        if(aPlayer.IsCharacterIsHandledByMe == false)
        {
            return;
        }
        if(aPlayer.Controls == null)
        {
            return;
        }
        if(aPlayer.Controls.User == null)
        {
            return;
        }
        PlatformUser user = aPlayer.Controls.User;
        
        PlatformManager.StatsTracker.UpdateStatForPlayer(user, aStat, aUpdateBy);
    }

    /// <summary>
    /// The default of 1 counts one occurrence. An int argument picks this overload over the float
    /// one.
    /// </summary>
    public void UpdateStateWithPlayer(Character aPlayer, ETrackedStat aStat, int aUpdateBy = 1)
    {
        if(aPlayer == null)
        {
            return;
        }
        if(aPlayer is CharacterAI)
        {
            return;
        }
        if(aPlayer.IsCharacterIsHandledByMe == false)
        {
            return;
        }
        if(aPlayer.Controls == null)
        {
            return;
        }
        if(aPlayer.Controls.User == null)
        {
            return;
        }
        PlatformUser user = aPlayer.Controls.User;
        PlatformManager.StatsTracker.UpdateStatForPlayer(user, aStat, aUpdateBy);
    }
    
    /// <summary>
    /// Unlike the Character overloads, this one has no AI or local-ownership check.
    /// </summary>
    public void UpdateStateWithPlayer(AbstractControls aPlayer, ETrackedStat aStat, int aUpdateBy)
    {
        if(aPlayer == null)
        {
            return;
        }
        if(aPlayer.User == null)
        {
            return;
        }
        PlatformUser user = aPlayer.User;
        PlatformManager.StatsTracker.UpdateStatForPlayer(user, aStat, aUpdateBy);
    }

    public void UpdateStateWithPlayer(AbstractControls aPlayer, ETrackedStat aStat, float aUpdateBy)
    {
        if(aPlayer == null)
        {
            return;
        }
        if(aPlayer.User == null)
        {
            return;
        }
        PlatformUser user = aPlayer.User;
        PlatformManager.StatsTracker.UpdateStatForPlayer(user, aStat, aUpdateBy);
    }
}
