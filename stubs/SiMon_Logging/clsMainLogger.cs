// Stand-in for the outside logging library SiMon_Logging, which no registry serves.
// It holds only the members that WebSockets.Common calls and hands on to Serilog.
using System;
using Serilog;

namespace SiMon_Logging
{
    public class clsMainLogger
    {
        public ILogger MyInfoLogger { get; set; }
        public ILogger MyErrorLogger { get; set; }

        /// <summary>
        /// Write the exception at Error level to the error logger, when one is set
        /// </summary>
        /// <param name="exception"></param>
        public void LogError(Exception exception)
        {
            if (MyErrorLogger == null)
            {
                return;
            }

            MyErrorLogger.Error(exception, "{Message}", exception.Message);
        }
    }
}
