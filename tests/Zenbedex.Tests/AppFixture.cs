using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AndroidStandIn;
using Xunit;
using Zenbedex;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenbedex.Tests
{
    /// <summary>
    /// Starts the shop server stand-in once on a free loopback port and points the app and the
    /// device at it and at a fresh data folder, before the app's first use.
    /// </summary>
    public class AppFixture : IDisposable
    {
        readonly Microsoft.AspNetCore.Builder.WebApplication server;

        public AppFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var url = "http://127.0.0.1:" + port;
            server = ShopServer.ShopServerApp.Start(url);
            Environment.SetEnvironmentVariable("ZENBEDEX_BASE_URL", url + "/");
            var data = Path.Combine(Path.GetTempPath(), "zenbedex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("ZENBEDEX_DATA", data);
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Drives the app through the device stand-in, with the same commands a person types.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Starts the app afresh on its login screen, with no stored or signed-in user.
        /// </summary>
        public static string Start()
        {
            // As a new process: no session cookie, signed-in user, cart or cached downloads.
            typeof(ZenbedexAppCenter).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ConnectionModel).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            RealmUserModel.DeleteAllUser();
            Environment.SetEnvironmentVariable("ZENBEDEX_FACEBOOK_TOKEN", null);
            Device.Start(typeof(Zenbedex.Droid.MainActivity).Assembly);
            Device.Wait();
            return Device.Screen();
        }

        /// <summary>
        /// Types the credentials on the login screen and taps login, then waits for the main screen.
        /// </summary>
        public static string Login(string username, string password)
        {
            Start();
            Run("type txtUsername " + username);
            Run("type txtPassword " + password);
            return Run("tap txtLogin");
        }

        public static string Guest()
        {
            Start();
            return Run("tap txtSkip");
        }

        /// <summary>
        /// One typed command, then waits for the background work it started.
        /// </summary>
        public static string Run(string command)
        {
            Device.Run(command);
            Device.Wait();
            return Device.Screen();
        }
    }
}
