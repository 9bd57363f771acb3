/*
 * Forwards hits to the Creature given in Activate, and registers or unregisters itself with
 * HittableManager so that hits can reach it.
 */
using UnityEngine;

public class CreatureHitable : ChainsawBehaviour, IHitable
{
	private Creature mCreature;
	
	public void Activate(Creature aCreature)
	{
		mCreature = aCreature;
		HittableManager.Instance.RegisterHittable(this);
	}
	
	public void Deactivate()
	{
		HittableManager.Instance.UnregisterHittable(this);
	}
	
	public void OnHit(Character aCharacter, EPowerUp aType, int aDamage)
	{
		mCreature.OnHit(aCharacter, aType, aDamage);
	}
}
