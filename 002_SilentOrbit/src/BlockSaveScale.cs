/*
 * Saves and restores a tk2dSprite's x and y scale through a shared data dictionary under two fixed
 * keys; restoring expects both keys to hold boxed floats and sets the z scale to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockSaveScale : MonoBehaviour, IContainsAdditionalData
{
	private const string SCALE_X = "t2SX";
	private const string SCALE_Y = "t2SY";
	
	public BlockSaveScale()
	{
	}
	
	private void Start () 
	{
	
	}
	
	private void Update () 
	{
	
	}
	
	public void AddAdditionalData(Dictionary<string, object> aData)
	{
		tk2dSprite aSprite = GetComponent<tk2dSprite>();
		aData.Add(SCALE_X, aSprite.scale.x);
		aData.Add(SCALE_Y, aSprite.scale.y);
	}
	
	public void FillWithAdditionalData(Dictionary<string, object> aData)
	{
		tk2dSprite aSprite = GetComponent<tk2dSprite>();
		aSprite.scale = new Vector3((float)aData[SCALE_X], (float)aData[SCALE_Y], 1);
	}
}
