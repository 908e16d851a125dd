using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Android;
using Android.OS;
using Messenger.Core.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace Messenger.Tests
{
    /// <summary>
    /// The built programs of the solution, found from this test's output folder.
    /// </summary>
    static class Built
    {
        static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        public static string Program(string project, string name)
        {
            return Path.Combine(Root, project, "bin", Configuration, "net10.0", name + ".dll");
        }

        public static string NewFolder()
        {
            return Directory.CreateTempSubdirectory("messenger-test-").FullName;
        }
    }

    /// <summary>
    /// The content service stand-in on a free port; the proxy setting points at it.
    /// </summary>
    public sealed class ContentServer : IDisposable
    {
        readonly Process _Process;

        public ContentServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Proxy = "http://127.0.0.1:" + port;
            Store = Path.Combine(Built.NewFolder(), "registrations.txt");
            _Process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Built.Program("stubs/ContentServer", "ContentServer")}\" --urls {Proxy} --store \"{Store}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            _Process.OutputDataReceived += (s, e) => { };
            _Process.BeginOutputReadLine();
            using (var client = new HttpClient())
                for (var i = 0; ; i++)
                    try
                    {
                        client.GetAsync(Proxy).Wait();
                        break;
                    }
                    catch (Exception) when (i < 100)
                    {
                        Thread.Sleep(200);
                    }
        }

        public string Proxy { get; }
        public string Store { get; }

        public string Registrations
        {
            get { return File.Exists(Store) ? File.ReadAllText(Store) : ""; }
        }

        public void Dispose()
        {
            _Process.Kill(true);
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ContentServer>
    {
    }

    /// <summary>
    /// The app on the device stand-in in its own process, driven by typed input as a user
    /// drives it; each answer is a printed screen.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly Process _Process;
        readonly BlockingCollection<string> _Screens = new BlockingCollection<string>();

        public Phone(ContentServer server, string data = null)
        {
            Data = data ?? Built.NewFolder();
            var start = new ProcessStartInfo("dotnet", $"\"{Built.Program("stubs/Android/Launcher", "Launcher")}\" --data \"{Data}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.Environment["http_proxy"] = server.Proxy;
            _Process = Process.Start(start);
            var screen = new System.Text.StringBuilder();
            _Process.OutputDataReceived += (s, e) =>
            {
                if (e.Data == null)
                    return;
                screen.AppendLine(e.Data);
                if (e.Data == "----")
                {
                    _Screens.Add(screen.ToString());
                    screen.Clear();
                }
            };
            _Process.BeginOutputReadLine();
        }

        public string Data { get; }
        public string Screen { get; private set; } = "";

        /// <summary>
        /// Types the line, then waits for a screen that shows the expected text.
        /// </summary>
        public string Do(string line, string expect)
        {
            return Do(line, screen => screen.Contains(expect), expect);
        }

        public string Do(string line, Func<string, bool> shows, string what)
        {
            string stale;
            while (_Screens.TryTake(out stale))
                Screen = stale;
            _Process.StandardInput.WriteLine(line);
            return WaitFor(shows, what);
        }

        public string WaitFor(string expect)
        {
            return WaitFor(screen => screen.Contains(expect), expect);
        }

        public string WaitFor(Func<string, bool> shows, string what, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                string screen;
                if (_Screens.TryTake(out screen, 4000))
                {
                    Screen = screen;
                    if (shows(screen))
                        return screen;
                    if (_Screens.Count == 0)
                        _Process.StandardInput.WriteLine("screen");
                }
                else
                    _Process.StandardInput.WriteLine("screen");
            }
            throw new Xunit.Sdk.XunitException($"No screen showed {what}; the last was:\n{Screen}");
        }

        /// <summary>
        /// The number of the item, on the last screen, whose line holds the text.
        /// </summary>
        public int Item(string text)
        {
            return ItemOn(Screen, text);
        }

        public static int ItemOn(string screen, string text)
        {
            var line = screen.Split('\n').First(l => l.StartsWith("[") && l.Contains(text));
            return int.Parse(Regex.Match(line, @"^\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>
        /// The player's shown position in seconds (the slider's value).
        /// </summary>
        public int Position
        {
            get { return PositionOn(Screen); }
        }

        /// <summary>
        /// Whether a screen shows the row of the message with the text in it.
        /// </summary>
        public static Func<string, bool> Row(string name, string text)
        {
            return screen => screen.Split('\n').Any(l => l.Contains("row: ") && l.Contains(name + " ") && l.Contains(text));
        }

        public static int PositionOn(string screen)
        {
            var match = Regex.Match(screen, @"slider: (\d+) of");
            return match.Success ? int.Parse(match.Groups[1].Value) : -1;
        }

        /// <summary>
        /// Types the line, then waits until the player's position is in the range.
        /// </summary>
        public int Seek(string line, int from, int to)
        {
            return PositionOn(Do(line, screen => PositionOn(screen) >= from && PositionOn(screen) <= to, $"a position from {from} to {to} s"));
        }

        /// <summary>
        /// The first run: on without signing up, English.
        /// </summary>
        public Phone Install()
        {
            WaitFor("== IntroPage ==");
            Do("tap Continue without signing up", "== LanguagePage ==");
            Do("tap Select a language", "row: English");
            Do("pick English", "Message 1");
            return this;
        }

        public void Dispose()
        {
            if (!_Process.HasExited)
                _Process.Kill(true);
        }
    }

    /// <summary>
    /// The device's network state, which a test switches off.
    /// </summary>
    public class Network : INetworkConnection
    {
        public bool IsConnected { get; set; } = true;

        public void CheckNetworkConnection() { }
    }

    /// <summary>
    /// The app started in this process, through MainActivity on the device stand-in, with its
    /// first run done; rule tests use its platform services and repositories.
    /// </summary>
    public static class InProcessApp
    {
        static AndroidDevice _Device;
        static readonly StringWriter Output = new StringWriter();
        public static readonly Network Network = new Network();

        public static void Start(ContentServer server)
        {
            if (_Device != null)
                return;
            Environment.SetEnvironmentVariable("HOME", Built.NewFolder());
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            HttpClient.DefaultProxy = new WebProxy(server.Proxy);
            DependencyService.RegisterSingleton<INetworkConnection>(Network);
            _Device = new AndroidDevice(Output);
            _Device.Launch(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
            Until("tap Continue without signing up", "== LanguagePage ==");
            Until("tap Select a language", "row: English");
            Until("pick English", "Message 1");
        }

        /// <summary>
        /// Runs the line of input, then looks again until the screen shows the text.
        /// </summary>
        public static string Until(string line, string expect)
        {
            var screen = Screen(line);
            for (var i = 0; i < 20 && !screen.Contains(expect); i++)
                screen = Screen("screen");
            Assert.True(screen.Contains(expect), $"The app in this process shows no \"{expect}\":\n{screen}");
            return screen;
        }

        /// <summary>
        /// Runs the line of input and returns the screen it printed.
        /// </summary>
        public static string Screen(string line)
        {
            lock (Output)
            {
                Output.GetStringBuilder().Clear();
                _Device.Execute(line);
                return Output.ToString();
            }
        }

        /// <summary>
        /// Runs the action on the main thread.
        /// </summary>
        public static void OnMainThread(Action action)
        {
            Looper.MainLooper.Send(_ => action(), null);
        }
    }
}
