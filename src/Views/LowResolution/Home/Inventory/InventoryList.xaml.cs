/*
 * Opens and closes two popups on an inventory page, one for filtering and one for uploading stock,
 * and prints the inventory list control through the standard print dialog. The open and close
 * handlers come in pairs that set IsOpen on the same popup. That flag is the only state they
 * share, so no call order is needed: each handler simply sets true or false. File selection uses
 * the Windows Forms open-file dialog, and dropped files are read in the FileDrop data format.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace SelsaVel.Views.LowResolution.Home.Inventory
{
    /// <summary>
    /// Interaction logic for InventoryList.xaml
    /// </summary>
    public partial class InventoryList : System.Windows.Controls.Page
    {
        public InventoryList()
        {
            InitializeComponent();
        }

        private void UploadStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting IsOpen to true again while the upload popup is already open has no
                // further effect, so repeated clicks are harmless.
                this.popupUploadNewStock.IsOpen = true;
            }
            catch (Exception)
            {
            }
            
        }

        private void DeleteInventoryHandler(object sender, RoutedEventArgs e)
        {
        }

        //Print List
        private void PrintInventoryHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // PrintVisual sends the list control's rendered visual, not its underlying data,
                // to the chosen printer. The string is the job description shown in the print
                // queue.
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
            // This is the counterpart of OpenFilterHandler and only closes the filter popup.
            this.popupFilter.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void closeUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.popupUploadNewStock.IsOpen = false;
            }
            catch (Exception)
            {
            }
            
        }

        private void btnBrowsFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                // Only an OK result goes on to read FileName. Cancelling the dialog skips that
                // branch entirely.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    String path = dlg.FileName;
                }
            }
            catch (Exception)
            {
            }
        }

        private void StackPanel_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // GetData returns null when the dragged data carries no files in the FileDrop
                // format, so the cast then yields a null array rather than throwing.
                string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
            }
            catch (Exception)
            {
            }
        }
    }
}
