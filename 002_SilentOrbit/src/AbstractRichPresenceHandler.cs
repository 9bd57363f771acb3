/*
 * Base for services that set the platform presence from an ERichPresenceIDs value.
 */
using UnityEngine;

public abstract class AbstractRichPresenceHandler : AbstractPlatformLogic
{
	protected AbstractRichPresenceHandler()
	{
	}
	
	public abstract void SetRichPresence(ERichPresenceIDs aPresenceId);
}
