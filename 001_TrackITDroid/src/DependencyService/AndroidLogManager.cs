/*
 * Sets up NLog when constructed so that every log event, from Trace up, goes to both the console
 * and a dated text file in the app's external files directory, and both targets use one shared
 * layout. GetLog names an NLog logger after the caller's file and wraps it in NLogLogger. Every
 * level method of NLogLogger funnels into Log, which attaches the exception, the format arguments
 * and the class and method properties that the layout reads. Because the configuration is applied
 * in the constructor, it must run before any logger writes.
 */
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(TrackIT.Droid.DependencyService.AndroidLogManager))]
namespace TrackIT.Droid.DependencyService
{
    public class AndroidLogManager : TrackIT.DependencyServices.ILogManager
    {
        /// <summary>
        /// The xClassName and xMethodName placeholders read the event properties set in Log, and
        /// the onexception block adds the exception text only when an event carries one.
        /// </summary>
        private const string LayoutString = "${longdate} |  ${level:uppercase=true} | ${event-properties:item=xClassName}  | ${event-properties:item=xMethodName} | ${message}${onexception:${newline}EXCEPTION\\: ${exception:format=ToString}}";
        public AndroidLogManager()
        {
            var config = new NLog.Config.LoggingConfiguration();

            // Targets where to log to: File and Console
            var consoleTarget = new NLog.Targets.ConsoleTarget
            {
                Layout = new NLog.Layouts.SimpleLayout()
                {
                    Text = LayoutString,
                },
            };
            config.AddTarget("console", consoleTarget);
            // The "*" pattern matches every logger name, and Trace is NLog's lowest level, so this
            // rule lets every event through.
            NLog.Config.LoggingRule loggingRuleConsole = new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, consoleTarget);
            config.LoggingRules.Add(loggingRuleConsole);

            var fileTarget = new NLog.Targets.FileTarget();
            // Passing null asks Android for the root of the app-specific external files directory
            // rather than a typed subfolder.
            string path = Android.App.Application.Context.GetExternalFilesDir(null).ToString();
            string myDirPath = Path.Combine(path, "Track-It");

            if (!File.Exists(myDirPath))
            {
                Directory.CreateDirectory(myDirPath);
            }

            fileTarget.Layout = new NLog.Layouts.SimpleLayout()
            {
                Text = LayoutString,
            };

            // The date is formatted once here, so a process that stays alive past midnight keeps
            // writing to the file named for the day it started.
            fileTarget.FileName = Path.Combine(myDirPath, DateTime.Now.ToString("dd-MM-yyyy") + "-Log.txt");
            config.AddTarget("file", fileTarget);
            NLog.Config.LoggingRule loggingRuleFile = new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, fileTarget);
            config.LoggingRules.Add(loggingRuleFile);

            // At the end, apply configuration
            NLog.LogManager.Configuration = config;
        }

        TrackIT.DependencyServices.ILogger TrackIT.DependencyServices.ILogManager.GetLog(string callerFilePath)
        {
            string className = callerFilePath;
            // Only the part after the last forward slash is kept, so "/src/Views/MainPage.cs"
            // becomes "MainPage.cs", and a path with no slash is used whole.
            if (className.Contains("/"))
                className = className.Substring(className.LastIndexOf("/", StringComparison.Ordinal) + 1);
            var log = NLog.LogManager.GetLogger(className);
            return new NLogLogger(log);
        }
    }

    public class NLogLogger : TrackIT.DependencyServices.ILogger
    {
        private NLog.Logger log;
        public NLogLogger(NLog.Logger log)
        {
            this.log = log;
        }

        public void Debug(string text = null, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Debug, null, text, methodName, className, args);

        public void Error(Exception ex = null, string text = null, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Error, ex, text, methodName, className, args);

        public void Fatal(string text, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Fatal, null, text, methodName, className, args);

        public void Info(string text, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Info, null, text, methodName, className, args);

        public void Trace(string text, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Trace, null, text, methodName, className, args);

        public void Warn(string text, string methodName = null, string className = null, params object[] args)
        => Log(NLog.LogLevel.Warn, null, text, methodName, className, args);

        /// <summary>
        /// LogStart and LogEnd write fixed Trace-level "Start" and "End" markers around a method.
        /// </summary>
        public void LogStart(string methodName = null, string className = null)
        => Log(NLog.LogLevel.Trace, null, "Start", methodName, className);
        public void LogEnd(string methodName = null, string className = null)
        => Log(NLog.LogLevel.Trace, null, "End", methodName, className);

        public void Log(NLog.LogLevel logLevel, Exception ex = null, string text = null, string methodName = null, string className = null, params object[] args)
        {
            // NLog formats Message using Parameters, so the args fill placeholders in the text.
            NLog.LogEventInfo info = new NLog.LogEventInfo() { Level = logLevel, Message = text };
            info.Exception = ex;
            info.Parameters = args;
            // Both properties are set even when null, so the layout columns render empty instead
            // of failing to resolve.
            info.Properties["xClassName"] = className;
            info.Properties["xMethodName"] = methodName;
            log.Log(info);
        }
    }
}
