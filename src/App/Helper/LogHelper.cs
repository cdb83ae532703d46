/*
 * Formats log lines as the calling class name, a colored bold tag and a message, and writes them
 * through Unity's logger either as a normal log entry or as an exception-level entry.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace App.Helper
{
    public enum LoggerColor { red, yellow, blue, green }
    
    public class LogHelper
    {
        /// <summary>
        /// The arguments are class name, color, tag and message; the color enum's name is written
        /// directly into the color tag, so LoggerColor.green produces color=green.
        /// </summary>
        private const string DEBUG_FORMAT = "[{0}] - <color={1}><b>[{2}]</b></color> - {3}";
        //https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.stacktrace?view=net-7.0
        private static string RetrieveClassName() {
            //gets the enclosing class where the function was called
            return new StackTrace().GetFrame(3).GetMethod().ReflectedType?.Name;
        }

        private static string FormatString(string debugName, string message, LoggerColor color) {
            // RetrieveClassName reads stack frame 3, which matches this call depth: frame 0 is
            // RetrieveClassName, 1 is FormatString, 2 is DebugEvent or DebugException, and 3 is
            // their caller. Calling FormatString from any other depth would report the wrong
            // class.
            return String.Format(DEBUG_FORMAT,
                    RetrieveClassName(),
                    color,
                    debugName,
                    message);
        }

        public static void DebugEvent(string eventName, string message = "", LoggerColor color = LoggerColor.green) {
            Debug.unityLogger.Log(LogType.Log, FormatString(eventName, message, color));
        }

        public static void DebugException(Exception error, string message = "", LoggerColor color = LoggerColor.red) {
            Debug.unityLogger.Log(LogType.Exception, FormatString(error.GetType().Name, message, color));
        }
    }
}
