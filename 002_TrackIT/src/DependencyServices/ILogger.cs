/*
 * Logging contract with one method per severity, from Trace up to Fatal, plus markers for the
 * start and end of a method.
 */
using System;

namespace TrackIT.DependencyServices
{
    public interface ILogger
    {
        void Trace(string text, string methodName = null, string className = null, params object[] args);
        void Debug(string text, string methodName = null, string className = null, params object[] args);
        void Info(string text, string methodName = null, string className = null, params object[] args);
        void Warn(string text, string methodName = null, string className = null, params object[] args);
        /// <summary>
        /// Only Error takes an exception, and it takes it first; every parameter has a default, so
        /// text can be logged without one.
        /// </summary>
        void Error(Exception ex = null, string text = null, string methodName = null, string className = null, params object[] args);
        void Fatal(string text, string methodName = null, string className = null, params object[] args);

        void LogStart(string methodName = null, string className = null);

        void LogEnd(string methodName = null, string className = null);
    }
}
