/*
 * Builds a Xamarin.Forms page whose view model comes from App.Locator, and asks that view model to
 * rebind whenever the page's layout size is allocated.
 */
using Messenger.Core;
using Messenger.Localization;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class BookSelectionPage : ContentPage
    {
        public BookSelectionPage()
        {
            InitializeComponent();

            BindingContext = App.Locator.BookSelectionPageViewModel;

            // This attached setting only takes effect when the page is shown inside a
            // NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Rebinds after every size allocation. The cast requires BindingContext to be a
            // BaseViewModel.
            base.OnSizeAllocated(width, height);
            ((BaseViewModel)BindingContext).Rebind();
        }
    }
}
