// Converter for IsVisible that shows an element when the bound value is not null.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
