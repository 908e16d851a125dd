/*
 * Backs the sign-up form. Name and Email start from the values saved in SettingsManager, and
 * IsEnabled becomes true only once both are filled and Email passes the e-mail validation rule.
 * Sign-up saves both values back and passes them to the API client. It then either moves forward
 * to the language page or pops back, depending on IsFromIntroPage. Failures in the command
 * handlers are wrapped with a short message and handed to ProcessException.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using SettingsManager = Messenger.Core.SettingsManager;

namespace Messenger.ViewModels
{
   public class SignupPageViewModel : MessengerViewModel
    {


        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                // Skipping equal values avoids raising both notifications for an assignment that
                // changes nothing.
                if (_Name != value)
                {
                    _Name = value;
                    NotifyPropertyChanged("Name");
                    // IsEnabled is computed from Name, so bindings must also be told that it may
                    // have changed.
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        private string _Email;
        public string Email
        {
            get { return _Email; }
            set
            {
                if (_Email != value)
                {
                    _Email = value;
                    NotifyPropertyChanged("Email");
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        public bool _IsFromIntroPage;
        public bool IsFromIntroPage
        {
            get { return _IsFromIntroPage; }
            set
            {
                _IsFromIntroPage = value;
                NotifyPropertyChanged("IsFromIntroPage");
            }
        }

        private bool _IsEnabled;

        public bool IsEnabled
        {
            get
            {
                // True only when both fields are non-empty and Email is a well-formed address, by
                // the rule the e-mail field's trigger warns with.
                return !String.IsNullOrEmpty(Name) && !String.IsNullOrEmpty(Email) && Name.Length > 0 && Email.Length > 0 &&
                       Core.Triggers.EmailAddressValidation.IsValid(Email);


            }
        }


        public SignupPageViewModel()
        {
            OnSignUpCommand = new Command<string>(ExecuteSignUp);
            OnBackCommand = new Command<string>(ExecuteBack);
            OnGetStartedCommand = new Command<string>(ExecuteGetStarted);
            ShowTermsCommand = new Command(ExecuteShowTermsCommand);

            // Assigning through the properties rather than the fields raises the notifications, so
            // a reopened form shows the saved values and the matching enabled state.
            Name = SettingsManager.RegistrationName;
            Email = SettingsManager.RegistrationEmail;
        }

        public ICommand OnSignUpCommand { get; private set; }
        public ICommand OnGetStartedCommand { get; private set; }
        public ICommand OnBackCommand { get; private set; }
        public ICommand ShowTermsCommand { get; private set; }

        async void ExecuteSignUp(string obj)
        {
            try
            {
                // The values are saved before the API call, so they persist even if registration
                // throws.
                SettingsManager.RegistrationName = Name;
                SettingsManager.RegistrationEmail = Email;
                Core.ApiRepository.Client.RegisterUser(Name, Email);

                // From the intro page, the flow continues forward to the language page; otherwise
                // this page is popped to return to where it was opened from.
                if (IsFromIntroPage)
                {
                    await App.NavigateTo("Language");
                }
                else
                {
                    await App.NavPage.PopAsync();
                }

            }
            catch (Exception ex)
            {
                // Wrapping keeps the original as the inner exception while tagging which command
                // failed.
                ProcessException(new Exception("SignUp problem occurred", ex));
            }

        }

        async void ExecuteBack(string obj)
        {
            try
            {
                if (IsFromIntroPage)
                {
                    await App.NavPage.PopAsync();

                }
                else
                {

                    await App.NavPage.PopAsync();
                }


            }
            catch (Exception ex)
            {
                ProcessException(new Exception("Return back problem occurred", ex));
            }
        }


        void ExecuteGetStarted(string obj)
        {

            try
            {
                Navigate("Language");
            }
            catch (Exception ex)
            {
                ProcessException(new Exception("GetStarted problem occurred", ex));
            }


        }
        void ExecuteShowTermsCommand()
        {
            // Hands the terms page to the device's external handler instead of navigating inside
            // the app.
            Device.OpenUri(new Uri("http://www.ministry.example/terms-of-use"));
        }
    }
}
