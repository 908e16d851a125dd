/*
 * Code-behind for a page that binds to the DevicePageViewModel held by App's shared Locator.
 */
using Messenger.Localization;
using Xamarin.Forms;

namespace Messenger.Views
{
    public partial class DevicePage : ContentPage
    {
        public DevicePage()
        {
            try
            {
                InitializeComponent();
                BindingContext = App.Locator.DevicePageViewModel;
            }
            catch (System.Exception ex)
            {
                // Construction errors are written to the console, then rethrown.
                System.Console.WriteLine(ex.Message);
                throw;
            }
        }


    }
}
