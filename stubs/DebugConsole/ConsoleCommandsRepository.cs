// Stand-in for the outside debug console library (its command registry): commands by name, and ExecuteCommand, the path
// its window (not in the tree) takes with a typed line; an unknown command is answered, not run.
using System.Collections.Generic;

/// <summary>
/// The debug console's commands by name; each returns the text the console shows.
/// </summary>
public class ConsoleCommandsRepository
{
	public delegate string ConsoleCommand(params string[] aArgs);

	private static ConsoleCommandsRepository mInstance = new ConsoleCommandsRepository();

	private Dictionary<string, ConsoleCommand> mCommands = new Dictionary<string, ConsoleCommand>();

	public static ConsoleCommandsRepository Instance
	{
		get { return mInstance; }
	}

	/// <summary>
	/// Registering a name again replaces the earlier command.
	/// </summary>
	public void RegisterCommand(string aName, ConsoleCommand aCommand)
	{
		mCommands[aName] = aCommand;
	}

	/// <summary>
	/// Runs a console line: the first word names the command, the other words are its arguments.
	/// </summary>
	public string ExecuteCommand(string aLine)
	{
		string[] lWords = aLine.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		ConsoleCommand lCommand;
		if (lWords.Length == 0 || !mCommands.TryGetValue(lWords[0], out lCommand))
		{
			return "Unknown command: " + aLine;
		}
		string[] lArgs = new string[lWords.Length - 1];
		System.Array.Copy(lWords, 1, lArgs, 0, lArgs.Length);
		return lCommand(lArgs);
	}
}
