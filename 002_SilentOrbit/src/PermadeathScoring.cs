/*
 * Permadeath mode, where kills award no points and show no multi-kill feedback; each kill is
 * passed to PermadeathHUD instead.
 */
using Chainsaw;
using UnityEngine;

public class PermadeathScoring : AbstractScoring
{
	protected override void Start ()
	{
		base.Start();
	}
	
	public override void Reset ()
	{
		base.Reset();
	}

	public override void Kill (int aNbrKillsInRow, Character aCharacterKilled)
	{
		// Base Kill is not called, so no streak text or banner appears for this mode.
		PermadeathHUD.Instance.Kill(mCharacter);
	}
}
