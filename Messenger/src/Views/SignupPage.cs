namespace Messenger.Views
{
    using Messenger.Core;
    using Messenger.Controls;
    using Messenger.ViewModels;
    using Xamarin.Forms;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SignupPage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// isFromIntroPage decides whether the "get started" button is shown, via the view model's
        /// IsFromIntroPage binding.
        /// </summary>
        public SignupPage(bool isFromIntroPage)
        {
            this.InitializeComponent();
			var vm = App.Locator.SignupPageViewModel;
			vm.IsFromIntroPage = isFromIntroPage;
			// Set after IsFromIntroPage so the first binding pass already reads the intended
			// value.
			BindingContext = vm;
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
