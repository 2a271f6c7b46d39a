/*
 * Code-behind for an inventory page that opens and closes two popups, prints the inventory list
 * control, and takes a file from a file dialog or a drag-and-drop. Upload stock is opened by
 * UploadStock_Click and closed by closeUpload_Click. The filter popup is opened by
 * OpenFilterHandler and closed by Filter_Click. Each pair shares only the IsOpen property of its
 * named XAML element.
 */
using System;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Net.Http;
using Microsoft.EntityFrameworkCore.Sqlite.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Sqlite;

namespace SelsaVel.Views.MediumResolution.Home.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryList.xaml
    /// </summary>
    public partial class InventoryList : Page
    {
        public InventoryList()
        {
            // This must run before any handler uses popupUploadNewStock, popupFilter or
            // listInventory, because it assigns those fields from the XAML.
            InitializeComponent();

        }

        private void UploadStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The popup stays open until closeUpload_Click sets IsOpen back to false.
                popupUploadNewStock.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void DeleteInventoryHandler(object sender, RoutedEventArgs e)
        {


        }

        private void PrintInventoryHandler(object sender, RoutedEventArgs e)
        {
            
                try
                {
                    // ShowDialog is never called, so the user picks no printer and the default
                    // print queue settings are used.
                    PrintDialog pd = new PrintDialog();
                    // The listInventory visual is printed as it is laid out, and the string is the
                    // job description shown in the print queue.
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void closeUpload_Click(object sender, RoutedEventArgs e) 
        {
            try
            {
                popupUploadNewStock.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        private void btnBrowsFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This is the Windows Forms dialog inside a WPF page, so the project needs a
                // reference to System.Windows.Forms.
                System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
                var popup = op.ShowDialog();
                // Cancel or closing the dialog gives a result other than OK, so no file name is
                // read.
                if (popup == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = op.FileName;
                }

            }
            catch (Exception ex)
            {

            }
        }

        private void StackPanel_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // GetData returns null when the drag carries no file list, so files can be null;
                // otherwise it holds one full path per dropped item.
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);

            }
            catch (Exception ex)
            {

            }
        }
    } 
}
