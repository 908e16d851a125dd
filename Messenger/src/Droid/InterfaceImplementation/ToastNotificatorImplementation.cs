/*
 * Shows every notification as one Android toast reading "title: description". Init must be given
 * an activity before the first notification. The type, context, clickable, modal and cancellation
 * arguments are ignored, and HideAll does nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Messenger.Core;
using Xamarin.Forms;

[assembly: Dependency(typeof(Messenger.Droid.InterfaceImplementation.ToastNotificatorImplementation))]

namespace Messenger.Droid.InterfaceImplementation
{
    /// <summary>
    /// Notifications as Android toasts on the activity given to Init.
    /// </summary>
    public class ToastNotificatorImplementation : IToastNotificator
    {
        static Activity _Activity;

        public static void Init(Activity activity)
        {
            _Activity = activity;
        }

        public void NotifyError(string title, string description, TimeSpan duration)
        {
            Show(title, description, duration);
        }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null, bool clickable = true)
        {
            Show(title, description, duration);
            // The result is always true; no click or dismissal is reported back.
            return Task.FromResult(true);
        }

        public Task NotifySticky(ToastNotificationType type, string title, string description, object context = null, bool clickable = true, CancellationToken cancellationToken = default(CancellationToken), bool modal = false)
        {
            // Sticky notifications get a fixed 5 seconds, which picks the long toast.
            Show(title, description, TimeSpan.FromSeconds(5));
            return Task.CompletedTask;
        }

        public void HideAll()
        {
        }

        static void Show(string title, string description, TimeSpan duration)
        {
            // Durations over 2 seconds use Long: 3 seconds gives Long, while exactly 2 gives
            // Short.
            Toast.MakeText(_Activity, title + ": " + description, duration.TotalSeconds > 2 ? ToastLength.Long : ToastLength.Short).Show();
        }
    }
}
