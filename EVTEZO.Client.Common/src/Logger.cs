/*
 * Wraps one NLog logger for the whole process behind the static Instance, which the static
 * constructor fills and callers may replace. The private constructor builds the NLog configuration
 * in code: a daily file per process under ProgramData, plus a console target when running
 * interactively. Each public method checks Level first and then hands the event to Write.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace EVTEZO.Client.Common
{
	internal class Logger : ILogger, IDisposable
	{
		public static ILogger Instance { get; set; }

		/// <summary>
		/// Lowest severity written: 0 Trace, 1 Debug, 2 Info, 3 Warn, 4 Error; Fatal ignores it. At
		/// Level 3, Info is dropped and Warn is written.
		/// </summary>
		public int Level { get; set; } = 2;


		private readonly FileTarget _fileTarget;

		private readonly ConsoleTarget _consoleTarget;

		private readonly LoggingConfiguration _configuration;

		private readonly NLog.Logger _logger;

		static Logger()
		{
			Instance = new Logger();
		}

		private Logger()
		{
			// The entry assembly's name becomes both the file target name and the NLog logger
			// name.
			string name = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
			_configuration = new LoggingConfiguration();
			// Backslashes become forward slashes before the path is placed in the file name
			// layout.
			_configuration.Variables["basedir"] = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO").Replace("\\", "/");
			var layout = (SimpleLayout) "${var:basedir}/logs/${processname}_${shortdate}.log";
			FileTarget fileTarget = new FileTarget(name);
			fileTarget.FileName = layout;
			// An empty message makes the layout print the calling method and line number instead,
			// so a Trace call with no text logs where it was made.
			fileTarget.Layout = (SimpleLayout)"${time} | ${processid} | ${uppercase:${level}} | ${when:when='${message}' == '':inner=${callsite}\\:${callsite-linenumber}:else=${message}}";
			fileTarget.MaxArchiveDays = 7;
			fileTarget.Encoding = Encoding.UTF8;
			// The file is opened for each write rather than held open between writes.
			fileTarget.KeepFileOpen = false;
			_fileTarget = fileTarget;
			// NLog passes Trace to Fatal, so filtering by Level happens in the methods below.
			_configuration.AddRule(LogLevel.Trace, LogLevel.Fatal, _fileTarget, "*");
			if (Environment.UserInteractive)
			{
				ConsoleTarget consoleTarget = new ConsoleTarget("console");
				consoleTarget.Layout = (SimpleLayout)"${time} | ${processid} | ${uppercase:${level}} | ${when:when='${message}' == '':inner=${callsite}\\:${callsite-linenumber}:else=${message}}";
				consoleTarget.Encoding = Encoding.UTF8;
				_consoleTarget = consoleTarget;
				_configuration.AddRule(LogLevel.Trace, LogLevel.Fatal, _consoleTarget, "*");
			}
			// Replaces the process-wide NLog configuration with this one.
			LogManager.Configuration = _configuration;
			_logger = LogManager.GetLogger(name);
		}

		public void Trace(string message)
		{
			if (Level <= 0)
			{
				Write(LogLevel.Trace, message);
			}
		}

		public void Debug(string message)
		{
			if (Level <= 1)
			{
				Write(LogLevel.Debug, message);
			}
		}

		public void Info(string message)
		{
			if (Level <= 2)
			{
				Write(LogLevel.Info, message);
			}
		}

		public void Warn(string message)
		{
			if (Level <= 3)
			{
				Write(LogLevel.Warn, message);
			}
		}

		public void Error(Exception ex)
		{
			if (Level <= 4)
			{
				// Joins message and stack trace with CRLF; Error(string) repeats the same level
				// check.
				Error(ex.Message + "\r\n" + ex.StackTrace);
			}
		}

		public void Error(string message)
		{
			if (Level <= 4)
			{
				Write(LogLevel.Error, message);
			}
		}

		public void Fatal(Exception ex)
		{
			// No Level check, so Fatal is always written.
			Fatal(ex.Message + "\r\n" + ex.StackTrace);
		}

		public void Fatal(string message)
		{
			Write(LogLevel.Fatal, message);
		}

		protected void Write(LogLevel level, string message)
		{
			// Passing typeof(Logger) makes NLog skip this class's frames, so the call site shown
			// is the code that called Logger.
			_logger.Log(typeof(Logger), new LogEventInfo
			{
				Level = level,
				Message = message
			});
		}

		public void Dispose()
		{
			// Null-conditional because the console target exists only in interactive sessions.
			_fileTarget?.Dispose();
			_consoleTarget?.Dispose();
		}

		public void DisableConsoleTarget()
		{
			// Only the console target's rule is removed; the live loggers are then told of it.
			if (_configuration.AllTargets.Any(x => x.Name.Equals("console")))
			{
				_configuration.RemoveTarget("console");
				LogManager.ReconfigExistingLoggers();
			}
		}
	}
}
