/// <summary>
/// Retrieving its condition value does nothing, and IsUnlocked keeps the base false.
/// </summary>
public class PaidUnlockCondition : AbstractUnlockCondition
{
    public override void RetrieveConditionValue(PlatformUser aUser)
    {
    }
}
