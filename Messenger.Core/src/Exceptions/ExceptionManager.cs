/*
 * Reports errors, warnings and information to the user as five-second toasts, through the
 * IToastNotificator resolved from DependencyService. Each method queues its work on the main
 * thread and returns at once, without waiting for the toast. The string overloads wrap the text in
 * a new Exception and pass it to ProcessException(Exception).
 */
using System;
using Xamarin.Forms;

namespace Messenger.Core.Exceptions
{
    public class ExceptionManager
    {
        public static void ProcessException(Exception ex)
        {
            var title = "Application Error";
            // Only the message reaches the toast; the stack trace and inner exception are not
            // shown.
            var message = ex.Message;
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IToastNotificator>().NotifyError(title, message, TimeSpan.FromSeconds(5));
            });
        }

        public static void ProcessException(string ExceptionString)
        {
            ProcessException(new Exception(ExceptionString));
        }

        public static void ProcessException(string ExceptionString, Exception ex)
        {
            ProcessException(new Exception(ExceptionString));
        }

        public static void ProcessWarning(string message, object context)
        {
            var title = "Warning";
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Warning, title, message, TimeSpan.FromSeconds(5), context);
            });
        }

        public static void ProcessInformation(string message, object context)
        {
            var title = "Information";
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DependencyService.Get<IToastNotificator>().Notify(ToastNotificationType.Info, title, message, TimeSpan.FromSeconds(5), context);
            });
        }
    }
}
