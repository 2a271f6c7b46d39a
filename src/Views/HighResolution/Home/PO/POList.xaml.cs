/*
 * Code-behind for a page whose Filter_Click opens the filter popup and ClosePopup_click hides it;
 * unlike the inventory and order pages, Filter_Click here opens rather than closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.PO
{
    /// <summary>
    /// Interaction logic for POList.xaml
    /// </summary>
    public partial class POList : Page
    {
        public POList()
        {
            InitializeComponent();
        }

        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            popupFilter.IsOpen = true;
        }

        private void ClosePopup_click(object sender, RoutedEventArgs e)
        {
            popupFilter.IsOpen = false;
        }
    }
}
