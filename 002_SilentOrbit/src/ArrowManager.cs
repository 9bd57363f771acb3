/*
 * Holds a static instance reference set in Awake, so the last component to wake wins. It also
 * holds two arrow prefabs and three arrow lists that Awake creates empty.
 */
using UnityEngine;
using Bolt;
using System.Collections.Generic;
using Smooth.Collections;
using Smooth.Pools;

public class ArrowManager : ChainsawBehaviour
{
	#region PUBLIC MEMBERS
	public GameObject					mArrowPrefab;
	public GameObject					mIceArrowPrefab;
	#endregion

	#region PRIVATE MEMBERS
	static ArrowManager					mInstance;

	List<Arrow> 						mInactiveArrows;
	List<IceArrow> 						mInactiveIceArrows;
	List<Arrow> 						mActiveArrows;	
	#endregion

	void Awake()
	{
		mInstance = this;

		mInactiveArrows = new List<Arrow>();
		mInactiveIceArrows = new List<IceArrow>();
		mActiveArrows = new List<Arrow>();
	}

	public static ArrowManager Instance
	{
		get { return mInstance; }
	}
}
