/*
 * Code-behind for an instructions view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Messenger.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsPage2Bible : ContentView
    {
        public InstructionsPage2Bible()
        {
            InitializeComponent();
        }
    }
}
