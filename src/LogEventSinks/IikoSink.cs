/*
 * Forwards Serilog events to the front host's log. Each event is rendered with the optional format
 * provider, then mapped to Error, Info or Warn by level.
 */
using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);

            // Only Error keeps its exception; Information maps to Info, and Verbose, Debug,
            // Warning and Fatal all fall through to Warn.
            if (logEvent.Level == LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
            }
            else
            {
                PluginContext.Log.Warn(message);
            }
        }
    }
}
