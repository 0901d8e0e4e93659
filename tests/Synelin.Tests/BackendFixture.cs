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
        public const double StatusStepSeconds = 0.5;
        readonly WebApplication app;
        readonly StringWriter console = new LockedWriter();

        public BackendFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = $"http://127.0.0.1:{port}";
            Environment.SetEnvironmentVariable("SYNELIN_LOCATION", "51.5155,-0.1321");
            Environment.SetEnvironmentVariable("SYNELIN_SETTINGS", Path.Combine(Path.GetTempPath(), $"synelin-tests-{port}.json"));
            Console.SetOut(console);
            app = SynelinApi.SynelinServer.Build(new[] { "--urls", address, "--StatusStepSeconds", StatusStepSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            app.StartAsync().Wait();
            ServiceConstants.BaseAddress = address;
            ServiceConstants.Google_place_search_URL = address + "/maps/";
            ServiceConstants.New_Stripe_Payment_token = address + "/v1/tokens";
            Xamarin.Forms.Platform.Text.FormsHost.Init();
            Synelin.Droid.MainActivity.RegisterPlatformServices();
            App.RegisterDependencies();
        }

        /// <summary>
        /// Points the services at a port where nothing answers until disposed, so each call gets
        /// no reply, as with the network down.
        /// </summary>
        public static IDisposable Unreachable()
        {
            string address = ServiceConstants.BaseAddress;
            ServiceConstants.BaseAddress = "http://127.0.0.1:9";
            return new Restore(() => ServiceConstants.BaseAddress = address);
        }

        class Restore : IDisposable
        {
            readonly Action undo;
            public Restore(Action undo) { this.undo = undo; }
            public void Dispose() => undo();
        }

        /// <summary>
        /// Starts the app on the calling thread, on its own first page or on the given one, as the
        /// phone shows it.
        /// </summary>
        public Xamarin.Forms.Platform.Text.Session Show(Func<Xamarin.Forms.Page> page = null)
        {
            var app = new App();
            if (page != null)
                app.MainPage = new Xamarin.Forms.NavigationPage(page());
            return Xamarin.Forms.Platform.Text.FormsHost.Start(app);
        }

        /// <summary>
        /// The number to touch for the first line holding the text: its own, else that of the
        /// nearest line above that holds it.
        /// </summary>
        public static int Number(string screen, string text)
        {
            var lines = screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Contains(text));
            if (at < 0)
                throw new InvalidOperationException($"No {text} on\n{screen}");
            int indent = lines[at].Length - lines[at].TrimStart().Length;
            for (int i = at; i >= 0; i--)
            {
                int depth = lines[i].Length - lines[i].TrimStart().Length;
                var mark = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (mark.Success && (i == at || depth < indent))
                    return int.Parse(mark.Groups[1].Value);
            }
            throw new InvalidOperationException($"Nothing to touch for {text}");
        }

        /// <summary>The number of the first line below the text that holds what (an Entry).</summary>
        public static int After(string screen, string text, string what = "Entry")
        {
            var lines = screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Contains(text));
            var mark = lines.Skip(at + 1).Select(l => Regex.Match(l, $@"^\s*\[(\d+)\] {what}")).First(m => m.Success);
            return int.Parse(mark.Groups[1].Value);
        }

        /// <summary>The console's text since the given length (toasts, loading, codes).</summary>
        public string ConsoleSince(int length) => console.ToString().Substring(length);

        public int ConsoleLength => console.ToString().Length;

        /// <summary>
        /// The last verification code that the server sent to the customer (its SMS/e-mail).
        /// </summary>
        public string LastCode(int customerId) => LastCode($"customer {customerId} (");

        /// <summary>The last verification code sent for the customer (id or e-mail) named.</summary>
        public string LastCode(string customer) =>
            Regex.Matches(console.ToString(), $@"\[otp\] .*{Regex.Escape(customer)}.*: (\d{{4}})").Cast<Match>().Last().Groups[1].Value;

        public void Dispose() => app.StopAsync().Wait();
    }

    /// <summary>A text writer that threads can write to while it is read.</summary>
    class LockedWriter : StringWriter
    {
        public override void Write(char value) { lock (this) base.Write(value); }
        public override void Write(string value) { lock (this) base.Write(value); }
        public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
        public override string ToString() { lock (this) return base.ToString(); }
    }

    [CollectionDefinition("Backend")]
    public class BackendCollection : ICollectionFixture<BackendFixture>
    {
    }
}
