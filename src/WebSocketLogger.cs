/*
 * Defines a small logging interface and an implementation that forwards to a wrapped clsMainLogger
 * when one is supplied. Without a wrapper, Information and Error(Exception) do nothing. Warning
 * and Error(string) still write to System.Diagnostics.Trace before returning.
 */
using System;
using System.Diagnostics;
using SiMon_Logging;

namespace WebSockets.Common
{
    /// <summary>
    /// A Wrapper interface for Logging
    /// </summary>
    public interface IWebSocketLogger
    {
        void Information(string format, params object[] args);
        void Warning(string format, params object[] args);
        void Error(string format, params object[] args);
        void Error(Exception exception);
    }

    /// <summary>
    /// Implementation of the Wrapper interface.
    /// </summary>
    public class WebSocketLogger : IWebSocketLogger
    {
        /// <summary>
        /// Encapsulated MainLogger Wrapper
        /// </summary>
        private clsMainLogger LogWrapper;

        /// <summary>
        /// Retrieve the Encapsulated logger
        /// </summary>
        /// <returns></returns>
        public clsMainLogger GetLogWrapper()
        {
            return LogWrapper;
        }

        /// <summary>
        /// Default constructor for the logger
        /// </summary>
        public WebSocketLogger()
        {
        }


        /// <summary>
        /// Construct the logger with an existing main logger
        /// </summary>
        /// <param name="myLogger"></param>
        public WebSocketLogger(clsMainLogger myLogger)
        {
            try
            {
                // A null argument leaves LogWrapper null, and each logging method checks for that
                // before using it.
                if (myLogger != null)
                {
                    this.LogWrapper = myLogger;
                }
            }
            catch (Exception)
            {
            }
        }


        #region Implementation of IWebSocketLogger

        public void Information(string format, params object[] args)
        {
            // This also returns when the wrapper has no info logger, and information messages are
            // never traced.
            if (this.LogWrapper==null || this.LogWrapper.MyInfoLogger == null)
            {
                return;
            }

            LogWrapper.MyInfoLogger.Information(format, args);
        }

        public void Warning(string format, params object[] args)
        {
            Trace.TraceWarning(format, args);
            if (LogWrapper == null || LogWrapper.MyInfoLogger == null)
            {
                return;
            }

            // Warnings are passed to the info logger's Information method after the trace.
            LogWrapper.MyInfoLogger.Information(format, args);
        }

        public void Error(string format, params object[] args)
        {
            Trace.TraceError(format, args);
            if (LogWrapper == null)
            {
                return;
            }

            // The message is formatted here and wrapped in an Exception so it goes through
            // LogError. Unlike Error(Exception), this path does not check MyErrorLogger.
            LogWrapper.LogError(new Exception(string.Format(format, args)));
        }

        public void Error(Exception exception)
        {
            // Requires MyErrorLogger as well as the wrapper. Exceptions get no trace output.
            if (LogWrapper == null || LogWrapper.MyErrorLogger == null)
            {
                return;
            }

            LogWrapper.LogError(exception);
        }

        #endregion
    }
}
