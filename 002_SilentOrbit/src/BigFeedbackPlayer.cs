/*
 * Exposes the most recently awakened BigFeedbackPlayer as a static instance.
 */
using UnityEngine;

public class BigFeedbackPlayer : BigFeedback 
{
	static BigFeedbackPlayer mInstance;
	public static BigFeedbackPlayer Instance
	{
		get { return mInstance; }
	}
	
	void Awake()
	{
		mInstance = this;
	}
}
