/*
 * Code-behind for a Xamarin.Forms view whose layout comes from build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsPage1 : ContentView
    {
        public InstructionsPage1()
        {
            // Builds the child elements declared in the view's XAML.
            InitializeComponent();
        }
    }
}
