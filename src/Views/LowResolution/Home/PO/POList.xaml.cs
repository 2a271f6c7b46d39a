/*
 * Shows and hides a filter popup on a list page. Filter_Click opens it and ClosePopup_click closes
 * it, both by setting IsOpen, so repeating either call has no further effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SelsaVel.Views.LowResolution.Home.PO
{
    /// <summary>
    /// Interaction logic for POList.xaml
    /// </summary>
    public partial class POList : System.Windows.Controls.Page
    {
        public POList()
        {
            InitializeComponent();
        }

        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            this.popupFilter.IsOpen = true;
        }

        private void ClosePopup_click(object sender, RoutedEventArgs e)
        {
            this.popupFilter.IsOpen = false;
        }
    }
}
