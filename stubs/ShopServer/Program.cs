// Stand-in for the shop's REST server: an ASP.NET Core minimal API over the seed data in data.json (state kept in memory).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ShopServer
{
    public static class ShopServerApp
    {
        /// <summary>
        /// Starts a server on <paramref name="url"/> (e.g. http://127.0.0.1:5080; port 0 picks a free one,
        /// read it from app.Urls) with its own state loaded from <paramref name="dataFile"/> or the data.json
        /// next to this assembly, and returns the running app without blocking.
        /// </summary>
        public static WebApplication Start(string url, string dataFile = null)
        {
            string baseDir = Path.GetDirectoryName(typeof(ShopServerApp).Assembly.Location);
            if (string.IsNullOrEmpty(baseDir))
                baseDir = AppContext.BaseDirectory;
            var state = ShopState.Load(dataFile ?? Path.Combine(baseDir, "data.json"));

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = new string[0],
                ContentRootPath = baseDir
            });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Logging.AddConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            var app = builder.Build();
            Endpoints.Map(app, state);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string dataFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                    url = args[++i];
                else if (args[i].StartsWith("--urls="))
                    url = args[i].Substring("--urls=".Length);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    dataFile = args[++i];
            }
            var app = ShopServerApp.Start(url, dataFile);
            Console.WriteLine("ShopServer in ascolto su " + string.Join(", ", app.Urls) + " (Ctrl+C per terminare)");
            app.WaitForShutdown();
        }
    }
}
