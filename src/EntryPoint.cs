/*
 * Starts and stops the plugin inside the host front application. The constructor first sets up the
 * shared Serilog logger, which sends to Sentry and a host sink. It then initialises the view
 * session and starts the payment module, which receives the subscription stack to fill. Dispose
 * undoes this in reverse: it stops the module, releases subscriptions newest first, shuts the view
 * session down and flushes the logger. Each teardown step has its own try, so a failure in one
 * does not skip the rest.
 */
using System;
using Awesome.Iiko.ViewSession;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Plugin.Extension;
using Plugin.NewPay;
using System.Runtime.InteropServices;
using System.Linq;
using Sentry.Serilog;
using Serilog;
using Serilog.Core;

namespace Plugin
{
    [PublicAPI] // Provide attribute for ReSharper, to remove warnings about unused property. It just mark properties as used
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Здесь хранятся ссылки на подписки.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Конструктор.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "all exception must be catch and send to log|MSI")]
        public EntryPoint()
        {
            this.subscriptions = new Stack<IDisposable>();
            try
            {
                // The logger is configured here, before the steps below, so that their Serilog
                // calls reach the configured sinks. If this throws, for example while reading host
                // terminal data, the remaining start steps are skipped and the catch below logs
                // the error.
                this.InitializeComponents();

                ViewSession.Initialize();
                Plugin.NewPay.Main.Run(this.subscriptions);
                // The doubled braces leave literal {ProjectName}, {ReleaseVersion} and
                // {ReleaseType} placeholders, which are filled in order by the three arguments.
                // The Warning level meets MinimumEventLevel, so this line is sent as a Sentry
                // event and not only kept as a breadcrumb.
                Log.Warning($"Start project:{{ProjectName}}, version:{{ReleaseVersion}}, env:{{ReleaseType}}", "iiko-fps", "0.4.4", "dev");
            }
            catch (Exception error)
            {
                // Uses the host log, because the Serilog logger may not have been configured when
                // the failure happened.
                Resto.Front.Api.PluginContext.Log.Error(error.Message, error);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Plugin.NewPay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Serilog.Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-fps")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.4.4")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    // The environment variable takes precedence, and the literal is used only when
                    // it is unset.
                    item.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "YOUR_SENTRY_DSN";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.4.4";
                    // Information and higher entries are kept as breadcrumbs, and only Warning and
                    // higher become Sentry events.
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "iiko-fps");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.4.4");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            // Called while the logger is being built, so every Sentry event carries the terminal
            // and restaurant tags.
            var terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }

        #region IDisposable Members
        public void Dispose()
        {
            try
            {
                Plugin.NewPay.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // nothing
            }
            catch (Exception error)
            {
                Resto.Front.Api.PluginContext.Log.Error(error.Message, error);
            }


            while (this.subscriptions.Any())
            {
                try
                {
                    this.subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // nothing
                }
                catch (Exception error)
                {
                    Resto.Front.Api.PluginContext.Log.Error(error.Message, error);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception error)
            {
                Resto.Front.Api.PluginContext.Log.Error(error.Message, error);
            }

            // Flushes pending Sentry events. Serilog calls made after this point are no longer
            // delivered, so the final message goes to the host log.
            Serilog.Log.CloseAndFlush();
            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }
        #endregion
    }
}
