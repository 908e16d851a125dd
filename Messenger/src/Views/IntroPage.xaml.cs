/*
 * Code-behind for a page that loads its XAML layout, then binds it to the view model held by the
 * app locator.
 */
using GalaSoft.MvvmLight.Ioc;
using Messenger.Localization;
using Messenger.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    public partial class IntroPage : ContentPage
    {
        public IntroPage()
        {
            InitializeComponent();
            BindingContext = App.Locator.IntroPageViewModel;
        }
    }
}
