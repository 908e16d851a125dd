// Stand-in for the Android types the app's Android part calls (Mono.Android): an activity with
// its lifecycle, the main looper, resources, toasts and Java's default locale. It runs on the
// machine's .NET; AndroidDevice (Device.cs) starts the activity and is its screen.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                // Always Lollipop here, whereas Android reports the device's real SDK level.
                get { return BuildVersionCodes.Lollipop; }
            }
        }
    }

    /// <summary>
    /// The main thread's message loop; its SynchronizationContext posts to it.
    /// </summary>
    public class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        public static Looper MainLooper { get; private set; }
        public Thread Thread { get; private set; }
        public int Pending
        {
            get { return _Queue.Count; }
        }

        /// <summary>
        /// Starts the main thread and runs start on it.
        /// </summary>
        public static Looper StartMain(Action start)
        {
            var looper = new Looper();
            MainLooper = looper;
            looper.Thread = new Thread(() =>
            {
                SetSynchronizationContext(looper);
                looper.Post(start);
                foreach (var action in looper._Queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("[main thread] " + ex);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            looper.Thread.Start();
            return looper;
        }

        public void Post(Action action)
        {
            _Queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { d(state); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        /// <summary>
        /// Fixed metrics here (1080 pixels wide, density 3), whereas Android reports the real
        /// screen.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, Density = 3 };

        public Android.Graphics.Color GetColor(int id)
        {
            // Wraps the id itself as the color value, whereas Android looks up the color resource
            // that the id names.
            return new Android.Graphics.Color(id);
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 0;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class ActionBar
    {
        public Android.Graphics.Drawables.Drawable Icon { get; private set; }

        public void SetIcon(Android.Graphics.Drawables.Drawable icon)
        {
            Icon = icon;
        }
    }

    /// <summary>
    /// The lifecycle calls are made by AndroidDevice, as Android makes them.
    /// </summary>
    public class Activity : Android.Content.Context
    {
        public ActionBar ActionBar { get; } = new ActionBar();

        /// <summary>
        /// These bodies are empty here, whereas Android's own lifecycle methods do work and must be
        /// called from overrides.
        /// </summary>
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }

        internal void PerformCreate(Android.OS.Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        internal void PerformStart() { OnStart(); }
        internal void PerformResume() { OnResume(); }
        internal void PerformPause() { OnPause(); }
        internal void PerformStop() { OnStop(); }
        internal void PerformRestart() { OnRestart(); }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        /// <summary>
        /// What the device shows, in order; AndroidDevice prints and clears it.
        /// </summary>
        public static readonly ConcurrentQueue<string> Shown = new ConcurrentQueue<string>();

        string _Text;

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            // Ignores the context and the duration; Android uses both.
            return new Toast { _Text = text };
        }

        public void Show()
        {
            // Queues the text here instead of drawing a toast on screen.
            Shown.Enqueue(_Text);
        }
    }
}

namespace Java.Util
{
    /// <summary>
    /// The default locale is the machine's culture, written as Java writes it (en_US).
    /// </summary>
    public class Locale
    {
        readonly string _Name;

        Locale(string name)
        {
            _Name = name;
        }

        public static Locale Default
        {
            // Built from .NET's CurrentUICulture here, whereas Java uses its own default locale.
            get { return new Locale(CultureInfo.CurrentUICulture.Name.Replace("-", "_")); }
        }

        public override string ToString()
        {
            return _Name;
        }
    }
}
