/*
 * Sends Serilog events to the host's log: the IikoSink extension adds this sink, which renders
 * each event's message and picks a host log method by the event's level.
 */
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension
{
    public static class IikoSinkExtension
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration configuration)
        {
            return configuration.Sink(new IikoSink());
        }
    }

    /// <summary>
    /// Writes each event, rendered, to the host's log.
    /// </summary>
    public sealed class IikoSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var log = Resto.Front.Api.PluginContext.Log;
            // Error and Fatal go to Error with the event's exception, which may be null; Warning
            // goes to Warn; Verbose, Debug and Information go to Info, without the exception.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                log.Error(logEvent.RenderMessage(), logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Warning)
            {
                log.Warn(logEvent.RenderMessage());
            }
            else
            {
                log.Info(logEvent.RenderMessage());
            }
        }
    }
}
