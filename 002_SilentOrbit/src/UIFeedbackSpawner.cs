using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Manage Feedback for the game.
/// Feedback are short movie clips that appear on the screen as a feedback of an event.
/// 
/// Each feedback prefab gets its own pool and is preheated according to its
/// entry in EFeedbacks, matched by the prefab's name.
/// </summary>
public class UIFeedbackSpawner : MonoBehaviour
{
	private const string			FEEDBACK_POOL 				= "Feedback Pool";
	
	private static UIFeedbackSpawner mInstance;

	public Transform[]				feedbackPrefabs;
	private SpawnPool				mFeedbackPool;

	//Precache
	private List<Transform> 		mPreheatingFeedbacks;
	
	//Accessors
	public static UIFeedbackSpawner 	Instance { get { return mInstance; } }
	
	void Awake()
	{
		mInstance = this;
	}
		
	private void Start()
	{
		mFeedbackPool = PoolManager.Pools.Create(FEEDBACK_POOL);
		mFeedbackPool.group.parent = this.transform;

		CreatePrefabsPools();
	}

	/// <summary>
	/// Each prefab name must match an EFeedbacks entry, or lFeedback is null and this throws.
	/// </summary>
	private void CreatePrefabsPools()
	{
		mPreheatingFeedbacks = new List<Transform>();

		Vector3 lOutsideView = new Vector3(10000, 10000, 10000);
		for(int i = 0; i < feedbackPrefabs.Length; i++)
		{
			EFeedbacks lFeedback = EFeedbacks.GetFeedbackByName(feedbackPrefabs[i].name);

			PrefabPool lPool = new PrefabPool(feedbackPrefabs[i]);
			lPool.preloadAmount = lFeedback.NbrToPreheat;

			mFeedbackPool.CreatePrefabPool(lPool);

			for(int j = 0; j < lFeedback.NbrToPreheat; j++)
			{
				// Spawned far off screen so preheated instances play their start once without
				// being seen.
				mPreheatingFeedbacks.Add(RequestFeedback(lFeedback.Name, lOutsideView).transform);
			}
		}

		StartCoroutine(WaitForPreheating());
	}

	private IEnumerator WaitForPreheating()
	{
		// After 0.2 s the preheated instances go back to the pool, leaving NbrToPreheat ready per
		// prefab.
		yield return new WaitForSeconds(0.2f);
		for(int i = 0; i < mPreheatingFeedbacks.Count; i++)
		{
			DespawnFeedback(mPreheatingFeedbacks[i]);
		}

		mPreheatingFeedbacks.Clear();
		mPreheatingFeedbacks = null;
	}
	
	public GameObject RequestFeedback(string aFeedbackName, Vector3 aPosition, Quaternion aRotation)
	{
		// aFeedbackName must be the prefab name used for its pool.
		Transform lFeedback = mFeedbackPool.Spawn(aFeedbackName, aPosition, aRotation);
		AbstractUIFeedback lScript = lFeedback.GetComponent<AbstractUIFeedback>();
		if(lScript != null)
		{
			lScript.ShowFeedback();
		}
		return lFeedback.gameObject;
	}

	public GameObject RequestFeedback(string aFeedbackName, Vector3 aPosition)
	{
		return RequestFeedback(aFeedbackName, aPosition, Quaternion.identity);
	}

	public void DespawnFeedback(Transform aFeedback)
	{
		mFeedbackPool.Despawn(aFeedback);
	}
}
