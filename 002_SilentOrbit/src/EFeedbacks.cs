/*
 * A fixed registry of named feedback entries, each a static instance of the class pairing a name
 * with a count of instances to preheat. Every constructor call appends itself to one shared static
 * list, in field declaration order.
 */
using UnityEngine;
using System.Collections.Generic;


public class EFeedbacks
{
	/// <summary>
	/// Declared before the entries because static initializers run in text order; placed after
	/// them, the list would still be null when their constructors add to it.
	/// </summary>
	private static List<EFeedbacks> ALL_FEEDBACKS = new List<EFeedbacks>();
	public static EFeedbacks POWER_UP_GRABBED 		= new EFeedbacks("PowerUpGrabFeedback", 5);
	public static EFeedbacks GRAIL_CAPTURED 		= new EFeedbacks("GrailCaptured", 1);
	public static EFeedbacks FLAG_CAPTURED 			= new EFeedbacks("FlagCaptured", 1);
	public static EFeedbacks MULTI_KILL 			= new EFeedbacks("MultiKillFeedback", 3);
	public static EFeedbacks WIN_GAME 				= new EFeedbacks("WinGameFeedback", 1);
	public static EFeedbacks THIRTY_SECONDS_LEFT 	= new EFeedbacks("30Seconds", 1);
	public static EFeedbacks LAST_SECONDS 			= new EFeedbacks("LastSeconds", 1);
	public static EFeedbacks WIN_ROUND 				= new EFeedbacks("WinRoundFeedback", 1);
	public static EFeedbacks GOAL_SCORED 			= new EFeedbacks("GoalFeedback", 1);
	public static EFeedbacks DRAW_WIPED_OUT 		= new EFeedbacks("DrawWipedOut", 1);
	public static EFeedbacks COMPLETE_WIPE_OUT 		= new EFeedbacks("CompleteWipeout", 1);
	public static EFeedbacks WIN_GAME_KNIGHT_FEEDBACK  = new EFeedbacks("WinGameFeedbackKnight", 1);
	public static EFeedbacks SCORE_FEEDBACK			= new EFeedbacks("ScoreFeedback", 10);

	private string 			mName;
	public string Name { get { return mName; } }

	private int mNbrToPreheat;
	public int NbrToPreheat { get {return mNbrToPreheat; } }

	public EFeedbacks(string aName, int aNbrToPreheat)
	{
		mName = aName;
		mNbrToPreheat = aNbrToPreheat;
		
		ALL_FEEDBACKS.Add(this);
	}

	/// <summary>
	/// Case-sensitive linear search returning the first match, or null when no entry has that name.
	/// </summary>
	public static EFeedbacks GetFeedbackByName(string aName)
	{
		for(int i = 0; i < ALL_FEEDBACKS.Count; i++)
		{
			if(ALL_FEEDBACKS[i].Name.Equals(aName))
				return ALL_FEEDBACKS[i];
		}

		return null;
	}
}
