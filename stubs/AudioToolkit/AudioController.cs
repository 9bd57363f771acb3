// Stand-in for the audio toolkit (AudioController, AudioObject, AudioCategory, SingletonMonoBehaviour):
// plain, no sound is made; it holds what plays, for how long (simulated time), categories and volumes.
// Host: AudioController.RegisterAudioItem(id, category, clipLength, loop), AddCategory, DefaultClipLength.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sInstance;

	// Found in the scene, or made on a new object when there is none.
	public static T Instance
	{
		get
		{
			if (sInstance == null) sInstance = FindObjectOfType<T>();
			if (sInstance == null) sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			return sInstance;
		}
	}
}

public class AudioCategory
{
	public string Name;
	public float Volume = 1f;
	public AudioCategory(string name) { Name = name; }
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	class Item { public string category; public float clipLength; public bool loop; }

	static readonly Dictionary<string, Item> sItems = new Dictionary<string, Item>();
	static readonly List<AudioCategory> sCategories = new List<AudioCategory>();
	static readonly List<AudioObject> sPlaying = new List<AudioObject>();
	static float sGlobalVolume = 1f;
	static AudioObject sMusic;
	static int sPlaylistIndex;
	public static float DefaultClipLength = 1f;
	public static readonly List<string> MusicPlaylist = new List<string>();

	static AudioController()
	{
		Engine.Resetting += () =>
		{
			sItems.Clear(); sCategories.Clear(); sPlaying.Clear(); MusicPlaylist.Clear();
			sGlobalVolume = 1f; sMusic = null; sPlaylistIndex = 0; DefaultClipLength = 1f;
		};
	}

	public static void RegisterAudioItem(string audioID, string category, float clipLength, bool loop)
	{
		sItems[audioID] = new Item { category = category, clipLength = clipLength, loop = loop };
		if (category != null) GetCategory(category);
	}

	public static AudioCategory AddCategory(string name) { return GetCategory(name); }

	public AudioCategory[] AudioCategories { get { return sCategories.ToArray(); } }

	public static AudioCategory GetCategory(string name)
	{
		AudioCategory c = sCategories.Find(x => x.Name == name);
		if (c == null) sCategories.Add(c = new AudioCategory(name));
		return c;
	}

	public static void SetCategoryVolume(string name, float volume) { GetCategory(name).Volume = volume; }
	public static float GetCategoryVolume(string name) { return GetCategory(name).Volume; }
	public static void SetGlobalVolume(float volume) { sGlobalVolume = volume; }

	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		return Start(audioID, null, Vector3.zero, volume, delay, startTime);
	}

	public static AudioObject Play(string audioID, Transform parentObj, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		return Start(audioID, parentObj, parentObj != null ? parentObj.position : Vector3.zero, volume, delay, startTime);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		return Start(audioID, parentObj, worldPosition, volume, delay, startTime);
	}

	static AudioObject Start(string audioID, Transform parent, Vector3 pos, float volume, float delay, float startTime)
	{
		Item it;
		// An unregistered id still plays here, for DefaultClipLength with no category. The toolkit
		// instead warns and returns null.
		if (!sItems.TryGetValue(audioID, out it)) it = new Item { clipLength = DefaultClipLength };
		AudioObject o = new AudioObject(audioID, it.category, it.clipLength, it.loop) { volume = volume, parent = parent, position = pos };
		sPlaying.RemoveAll(x => !x.IsPlaying() && !x.IsPaused());
		sPlaying.Add(o);
		o.Play(delay, startTime);
		return o;
	}

	public static bool IsPlaying(string audioID) { return sPlaying.Exists(x => x.audioID == audioID && x.IsPlaying()); }

	public static bool Stop(string audioID)
	{
		bool any = false;
		foreach (AudioObject o in sPlaying.ToArray()) if (o.audioID == audioID && (o.IsPlaying() || o.IsPaused())) { o.Stop(); any = true; }
		return any;
	}

	public static void StopAll() { StopAll(0f); }
	/// <summary>
	/// The fade time is ignored and every sound stops at once, unlike the toolkit, which fades
	/// sounds out over fadeOut seconds.
	/// </summary>
	public static void StopAll(float fadeOut) { foreach (AudioObject o in sPlaying.ToArray()) o.Stop(fadeOut); sPlaying.Clear(); }
	public static void PauseAll() { foreach (AudioObject o in sPlaying) o.Pause(); }
	public static void UnpauseAll() { foreach (AudioObject o in sPlaying) o.Unpause(); }

	public static AudioObject PlayMusic(string audioID)
	{
		StopMusic();
		return sMusic = Play(audioID);
	}

	public static AudioObject PlayMusicPlaylist()
	{
		if (MusicPlaylist.Count == 0) return null;
		return PlayMusic(MusicPlaylist[sPlaylistIndex++ % MusicPlaylist.Count]);
	}

	public static bool StopMusic()
	{
		if (sMusic == null) return false;
		sMusic.Stop();
		sMusic = null;
		return true;
	}
}

public class AudioObject
{
	public readonly string audioID;
	public readonly string category;
	public readonly float clipLength;
	public readonly bool loop;
	public float volume = 1f;
	public Transform parent;
	public Vector3 position;
	float mStart, mPausedAt = -1f;
	bool mStopped = true, mHadParent;

	public AudioObject(string audioID, string category, float clipLength, bool loop)
	{
		this.audioID = audioID; this.category = category; this.clipLength = clipLength; this.loop = loop;
	}

	public void Play() { Play(0f); }
	public void Play(float delay) { Play(delay, 0f); }
	internal void Play(float delay, float startTime) { mStart = Time.time + delay - startTime; mStopped = false; mPausedAt = -1f; mHadParent = !ReferenceEquals(parent, null); }

	public void Stop() { Stop(0f); }
	/// <summary>
	/// fadeOut is ignored and the sound stops at once, whereas the toolkit fades it out over that
	/// many seconds.
	/// </summary>
	public void Stop(float fadeOut) { mStopped = true; mPausedAt = -1f; }
	public void Pause() { if (IsPlaying()) mPausedAt = Time.time; }
	public void Unpause() { if (mPausedAt >= 0f) { mStart += Time.time - mPausedAt; mPausedAt = -1f; } }
	public bool IsPaused() { return mPausedAt >= 0f && !mStopped; }
	// A sound on an object ends when the object is destroyed.
	public bool IsPlaying() { return !mStopped && mPausedAt < 0f && !(mHadParent && parent == null) && (loop || Time.time < mStart + clipLength); }
}
