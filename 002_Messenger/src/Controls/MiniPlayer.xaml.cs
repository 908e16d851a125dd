namespace Messenger.Controls
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Core;
    public partial class MiniPlayer : Grid
    {
        public MiniPlayer()
        {
            InitializeComponent();
            // Each player gets its own view model, replacing any inherited binding context.
            BindingContext = new MiniPlayerViewModel(); 
        }
    }
}
