using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Messenger.Localization;

namespace Messenger.Core.Triggers
{
	/// <summary>
	/// Trigger action for an e-mail Entry: marks a malformed address red and shows a five-second
	/// warning toast, or restores the normal background when it is well formed.
	/// </summary>
	public class EmailAddressValidation : TriggerAction<Entry>
	{
		/// <summary>
		/// The rule that also enables the sign-up button. The 250 ms timeout makes IsMatch throw a
		/// RegexMatchTimeoutException rather than stall the UI thread on pathological input.
		/// </summary>
		public static bool IsValid(string email)
		{
			return !String.IsNullOrEmpty(email) &&
			       Regex.IsMatch(email,
			           @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
			           RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
		}

		protected override void Invoke (Entry sender)
		{
			if (!IsValid (sender.Text))
			{
				sender.BackgroundColor = Color.Red;
				DependencyService.Get< IToastNotificator> ()
					.Notify (ToastNotificationType.Warning,
						AppResources.InvalidEmailTitle,
						AppResources.InvalidEmailDescription,
						TimeSpan.FromSeconds (5),
						sender.ParentView,
						true);
			}
			else
			{
				Device.OnPlatform (
					iOS: () => { sender.BackgroundColor = Color.White; },
					Android: () => { sender.BackgroundColor = Color.White; },
					WinPhone: () => { sender.BackgroundColor = Color.Transparent; }
				);
			}
		}
	}
}
