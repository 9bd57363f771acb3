/// <summary>
/// Two capturable kinds: Flag (0) and Graal (1), by implicit enum values.
/// </summary>
public enum ECapturable
{
	Flag,
	Graal
}
