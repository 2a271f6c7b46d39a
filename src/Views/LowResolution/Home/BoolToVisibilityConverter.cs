/*
 * A WPF `IValueConverter` whose `Convert` returns `Visibility.Collapsed` whatever value it
 * receives, and whose `ConvertBack` throws `NotSupportedException`, so it only works for one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SelsaVel.Views.LowResolution.Home
{
    public class BoolToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
