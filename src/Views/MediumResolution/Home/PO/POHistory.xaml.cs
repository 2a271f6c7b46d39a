/*
 * Code-behind for a purchase-order history page whose only behavior is showing and hiding a note
 * popup. btnCloseWithNote_Click sets popupNote open and ClosePopup_click closes it again.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;


namespace SelsaVel.Views.MediumResolution.Home.PO
{
    /// <summary>
    /// Interaction logic for POHistory.xaml
    /// </summary>
    public partial class POHistory : Page
    {
        public POHistory()
        {
            InitializeComponent();
        }

        private void btnCloseWithNote_Click(object sender, RoutedEventArgs e)
        {
            popupNote.IsOpen = true;
        }
        private void ClosePopup_click(object sender, RoutedEventArgs e)
        {
            popupNote.IsOpen = false;
        }
    }
}
