/*
 * Exposes Xamarin.Forms' runtime platform name, such as Android or iOS, for binding.
 */
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    public class DevicePageViewModel : MessengerViewModel
    {
        public string Platform
        {
            get { return Device.RuntimePlatform; }
        }
    }
}
