using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        /// <summary>
        /// Pushes its subscriptions into the given stack; EntryPoint.Dispose releases them after Stop.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            subscriptions.Push(Resto.Front.Api.PluginContext.Notifications.OrderChanged.Subscribe(args =>
                Log.Information("Order {Number} changed to {Status}, department:{DepartmentCode}", args.Entity.Number, args.Entity.Status, PluginContext.Restaurant.DepartmentCode)));

            Log.Information("SailPlay run project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}, terminal:{TerminalName}", projectName, releaseVersion, releaseType, PluginContext.Terminal.Name);
        }

        /// <summary>
        /// Unload calls this after a failed start too, so it relies on nothing that Run set up.
        /// </summary>
        public static void Stop()
        {
            Log.Information("SailPlay stopped.");
        }
    }
}
