/*
 * Button subclass with a bindable int FixedFontSize, default 10, bound one-way; nothing here reads
 * it.
 */
using Xamarin.Forms;

namespace Messenger.Controls
{
    public class ButtonEx: Button
    {
        public int FixedFontSize
        {
            get { return (int)GetValue(FixedFontSizeProperty); }
            set { SetValue(FixedFontSizeProperty, value); }
        }

        public static readonly BindableProperty FixedFontSizeProperty =
            BindableProperty.Create<LabelEx, int >(
                labelEx => labelEx.FixedFontSize, 
                defaultValue:10, 
                defaultBindingMode: BindingMode.OneWay
            );

    }
}
