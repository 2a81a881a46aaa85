// Stand-in for the package Sentry.Serilog: what the plugin calls, on the Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public sealed class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Left unset, this level and MinimumEventLevel are Verbose in this stub, so every event is
        /// both sent and kept as a breadcrumb; Sentry.Serilog defaults them to Information and
        /// Error.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;
        private readonly IDisposable sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            this.options = options;
            this.sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            // Sentry's levels start at Debug, one above Serilog's; breadcrumbs' one below Sentry's.
            var level = Math.Max(0, (int)logEvent.Level - 1);
            if (logEvent.Level >= this.options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = (SentryLevel)level });
            }

            if (logEvent.Level >= this.options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)(level - 1));
            }
        }

        /// <summary>
        /// At Log.CloseAndFlush(): sends what is queued.
        /// </summary>
        public void Dispose()
        {
            this.sdk.Dispose();
        }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration configuration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return configuration.Sink(new SentrySink(options));
        }
    }
}
