/*
 * Binds to the message selection view model and runs Rebind on every appearance, so coming back
 * from another page rebuilds the rows with their current download state.
 */
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class MessageSelectionPage : ContentPage
    {
        public MessageSelectionPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.MessageSelectionPageViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.MessageSelectionPageViewModel.Rebind();
        }
    }
}
