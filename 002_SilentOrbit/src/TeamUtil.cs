/*
 * A game counts as a draw when every offline character's team score equals the first one's, or
 * when the first entry is null.
 */
using System.Collections.Generic;

public class TeamUtil
{
	public static bool IsGameDraw()
	{
		List<OfflineCharacterData> characters = CharacterManager.Instance.OfflineCharacters;
		bool draw = true;
		if(characters[0] != null)
		{
			int score = characters[0].GetTeamScore(); 
			characters.ForEach(c => draw = draw && (c.GetTeamScore() == score));
		}
		return draw;
	}
}
