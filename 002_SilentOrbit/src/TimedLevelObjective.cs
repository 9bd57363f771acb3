/*
 * Finishes the game when the ScoreUI countdown runs out: Start sets it to gameTime and subscribes,
 * StartGame starts it, and the handler unsubscribes so it fires once.
 */
using UnityEngine;

public class TimedLevelObjective : AbstractLevelObjective
{
	public int gameTime;
	
	public TimedLevelObjective() {}

	private void Start()
	{
	    ScoreUI aChar = ChainsawSingleton<ScoreUI>.Instance;
	    aChar.SetTimer(gameTime);
	    aChar.OnTimerDepleted += OnTimerDone;
	}

    private void OnTimerDone()
    {
        ChainsawSingleton<ScoreUI>.Instance.OnTimerDepleted -= OnTimerDone;
        mGameIsFinished = true;
    }
	
	public override void StartGame()
	{
		base.StartGame();
		
		ChainsawSingleton<ScoreUI>.Instance.StartTimer();
	}
}
