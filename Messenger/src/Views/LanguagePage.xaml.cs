/*
 * Tells the language view model from App.Locator whether the page was opened from the intro, binds
 * to it, and hides the navigation bar.
 */
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage(bool isFromIntroPage)
        {
            InitializeComponent();
            var vm = App.Locator.LanguagePageViewModel;
            vm.IsFromIntroPage = isFromIntroPage;
            BindingContext = vm;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
