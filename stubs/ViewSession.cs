// A plain stand-in for the view library Awesome.Iiko.ViewSession, which shows the plug-in's windows
// on the POS screen. That screen does not run here, so there is nothing to start or stop.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
