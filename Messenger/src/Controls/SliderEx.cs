/*
 * Adds a bindable BarColor property to the Forms slider. It defaults to default(Color) and is
 * stored through GetValue and SetValue.
 */
using Xamarin.Forms;
using System.Linq.Expressions;

namespace Messenger.Controls
{
    public class SliderEx : Xamarin.Forms.Slider
    {
        public static BindableProperty BarColorProperty = BindableProperty.Create<SliderEx, Color>(
            p => p.BarColor, default(Color));

        public Color BarColor
        {
            get { return (Color)GetValue(BarColorProperty); }
            set { SetValue(BarColorProperty, value); }
        }
    }
}
