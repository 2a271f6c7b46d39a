/*
 * Code-behind for an order list page that prints a list control and shows or hides a filter popup.
 * OpenFilterHandler opens popupFilter and Filter_Click closes it, so the two share that popup's
 * IsOpen state.
 */
using System;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;


namespace SelsaVel.Views.MediumResolution.Home.Order
{
    /// <summary>
    /// Interaction logic for OrderList.xaml
    /// </summary>
    public partial class OrderList : Page
    {
        public OrderList()
        {
            InitializeComponent();
        }
        private void PrintInventoryHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog pd = new PrintDialog();
                // Here listInventory is the element of that name in OrderList's own XAML, not the
                // one on the inventory page, and it prints with default print settings.
                pd.PrintVisual(listInventory, "Listbox Printing.");
            }
            catch (Exception ex)
            {

            }
            
        }

        private void OpenFilterHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                popupFilter.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
            
        }

        private void MicEnableHandler(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {

            }
        }

        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            popupFilter.IsOpen = false;
        }
    }
}
