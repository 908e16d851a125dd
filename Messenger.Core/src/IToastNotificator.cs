/*
 * Declares the toast service that ExceptionManager resolves through DependencyService: plain,
 * error and sticky notifications, and a call to hide all. It also defines the enums for toast
 * kinds and for the outcome of a download.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Messenger.Core
{
    public interface IToastNotificator
    {
        void NotifyError(string title, string description, TimeSpan duration);
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null, bool clickable = true);
        Task NotifySticky(ToastNotificationType type, string title, string description, object context = null, bool clickable = true, CancellationToken cancellationToken = default(CancellationToken), bool modal = false);
        void HideAll();
    }

    public enum ToastNotificationType
    {
        Info,
        Success,
        Warning,
        Error,
        Custom
    }

    public enum DownloadResult
    {
        Success,
        Cancel,
        Exception,
        NetworkError,
        NoFreeSpace
    }
}
