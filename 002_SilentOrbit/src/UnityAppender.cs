/*
 * Sends log4net events to the Unity console by severity: Error and higher as errors, Warn as
 * warnings, and anything lower as plain logs.
 */
using log4net.Appender;
using log4net.Core;
using UnityEngine;

public class UnityAppender : AppenderSkeleton {
	protected override void Append (LoggingEvent loggingEvent) {
		string aLog = RenderLoggingEvent (loggingEvent);

		if(Level.Compare(loggingEvent .Level, Level.Error) >= 0) {
			Debug.LogError(aLog);
        } else if(Level.Compare(loggingEvent .Level, Level.Warn) >= 0) {
			Debug.LogWarning(aLog);
        } else {
			Debug.Log(aLog);
        }
	}
}
