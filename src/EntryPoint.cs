/*
 * Starts and stops the plugin inside the front host. The constructor configures Serilog with
 * Sentry and the host-log sink, initializes the SailPlay plugin context and ViewSession, then
 * hands Main.Run the subscription stack. Dispose undoes this: it stops Main, pops and disposes the
 * subscriptions, shuts down ViewSession and flushes Serilog. Each of those steps catches its own
 * exceptions, so one failure does not skip the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Passed to Main.Run; Dispose pops it, so items are disposed in reverse order of being
        /// pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // Exceptions here are only written to the host log, so construction still succeeds but
            // the remaining steps are skipped; for example, if ViewSession.Initialize throws,
            // Main.Run never runs.
            try
            {
                // Serilog is configured before the other steps, so the closing Log.Warning reaches
                // the configured sinks.
                InitializeComponents();
                ViewSession.Initialize();

                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception e)
            {
                // Uses the host log directly because Serilog may not be configured if
                // InitializeLogger threw.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 100;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;

                    // Information and above become breadcrumbs, but only Warning and above are
                    // sent as Sentry events, so the startup Log.Warning produces an event.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;

                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    // Queries the host for the terminal and restaurant, so the host PluginContext
                    // must already be usable when the logger is built.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Main is stopped before its subscriptions are disposed.
                Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                //There is a strange exception thrown on this line
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            // Each item is popped before Dispose runs and is wrapped on its own, so a throwing
            // item is not retried and does not stop the loop.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                    //There is a strange exception thrown on this line
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Closes the logger last; Log calls made after this no longer reach Sentry or
            // IikoSink.
            Log.CloseAndFlush();
            
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
