/*
 * Binds to App.Locator's language selection view model and passes in the intro flag. It reloads
 * that view model every time the page appears, not just when the page is created.
 */
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class LanguageSelectionPage : ContentPage
    {
        public LanguageSelectionPage(bool isFromIntroPage)
        {
            InitializeComponent();
            var vm = App.Locator.LanguageSelectionViewModel;
            vm.IsFromIntroPage = isFromIntroPage;
            BindingContext = vm;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.LanguageSelectionViewModel.Rebind();
        }
    }
}
