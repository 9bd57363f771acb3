/*
 * Holds lookup tables keyed by skin index 0 to 13 (colour hex string and name term) and by team
 * index 0 or 1 (colour, colour name and squad text). Within each group, the same key selects the
 * matching entries across its tables.
 */
using UnityEngine;
using System.Collections.Generic;

using pumpkin.display;

public class CharacterConsts
{
	/// <summary>
	/// Equals the entry count of SKINS_COLOR and SKINS_NAME, whose keys run from 0 to NBR_SKINS -
	/// 1.
	/// </summary>
	public const int NBR_SKINS = 14;

	public static Dictionary<int, string> SKINS_COLOR = new Dictionary<int, string>
	{
		{0,"#00A5EC"}, 
		{1,"#9617F0"}, 
		{2,"#FFC100"}, 
		{3,"#FE1318"}, 
		{4,"#26E008"}, 
		{5,"#F46700"}, 
		{6,"#FF27A2"}, 
		{7,"#FBFCE0"}, 
		{8,"#B86D41"}, 
		{9,"#937AF5"}, 
		{10,"#FFFFFF"}, 
		{11,"#00FF99"}, 
		{12,"#FFD555"}, 
		{13,"#3650FE"}, 
	};

	public static Dictionary<int, string> SKINS_NAME = new Dictionary<int, string>
	{
		{0,"character_blue"}, 
		{1,"character_purple"},
		{2,"character_yellow"},
		{3,"character_red"},
		{4,"character_green"},
		{5,"character_orange"},
		{6,"character_pink"},
		{7,"character_white"},
		{8,"character_brown"},
		{9,"character_violet"},
		{10,"character_rainbow"},
		{11,"character_crystal"},
		{12,"character_gold"},
		{13,"character_dragon"},
	};

	public static Dictionary<int, string> TEAMS_COLOR = new Dictionary<int, string>
	{
		{0,"#00A5EC"}, 
		{1,"#FE1318"}, 
	};

	public static Dictionary<int, string> TEAMS_COLOR_NAME = new Dictionary<int, string>
	{
		{0,"feedback_blue_color"}, 
		{1,"feedback_red_color"}, 
	};

	public static Dictionary<int, string> TEAMS_COLOR_TEXT = new Dictionary<int, string>
	{
		{0,"feedback_blue_squad"}, 
		{1,"feedback_red_squad"}, 
	};
}
