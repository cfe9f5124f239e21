/*
 * Drives the plug-in through the host's load and unload, with HostStandIn installed in the static
 * PluginContext, then reads the host log that HostStandIn keeps in Lines. Each test calls Host
 * first, since the plug-in reads those statics when it is created. One test leaves Operations null
 * so that start fails. The last test checks how the IikoSink extension maps Serilog levels onto
 * the host's log levels.
 */
using System;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

// PluginContext and Serilog's Log are static, so the tests must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class EntryPointTests
    {
        private static HostStandIn Host(bool withOperations = true)
        {
            var host = new HostStandIn("Cafe One", "D01");
            PluginContext.Log = host;
            // The failed-start test expects the NullReferenceException that a null Operations
            // leads to, logged as the first host line.
            PluginContext.Operations = withOperations ? host : null;
            PluginContext.Notifications = host;
            return host;
        }

        [Fact]
        public void LoadLogsOrderChangesUntilUnload()
        {
            var host = Host();
            var plugin = new EntryPoint();
            host.RaiseOrderChanged(1, OrderStatus.New);
            host.RaiseOrderChanged(2, OrderStatus.Closed);
            plugin.Dispose();

            Assert.Contains(host.Lines, line => line.StartsWith("WARN Start project:"));
            // Serilog renders a string property value in quotes, so D01 shows up as "D01".
            Assert.Contains("INFO Order 1 changed to New, department:\"D01\"", host.Lines);
            Assert.Contains("INFO Order 2 changed to Closed, department:\"D01\"", host.Lines);
            Assert.Equal("INFO Plugin stopped.", host.Lines.Last());

            // Unload closed the plug-in's logger; a new one shows whether the subscription is gone.
            Log.Logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();
            // If the subscription outlived Dispose, order 3 would add a line through the new
            // logger and the count would grow.
            var count = host.Lines.Count;
            host.RaiseOrderChanged(3, OrderStatus.New);
            Log.CloseAndFlush();
            Assert.Equal(count, host.Lines.Count);
        }

        [Fact]
        public void FailedStartIsLoggedAndUnloadStillRuns()
        {
            var host = Host(withOperations: false);
            var plugin = new EntryPoint();
            plugin.Dispose();

            Assert.StartsWith("ERROR Object reference not set", host.Lines.First());
            Assert.Contains("[NullReferenceException:", host.Lines.First());
            Assert.Equal("INFO Plugin stopped.", host.Lines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsToHostLevels()
        {
            var host = Host();
            // Serilog's default minimum level is Information, so Verbose is needed for the Verbose
            // and Debug calls to reach the sink.
            var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger();
            logger.Information("info");
            logger.Error("error");
            logger.Error(new InvalidOperationException("boom"), "failed");
            logger.Warning(new InvalidOperationException("dropped"), "warning");
            logger.Verbose("verbose");
            logger.Debug("debug");
            logger.Fatal("fatal");

            // Compared in order. Only Information and Error keep their own level, and only Error
            // carries the exception in brackets. Warning, Verbose, Debug and Fatal all become
            // WARN.
            Assert.Equal(new[]
            {
                "INFO info",
                "ERROR error",
                "ERROR failed [InvalidOperationException: boom]",
                "WARN warning",
                "WARN verbose",
                "WARN debug",
                "WARN fatal",
            }, host.Lines);
        }
    }
}
