/*
 * Fills the claim form's patient section from the member the user picks, loading that member's
 * insurance card data through `_service` and switching images, benefit chips, policy status and
 * patient fields to match. Selection comes either from `listBoxInsuranceData` directly or from the
 * employer popup's `listBoxPatient`, which copies its pick across so both routes run the same
 * handler. That handler saves the current results in `res`, sets `req.insurance_company_id` and
 * builds `req1` before calling `SetFieldsValueBasedOnSelectedPatient`, which reads both. The popup
 * list is filtered by name once `assistant` raises `Idled`.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Newtonsoft.Json;
using SelsaVel.Models;
using SelsaVel.Models.Home;
using Microsoft.Win32;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Reads `req1` and `req`, so callers must set them first, as
        /// `listBoxInsuranceData_SelectionChanged` does. Insurance details are fetched first, then
        /// the selected member's own fields are copied into the form.
        /// </summary>
        private async void SetFieldsValueBasedOnSelectedPatient(ListDependantPatient listData)
        {
            respInsuranceDetailCard _insDataForCard;

            // A member with a `user_id` is looked up with `patient_insurance_company_md`, and one
            // without with `get_benefits_with_entity`; both use the same `req1`.
            if (!string.IsNullOrWhiteSpace(listData.user_id))
                _insDataForCard = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md");
            else
                _insDataForCard = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity");

            try
            {
                if (_insDataForCard.body != null && _insDataForCard.body.Count > 0)
                {
                    // Only the card whose id matches the company chosen in `cmbInsuranceCompany`
                    // (copied into `req` by the selection handler) is used.
                    List<InsuranceDetailCard> selerctedInsDetail = _insDataForCard.body.Where(x => x.id == req.insurance_company_id).ToList();

                    // When nothing matches, an empty card is used, so every image below falls back
                    // to its default and no benefits or status are shown.
                    var transactionItem = selerctedInsDetail.Cast<InsuranceDetailCard>().FirstOrDefault() ?? new InsuranceDetailCard();

                    // The member card and the selfie follow the same rule: with no stored path,
                    // show the default picture plus the add icon; otherwise load the image from
                    // `apiURL` plus the stored relative path and hide the add icon.
                    if (string.IsNullOrWhiteSpace(transactionItem.insurance_company_member_card))
                    {
                        imgId.Source = bitmapDefault;
                        imgMembershipUpload.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        imgId.Source = new BitmapImage(new Uri(apiURL + transactionItem.insurance_company_member_card));
                        imgMembershipUpload.Source = null;
                    }

                    if (string.IsNullOrWhiteSpace(transactionItem.insurance_company_selfie))
                    {
                        imgId2.Source = bitmapDefault;
                        imgMembershipUpload2.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        imgId2.Source = new BitmapImage(new Uri(apiURL + transactionItem.insurance_company_selfie));
                        imgMembershipUpload2.Source = null;
                    }

                    var benefitCount = 0;

                    // `Convert.ToString` turns a null list into an empty string, so a missing
                    // `benefits` list leaves the count at 0 instead of throwing.
                    if (!string.IsNullOrWhiteSpace(Convert.ToString(transactionItem.benefits)))
                    {
                        benefitCount = transactionItem.benefits.Count;
                    }

                    if (benefitCount > 0)
                    {
                        // Only two benefit labels exist; the rest are counted on the more button.
                        // For example, 5 benefits show the first two and the label "+3".
                        if (benefitCount > 2)
                        {
                            stackPanelMoreButton.Visibility = Visibility.Visible;
                            labelCount.Content = "+" + (benefitCount - 2);
                        }
                        else
                            stackPanelMoreButton.Visibility = Visibility.Collapsed;

                        // The full list is kept in `insuranceBenefitsList` so the hidden benefits
                        // stay available beyond the two labels.
                        insuranceBenefitsList = transactionItem.benefits;

                        BrushConverter bc = new BrushConverter();
                        Brush nullColor = (Brush)bc.ConvertFromString("#ff9980");
                        Brush greenColor = (Brush)bc.ConvertFromString("#b3ffd9");
                        Brush yellowColor = (Brush)bc.ConvertFromString("#ffff99");

                        // Case 1 fills only the first label; any count of two or more fills both.
                        // Status 1 picks the green brush, 2 the yellow brush, and any other value
                        // `nullColor`.
                        switch (benefitCount)
                        {
                            case 1:
                                lblPatientBenefits1.Text = transactionItem.benefits[0].name;
                                lblPatientBenefits1.Background = transactionItem.benefits[0].status == 1 ? greenColor : transactionItem.benefits[0].status == 2 ? yellowColor : nullColor;
                                break;
                            default:
                                lblPatientBenefits1.Text = transactionItem.benefits[0].name;
                                lblPatientBenefits2.Text = transactionItem.benefits[1].name;

                                lblPatientBenefits1.Background = transactionItem.benefits[0].status == 1 ? greenColor : transactionItem.benefits[0].status == 2 ? yellowColor : nullColor;
                                lblPatientBenefits2.Background = transactionItem.benefits[1].status == 1 ? greenColor : transactionItem.benefits[1].status == 2 ? yellowColor : nullColor;
                                break;
                        }
                    }

                    // Statuses "1", "2" and "3" each enlarge profile row 3 to a minimum height of
                    // 105 and show the same text in both status labels. Any other value leaves the
                    // labels as they were. Every branch enables Proceed.
                    if (transactionItem.policy_status == "1")
                    {
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;

                        this.lblStatus.Content = "Policy active";
                        this.lblSmartCardStatus.Content = "Policy active";

                        BrushConverter bc = new BrushConverter();
                        Brush greenColor = (Brush)bc.ConvertFromString("#267326");

                        this.lblStatus.Foreground = greenColor;
                        this.lblSmartCardStatus.Foreground = greenColor;

                        this.btnProceed.IsEnabled = true;
                    }
                    else if (transactionItem.policy_status == "2")
                    {
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;

                        this.lblStatus.Content = "Policy expired";
                        this.lblSmartCardStatus.Content = "Policy expired";

                        BrushConverter bc = new BrushConverter();
                        Brush redColor = (Brush)bc.ConvertFromString("#ff3300");

                        this.lblStatus.Foreground = redColor;
                        this.lblSmartCardStatus.Foreground = redColor;
                        this.btnProceed.IsEnabled = true;
                    }
                    else if (transactionItem.policy_status == "3")
                    {
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;

                        this.lblStatus.Content = "Insufficient funds";
                        this.lblSmartCardStatus.Content = "Insufficient funds";

                        BrushConverter bc = new BrushConverter();
                        Brush orangeColor = (Brush)bc.ConvertFromString("#FF5733");

                        this.lblStatus.Foreground = orangeColor;
                        this.lblSmartCardStatus.Foreground = orangeColor;
                        this.btnProceed.IsEnabled = true;
                    }
                    else
                    {
                        this.btnProceed.IsEnabled = true;
                    }
                }

                // Runs whenever the lookup does not throw, even when the response body is empty.
                this.ShowEmployerField();
            }
            catch (Exception e)
            {
            }

            try
            {
                // These ids and the principal's phone are saved before the checks below, so they
                // are set even when the phone prompt stays unchanged.
                _benificiaryId = listData.entity_id;
                _principlePhone = listData.principle_phone;
                _principalId = listData.ent_dep_parent_on_policy;

                // The phone entry is shown only for a member with no phone whose `is_principle` is
                // exactly the string "false"; any other value hides it.
                if (listData != null && listData.phone == null)
                {
                    if (listData != null)
                    {
                        if (listData.is_principle == "false")
                        {
                            this.stackPanelPhone.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.stackPanelPhone.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }

            // The form is filled only when exactly one item is selected; otherwise the saved
            // results are put back into the list.
            if (listBoxInsuranceData.SelectedItems.Count == 1)
            {
                _entityId = Convert.ToString(listData.entity_id);
                txtPatientName.Text = Convert.ToString(listData.beneficiary_name);
                txtPatientDob.Text = Convert.ToString(listData.dob); ;
                txtPatientNewMobileNumber.Text = Convert.ToString(listData.phone); ;
                txtMembershipId.Text = listData.entity_id;

                var __employerName = Convert.ToString(listData.policy_holder_name);
                txtEmployerName.Text = string.IsNullOrWhiteSpace(__employerName) ? "N/A" : __employerName;

                if (string.IsNullOrWhiteSpace(listData.photo_id_number_frontend))
                {
                    imgId3.Source = bitmapDefault;
                    imgMembershipUpload3.Source = bitmapAddIconDefault;
                }
                else
                {
                    imgId3.Source = new BitmapImage(new Uri(apiURL + listData.photo_id_number_frontend));
                    imgMembershipUpload3.Source = null;
                }

                if (string.IsNullOrWhiteSpace(listData.photo_id_number_backend))
                {
                    imgId4.Source = bitmapDefault;
                    imgMembershipUpload4.Source = bitmapAddIconDefault;
                }
                else
                {
                    imgId4.Source = new BitmapImage(new Uri(apiURL + listData.photo_id_number_backend));
                    imgMembershipUpload4.Source = null;
                }

                if (!string.IsNullOrWhiteSpace(listData.sex))
                {
                    // "Male" selects index 0, any other non-blank value index 1, and a blank value
                    // clears the choice with -1.
                    cmbPatientGender.SelectedIndex = listData.sex == "Male" ? 0 : 1;
                }
                else
                {
                    cmbPatientGender.SelectedIndex = -1;
                }

                // `FindIndex` returns -1 when no company has that name, which clears the company
                // selection.
                var companyIndex = this._insuranceList.body.FindIndex(x => x.name == listData.insurance_company_name);
                cmbInsuranceCompany.SelectedIndex = companyIndex;

                // A phone already on record cannot be edited.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(listData.phone)))
                {
                    txtPatientNewMobileNumber.IsReadOnly = true;
                }

                // An empty string is an empty sequence of characters, so this empties the result
                // list once a member is chosen.
                this.listBoxInsuranceData.ItemsSource = "";
                this.cbMemberConfirmation.Visibility = Visibility.Visible;
                // Places the caret after the filled membership id.
                this.txtMembershipId.CaretIndex = this.txtMembershipId.Text.Length;
            }
            else
            {
                this.listBoxInsuranceData.ItemsSource = this.res;
            }
        }

        private void listBoxInsuranceData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxInsuranceData.SelectedItem != null)
            {
                ListDependantPatient listData = (ListDependantPatient)listBoxInsuranceData.SelectedItem;
                // Saves the current items so the list can be restored when the selection is not a
                // single item.
                res = (List<GetPatientDataByMemberShipId>)listBoxInsuranceData.ItemsSource;
                // With no company selected (index -1), the previous `insurance_company_id` stays
                // in `req`.
                if (cmbInsuranceCompany.SelectedIndex >= 0)
                    req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
                req1 = new reqInsuranceList { token = _token, user_Id = listData.user_id, entity_id = listData.entity_id };
                SetFieldsValueBasedOnSelectedPatient(listData);
            }
        }

        private void listBoxPatient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxPatient.SelectedItem != null)
            {
                // the picked patient fills the form the way a member number result does
                popupEmployer.IsOpen = false;
                listBoxInsuranceData.ItemsSource = listBoxPatient.ItemsSource;
                // Setting this selection raises `listBoxInsuranceData_SelectionChanged`, which
                // does the actual filling.
                listBoxInsuranceData.SelectedItem = listBoxPatient.SelectedItem;
            }
        }

        private void patientSearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            assistant.TextChanged();
        }

        private void assistant_Idled(object sender, EventArgs e)
        {
            // The filter touches controls, so it runs through `Dispatcher.Invoke`.
            Dispatcher.Invoke(new Action(() =>
            {
                // Matching ignores case and checks both the beneficiary name and the policy holder
                // name. An empty search matches every row, and `Convert.ToString` turns null names
                // into empty strings.
                string search = txtEmployerName2.Text.Trim().ToLower();
                listBoxPatient.Items.Filter = x => Convert.ToString(((ListDependantPatient)x).beneficiary_name).ToLower().Contains(search)
                    || Convert.ToString(((ListDependantPatient)x).policy_holder_name).ToLower().Contains(search);
                // Shows the no-data message only when the filter leaves no rows, and clears it
                // otherwise.
                errorLabel.Content = listBoxPatient.Items.IsEmpty ? _customMsz.no_data_found : string.Empty;
            }));
        }

        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            popupEmployer.IsOpen = false;
        }
    }
}
