/*
 * Pulses the alpha of a prompt text every frame and can append a countdown to the text it started
 * with.
 */
using UnityEngine;

public class PressButtonFlash : MonoBehaviour 
{
	private const string TRIPLE_POINTS = "... ";
	private tk2dTextMesh mTextField;
	private string mInitialText;

	void Start() 
	{
		mTextField = GetComponent<tk2dTextMesh>();
		// The starting text is cached, so each SetTimeLeft call replaces the countdown instead of
		// adding to it.
		mInitialText = mTextField.text;
	}

	public void SetTimeLeft(int aSeconds)
	{
		mTextField.text = mInitialText + TRIPLE_POINTS + aSeconds.ToString();
	}

	void Update () 
	{
		Color lColor = Color.white;
		// Alpha is 0.6 − cos(4t)/2, which swings between 0.1 and 1.1 about every 1.57 s; at t = 0
		// it is 0.1.
		lColor.a = 0.6f - Mathf.Cos(Time.time * 4) / 2;
		mTextField.color = lColor;
		mTextField.Commit();
	}
}
