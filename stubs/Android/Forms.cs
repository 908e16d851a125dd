// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init
// installs the platform services on the main looper, and FormsApplicationActivity runs the
// application's lifecycle and navigation. There is no renderer: AndroidDevice shows the pages.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum AndroidTitleBarVisibility
    {
        Default,
        Never
    }

    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>
        /// The device's screen has no title bar to hide.
        /// </summary>
        public static void SetTitleBarVisibility(AndroidTitleBarVisibility visibility)
        {
        }

        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize
            {
                // The screen size is fixed here, whereas the real platform reads it from the
                // display.
                get { return new Size(1080, 1920); }
            }

            public override Size ScaledScreenSize
            {
                get { return new Size(360, 640); }
            }

            public override double ScalingFactor
            {
                get { return 3; }
            }
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// Ticks animations on the main looper, about sixty times a second.
        /// </summary>
        class LooperTicker : Ticker
        {
            Timer _Timer;

            protected override void EnableTimer()
            {
                IsAnimating = true;
                _Timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                IsAnimating = false;
                _Timer?.Dispose();
                _Timer = null;
            }
        }

        /// <summary>
        /// True while an animation runs.
        /// </summary>
        public static bool IsAnimating { get; private set; }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired
            {
                get { return Thread.CurrentThread != Looper.MainLooper.Thread; }
            }

            public OSAppTheme RequestedTheme
            {
                // The theme is always Light, whereas Android reports Dark when the system's night
                // mode is on.
                get { return OSAppTheme.Light; }
            }

            public string RuntimePlatform
            {
                get { return Device.Android; }
            }

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new LooperTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // The element type and useOldSizes are ignored here, whereas the Android platform
                // varies sizes with them.
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new HttpClient().GetStreamAsync(uri);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                // The Android platform returns an isolated store for the application; this stub
                // throws.
                throw new NotSupportedException();
            }

            public void OpenUriAction(Uri uri)
            {
                // Android opens the link in another app; here it is only queued as a line that the
                // device prints.
                Android.Widget.Toast.Shown.Enqueue("Link opened: " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Text takes about 8 units a character on one 40-unit line; other views 40 by 40.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
                var width = Math.Min(double.IsInfinity(widthConstraint) ? 360 : widthConstraint, Math.Max(40, text.Length * 8));
                return new SizeRequest(new Size(width, 40));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Runs the application: start, sleep and resume with the activity, appearing and
    /// disappearing as pages are pushed and popped, and alerts kept for the user to answer.
    /// </summary>
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        bool _Started;

        public Application Application { get; private set; }
        public AlertArguments Alert { get; set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            Application.SetCurrentApplication(application);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) => Alert = alert);
            Render(application.MainPage);
            if (application.MainPage is NavigationPage navigation)
            {
                navigation.Pushed += (s, e) => ShowCurrentPage();
                navigation.Popped += (s, e) => ShowCurrentPage();
                navigation.PoppedToRoot += (s, e) => ShowCurrentPage();
            }
        }

        public Page CurrentPage
        {
            get
            {
                var main = Application?.MainPage;
                return main is NavigationPage navigation ? navigation.CurrentPage : main;
            }
        }

        Page _Shown;

        void ShowCurrentPage()
        {
            _Shown?.SendDisappearing();
            _Shown = CurrentPage;
            if (Render(_Shown))
                _Shown.DescendantAdded += (s, e) => Render(e.Element);
            _Shown.Layout(new Rectangle(0, 0, 360, 640));
            _Shown.SendAppearing();
        }

        /// <summary>
        /// Stands in for the views a renderer would make: Xamarin.Forms lays out only what has
        /// them. False if the element had them already.
        /// </summary>
        static bool Render(Element element)
        {
            var visual = element as VisualElement;
            if (visual == null || visual.IsPlatformEnabled)
                return false;
            visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Render(child);
            return true;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_Started)
            {
                _Started = true;
                Application.SendStart();
                ShowCurrentPage();
            }
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            Application.SendResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Application.SendSleep();
        }
    }
}
