/*
 * Runs the plugin's EntryPoint with this class as the host: the constructor points
 * Resto.Front.Api.PluginContext's Log and Operations at the instance, whose ILog methods record
 * prefixed lines for the asserts. xUnit builds a new instance for each test, so each test starts
 * with no lines and with failing false.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// The host; one class, so that the tests, sharing statics, run in turn.
    /// </summary>
    public sealed class EntryPointTests : ILog, IOperationService
    {
        private readonly List<string> lines = new List<string>();
        private bool failing;

        public EntryPointTests()
        {
            Environment.SetEnvironmentVariable("SENTRY_DSN", "http://public@127.0.0.1:9/1");
            Resto.Front.Api.PluginContext.Log = this;
            Resto.Front.Api.PluginContext.Operations = this;
        }

        [Fact]
        public void StartAndStopReachTheHostLog()
        {
            var plugin = new EntryPoint();
            // Serilog renders the string property quoted, so the terminal name appears as "T1" in
            // the first line.
            Assert.Equal(new[] { "INFO NewPay started on terminal \"T1\"", "WARN Start project:\"iiko-fps\", version:\"0.4.4\", env:\"dev\"" }, this.lines);
            Assert.True(Sentry.SentrySdk.IsEnabled);
            plugin.Dispose();
            // GetRange(2, …) skips the two start lines and checks only what disposal adds.
            Assert.Equal(new[] { "INFO NewPay stopped", "INFO Plugin stopped." }, this.lines.GetRange(2, this.lines.Count - 2));
        }

        [Fact]
        public void FailedStartIsLoggedAndStillStops()
        {
            this.failing = true;
            new EntryPoint().Dispose();
            // The exception thrown by GetHostTerminal reaches ILog.Error, with its message as the
            // text, and the Warn line never appears, yet construction returns, so Dispose still
            // logs the stop.
            Assert.Equal(new[] { "ERROR offline InvalidOperationException", "INFO Plugin stopped." }, this.lines);
        }

        void ILog.Info(string message) => this.lines.Add("INFO " + message);

        void ILog.Warn(string message) => this.lines.Add("WARN " + message);

        void ILog.Error(string message, Exception error) => this.lines.Add($"ERROR {message} {error.GetType().Name}");

        Terminal IOperationService.GetHostTerminal() => this.failing ? throw new InvalidOperationException("offline") : new Terminal { Name = "T1" };

        Restaurant IOperationService.GetHostRestaurant() => new Restaurant { CompanyName = "C1" };
    }
}
