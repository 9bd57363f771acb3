/*
 * Scene-wide lookup of capture points by team id, built once in Awake from every CapturePoint
 * found, subclasses included. Add throws if two points share a team id, and
 * GetCapturePointPosition throws for a team id that has no point.
 */
using UnityEngine;
using System.Collections.Generic;

public class CapturePointManager : ChainsawBehaviour
{
	private static CapturePointManager mInstance;
	
	private Dictionary<int, CapturePoint> mCapturePoints;
	
	private void Awake()
	{
		mInstance = this;
		
		mCapturePoints = new Dictionary<int, CapturePoint>();
		var allCapturePoints = FindObjectsOfType(typeof(CapturePoint)) as CapturePoint[];
		for (int i = 0; i < allCapturePoints.Length; i++)
		{
			mCapturePoints.Add(allCapturePoints[i].mTeamId, allCapturePoints[i]);
		}
	}
	
	public Vector3 GetCapturePointPosition(int aTeamId)
	{
		return mCapturePoints[aTeamId].transform.position;
	}
	
	public static CapturePointManager Instance
	{
		get
		{
			return mInstance;
		}
	}
}
