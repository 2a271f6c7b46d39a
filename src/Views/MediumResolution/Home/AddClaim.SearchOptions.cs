/*
 * Sets up the search-options row of the claim page when an existing claim is edited. String flags
 * equal to "1" decide whether the smart card and member number search controls show. Insurers
 * whose name contains "liaison" get the smart card controls relabeled for LCT cards. The row
 * collapses to zero height when neither option applies. The mode the claim used is then
 * preselected and its saved values are filled in, and two image click handlers switch between the
 * two radio buttons.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SelsaVel.Models.Home;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = System.Windows.MessageBox;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        #region "Code For Row"



        /// <summary>
        /// Any flag value other than "1", null included, counts as off. The smart card block runs
        /// first, and the insurance card block can then override it. With is_insurance_card "1" and
        /// a liaison insurer, the smart card controls show even when is_smart_card is not "1".
        /// </summary>
        private void ShowSearchOptionsForEdit(string is_insurance_card, string is_smart_card, string isSmartUsed, string smartCardNumber, string memberNumber, string employerName)
        {
            // Any exception ends the setup silently. For example, a SelectedIndex of -1 makes the
            // indexing of _insuranceList.body throw, leaving the controls as they were at that
            // point.
            try
            {
                grdRow.Visibility = Visibility.Visible;
                // MinHeight 95 outranks a Height of 0 left by an earlier collapse, so the row
                // reopens on a later edit that has a flag on.
                gridProfile.RowDefinitions[3].MaxHeight = 300;
                gridProfile.RowDefinitions[3].MinHeight = 95;
                string selectedText = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

                if (is_smart_card == "1")
                {
                    RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                    RadioButtonSmartCardNumber.IsChecked = true;
                    stackPanelSmartCard.Visibility = Visibility.Visible;
                    stackPanelSmartCardbtn.Visibility = Visibility.Visible;
                    SmartCardText.Text = "Search with Smart card";
                    lblSmartCard.Content = "Smart Card Number";
                }
                else
                {
                    RadioButtonSmartCardNumber.Visibility = Visibility.Collapsed;
                    stackPanelSmartCard.Visibility = Visibility.Collapsed;
                    stackPanelSmartCardbtn.Visibility = Visibility.Collapsed;
                }

                if (is_insurance_card == "1")
                {
                    // The match ignores case and looks for a substring, so any insurer name
                    // containing "liaison" takes this branch and hides the member number controls.
                    if (selectedText.ToLower().Contains("liaison"))
                    {
                        RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                        RadioButtonSmartCardNumber.IsChecked = true;
                        stackPanelSmartCard.Visibility = Visibility.Visible;
                        stackPanelSmartCardbtn.Visibility = Visibility.Visible;

                        RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                        stackPanelMemberNo.Visibility = Visibility.Collapsed;
                        stackPanelMemberNobtn.Visibility = Visibility.Collapsed;
                        SmartCardText.Text = "Search with LCT Card";
                        lblSmartCard.Content = "LCT Card Number";
                    }
                    else
                    {
                        RadioButtonMemberNumber.Visibility = Visibility.Visible;
                        RadioButtonMemberNumber.IsChecked = true;
                        stackPanelMemberNo.Visibility = Visibility.Visible;
                        stackPanelMemberNobtn.Visibility = Visibility.Visible;
                        MemberNoText.Text = "Search with Member No.";
                    }
                }
                else
                {
                    RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                    stackPanelMemberNo.Visibility = Visibility.Collapsed;
                    stackPanelMemberNobtn.Visibility = Visibility.Collapsed;

                }

                // Runs after both blocks, so it overrides the visibility and sizes set above.
                // Zeroing Height, MaxHeight and MinHeight removes the row's space entirely.
                if (is_insurance_card != "1" && is_smart_card != "1")
                {
                    grdRow.Visibility = Visibility.Collapsed;
                    gridProfile.RowDefinitions[3].Height = new GridLength(0);
                    gridProfile.RowDefinitions[3].MaxHeight = 0;
                    gridProfile.RowDefinitions[3].MinHeight = 0;

                }

                // The saved mode is checked even if its radio button was collapsed above. check is
                // cleared before IsChecked changes, so it already reads false in any Checked
                // handler those changes raise.
                if (isSmartUsed == "1")
                {
                    check = false;
                    RadioButtonSmartCardNumber.IsChecked = true;
                    txtSmartCardNumber.Text = smartCardNumber;
                    txtEmployerName.Text = employerName;
                }
                else
                {
                    check = false;
                    RadioButtonMemberNumber.IsChecked = true;
                    txtMembershipId.Text = memberNumber;
                    txtEmployerName.Text = employerName;
                   
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Both radio buttons are set explicitly so the image click leaves exactly one selected.
        /// </summary>
        private void imgMemberNo_Click(object sender, RoutedEventArgs e)
        {
            RadioButtonMemberNumber.IsChecked = true;
            RadioButtonSmartCardNumber.IsChecked = false;
        }

        private void imgSmartCard_Click(object sender, RoutedEventArgs e)
        {
            RadioButtonSmartCardNumber.IsChecked = true;
            RadioButtonMemberNumber.IsChecked = false;
        }

        private void Grid_Scroll(object sender, ScrollEventArgs e)
        {
           
        }
    }
}
