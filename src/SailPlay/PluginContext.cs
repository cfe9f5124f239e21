using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// The host's terminal and restaurant, taken once on load for the SailPlay part.
    /// </summary>
    public static class PluginContext
    {
        public static ITerminal Terminal { get; private set; }
        public static IRestaurant Restaurant { get; private set; }

        public static void Initialize()
        {
            Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            Restaurant = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
        }
    }
}
