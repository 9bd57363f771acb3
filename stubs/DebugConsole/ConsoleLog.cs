// Stand-in for the outside debug console library (its output): lines go to the engine log.
using UnityEngine;

/// <summary>
/// The debug console's output.
/// </summary>
public class ConsoleLog
{
	private static ConsoleLog mInstance = new ConsoleLog();

	public static ConsoleLog Instance
	{
		get { return mInstance; }
	}

	public void Log(string aText)
	{
		Debug.Log(aText);
	}
}
