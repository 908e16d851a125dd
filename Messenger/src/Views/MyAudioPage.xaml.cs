/*
 * Binds to the My Audio view model and hides the navigation bar. It runs Rebind every time the
 * page appears, so the list is rebuilt on each return.
 */
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class MyAudioPage : ContentPage
    {
        public MyAudioPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.MyAudioPageViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.MyAudioPageViewModel.Rebind();
        }
    }
}
