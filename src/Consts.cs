/*
 * Compile-time settings shared by the plugin: license module id, logging endpoints, release
 * version and type, and project, source and plugin names.
 */
namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        /// Passed to the PluginLicenseModuleId attribute on EntryPoint.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;

        public const string SentryDsn = "https://public_key@sentry.example/1";
        public const string ElkUrl = "https://logs.example";

        public const string ReleaseVersion = "10.10.5";
        public const string ReleaseType = "dev";

        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
