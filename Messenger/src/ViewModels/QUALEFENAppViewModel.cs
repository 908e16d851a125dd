/*
 * Holds only a back command that pops App.NavPage.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.ViewModels
{
    public class QUALEFENAppViewModel : MessengerViewModel
    {
        public ICommand BackCommand { get; private set; }

        public QUALEFENAppViewModel()
        {
            BackCommand = new Command(async () => await App.NavPage.PopAsync());
        }
    }
}
