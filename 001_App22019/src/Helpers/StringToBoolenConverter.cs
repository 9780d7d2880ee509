// Converter for IsVisible that shows an element when the bound text is not empty.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class StringToBoolenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
