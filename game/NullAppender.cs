using System;
using Blocksters.Logger;

/// <summary>
/// An appender that does absolutely nothing.
/// </summary>
public class NullAppender : IAppender
{
	/// <summary>
	/// Logs the message.
	/// </summary>
	/// <param name="type">Logger type.</param>
	/// <param name="level">The log level.</param>
	/// <param name="message">The message to log.</param>
	/// <param name="ex">Exception to be logged.</param>
	public virtual void Log(Type type, Level level, object message, System.Exception ex)
	{
		// does nothing
	}
}
