using UnityEngine;
using InControl;

public static class ColorUtil {

    public static Color ColorFromHex(string aHex) {
        // Expects "#RRGGBB"; the first character is skipped and alpha is always opaque.
        byte r = byte.Parse(aHex.Substring(1,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(aHex.Substring(3,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(aHex.Substring(5,2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    public static Color GetColorFromSkinId(int aSkinId) {
        // Skin 10 gets a random colour on every call.
        if(aSkinId == 10) {
            return GetRainbowColor();
        }
        return ColorFromHex(CharacterConsts.SKINS_COLOR[aSkinId]);
    }

    public static Color GetColorFromTeamId(int aTeamId) {
        return ColorFromHex(CharacterConsts.TEAMS_COLOR[aTeamId]);
    }

	public static Color GetColor(this Character aCharacter)
	{
		if(DataManager.Instance.CurrentMap.teamGame) {
			// Team ids start at 1, but the colour table starts at 0.
			return GetColorFromTeamId(aCharacter.TeamId - 1);
		} 

		if(aCharacter.SkinId == 10) {
			return GetRainbowColor();
		}
		
		return GetColorFromSkinId(aCharacter.SkinId);
	}

	// Sorry, my dear knights, but for now, the algorithm is the following
	// - we randomly pick one, two, or three values
	// - each value is one of these three: 0, 0.5, 1
	public static Color GetRainbowColor()
	{
		int index = Random.Range(0, 3);
		float r = Random.Range(0, 3) * 0.5f;
		float g = Random.Range(0, 3) * 0.5f;
		float b = Random.Range(0, 3) * 0.5f;

		if (index == 0)
		{
			r = 1.0f;
			if (g >= 0.5f && b >= 0.5f)
			{
				// if all 3 were to be 0.5f, 0 or 1f => white or black, we don't want that
				if (Random.Range(0, 100) >= 50)
					g = 0.0f;
				else
					b = 0.0f;
			}
		}
		else if (index == 1)
		{
			g = 1.0f;
			if (r >= 0.5f && b >= 0.5f)
			{
				// if all 3 were to be 0.5f, 0 or 1f => white or black, we don't want that
				if (Random.Range(0, 100) >= 50)
					r = 0.0f;
				else
					b = 0.0f;
			}
		}
		else if (index == 2)
		{
			b = 1.0f;
			if (g >= 0.5f && r >= 0.5f)
			{
				// if all 3 were to be 0.5f, 0 or 1f => white or black, we don't want that
				if (Random.Range(0, 100) >= 50)
					r = 0.0f;
				else
					g = 0.0f;
			}
		}

		// At least one channel is 1 and at least one is below 0.5, so the result is never grey,
		// white or black.
		Color teamColor = new Color(r, g, b);
		return teamColor;
	}
}
