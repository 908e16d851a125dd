/*
 * Adds a bindable BarColor property to the Forms progress bar. It defaults to default(Color) and
 * is stored through GetValue and SetValue.
 */
using Xamarin.Forms;
using System.Linq.Expressions;

namespace Messenger.Controls
{
    public class ProgressBarEx : Xamarin.Forms.ProgressBar
    {
        public static BindableProperty BarColorProperty =BindableProperty.Create<ProgressBarEx, Color>(
            p => p.BarColor, default(Color));

        public Color BarColor
        {
            get { return (Color)GetValue(BarColorProperty); }
            set { SetValue(BarColorProperty, value); }
        }
    }
}
