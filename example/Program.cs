// The start: does the POS host's part and no more. Its two arguments are the restaurant's name and
// department code. It loads the plug-in as the host does once its licence check has passed, raises
// an order change for each line of standard input ("1 New": the order number and its status), and
// unloads the plug-in at the end of the input. What it prints is the host log.
using System;
using Plugin;
using Resto.Front.Api;

var host = new HostStandIn(args[0], args[1]);
PluginContext.Log = host;
PluginContext.Operations = host;
PluginContext.Notifications = host;

var plugin = new EntryPoint();
string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Split(' ');
    host.RaiseOrderChanged(int.Parse(parts[0]), Enum.Parse<OrderStatus>(parts[1]));
}
plugin.Dispose();
