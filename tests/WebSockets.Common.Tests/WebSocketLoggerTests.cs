/*
 * Checks that WebSocketLogger hands its calls to the loggers of a clsMainLogger. Information and
 * Warning reach the info logger. Both Error overloads reach the error logger at Error level, and a
 * text error arrives as an exception carrying that text. A WebSocketLogger built without a main
 * logger must accept all four calls without throwing.
 */
using System;
using System.Collections.Generic;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using SiMon_Logging;
using WebSockets.Common;
using Xunit;

namespace WebSockets.Common.Tests
{
    public class WebSocketLoggerTests
    {
        /// <summary>
        /// Keeps every emitted event in memory so the test can inspect rendered text, level and
        /// exception.
        /// </summary>
        private class CollectingSink : ILogEventSink
        {
            public List<LogEvent> Events { get; } = new List<LogEvent>();

            public void Emit(LogEvent logEvent)
            {
                Events.Add(logEvent);
            }
        }

        [Fact]
        public void Calls_ReachTheMainLoggersLoggers()
        {
            var info = new CollectingSink();
            var errors = new CollectingSink();
            var mainLogger = new clsMainLogger
            {
                MyInfoLogger = new LoggerConfiguration().WriteTo.Sink(info).CreateLogger(),
                MyErrorLogger = new LoggerConfiguration().WriteTo.Sink(errors).CreateLogger()
            };
            var logger = new WebSocketLogger(mainLogger);
            var failure = new InvalidOperationException("broken");

            logger.Information("opened {0}", "svc");
            logger.Warning("slow {0}", 42);
            logger.Error("lost connection");
            logger.Error(failure);

            // The warning lands in the info logger too. Serilog renders the string argument in
            // quotes and the number without, giving "opened \"svc\"" and "slow 42".
            Assert.Equal(new[] { "opened \"svc\"", "slow 42" }, info.Events.ConvertAll(e => e.RenderMessage()));
            Assert.Equal(2, errors.Events.Count);
            Assert.All(errors.Events, e => Assert.Equal(LogEventLevel.Error, e.Level));
            Assert.Equal("lost connection", errors.Events[0].Exception.Message);
            // Assert.Same requires the very exception object that was passed, not a wrapper or
            // copy.
            Assert.Same(failure, errors.Events[1].Exception);

            // There are no asserts here, so this part passes only if none of the calls throws.
            var withoutMainLogger = new WebSocketLogger();
            withoutMainLogger.Information("a");
            withoutMainLogger.Warning("b");
            withoutMainLogger.Error("c");
            withoutMainLogger.Error(failure);
        }
    }
}
