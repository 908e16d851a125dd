/*
 * Code-behind for a content view whose whole layout comes from its XAML, compiled at build time.
 */
using Messenger.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InstructionsPage2 : ContentView
	{
		public InstructionsPage2()
		{
			// Builds the XAML-defined layout; must run before any element from it is used.
			InitializeComponent();
		}
	}
}
