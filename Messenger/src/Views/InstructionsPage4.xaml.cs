/*
 * Code-behind for a content view whose XAML is compiled ahead of time and loaded in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsPage4 : ContentView
    {       
        public InstructionsPage4()
        {
            InitializeComponent();
        }
    }
}
