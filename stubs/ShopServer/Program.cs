// Stand-in for the shop's REST server: an ASP.NET Core minimal API over the seed data in data.json (state kept in memory).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ShopServer
{
    public static class ShopServerApp
    {
        // Starts on url with the seed of dataFile (or data.json beside the dll) and returns without blocking.
        public static WebApplication Start(string url, string dataFile = null)
        {
            string dir = Path.GetDirectoryName(typeof(ShopServerApp).Assembly.Location);
            if (string.IsNullOrEmpty(dir))
                dir = AppContext.BaseDirectory;
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new string[0], ContentRootPath = dir });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Logging.AddConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            Endpoints.Map(app, new ShopState(dataFile ?? Path.Combine(dir, "data.json")));
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", dataFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                    url = args[++i];
                else if (args[i].StartsWith("--urls="))
                    url = args[i].Substring(7);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    dataFile = args[++i];
            }
            var app = ShopServerApp.Start(url, dataFile);
            Console.WriteLine("ShopServer in ascolto su " + string.Join(", ", app.Urls) + " (Ctrl+C per terminare)");
            app.WaitForShutdown();
        }
    }
}
