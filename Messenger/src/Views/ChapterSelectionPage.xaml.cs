/*
 * Code-behind that binds the page to the shared view model from App.Locator, passes it the
 * chapters grid, and calls Rebind each time the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    public partial class ChapterSelectionPage : ContentPage
    {
        public ChapterSelectionPage()
        {
            InitializeComponent();
            this.BindingContext = App.Locator.ChapterSelectionPageViewModel;
            // Must follow InitializeComponent, which creates chaptersGrid.
            App.Locator.ChapterSelectionPageViewModel.ChaptersGrid = chaptersGrid;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.ChapterSelectionPageViewModel.Rebind();
        }
    }
}
