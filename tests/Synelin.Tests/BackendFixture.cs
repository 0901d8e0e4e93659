using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Xunit;
using ServiceConstants = Synelin.Service.Base.Constants;

namespace Synelin.Tests
{
    /// <summary>
    /// Starts the backend replacement in-process on 127.0.0.1 with a free port and points the
    /// services at it; the server's console (where sign-up codes go) is kept for the tests.
    /// </summary>
    public class BackendFixture : IDisposable
    {
        public const double StatusStepSeconds = 0.2;
        readonly WebApplication app;
        readonly StringWriter console = new StringWriter();

        public BackendFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = $"http://127.0.0.1:{port}";
            Console.SetOut(TextWriter.Synchronized(console));
            app = SynelinApi.SynelinServer.Build(new[] { "--urls", address, "--StatusStepSeconds", StatusStepSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            app.StartAsync().Wait();
            ServiceConstants.BaseAddress = address;
            ServiceConstants.Google_place_search_URL = address + "/maps/";
            ServiceConstants.New_Stripe_Payment_token = address + "/v1/tokens";
        }

        /// <summary>
        /// The last verification code that the server sent to the customer (its SMS/e-mail).
        /// </summary>
        public string LastCode(int customerId) =>
            Regex.Matches(console.ToString(), $@"customer {customerId} .*: (\d{{4}})").Cast<Match>().Last().Groups[1].Value;

        public void Dispose() => app.StopAsync().Wait();
    }

    [CollectionDefinition("Backend")]
    public class BackendCollection : ICollectionFixture<BackendFixture>
    {
    }
}
