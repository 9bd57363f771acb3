/// <summary>
/// Fixed set of platform achievements held as static instances, each pairing a numeric id with a
/// name string. The ids run from 0 to 4 and from 6 to 11, so no instance has id 5. Unlike
/// ETrackedStat and EPlatformStorageData, this class keeps no registry and has no lookup by id or
/// name, so callers reference the static fields directly.
/// </summary>
public class EPlatformAchievement
{

	private int mId;
	private string mName;
	
	public EPlatformAchievement(int aId, string aName)
	{
		mId 		= aId;
		mName	= aName;
	}
	
	public static EPlatformAchievement NEST_CHALLENGE				= new EPlatformAchievement(0, "NestsCompleted");
	public static EPlatformAchievement WORMS_CHALLENGE				= new EPlatformAchievement(1, "WormsCompleted");
	public static EPlatformAchievement TROLLS_CHALLENGE				= new EPlatformAchievement(2, "TrollsCompleted");
	public static EPlatformAchievement DRAGONS_CHALLENGE			= new EPlatformAchievement(3, "DragonsCompleted");
	public static EPlatformAchievement CRYSTALOR_CHALLENGE			= new EPlatformAchievement(4, "CrystalorComplete");
	public static EPlatformAchievement DARK_KNIGHTS_CHALLENGE		= new EPlatformAchievement(6, "DarkKnightsComplete");

	public static EPlatformAchievement EXTERMINATION				= new EPlatformAchievement(7, "Extermination");
	public static EPlatformAchievement LASER_TRIPLE_KILL			= new EPlatformAchievement(8, "LaserTripleKill");
	public static EPlatformAchievement BOOMERANG_ORBIT				= new EPlatformAchievement(9, "BoomerangOrbit");
	public static EPlatformAchievement MINIONS_ARMY					= new EPlatformAchievement(10, "MinionsArmy");
	public static EPlatformAchievement MAX_SPEED_BOOTS				= new EPlatformAchievement(11, "MaxSpeedBoots");

	public int Id
	{
		get{
			return mId;
		}
	}
	
	public string Name
	{
		get{
			return mName;
		}
	}
	
}
