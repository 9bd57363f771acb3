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
}
