/*
 * Code-behind for a page that loads its XAML, binds a fresh view model and hides the navigation
 * bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Messenger.ViewModels;

namespace Messenger.Views
{
    public partial class QUALEFENAppPage : ContentPage
    {
        public QUALEFENAppPage()
        {
            InitializeComponent();

            // Each page instance gets its own new view model.
            BindingContext = new QUALEFENAppViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
