/*
 * Saves and loads each entry of EPlatformStorageData.ALL_SAVEABLE_ENTRIES as a protobuf-serialized
 * file in Steam remote storage, keyed in mSavedData by the entry's name. LoadStorageForUser must
 * run before SaveToStorage, because it builds mSavedData and records the user whose Id goes into
 * the saved event. Loading raises one event per entry and a final event once all entries are read.
 */
using System.Collections.Generic;
using Steamworks;

public class SteamPlatformStorage : AbstractPlatformStorage
{
	public SteamPlatformStorage()
	{
	}

	public override void SaveToStorage()
	{
		for (int i = 0; i < EPlatformStorageData.ALL_SAVEABLE_ENTRIES.Count; i++)
		{
			string saveFile = EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].SaveFile;
			string name = EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].Name;
			// Entries holding null, such as files that were absent at load, are skipped and their
			// files are left untouched.
			if (mSavedData[name] != null)
			{
				// The runtime type of the stored object selects the serializer, while loading uses
				// the entry's declared DataType.
				byte[] array = AOTProtobufUtils.SerializeToBytes(mSavedData[name], mSavedData[name].GetType());
				SteamRemoteStorage.FileWrite(saveFile, array, array.Length);
			}
		}
		GlobalEvents.Dispatch("StorageSavedEvent", new object[1] { mCurrentLoadedUser.Id });
	}

	public override void LoadStorageForUser(PlatformUser aUser)
	{
		mCurrentLoadedUser = aUser;
		// A fresh dictionary replaces earlier data, so reloading discards unsaved changes.
		mSavedData = new Dictionary<string, object>();
		for (int i = 0; i < EPlatformStorageData.ALL_SAVEABLE_ENTRIES.Count; i++)
		{
			string saveFile = EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].SaveFile;
			string name = EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].Name;
			if (SteamRemoteStorage.FileExists(saveFile))
			{
				int fileSize = SteamRemoteStorage.GetFileSize(saveFile);
				byte[] array = new byte[fileSize];
				SteamRemoteStorage.FileRead(saveFile, array, fileSize);
				mSavedData.Add(name, AOTProtobufUtils.DeserializeFromBytes(array, EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].DataType));
			}
			else
			{
				// A null value records that the entry had no file, and callers must handle it.
				mSavedData.Add(name, null);
			}
			GlobalEvents.Dispatch("StorageLoadedEvent", new object[2] { mCurrentLoadedUser, name });
		}
		GlobalEvents.Dispatch("AllStorageLoadedEvent", new object[1] { mCurrentLoadedUser });
	}

	public override void ClearAllStorage(PlatformUser aUser)
	{
		// Deletes every entry's file regardless of aUser and leaves mSavedData unchanged.
		for (int i = 0; i < EPlatformStorageData.ALL_SAVEABLE_ENTRIES.Count; i++)
		{
			string saveFile = EPlatformStorageData.ALL_SAVEABLE_ENTRIES[i].SaveFile;
			SteamRemoteStorage.FileDelete(saveFile);
		}
	}

	public override void ReloadStorage()
	{
		LoadStorageForUser(mCurrentLoadedUser);
	}
}
