using System.Net;
using System.Net.Sockets;
using System.Windows;
using EditItemsWithDetails_RIA;
using EditItemsWithDetails_RIA.Web;
using Xunit;

// One application and one dispatcher per process, as in the browser: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EditItemsWithDetails_RIA.Tests
{
    internal static class Host
    {
        // The service stand-in, in-process on a free loopback port.
        public static readonly string Service = StartService();

        public static string FreeAddress()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        // What the plug-in does: the application's source under the address, Startup, the dispatcher run until idle.
        public static App Start(string address)
        {
            var app = new App();
            app.Host.Source = new Uri(new Uri(address), "ClientBin/EditItemsWithDetails_RIA.xap");
            app.Start();
            Deployment.Current.Dispatcher.Run();
            return app;
        }

        private static string StartService()
        {
            string address = FreeAddress();
            CustomersDomainService.Start(address);
            return address;
        }
    }
}
