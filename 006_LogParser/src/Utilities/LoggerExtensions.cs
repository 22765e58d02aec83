/*
 * Level-checked wrappers over Common.Logging's ILog. They do nothing when the logger is null or
 * the level is disabled, so callers may pass a null logger.
 */
using Common.Logging;

namespace LogParser.Utilities
{
		public static class LoggerExtensions
		{
				public static void LogDebug(this ILog me, string message)
				{
						if (me != null && me.IsDebugEnabled)
						{
								me.Debug(message);
						}
				}

				public static void LogInfo(this ILog me, string message)
				{
						if (me != null && me.IsInfoEnabled)
						{
								me.Info(message);
						}
				}

				public static void LogWarn(this ILog me, string message)
				{
						if (me != null && me.IsWarnEnabled)
						{
								me.Warn(message);
						}
				}

				public static void LogError(this ILog me, string message, System.Exception exception)
				{
						if (me != null && me.IsErrorEnabled)
						{
								me.Error(message, exception);
						}
				}
		}
}
