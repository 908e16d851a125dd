/*
 * Shows a Xamarin.Forms page bound to a new InstructionViewModel, with the navigation bar hidden.
 */
using Messenger.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InstructionPage : ContentPage
	{
		public InstructionPage()
		{
            InitializeComponent();
            BindingContext = new InstructionViewModel();
            // This has a visible effect only when the page is hosted inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
	}
}
