/*
 * Opens and closes a filter popup on an order page, and prints its list control through the
 * standard print dialog. OpenFilterHandler and Filter_Click each only set the popup's IsOpen flag,
 * which is the single piece of state the handlers share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SelsaVel.Views.LowResolution.Home.Order
{
    /// <summary>
    /// Interaction logic for OrderList.xaml
    /// </summary>
    public partial class OrderList : System.Windows.Controls.Page
    {
        public OrderList()
        {
            InitializeComponent();
        }

        private void PrintInventoryHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // The printed element is the one named listInventory in this page's markup. Its
                // rendered visual goes to the printer, with the given text as the job description.
                printDialog.PrintVisual(this.listInventory, "Listbox Printing.");
            }
            catch (Exception)
            {
            }
        }

        private void OpenFilterHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                this.popupFilter.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        private void MicEnableHandler(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            catch (Exception)
            {
            }
        }

        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            this.popupFilter.IsOpen = false;
        }
    }
}
