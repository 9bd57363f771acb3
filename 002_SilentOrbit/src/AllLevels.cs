using I2.Loc;
using System.Collections.Generic;

/// <summary>
/// All levels.
/// </summary>
public class AllLevels {

	/// <summary>
	/// All Levels from each game mode together with their referenced level scene.
	/// </summary>
	public static Dictionary<string, List<string>> ALL_LEVELS = new Dictionary<string, List<string>>()
	{
	   	{EGameModes.Grail.ToString(), new List<string>()
			{
				"Grail_Castle1_8p",
			}
		}
	};
}
