/// <summary>
/// Steam rich presence handler whose SetRichPresence does nothing, so presence requests have no
/// effect.
/// </summary>
public class SteamRichPresenceHandler : AbstractRichPresenceHandler
{
	public SteamRichPresenceHandler()
	{
	}

	public override void SetRichPresence(ERichPresenceIDs aPresenceId)
	{
	}
}
