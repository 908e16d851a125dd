/*
 * Sets up the application at launch and routes page navigation. The constructor takes the UI
 * culture from the platform's ILocalize service, sets up the database connection and the API base
 * address, and makes a NavigationPage with PlayerPage as its root; that page is stored in NavPage
 * and becomes MainPage. NavigateTo builds pages by name and pushes them onto that same NavPage, so
 * the constructor must run first. When the app sleeps, OnSleep switches the flashlight off if the
 * flag says it is on, then saves the current audio state to SettingsManager through
 * StoreLastUsedAudio.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Lamp.Plugin;
using Messenger.Core;
using Messenger.Core.Data;
using Messenger.Core.Interfaces;
using Messenger.Localization;
using Messenger.Models;
using Messenger.Views;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Messenger
{
	public partial class App : Application
	{
        private static readonly Locator _locator = new Locator();

        public static CultureInfo CultureInfo;
        /// <summary>
        /// Null until the constructor assigns it, and NavigateTo reads CurrentPage from it without
        /// a null check.
        /// </summary>
        public static NavigationPage NavPage = null;
        public static bool _IsFlashlightOn = false;

        public App ()
		{
            try
            {
                InitializeComponent();

                // Initialize the translations
                var cultureInfo = new CultureInfo("en");
                // The culture comes from the platform-specific ILocalize implementation resolved
                // through DependencyService, and the next line copies it into the static
                // CultureInfo field.
                AppResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                CultureInfo = AppResources.Culture;

                //Start connection string
                Connection.SetupDBConnection();

                ApiRepository.BaseApiUrl = "http://www.messenger-content.example/api/";
                SettingsManager.LastPlayedAudioInProgress = false; //Clears this on app start

                NavPage = new NavigationPage(new PlayerPage())
                {
                    Title = "Player"
                };
                MainPage = NavPage;
            }
            catch (Exception)
            {
                throw;
            }
		}

        /// <summary>
        /// Does nothing when the sound service or its current file is null. Only Message and Bible
        /// files record a source id and position, but a file of any other audio type still updates
        /// the last type and the in-progress flag.
        /// </summary>
        public static void StoreLastUsedAudio()
        {
            var _soundService = DependencyService.Get<ISoundService>();

            if (_soundService != null && _soundService.CurrentFile != null)
            {
                //Store last played file
                if (_soundService.CurrentFile.AudioType == AudioTypeEnum.Message)
                {
                    SettingsManager.LastPlayedMessageId = _soundService.CurrentFile.SourceId;
                    SettingsManager.LastPlayedMessageLocation = _soundService.CurrentTime;
                }
                else if (_soundService.CurrentFile.AudioType == AudioTypeEnum.Bible)
                {
                    SettingsManager.LastPlayedBibleId = _soundService.CurrentFile.SourceId;
                    SettingsManager.LastPlayedBibleLocation = _soundService.CurrentTime;
                }
                SettingsManager.LastPlayedAudioType = _soundService.CurrentFile.AudioType;
                SettingsManager.LastPlayedAudioInProgress = _soundService.IsPlaying;
            }
        }

        public static string SelectedBookName { get; set; }

        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }

        public static Locator Locator
        {
            get { return _locator; }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            if (_IsFlashlightOn)
            {
                CrossLamp.Current.TurnOff();
                // Reset after turning the lamp off so the flag matches the device on the next
                // sleep.
                _IsFlashlightOn = false;
            }

            StoreLastUsedAudio();
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// An unknown name leaves newPage null, so nothing is pushed, and "ClearCache" only calls
        /// Connection.ClearCache without navigating.
        /// </summary>
        public static async Task NavigateTo(string pageName)
        {
            Page newPage = null;
            switch (pageName)
            {
                case "Player":
                    newPage = new PlayerPage(); break;
                case "MyAudio":
                    newPage = new MyAudioPage(); break;
                case "Language":

                    // LanguagePage gets true only when opened from the intro or signup flow, for
                    // example from SignupPage it is LanguagePage(true) and from PlayerPage it is
                    // LanguagePage(false).
                    if (NavPage.CurrentPage.GetType() == typeof(IntroPage) ||
                        NavPage.CurrentPage.GetType() == typeof(SignupPage))
                    {
                        newPage = new LanguagePage(true); break;
                    }
                    else
                    {
                        newPage = new LanguagePage(false); break;
                    }
                case "LanguageSelection":

                    // Same rule as for Language, except that coming from LanguagePage also counts
                    // as part of that flow.
                    if (NavPage.CurrentPage.GetType() == typeof(IntroPage) ||
                        NavPage.CurrentPage.GetType() == typeof(SignupPage) ||
                        NavPage.CurrentPage.GetType() == typeof(LanguagePage))
                    {
                        newPage = new LanguageSelectionPage(true); break;
                    }
                    else
                    {
                        newPage = new LanguageSelectionPage(false); break;
                    }
                case "Flashlight":
                    newPage = new FlashlightPage(); break;
                case "Instructions":
                    newPage = new InstructionPage(); break;
                case "QUALEFENApp":
                    newPage = new QUALEFENAppPage(); break;
                case "Signup":

                    // SignupPage gets true only when opened from IntroPage.
                    if (NavPage.CurrentPage.GetType() == typeof(IntroPage))
                    {
                        newPage = new SignupPage(true); break;
                    }
                    else
                    {
                        newPage = new SignupPage(false); break;
                    }
                case "Intro":
                    newPage = new IntroPage(); break;
                case "BookSelection":
                    newPage = new BookSelectionPage(); break;
                case "ChapterSelection":
                    newPage = new ChapterSelectionPage(); break;
                case "MessageSelection":
                    newPage = new MessageSelectionPage(); break;
                case "ClearCache":
                    Connection.ClearCache();
                    break;
            }

            if (newPage != null)
            {
                await NavPage.PushAsync(newPage);
                // After the push, a HideDrawer message with Show set to false is published under
                // the "HideDrawer" key, and the new page's navigation bar is then hidden.
                MessagingCenter.Send(new HideDrawer { Show = false }, "HideDrawer");
                NavigationPage.SetHasNavigationBar(newPage, false);

            }
        }

    }
}
