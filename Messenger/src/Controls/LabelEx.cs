/*
 * Declares two Label subclasses. IntlLabel adds nothing. LabelEx adds FixedFontSize, a bindable
 * integer property that defaults to 10 and is read and written through GetValue and SetValue.
 */
using GalaSoft.MvvmLight.Views;
using Xamarin.Forms;
using CommonServiceLocator;
using System.Linq.Expressions;

namespace Messenger.Controls
{
    public class IntlLabel : Label
    {
        public IntlLabel() { }
    }
    public class LabelEx : Label
	{
        public LabelEx() { }

        public static readonly BindableProperty FixedFontSizeProperty = BindableProperty.Create<LabelEx, int>(
            labelEx => labelEx.FixedFontSize, 10);

        public int FixedFontSize
        {
            get { return (int)GetValue(FixedFontSizeProperty); }
            set { SetValue(FixedFontSizeProperty, value); }
        }

	}
}
