public static class BoltEntityExtensions
{
	/// <summary>
	/// True when the entity is attached to the network and this peer owns it.
	/// </summary>
	public static bool isAttachedAndOwner(this BoltEntity aEntity)
	{
		return aEntity != null && aEntity.isAttached && aEntity.isOwner;
	}
}
