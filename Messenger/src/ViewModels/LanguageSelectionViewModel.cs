using System;
using System.Collections.Generic;
using System.Windows.Input;
using Messenger.Core;
using Messenger.Core.Repositories;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    /// <summary>
    /// The languages of the service, cached; choosing one stores it and goes back to the player,
    /// which loads it when it appears.
    /// </summary>
    public class LanguageSelectionViewModel : MessengerViewModel
    {
        List<LanguageModel> _Languages;

        public bool IsFromIntroPage { get; set; }
        public ICommand OnBackCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        public LanguageSelectionViewModel()
        {
            OnBackCommand = new Command(async () => await App.NavPage.PopAsync());
            RefreshCommand = new Command(() => LoadLanguages(true));
        }

        public List<LanguageModel> Languages
        {
            get { return _Languages; }
            set
            {
                _Languages = value;
                NotifyPropertyChanged("Languages");
            }
        }

        public LanguageModel SelectedLanguage
        {
            get { return null; }
            set
            {
                if (value == null)
                    return;
                try
                {
                    SettingsManager.LanguageId = value.Id;
                    // Only the first-run flow completes the first run; until then the player sends
                    // every start to the intro.
                    if (IsFromIntroPage)
                        SettingsManager.CompletedFirstRun = true;
                    App.NavPage.PopToRootAsync();
                }
                catch (Exception ex)
                {
                    ProcessException(new Exception("Language selection problem occurred", ex));
                }
            }
        }

        public override void Rebind()
        {
            LoadLanguages(false);
        }

        async void LoadLanguages(bool isManual)
        {
            IsBusy = true;
            Languages = await AudioDataRepository.ListLanguagesAsync(isManual);
            IsBusy = false;
        }
    }
}
