/// <summary>
/// Team ids as Character.TeamId holds them: -1 before a team is given, 2 the red team, whose
/// skeletons keep their own horns and cape.
/// </summary>
public enum TeamID
{
	NONE = -1,
	DEVIL = 2
}
