/*
 * Fills the add-claim page when a member is picked from a list of insurance search results. The
 * selection handler sends one of two service calls, chosen by whether the member has a user id, to
 * fetch insurance card details. It then shows the card images, up to three benefit labels and the
 * policy status for the company chosen in the insurance combo box. After that it copies the
 * member's own details into the form and empties the result list. A small value converter sits
 * alongside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SelsaVel.Models.Home;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Messages;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Ignores the value, target type, parameter and culture, so every binding that uses this
    /// converter gets Visibility.Collapsed.
    /// </summary>
    public class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Runs each time the result list selection changes. The awaited service call comes first,
        /// then two guarded blocks and a form-fill step, and each depends only on the selected
        /// member.
        /// </summary>
        private async void listBoxInsuranceData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Emptying the list near the end of this handler can leave nothing selected, and this
            // early return covers that case.
            if (listBoxInsuranceData.SelectedItem == null) return;
            // The current items are kept so they can be put back below when more than one item is
            // selected.
            System.Collections.IEnumerable res = listBoxInsuranceData.ItemsSource;
            var listData = (GetPatientDataByMemberShipId)listBoxInsuranceData.SelectedItem;
            // This request object only carries the insurance company id. The combo box index is
            // used directly as an index into _insuranceList.body, so both must list the companies
            // in the same order.
            var req = cmbInsuranceCompany.SelectedIndex >= 0 ? new reqGetPatientDataByMemberShipId { insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id } : new reqGetPatientDataByMemberShipId();
            var req1 = new reqInsuranceList { token = _token, user_Id = listData.user_id, entity_id = listData.entity_id };
            respInsuranceDetailCard rsp = new respInsuranceDetailCard();
            // A member with a user id is looked up through "patient_insurance_company_md".
            // Otherwise "get_benefits_with_entity" is used, and the same request is sent either
            // way.
            if(!string.IsNullOrWhiteSpace(listData.user_id))
            {
                rsp = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md");
            }
            else
            {
                rsp = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity");
            }

            try
            {
                if (rsp.body != null && rsp.body.Count > 0)
                {
                    // Only the card whose id matches the company chosen in the combo box is kept,
                    // and the first match wins.
                    List<InsuranceDetailCard> insuranceData = rsp.body.Where(x => x.id == req.insurance_company_id).ToList();

                    // When nothing matches, an empty card stands in, so the blank-field branches
                    // below show placeholder images.
                    var insurancesInfo = insuranceData.Cast<InsuranceDetailCard>().FirstOrDefault() ?? new InsuranceDetailCard();
                    // A blank image path shows the default picture plus the add icon. A stored
                    // path is loaded from apiURL plus that path, and the add icon is cleared.
                    if (string.IsNullOrWhiteSpace(insurancesInfo.insurance_company_member_card))
                    {
                        imgId.Source = bitmapDefault;
                        imgMembershipUpload.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        imgId.Source = new BitmapImage(new Uri(apiURL + insurancesInfo.insurance_company_member_card));
                        imgMembershipUpload.Source = null;
                    }

                    if (string.IsNullOrWhiteSpace(insurancesInfo.insurance_company_selfie))
                    {
                        imgId2.Source = bitmapDefault;
                        imgMembershipUpload2.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        imgId2.Source = new BitmapImage(new Uri(apiURL + insurancesInfo.insurance_company_selfie));
                        imgMembershipUpload2.Source = null;
                    }

                    int count = 0;

                    // Convert.ToString turns a null benefits list into an empty string, so count
                    // stays 0. A non-null list gives a non-blank string, so its Count is read.
                    if (!string.IsNullOrWhiteSpace(Convert.ToString(insurancesInfo.benefits)))
                    {
                        count = insurancesInfo.benefits.Count;
                    }

                    if (count > 0)
                    {
                        // Only three benefit labels exist. For example, 5 benefits show the more
                        // button with "+2", while 3 or fewer hide it.
                        if (count > 3)
                        {
                            stackPanelMoreButton.Visibility = Visibility.Visible;
                            labelCount.Content = "+" + (count - 3).ToString();
                        }
                        else
                        {
                            stackPanelMoreButton.Visibility = Visibility.Collapsed;
                        }
                        // The full benefit list is kept in the page field, because this screen
                        // shows no more than the first three.
                        insuranceBenefitsList = insurancesInfo.benefits;
                        var bc = new BrushConverter();
                        Brush red = (Brush)bc.ConvertFromString("#ff9980");
                        Brush green = (Brush)bc.ConvertFromString("#b3ffd9");
                        Brush yellow = (Brush)bc.ConvertFromString("#ffff99");
                        switch (count)
                        {
                            case 1:
                                lblPatientBenefits1.Text = insurancesInfo.benefits[0].name;
                                // Status 1 maps to green, 2 to yellow, and any other value to red.
                                // The same rule is repeated for every label below.
                                lblPatientBenefits1.Background = (insurancesInfo.benefits[0].status == 1) ? green : ((insurancesInfo.benefits[0].status == 2) ? yellow : red);
                                break;
                            case 2:
                                lblPatientBenefits1.Text = insurancesInfo.benefits[0].name;
                                lblPatientBenefits2.Text = insurancesInfo.benefits[1].name;
                                lblPatientBenefits1.Background = (insurancesInfo.benefits[0].status == 1) ? green : ((insurancesInfo.benefits[0].status == 2) ? yellow : red);
                                lblPatientBenefits2.Background = (insurancesInfo.benefits[1].status == 1) ? green : ((insurancesInfo.benefits[1].status == 2) ? yellow : red);
                                break;
                            // Any count of 3 or more fills all three labels from the first three
                            // benefits.
                            default:
                                lblPatientBenefits1.Text = insurancesInfo.benefits[0].name;
                                lblPatientBenefits2.Text = insurancesInfo.benefits[1].name;
                                lblPatientBenefits3.Text = insurancesInfo.benefits[2].name;
                                lblPatientBenefits1.Background = (insurancesInfo.benefits[0].status == 1) ? green : ((insurancesInfo.benefits[0].status == 2) ? yellow : red);
                                lblPatientBenefits2.Background = (insurancesInfo.benefits[1].status == 1) ? green : ((insurancesInfo.benefits[1].status == 2) ? yellow : red);
                                lblPatientBenefits3.Background = (insurancesInfo.benefits[2].status == 1) ? green : ((insurancesInfo.benefits[2].status == 2) ? yellow : red);
                                break;
                        }
                    }
                    
                    // Statuses "1", "2" and "3" raise the minimum height of profile grid row 3 to
                    // 105 and set the status label height to 28 so the status line shows. Each one
                    // writes its own text and colour to both status labels.
                    if (insurancesInfo.policy_status == "1")
                    {
                        gridProfile.RowDefinitions[3].MinHeight = 105;
                        lblSmartCardStatus.Height = 28;
                        lblStatus.Content = "Policy active";
                        lblSmartCardStatus.Content = "Policy active";
                        var bc = new BrushConverter();
                        Brush red = (Brush)bc.ConvertFromString("#267326");
                        lblStatus.Foreground = red;
                        lblSmartCardStatus.Foreground = red;
                        btnProceed.IsEnabled = true;
                    }
                    else if (insurancesInfo.policy_status == "2")
                    {
                        gridProfile.RowDefinitions[3].MinHeight = 105;
                        lblSmartCardStatus.Height = 28;
                        lblStatus.Content = "Policy expired";
                        lblSmartCardStatus.Content = "Policy expired";
                        var bc = new BrushConverter();
                        Brush red = (Brush)bc.ConvertFromString("#ff3300");
                        lblStatus.Foreground = red;
                        lblSmartCardStatus.Foreground = red;
                        btnProceed.IsEnabled = true;
                    }
                    else if (insurancesInfo.policy_status == "3")
                    {
                        gridProfile.RowDefinitions[3].MinHeight = 105;
                        lblSmartCardStatus.Height = 28;
                        lblStatus.Content = "Insufficient funds";
                        lblSmartCardStatus.Content = "Insufficient funds";
                        var bc = new BrushConverter();
                        Brush red = (Brush)bc.ConvertFromString("#FF5733");
                        lblStatus.Foreground = red;
                        lblSmartCardStatus.Foreground = red;
                        btnProceed.IsEnabled = true;
                    }
                    else
                    {
                        btnProceed.IsEnabled = true;
                    }
                }
                // Runs even when the response body is empty, as long as nothing above threw.
                ShowEmployerField();
            }
            catch (Exception ex)
            {

            }

            try
            {
                // The beneficiary, principal phone and principal id are stored in page fields for
                // later steps of the claim.
                _benificiaryId = listData.entity_id;
                _principlePhone = listData.principle_phone;
                _principalId = listData.ent_dep_parent_on_policy;
                // The phone panel only changes when the member has no phone. A non-principal
                // member, where is_principle is the string "false", gets the panel shown.
                // Otherwise it is hidden. When a phone is present the panel keeps its current
                // visibility.
                if (listData != null && listData.phone == null)
                {
                    if (listData != null && listData.is_principle == "false")

                    {
                        stackPanelPhone.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        stackPanelPhone.Visibility = Visibility.Collapsed;
                    }
                }

            }
            catch (Exception ex)
            {

            }

            // The form is filled only when exactly one item is selected. Any other count restores
            // the saved items.
            if (listBoxInsuranceData.SelectedItems.Count == 1)
            {
                _entityId = Convert.ToString(listData.entity_id);
                txtPatientName.Text = Convert.ToString(listData.beneficiary_name);
                txtPatientDob.Text = Convert.ToString(listData.dob);
                txtPatientNewMobileNumber.Text = Convert.ToString(listData.phone);
                txtMembershipId.Text = listData.entity_id;
                var policyHolder = Convert.ToString(listData.policy_holder_name);
                txtEmployerName.Text = string.IsNullOrWhiteSpace(policyHolder) ? "N/A" : policyHolder;

                // The front and back ID photos follow the same placeholder-or-URL rule as the card
                // images.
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
                    // "Male" selects index 0, and any other non-blank value selects index 1. A
                    // blank value clears the selection with -1.
                    cmbPatientGender.SelectedIndex = listData.sex == "Male" ? 0 : 1;
                }
                else
                {
                    cmbPatientGender.SelectedIndex = -1;
                }

                // The company is matched by name. If no name matches, FindIndex returns -1, which
                // clears the combo box selection.
                int selectedInsuranceIndex = _insuranceList.body.FindIndex(x => x.name == listData.insurance_company_name);
                cmbInsuranceCompany.SelectedIndex = selectedInsuranceIndex;

                if (!string.IsNullOrWhiteSpace(Convert.ToString(listData.phone)))
                {
                    // A phone that is already on record cannot be edited.
                    txtPatientNewMobileNumber.IsReadOnly = true;
                }
                // An empty string acts as an empty item source, so the search results disappear
                // once a member is chosen.
                listBoxInsuranceData.ItemsSource = "";
                cbMemberConfirmation.Visibility = Visibility.Visible;
                // The caret is moved to the end of the filled membership id.
                txtMembershipId.CaretIndex = txtMembershipId.Text.Length;
            }
            else
            {
                // The items saved at the start are put back as the list source.
                listBoxInsuranceData.ItemsSource = res;
            }
        }
    }
}
