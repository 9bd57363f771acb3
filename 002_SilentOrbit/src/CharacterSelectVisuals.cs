/*
 * Keeps a registry of per-skin display settings. Each instance adds itself to VISUAL_LIST when
 * constructed, so the fourteen static instances fill the list when the class initialises, and
 * GetVisualsBySkinId searches that list. Each entry holds an asset path, X and Y offsets, a scale
 * and a select sound name, all exposed read-only.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelectVisuals {

	/// <summary>
	/// This field must stay declared above the static instances. Static initialisers run in text
	/// order, and each constructor appends to this list, which would still be null if it were
	/// declared later.
	/// </summary>
	public static List<CharacterSelectVisuals> VISUAL_LIST = new List<CharacterSelectVisuals>();

	/// <summary>
	/// The arguments are skin id, path, offset X, offset Y, scale and sound. Here skin 1 gets
	/// offset (20, -35) and scale 0.65.
	/// </summary>
	public static CharacterSelectVisuals BLUE = new CharacterSelectVisuals(1,"Art/FLA/Knights/BlueKnight.swf:Knight",20,-35,0.65f,"Select_1");
	public static CharacterSelectVisuals PURPLE = new CharacterSelectVisuals(2,"Art/FLA/Knights/PurpleKnight.swf:Knight",0,-13,0.62f,"Select_2");
	public static CharacterSelectVisuals YELLOW = new CharacterSelectVisuals(3,"Art/FLA/Knights/YellowKnight.swf:Knight",-15,-20,0.67f,"Select_3");
	public static CharacterSelectVisuals RED = new CharacterSelectVisuals(4,"Art/FLA/Knights/RedKnight.swf:Knight",31,0,0.7f,"Select_4");
	public static CharacterSelectVisuals GREEN = new CharacterSelectVisuals(5,"Art/FLA/Knights/GreenKnight.swf:Knight",0,-10,0.6f,"Select_5");
	public static CharacterSelectVisuals ORANGE = new CharacterSelectVisuals(6,"Art/FLA/Knights/OrangeKnight.swf:Knight",-20,-13,0.6f,"Select_6");
	public static CharacterSelectVisuals PINK = new CharacterSelectVisuals(7,"Art/FLA/Knights/PinkKnight.swf:Knight",0,-20,0.7f,"Select_7");
	public static CharacterSelectVisuals WHITE = new CharacterSelectVisuals(8,"Art/FLA/Knights/WhiteKnight.swf:Knight",-5,-25,0.55f,"Select_8");
	public static CharacterSelectVisuals BROWN = new CharacterSelectVisuals(9,"Art/FLA/Knights/BrownKnight.swf:Knight",-5,-25,0.62f,"Select_9");
	public static CharacterSelectVisuals VIOLET = new CharacterSelectVisuals(10,"Art/FLA/Knights/VioletKnight.swf:Knight",-5,-25,0.6f,"Select_10");
	public static CharacterSelectVisuals RAINBOW = new CharacterSelectVisuals(11,"Art/FLA/Knights/RainbowKnight.swf:Knight",-5,-25,0.65f,"Select_11");
	public static CharacterSelectVisuals CRYSTAL = new CharacterSelectVisuals(12,"Art/FLA/Knights/CrystalKnight.swf:Knight",-20,-25,0.65f,"Select_12");
	public static CharacterSelectVisuals GOLD = new CharacterSelectVisuals(13,"Art/FLA/Knights/GoldKnight.swf:Knight",-25,-25,0.65f,"Select_13");
	public static CharacterSelectVisuals DRAGON = new CharacterSelectVisuals(14,"Art/FLA/Knights/DragonKnight.swf:Knight",-30,-25,0.65f,"Select_14");

	/// <summary>
	/// Scans the list in order and returns the first entry whose SkinId matches, or null when none
	/// does. Ids here run from 1 to 14, so GetVisualsBySkinId(3) returns YELLOW and 15 returns
	/// null.
	/// </summary>
	public static CharacterSelectVisuals GetVisualsBySkinId(int aSkinId)
	{
		int lSize = VISUAL_LIST.Count;
		for( int i = 0; i < lSize; ++i )
		{
			if(VISUAL_LIST[i].SkinId == aSkinId)
			{
				return VISUAL_LIST[i];
			}
		}
		return null;
	}

	private int mSkinId;
	private string mVisualPath;
	private float mScale;
	private int mOffsetY;
	private int mOffsetX;
	private string mSelectSound;

	public CharacterSelectVisuals(int aSkinId, string aVisualPath, int aOffsetX, int aOffsetY, float aScale, string aSelectSound)
	{
		mSkinId = aSkinId;
		mVisualPath = aVisualPath;
		mOffsetX = aOffsetX;
		mOffsetY = aOffsetY;
		mScale = aScale;
		mSelectSound = aSelectSound;

		// Any instance built anywhere is registered too. If two entries share an id, the lookup
		// returns the earlier one.
		VISUAL_LIST.Add(this);
	}

	public int SkinId
	{
		get { return mSkinId; }
	}

	public string VisualPath
	{
		get { return mVisualPath; }
	}

	public int OffsetY
	{
		get { return mOffsetY; }
	}

	public int OffsetX
	{
		get { return mOffsetX; }
	}

	public string SelectSound
	{
		get { return mSelectSound; }
	}

	public float Scale
	{
		get { return mScale; }
	}
}
