using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    /// <summary>
    /// First-run page: sign up, or go on to the language choice without signing up.
    /// </summary>
    public class IntroPageViewModel : MessengerViewModel
    {
        public ICommand SignUpCommand { get; private set; }
        public ICommand SkipCommand { get; private set; }

        public IntroPageViewModel()
        {
            SignUpCommand = new Command(() => Navigate("Signup"));
            SkipCommand = new Command(() => Navigate("Language"));
        }
    }
}
