/*
 * A Button with a bindable LongPressCommand. OnLongPress runs that command with a null parameter
 * when it is set and CanExecute(null) returns true. Calling OnLongPress is left to callers.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    public class IconButton : Button
    {
        public static BindableProperty LongPressCommandProperty =
              BindableProperty.Create(
                  "LongPressCommand", typeof(ICommand), typeof(IconButton), null);

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }
        public void OnLongPress()
        {
            if (LongPressCommand != null && LongPressCommand.CanExecute(null))
            {
                LongPressCommand.Execute(null);
            }
        }
    }
}
