/*
 * Wraps one color variant of a team character clip: Show and Hide toggle its visibility, and
 * callbacks registered in the base's label table stop playback when the clip reaches its idle or
 * end label.
 */
using UnityEngine;
using System.Runtime;
using pumpkin.display;
using pumpkin.events;


public class TeamCharacterColor : MovieClipWrapper
{
	// Label keys
	private const string IN 			= "in";
	private const string OUT 			= "out";
	private const string IDLE 			= "idle";
	private const string END 			= "end";
	
	public TeamCharacterColor(MovieClip aVisual) : base(aVisual)
	{
		Init();
	}

	private void Init()
	{
		//Initialize Label Call back
		mLabelActions.Add(IDLE, OnIdleReached);
		mLabelActions.Add(END, OnEndReached);
	}



	//Interface
	public void Show()
	{
		mVisual.visible = true;
	}

	public void Hide()
	{
		mVisual.visible = false;
	}

	//Callbacks
	private void OnIdleReached()
	{
		mVisual.stop();
	}
	
	private void OnEndReached()
	{
		mVisual.stop();
	}
}
