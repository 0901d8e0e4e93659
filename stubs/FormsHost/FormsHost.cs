// Stand-in for the phone (the Android renderer and the device), which does not run on this
// machine: Xamarin.Forms platform services on one main-thread queue, and a text screen that shows
// what the phone would show, with typed commands for what a finger would do.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Text
{
    public static class FormsHost
    {
        internal static MainLoop Loop;
        internal static readonly List<Prompt> Prompts = new List<Prompt>();

        /// <summary>
        /// Starts the platform: services, device info, system resources and the answers to alerts
        /// and action sheets. Called once, before any page is made.
        /// </summary>
        public static void Init()
        {
            if (Loop != null)
                return;
            Loop = new MainLoop();
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Loop, Page.AlertSignalName, (page, args) =>
                Add(new Prompt { Text = $"[alert] {args.Title}: {args.Message}", Choices = new[] { args.Accept, args.Cancel }.Where(c => c != null).ToArray(), Answer = a => args.SetResult(args.Cancel == null || a != args.Cancel) }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Loop, Page.ActionSheetSignalName, (page, args) =>
                Add(new Prompt { Text = $"[choose] {args.Title}", Choices = args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(c => c != null).ToArray(), Answer = args.SetResult }));
        }

        static void Add(Prompt prompt)
        {
            lock (Prompts)
                Prompts.Add(prompt);
        }

        /// <summary>
        /// Runs the app as the phone would: shows its screen on standard output and takes one
        /// command a line from standard input until quit or the end of input.
        /// </summary>
        public static void Run(Application app)
        {
            var session = Start(app);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            string last = null;
            while (!session.Closed)
            {
                session.Settle();
                string screen = session.Screen();
                if (screen != last)
                    Console.Write(last = screen);
                string command;
                try
                {
                    if (!lines.TryTake(out command, 100))
                    {
                        if (lines.IsCompleted)
                            break;
                        continue;
                    }
                }
                catch (InvalidOperationException)
                {
                    break;
                }
                Console.WriteLine("> " + command);
                string reply = session.Execute(command);
                if (!string.IsNullOrEmpty(reply))
                    Console.WriteLine(reply);
                if (command.Trim() == "screen")
                    Console.Write(last = session.Screen());
            }
        }

        /// <summary>
        /// Starts the app on the calling thread, which becomes the main thread; the session takes
        /// the commands (tests use it the same way).
        /// </summary>
        public static Session Start(Application app)
        {
            Init();
            Loop.Attach();
            Application.Current = app;
            var session = new Session(app);
            Loop.Post(_ => app.SendStart(), null);
            session.Settle();
            return session;
        }
    }

    internal class Prompt
    {
        public string Text;
        public string[] Choices;
        public Action<string> Answer;
    }

    /// <summary>
    /// The main thread's queue of work and timers; it is also that thread's synchronization
    /// context, so awaited continuations come back to it. Before a session starts there is no
    /// main thread: work then runs at once and timers on the thread pool.
    /// </summary>
    internal class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        public Thread Thread;

        public bool IsMain => Thread == System.Threading.Thread.CurrentThread;

        public void Attach()
        {
            Thread = System.Threading.Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        /// <summary>Ends the session's main thread; work left in the queue is dropped.</summary>
        public void Detach()
        {
            Thread = null;
            SetSynchronizationContext(null);
            while (queue.TryTake(out _))
            {
            }
            lock (timers)
                timers.Clear();
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            if (Thread == null)
                callback(state);
            else
                queue.Add((callback, state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (Thread == null || IsMain)
                callback(state);
            else
            {
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { try { callback(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (Thread == null)
            {
                Timer timer = null;
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
                return;
            }
            lock (timers)
                timers.Add((DateTime.UtcNow + interval, interval, callback));
        }

        /// <summary>
        /// Runs queued work and due timers until nothing has happened for the given quiet time,
        /// or until the deadline; true when something ran.
        /// </summary>
        public bool Pump(TimeSpan quiet, DateTime deadline)
        {
            bool any = false;
            var idleSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                bool ran = RunDueTimers();
                if (queue.TryTake(out var work, 10))
                {
                    Run(() => work.Callback(work.State));
                    ran = true;
                }
                if (ran)
                {
                    any = true;
                    idleSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - idleSince >= quiet)
                    break;
            }
            return any;
        }

        bool RunDueTimers()
        {
            List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> due;
            lock (timers)
            {
                due = timers.Where(t => t.Due <= DateTime.UtcNow).ToList();
                timers.RemoveAll(t => due.Contains(t));
            }
            foreach (var timer in due)
            {
                bool again = false;
                Run(() => again = timer.Callback());
                if (again)
                    lock (timers)
                        timers.Add((DateTime.UtcNow + timer.Interval, timer.Interval, timer.Callback));
            }
            return due.Count > 0;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[error] {ex.GetType().Name}: {ex.Message}");
                Console.WriteLine(ex.StackTrace);
            }
        }
    }

    internal class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => FormsHost.Loop.Thread != null && !FormsHost.Loop.IsMain;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => FormsHost.Loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No application storage on this platform.");
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[open] {uri}");
        public void StartTimer(TimeSpan interval, Func<bool> callback) => FormsHost.Loop.StartTimer(interval, callback);
        public void QuitApplication() => Console.WriteLine("[quit]");

        /// <summary>A rough size: text by its length, everything else a square.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text;
            var size = text == null ? new Size(40, 40) : new Size(Math.Min(widthConstraint, text.Length * 8), 20);
            return new SizeRequest(size);
        }
    }

    /// <summary>
    /// Animations run to their end at the next turn of the main loop.
    /// </summary>
    internal class HostTicker : Ticker
    {
        bool enabled;

        protected override void EnableTimer()
        {
            enabled = true;
            FormsHost.Loop.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (enabled)
                    SendSignals(100000);
                return enabled;
            });
        }

        protected override void DisableTimer() => enabled = false;
    }

    internal class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    internal class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
