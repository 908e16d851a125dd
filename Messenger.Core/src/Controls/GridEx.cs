/*
 * A Grid that turns OnClick and OnLongPress calls into notifications: each raises its event first
 * and then runs the matching bindable command. Both do nothing while the grid is disabled. A
 * command runs only when it is set and CanExecute(null) returns true, and it always receives null
 * as its parameter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    public class GridEx : Grid
    {
        public event EventHandler Clicked;
        public event EventHandler LongPress;

        public void OnClick()
        {
            if (IsEnabled)
            {
                // Copying the delegate to a local means a handler removed between the null check
                // and the call cannot leave a null to invoke.
                var handler = Clicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                if (ClickCommand != null && ClickCommand.CanExecute(null))
                {
                    ClickCommand.Execute(null);
                }
            }
        }

        public void OnLongPress()
        {
            if (IsEnabled)
            {
                if (LongPress != null)
                {
                    LongPress(this, EventArgs.Empty);
                }
                if (LongPressCommand != null && LongPressCommand.CanExecute(null))
                {
                    LongPressCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Registered with a null default, so no long-press command runs until one is bound or set.
        /// </summary>
        public static BindableProperty LongPressCommandProperty =
            BindableProperty.Create(
                "LongPressCommand", typeof(ICommand), typeof(GridEx), null);

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }

        public static BindableProperty ClickCommandProperty =
                BindableProperty.Create(
                "ClickCommand", typeof(ICommand), typeof(GridEx), null);

        public ICommand ClickCommand
        {
            get { return (ICommand)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        public static BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                "CommandParameter", typeof(string), typeof(GridEx), null);

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
