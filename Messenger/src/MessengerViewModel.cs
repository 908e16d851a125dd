/*
 * Base view model that sends exceptions to ExceptionManager, either as Exception objects or as
 * plain messages, and starts page navigation through App.NavigateTo.
 */
using Messenger.Core;
using Messenger.Core.Exceptions;
using System;

namespace Messenger
{
    public class MessengerViewModel : BaseViewModel
    {
        protected void ProcessException(Exception ex)
        {
            ExceptionManager.ProcessException(ex);
        }
        protected void ProcessException(string ExceptionString)
        {
            // Wraps the message in a new Exception so both overloads use one handling path.
            ExceptionManager.ProcessException(new Exception(ExceptionString));
        }
        /// <summary>
        /// Navigates the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        protected async void Navigate(string page)
        {
            // Because Navigate is async void, callers cannot await it and carry on before
            // navigation finishes.
            await App.NavigateTo(page);
        }

    }
}
