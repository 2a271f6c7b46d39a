/*
 * Shows and hides a note popup on a history page. The two handlers only set the popup's IsOpen
 * flag to true or false, so they may run in any order or repeat without harm.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SelsaVel.Views.LowResolution.Home.PO
{
    /// <summary>
    /// Interaction logic for POHistory.xaml
    /// </summary>
    public partial class POHistory : System.Windows.Controls.Page
    {
        public POHistory()
        {
            InitializeComponent();
        }

        private void btnCloseWithNote_Click(object sender, RoutedEventArgs e)
        {
            this.popupNote.IsOpen = true;
        }

        private void ClosePopup_click(object sender, RoutedEventArgs e)
        {
            this.popupNote.IsOpen = false;
        }
    }
}
