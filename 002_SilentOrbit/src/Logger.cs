using log4net.Config;
using log4net.Layout;

public static class Logger
{
	/// <summary>
	/// Sends every log4net logger's output to the engine log through UnityAppender; a second call
	/// replaces the first configuration instead of adding a second appender.
	/// </summary>
	public static void ConfigureAllLogging()
	{
		UnityAppender lAppender = new UnityAppender();
		lAppender.Layout = new PatternLayout("%logger - %message");
		lAppender.ActivateOptions();
		log4net.LogManager.ResetConfiguration(typeof(Logger).Assembly);
		BasicConfigurator.Configure(lAppender);
	}
}
