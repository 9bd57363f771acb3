/*
 * Schedules the scene's flamethrowers. Start collects every Flamethrower into a list indexed by
 * its Id. While the manager is ready, the server's Update counts up, and every 5 seconds it picks
 * one of three sequence methods by reflection. Each sequence calls Activate with staggered delays
 * and schedules SetReadyForNextSequence, which restarts the count. When the game exits, the
 * flamethrowers' shared static counter is reset.
 */
using System.Collections.Generic;

public class FlamethrowerManager : ChainsawBehaviour
{
	private static FlamethrowerManager mInstance;
	public static FlamethrowerManager Instance
	{
		get { return mInstance; }
	}

	private List<Flamethrower> mFlamethrowers;
	private List<int> mIndexList;

	private float mFlamethrowerTimer;
	private bool mIsReadyForFlameSequence;

	// Use this for initialization
	private void Awake ()
	{
		mInstance = this;
	}

	private void Start ()
	{
		Flamethrower[] lArray = FindObjectsOfType(typeof(Flamethrower)) as Flamethrower[];
		mFlamethrowers = new List<Flamethrower> (lArray.Length);
		mIndexList = new List<int> ();
		for (int lFlamethrower = 0; lFlamethrower < lArray.Length; ++lFlamethrower)
		{
			// Filling with nulls first lets each flamethrower be placed by its Id in any order;
			// Ids must run from 0 to the count minus 1, or the indexing below throws.
			mFlamethrowers.Add ((Flamethrower)null);
		}
		for (int lFlamethrower = 0; lFlamethrower < lArray.Length; ++lFlamethrower)
		{
			mFlamethrowers[lArray[lFlamethrower].Id] = lArray[lFlamethrower];
		}
		mIsReadyForFlameSequence = true;

		LevelManager.Instance.OnExitGame += this.HandleOnExitGame;
	}

	private void HandleOnExitGame()
	{
		LevelManager.Instance.OnExitGame -= this.HandleOnExitGame;

		if (mFlamethrowers.Count > 0)
		{
			// ResetStaticCount is an instance method that touches a static field, so any element
			// can serve as the receiver.
			mFlamethrowers[0].ResetStaticCount();
		}
	}

	private void ActivateFlamethrowers()
	{
		if (LevelManager.Instance != null && LevelManager.Instance.GameFinished == true)
		{
			return;
		}

		mIsReadyForFlameSequence = false;
		// The integer Random.Range excludes its upper bound, so this picks 1, 2 or 3; the built
		// name must match a private instance method.
		System.Reflection.MethodInfo lMethod = GetType().GetMethod("ActivateFlameSequence" + UnityEngine.Random.Range(1, 4), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		lMethod.Invoke (this, null);
	}

	private void SetReadyForNextSequence()
	{
		if (LevelManager.Instance != null && LevelManager.Instance.GameFinished == true)
		{
			return;
		}

		mIsReadyForFlameSequence = true;
	}

	private void ActivateFlameSequence1()
	{
		mIndexList.Clear ();
		for (int lFlamethrower = 0; lFlamethrower < mFlamethrowers.Count; ++lFlamethrower)
		{
			mIndexList.Add (lFlamethrower);
		}

		for (int lIndex = 0; lIndex < mFlamethrowers.Count; ++lIndex)
		{
			// Draws without replacement, so each flamethrower fires exactly once, in random order,
			// half a second apart.
			int lRandom = UnityEngine.Random.Range (0, mIndexList.Count);
			mFlamethrowers [mIndexList [lRandom]].Activate (null, 0.5f, lIndex * 0.5f, 1f);
			mIndexList.RemoveAt(lRandom);
		}
		// Integer division: with 7 flamethrowers the next sequence becomes ready after 3 s.
		Invoke("SetReadyForNextSequence", mFlamethrowers.Count / 2);
	}

	private void ActivateFlameSequence2()
	{
		for (int lFlamethrower = 0; lFlamethrower < mFlamethrowers.Count; ++lFlamethrower)
		{
			// Every flamethrower gets zero delay, so all of them prepare and fire together.
			mFlamethrowers [lFlamethrower].Activate (null, 1f, 0, 0.8f);
		}
		Invoke("SetReadyForNextSequence", 1);
	}

	private void ActivateFlameSequence3()
	{
		mIndexList.Clear ();
		for (int lFlamethrower = 0; lFlamethrower < mFlamethrowers.Count; ++lFlamethrower)
		{
			mIndexList.Add (lFlamethrower);
		}

		for (int lIndex = 0; lIndex < mFlamethrowers.Count; ++lIndex)
		{
			// Flamethrowers are used in pairs, and pair k waits k seconds; with an odd count, the
			// last one left over is not activated, e.g. with 5, two pairs fire and one stays idle.
			if (mIndexList.Count <= 1)
			{
				break;
			}

			int lRandom = UnityEngine.Random.Range (0, mIndexList.Count);
			mFlamethrowers [mIndexList [lRandom]].Activate (null, 1f, lIndex, 0.7f);
			mIndexList.RemoveAt(lRandom);

			lRandom = UnityEngine.Random.Range (0, mIndexList.Count);
			mFlamethrowers [mIndexList [lRandom]].Activate (null, 1f, lIndex, 0.7f);
			mIndexList.RemoveAt(lRandom);
		}
		Invoke("SetReadyForNextSequence", mFlamethrowers.Count / 2);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (mIsReadyForFlameSequence && BoltNetwork.isServer)
		{
			// Time only accumulates while ready, so the 5 s gap is counted from the moment the
			// previous sequence signals ready.
			mFlamethrowerTimer += UnityEngine.Time.deltaTime;
			if (mFlamethrowerTimer >= 5f)
			{
				mFlamethrowerTimer = 0f;
				ActivateFlamethrowers();
			}
		}
	}
}
