/*
 * Value converters for bindings that turn a bool into its negation, a color, or a number for
 * opacity and similar targets. The inverter and color converters return null for null or non-bool
 * input and throw in ConvertBack. The three numeric converters cast directly, so null or non-bool
 * input throws, and their ConvertBack returns the value unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Messenger.Core.Converters
{
    /// <summary>
    /// Null or non-bool input returns null instead of a value. ConvertBack throws, so this
    /// converter only suits one-way bindings.
    /// </summary>
    public class BooleanInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(Boolean))
            {
                return null;
            }
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolToDoubleInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // true gives 0 and false gives 1, both boxed as int, not double.
            return (bool)value ? 0 : 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    public class BoolToLabelColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.GetType() != typeof(Boolean))
            {
                return null;
            }
            if ((bool)value)
            {
                // true maps to this fixed hex color and false to gray.
                return Color.FromHex("#4C8D7E");
            }
            return Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // true gives 0.3 and false gives 1. The conditional's type is double, so both come
            // back as double.
            return (bool)value ? 0.3 : 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
    public class BoolToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The reverse of BoolToDoubleInverterConverter: true gives 1 and false 0, as int
            // values.
            return (bool)value ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
