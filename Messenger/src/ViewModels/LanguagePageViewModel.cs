/*
 * Backs the language page: one command pops the current page off the navigation stack, the other
 * moves on to the language selection screen. IsFromIntroPage is a bindable flag that raises a
 * change notification when it is set.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
	public class LanguagePageViewModel : MessengerViewModel
	{
		public bool _IsFromIntroPage;

		public ICommand OnBackCommand { get; private set; }
		public ICommand OnSelectLanguageCommand { get; private set; }
		public LanguagePageViewModel()
		{
			OnBackCommand = new Command(OnBackCommandExecute);
			OnSelectLanguageCommand = new Command(OnSelectLanguageCommandExecute);
		}

		public async void OnBackCommandExecute(object obj)
		{
			await App.NavPage.PopAsync();
		}

		public async void OnSelectLanguageCommandExecute(object obj)
		{
			await App.NavigateTo("LanguageSelection");
		}

		public bool IsFromIntroPage
		{
			get { return _IsFromIntroPage; }
			set
			{
				_IsFromIntroPage = value;
				// Raised on every assignment, even when the value is unchanged.
				NotifyPropertyChanged("IsFromIntroPage");
			}
		}
	}
}
