/*
 * An Image that acts as a button. When the image is enabled, OnClick and OnLongPress raise their
 * event and then run the bound command with a null parameter if CanExecute(null) allows. It has
 * the same three bindable properties as GridEx. It also adds a NeedRedraw event raised by a
 * private helper, and a Redraw method that resets the image's layout options.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Messenger.Core.Controls
{
    public class ImageButton : Image
    {
        public event EventHandler Clicked;
        public event EventHandler LongPress;
        public event EventHandler NeedRedraw;

        public void OnClick()
        {
            if (IsEnabled)
            {
                var handler = Clicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                // Event handlers run before the command, and a disabled image skips both.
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

        private void OnNeedRedraw()
        {
            if (NeedRedraw != null)
            {
                NeedRedraw(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Centered horizontal and end vertical placement put the image at the bottom middle of the
        /// space its layout gives it.
        /// </summary>
        public void Redraw()
        {
            //Resolve rendering challenge:
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
        }

        /// <summary>
        /// Bindable with a null default, so no command runs until one is bound.
        /// </summary>
        public static BindableProperty LongPressCommandProperty =
            BindableProperty.Create(
                "LongPressCommand", typeof(ICommand), typeof(ImageButton), null);

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }

        public static BindableProperty ClickCommandProperty =
                BindableProperty.Create(
                "ClickCommand", typeof(ICommand), typeof(ImageButton), null);

        public ICommand ClickCommand
        {
            get { return (ICommand)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        public static BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                "CommandParameter", typeof(string), typeof(ImageButton), null);

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
