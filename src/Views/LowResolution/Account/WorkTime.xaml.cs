/*
 * Shows twenty-four hourly times in a list box and narrows the list as the user types into a text
 * box. Choosing an item copies it into the text box. The filter predicate closes over a local
 * string, which each TextChanged event updates before refreshing the view. The standalone class at
 * the end applies the same filtering from its constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SelsaVel.Views.LowResolution.Account
{
    /// <summary>
    /// Interaction logic for WorkTime.xaml
    /// </summary>
    public partial class WorkTime : Page
    {
        List<string> data = new List<string>();
        public WorkTime()
        {
            InitializeComponent();
            data = bindCmbTime();
            lb.ItemsSource = data;
            lb.DataContext = data;
            // lb.Items is an ItemCollection, which acts as the ICollectionView the filter is
            // attached to.
            TextSearchFilter(lb.Items, txt);
        }
        private void lbTodoList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Writing the text box raises TextChanged, so picking "01:00 AM" also filters the list
            // down to items containing that text.
            if (lb.SelectedItem != null)
                txt.Text = lb.SelectedItem.ToString();
        }
        public void TextSearchFilter(ICollectionView filteresView, TextBox textBox)
        {
            string filterText = "";
            // Blank text shows every item. Otherwise the match is a case-insensitive substring
            // test, so "pm" keeps the twelve PM entries and non-string items are hidden.
            filteresView.Filter = delegate (object obj)
            {
                if (string.IsNullOrWhiteSpace(filterText))
                    return true;
                string str = obj as string;
                if (string.IsNullOrEmpty(str))
                    return false;
                int index = str.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                return index > -1;
            };
            // Each call adds another handler to the text box, so the filter should be attached
            // once per box.
            textBox.TextChanged += delegate (object sender, TextChangedEventArgs e)
            {
                filterText = textBox.Text;
                filteresView.Refresh();
            };
        }

        /// <summary>
        /// Order runs 01:00 AM to 11:00 AM, then 12:00 PM to 11:00 PM, with midnight last as "12:00
        /// AM".
        /// </summary>
        public List<string> bindCmbTime()
        {
            List<string> listTime = new List<string>();
            listTime.Add("01:00 AM");
            listTime.Add("02:00 AM");
            listTime.Add("03:00 AM");
            listTime.Add("04:00 AM");
            listTime.Add("05:00 AM");
            listTime.Add("06:00 AM");
            listTime.Add("07:00 AM");
            listTime.Add("08:00 AM");
            listTime.Add("09:00 AM");
            listTime.Add("10:00 AM");
            listTime.Add("11:00 AM");
            listTime.Add("12:00 PM");
            listTime.Add("01:00 PM");
            listTime.Add("02:00 PM");
            listTime.Add("03:00 PM");
            listTime.Add("04:00 PM");
            listTime.Add("05:00 PM");
            listTime.Add("06:00 PM");
            listTime.Add("07:00 PM");
            listTime.Add("08:00 PM");
            listTime.Add("09:00 PM");
            listTime.Add("10:00 PM");
            listTime.Add("11:00 PM");
            listTime.Add("12:00 AM");
            return listTime;
        }
    }
    /// <summary>
    /// The object keeps no state of its own; the effect lives in the view's Filter and the text box
    /// handler attached in the constructor.
    /// </summary>
    public class TextSearchFilter
    {
        public TextSearchFilter(ICollectionView filteresView, TextBox textBox)
        {
            {
                string filterText = "";
                filteresView.Filter = delegate (object obj)
                {
                    if (string.IsNullOrWhiteSpace(filterText))
                        return true;
                    string str = obj as string;
                    if (string.IsNullOrEmpty(str))
                        return false;
                    int index = str.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                    return index > -1;
                };
                textBox.TextChanged += delegate (object sender, TextChangedEventArgs e)
                {
                    filterText = textBox.Text;
                    filteresView.Refresh();
                };
            }
        }
    }
}
