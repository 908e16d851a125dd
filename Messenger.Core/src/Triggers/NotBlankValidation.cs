/*
 * Trigger action for an Entry that flags empty input. Blank text paints the background red and
 * shows a five-second warning toast through the IToastNotificator resolved from DependencyService,
 * while non-empty text restores a per-platform background.
 */
using System;
using Xamarin.Forms;
using Messenger.Localization;

namespace Messenger.Core.Triggers
{
	public class NotBlankValidation : TriggerAction<Entry>
	{
		protected override void Invoke (Entry sender)
		{
			Color oldColor = sender.BackgroundColor;
			if (string.IsNullOrEmpty (sender.Text))
			{
				sender.BackgroundColor = Color.Red;
				DependencyService.Get< IToastNotificator> ()
					.Notify (ToastNotificationType.Warning,
						AppResources.NotBlankTitle,
						AppResources.NotBlankDescription,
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
