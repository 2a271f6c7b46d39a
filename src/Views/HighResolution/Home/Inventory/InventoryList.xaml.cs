/*
 * Code-behind for an inventory page that shows and hides two popups, one for uploading stock and
 * one for filtering, and prints the listInventory element. Each popup is opened and closed by
 * separate handlers setting the same IsOpen flag.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.HighResolution.Home.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryList.xaml
    /// </summary>
    public partial class InventoryList : Page
    {
        public InventoryList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the upload popup, which closeUpload_Click hides again.
        /// </summary>
        private void UploadStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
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
                // With no ShowDialog call before PrintVisual, the job goes to the default print
                // queue under the given description.
                PrintDialog printDialog = new PrintDialog();
                printDialog.PrintVisual(listInventory, "Listbox Printing.");
            }
            catch (Exception ex)
            {

            }
        }

        private void OpenFilterHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the filter popup; Filter_Click closes it.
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
            // Hides the filter popup opened by OpenFilterHandler.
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
                // This is the Windows Forms dialog, so its result is compared with the Forms
                // DialogResult enum rather than the nullable bool of the WPF dialog.
                System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Full path of the chosen file, read only after the user confirms with OK.
                    string fileName = openFileDialog1.FileName;

                }
            }
            catch (Exception ex)
            {

            }
        }
        void StackPanel_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // With autoConvert true the data is converted to the file-drop format where
                // possible; the cast gives the dropped file paths, or null when the drag carries
                // no files.
                String[] MyFile = (string[])e.Data.GetData(DataFormats.FileDrop, true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
