/*
 * Code-behind for a content view that only loads its XAML-defined layout on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    public partial class InstructionsPage3Bible : ContentView
    {       
        public InstructionsPage3Bible()
        {
            InitializeComponent();
        }
    }
}
