/*
 * Binding converter that numbers list rows for display.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelsaVel.Sevices
{
    public class IndexConverter : IValueConverter
    {
        /// <summary>
        /// Returns the 1-based position of a ListBoxItem within its ListBox.
        /// </summary>
        public object Convert(object value, Type TargetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be the ListBoxItem container itself, or the cast throws.
            ListBoxItem item = (ListBoxItem)value;
            ListBox listView = ItemsControl.ItemsControlFromItemContainer(item) as ListBox;
            int index = listView.ItemContainerGenerator.IndexFromContainer(item);
            // The container index is zero-based, so the third row gives 2 and shows 3; an item not
            // found gives -1 and shows 0.
            index++;
            return index.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
