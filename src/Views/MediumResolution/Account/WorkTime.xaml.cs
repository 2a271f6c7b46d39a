/*
 * Shows twenty-four hourly time strings in a list box and narrows them, case-insensitively, to
 * those containing the text typed into the text box. Selecting an item writes it into the text
 * box, which in turn re-runs the filter. A separate TextSearchFilter class installs the same
 * filter through its constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;

namespace SelsaVel.Views.MediumResolution.Account
{
    /// <summary>
    /// Interaction logic for WorkTime.xaml
    /// </summary>
    public partial class WorkTime : Page
    {

        List<String> data;
        public WorkTime()
        {
            InitializeComponent();
            data = bindCmbTime();
            lb.ItemsSource = data;
            lb.DataContext = data;
            // lb.Items is an ItemCollection, which implements ICollectionView, so the filter acts
            // on the list box's own view.
            TextSearchFilter(lb.Items, txt);
        }
        private void lbTodoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writing txt.Text raises TextChanged, so the list narrows to entries containing the
            // chosen value.
            if (lb.SelectedItem != null)
                txt.Text = lb.SelectedItem.ToString(); // sets the textbox with the selected value in ListBox
        }

        /// <summary>
        /// Both lambdas capture filterText; each keystroke updates it and Refresh re-runs the
        /// predicate. Typing "03" keeps "03:00 AM" and "03:00 PM", and blank text shows every item.
        /// </summary>
        public void TextSearchFilter(ICollectionView filteresView, TextBox textBox)
        {
            var filterText = "";
            filteresView.Filter = obj =>
            {
                if (string.IsNullOrWhiteSpace(filterText))
                    return true;

                var text = obj as string;
                if (string.IsNullOrEmpty(text))
                    return false;

                var index = text.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                return index > -1;
            };
            textBox.TextChanged += (sender, args) =>
            {
                filterText = textBox.Text;
                filteresView.Refresh();
            };
        }
        /// <summary>
        /// Ordered from 01:00 AM through 11:00 PM and ending with 12:00 AM, giving 24 entries.
        /// </summary>
        public List<String> bindCmbTime()
        {
            List<String> lstTime = new List<String>();
            lstTime.Add("01:00 AM");
            lstTime.Add("02:00 AM");
            lstTime.Add("03:00 AM");
            lstTime.Add("04:00 AM");
            lstTime.Add("05:00 AM");
            lstTime.Add("06:00 AM");
            lstTime.Add("07:00 AM");
            lstTime.Add("08:00 AM");
            lstTime.Add("09:00 AM");
            lstTime.Add("10:00 AM");
            lstTime.Add("11:00 AM");
            lstTime.Add("12:00 PM");
            lstTime.Add("01:00 PM");
            lstTime.Add("02:00 PM");
            lstTime.Add("03:00 PM");
            lstTime.Add("04:00 PM");
            lstTime.Add("05:00 PM");
            lstTime.Add("06:00 PM");
            lstTime.Add("07:00 PM");
            lstTime.Add("08:00 PM");
            lstTime.Add("09:00 PM");
            lstTime.Add("10:00 PM");
            lstTime.Add("11:00 PM");
            lstTime.Add("12:00 AM");
            return lstTime;
        }
    }
    /// <summary>
    /// Its constructor installs the same filter and TextChanged handler as the page method; the
    /// instance keeps no state of its own.
    /// </summary>
    public class TextSearchFilter
    {

        public TextSearchFilter(ICollectionView filteresView, TextBox textBox)
        {
            var filterText = "";
            filteresView.Filter = obj =>
            {
                if (string.IsNullOrWhiteSpace(filterText))
                    return true;

                var text = obj as string;
                if (string.IsNullOrEmpty(text))
                    return false;

                var index = text.IndexOf(filterText, 0, StringComparison.InvariantCultureIgnoreCase);
                return index > -1;
            };
            textBox.TextChanged += (sender, args) =>
            {
                filterText = textBox.Text;
                filteresView.Refresh();
            };

        }
    }
}
