// Converter for IsVisible that shows an element when the bound flag is false.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class ListVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
