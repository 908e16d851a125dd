/*
 * Code-behind for another instructions view; its XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsPage3 : ContentView
    {
        public InstructionsPage3()
        {
            InitializeComponent();
        }
    }
}
