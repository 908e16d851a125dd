/*
 * Code-behind for the flashlight page, which only loads its XAML layout.
 */
using Messenger.Core;
using Messenger.Localization;
using Messenger.Models;

using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class FlashlightPage : ContentPage
    {
        public FlashlightPage()
        {
            InitializeComponent();            
        }

    }
}
