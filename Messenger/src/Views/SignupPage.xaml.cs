/*
 * Shows the signup screen without a navigation bar, bound to the signup view model from the app's
 * locator and told whether the intro page opened it.
 */
namespace Messenger.Views
{
    using Messenger.Core;
    using Messenger.Controls;
    using Messenger.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupPage : ContentPage
    {
        public SignupPage(bool isFromIntroPage)
        {
            InitializeComponent();
			var vm = App.Locator.SignupPageViewModel;
			// The flag is set before the view model becomes the binding context, so the first
			// binding pass already sees it.
			vm.IsFromIntroPage = isFromIntroPage;
			BindingContext = vm;
			NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
