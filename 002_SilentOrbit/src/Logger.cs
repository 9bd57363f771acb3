using log4net.Config;
using log4net.Layout;

public static class Logger
{
	/// <summary>
	/// Sends every log4net logger's output to the engine log through UnityAppender.
	/// </summary>
	public static void ConfigureAllLogging()
	{
		UnityAppender lAppender = new UnityAppender();
		lAppender.Layout = new PatternLayout("%logger - %message");
		lAppender.ActivateOptions();
		BasicConfigurator.Configure(lAppender);
	}
}
