// A small replacement for Sentry.Serilog, which no registry here serves: the options and the
// WriteTo.Sentry extension that the plug-in calls, handing each log event on to the Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    /// <summary>
    /// Sends events at or above MinimumEventLevel to Sentry, keeps those from MinimumBreadcrumbLevel
    /// up to it as breadcrumbs and drops the rest. Disposing it flushes and closes the SDK.
    /// </summary>
    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        // Both indexed by LogEventLevel: Verbose, Debug, Information, Warning, Error, Fatal.
        private static readonly SentryLevel[] EventLevels = { SentryLevel.Debug, SentryLevel.Debug, SentryLevel.Info, SentryLevel.Warning, SentryLevel.Error, SentryLevel.Fatal };
        private static readonly BreadcrumbLevel[] BreadcrumbLevels = { BreadcrumbLevel.Debug, BreadcrumbLevel.Debug, BreadcrumbLevel.Info, BreadcrumbLevel.Warning, BreadcrumbLevel.Error, BreadcrumbLevel.Fatal };

        private readonly SentrySerilogOptions _options;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                var sentryEvent = new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = EventLevels[(int)logEvent.Level]
                };
                foreach (var property in logEvent.Properties)
                {
                    sentryEvent.SetExtra(property.Key, property.Value.ToString());
                }
                SentrySdk.CaptureEvent(sentryEvent);
            }
            else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: BreadcrumbLevels[(int)logEvent.Level]);
            }
        }

        public void Dispose()
        {
            SentrySdk.Close();
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        /// <summary>
        /// Calls configure at once, so that what it throws reaches the caller, then starts the
        /// Sentry SDK with the options.
        /// </summary>
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            SentrySdk.Init(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
