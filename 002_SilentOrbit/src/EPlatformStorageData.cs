/*
 * Registry of saveable entries, each with an id, a key name, a save-file name and a data type.
 * Each constructor call appends the instance to ALL_SAVEABLE_ENTRIES, which is declared first so
 * it exists before the entries are built. AbstractPlatformStorage.Loaded compares its stored key
 * count with this list's count, so adding an entry raises the number of keys a load must supply.
 */
using System;
using System.Collections.Generic;

public class EPlatformStorageData
{
	public static List<EPlatformStorageData>	ALL_SAVEABLE_ENTRIES	= new List<EPlatformStorageData>();
	
	public static readonly EPlatformStorageData GENERIC_SAVE_DATA		= new EPlatformStorageData(0, "SaveGame", "sgm.kss", typeof(KnightSquadData.GenericGameData));
	
	public static readonly EPlatformStorageData HIGH_SCORES				= new EPlatformStorageData(1, "HighScores", "hs.kss", typeof(KnightSquadData.ChallengeHighScores));
	
	public static readonly EPlatformStorageData OPTIONS_DATA			= new EPlatformStorageData(2, "OptionsData", "od.kss", typeof(KnightSquadData.OptionsData));

	

	private int mId;
	private string mName;
	private string mSaveFile;
	private Type mDataType;
	
	public EPlatformStorageData(int aId, string aName, string aSaveFile, Type aDataClassType)
	{
		mId 		= aId;
		mName		= aName;
		mSaveFile 	= aSaveFile;
		mDataType	= aDataClassType;
		
		ALL_SAVEABLE_ENTRIES.Add(this);
	}
	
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
	
	public string SaveFile
	{
		get{
			return mSaveFile;
		}
	}
	
	public Type DataType
	{
		get{
			return mDataType;
		}
	}
	
	/// <summary>
	/// Builds a new array of the key names in declaration order.
	/// </summary>
	public static string[] EntriesStrings
	{
		get{
			string[] returnValue	= new string[ALL_SAVEABLE_ENTRIES.Count];

			for(int i = 0; i < ALL_SAVEABLE_ENTRIES.Count;i++)
				returnValue[i] = ALL_SAVEABLE_ENTRIES[i].Name;
			
			return returnValue;
		}
	}
	
	/// <summary>
	/// Linear search by exact key name; returns null when no entry matches.
	/// </summary>
	public static EPlatformStorageData GetByName(string aName)
	{
		for(int i = 0; i < ALL_SAVEABLE_ENTRIES.Count; i++)
		{
			if(ALL_SAVEABLE_ENTRIES[i].Name == aName)
				return ALL_SAVEABLE_ENTRIES[i];
		}
		
		return null;
	}
}
