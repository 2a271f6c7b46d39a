/*
 * Fills the claim page's patient panel once a member is picked from the insurance search list.
 * AmendClaim reads the selected ListDependantPatient, asks the service for that member's insurance
 * cards, and takes the card whose id matches the insurer chosen in cmbInsuranceCompany to show
 * card images, up to three coloured benefit labels and the policy status. It then stores the
 * member's ids and principal phone in page fields. When exactly one item is selected it copies the
 * member's details into the form and empties the list. The converter defined alongside ignores its
 * input.
 */
using SelsaVel.Models.Home;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ToastNotifications.Messages;
using System.Globalization;
using System.Windows.Data;
using SelsaVel.Models;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using ToastNotifications;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Convert returns Visibility.Collapsed whatever the value or parameter, and ConvertBack
    /// throws, so a binding using it only works one way.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// async void, so callers cannot await it; the page updates below land only after the
        /// service call returns.
        /// </summary>
        private async void AmendClaim()
        {
            // An item must be selected: listData is dereferenced at once when req1 is built.
            ListDependantPatient listData = (ListDependantPatient)listBoxInsuranceData.SelectedItem;
            // Saved so the list can be restored at the end when the selection is not a single
            // item.
            System.Collections.IEnumerable res = listBoxInsuranceData.ItemsSource;
            reqInsuranceList req1 = new reqInsuranceList { token = _token, user_Id = listData.user_id, entity_id = listData.entity_id };
            // This request is only used to carry the chosen insurer's id for the filter below;
            // with no insurer selected (index -1) the id keeps the type's default.
            reqGetPatientDataByMemberShipId req = cmbInsuranceCompany.SelectedIndex >= 0 ? new reqGetPatientDataByMemberShipId { insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id } : new reqGetPatientDataByMemberShipId();
            respInsuranceDetailCard resCard2 = new respInsuranceDetailCard();
            // A blank user_id picks the "get_benefits_with_entity" call, any other value
            // "patient_insurance_company_md"; these awaits sit outside both try blocks.
            if (string.IsNullOrWhiteSpace(listData.user_id))
                resCard2 = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity");
            else
                resCard2 = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md");

            try
            {
                // With a null or empty body the images, benefits and status are left untouched,
                // but ShowEmployerField still runs.
                if (resCard2.body != null && resCard2.body.Count > 0)
                {
                    List<InsuranceDetailCard> list = resCard2.body.Where(x => x.id == req.insurance_company_id).ToList();
                    // When no card matches the insurer id, a freshly constructed card is used
                    // instead, so the fields read below come from its defaults.
                    InsuranceDetailCard data = list.Cast<InsuranceDetailCard>().FirstOrDefault() ?? new InsuranceDetailCard();

                    // Relative paths are appended directly to apiURL; if the result is not a valid
                    // absolute URI the Uri constructor throws, the catch swallows it, and the rest
                    // of this block, ShowEmployerField included, is skipped.
                    if (string.IsNullOrWhiteSpace(data.insurance_company_member_card))
                    {
                        this.imgId.Source = bitmapDefault;
                        this.imgMembershipUpload.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        this.imgId.Source = new BitmapImage(new Uri(apiURL + data.insurance_company_member_card));
                        this.imgMembershipUpload.Source = null;
                    }

                    // Same rule as the member card: a blank path shows the default image plus the
                    // add icon, otherwise the server image is loaded and the add icon is cleared.
                    if (string.IsNullOrWhiteSpace(data.insurance_company_selfie))
                    {
                        this.imgId2.Source = bitmapDefault;
                        this.imgMembershipUpload2.Source = bitmapAddIconDefault;
                    }
                    else
                    {
                        this.imgId2.Source = new BitmapImage(new Uri(apiURL + data.insurance_company_selfie));
                        this.imgMembershipUpload2.Source = null;
                    }

                    int leng = 0;
                    // Convert.ToString yields an empty string for null and the type name for a
                    // list, so this is in effect a null check on benefits.
                    if (!string.IsNullOrWhiteSpace(Convert.ToString(data.benefits)))
                    {
                        leng = data.benefits.Count;
                    }

                    if (leng > 0)
                    {
                        // For example, 5 benefits show the first three labels plus a "+2" button;
                        // with 0 benefits the button's visibility is left as it was.
                        if (leng > 3)
                        {
                            stackPanelMoreButton.Visibility = Visibility.Visible;
                            labelCount.Content = "+" + (leng - 3).ToString();
                        }
                        else
                        { stackPanelMoreButton.Visibility = Visibility.Collapsed; }

                        // The full list, including items beyond the three labels, is kept in the
                        // page field.
                        insuranceBenefitsList = data.benefits;

                        var bc = new BrushConverter();

                        // Status 1 maps to grantBrushColor, 2 to pendingBrushColor, and any other
                        // value to approvedBrushColor.
                        Brush approvedBrushColor = (Brush)bc.ConvertFromString("#ff9980");
                        Brush grantBrushColor = (Brush)bc.ConvertFromString("#b3ffd9");
                        Brush pendingBrushColor = (Brush)bc.ConvertFromString("#ffff99");

                        // Case 1 fills one label, case 2 fills two, and default (3 or more) fills
                        // three; labels beyond the count are not assigned and keep whatever they
                        // showed before.
                        switch (leng)
                        {
                            case 1:
                                this.lblPatientBenefits1.Text = data.benefits[0].name;
                                this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? grantBrushColor : data.benefits[0].status == 2 ? pendingBrushColor : approvedBrushColor;
                                break;
                            case 2:
                                this.lblPatientBenefits1.Text = data.benefits[0].name;
                                this.lblPatientBenefits2.Text = data.benefits[1].name;
                                this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? grantBrushColor : data.benefits[0].status == 2 ? pendingBrushColor : approvedBrushColor;
                                this.lblPatientBenefits2.Background = data.benefits[1].status == 1 ? grantBrushColor : data.benefits[1].status == 2 ? pendingBrushColor : approvedBrushColor;
                                break;
                            default:
                                this.lblPatientBenefits1.Text = data.benefits[0].name;
                                this.lblPatientBenefits2.Text = data.benefits[1].name;
                                this.lblPatientBenefits3.Text = data.benefits[2].name;
                                this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? grantBrushColor : data.benefits[0].status == 2 ? pendingBrushColor : approvedBrushColor;
                                this.lblPatientBenefits2.Background = data.benefits[1].status == 1 ? grantBrushColor : data.benefits[1].status == 2 ? pendingBrushColor : approvedBrushColor;
                                this.lblPatientBenefits3.Background = data.benefits[2].status == 1 ? grantBrushColor : data.benefits[2].status == 2 ? pendingBrushColor : approvedBrushColor;
                                break;
                        }
                    }
                    // Statuses "1", "2" and "3" each set the same text on both labels, give them
                    // their own colour, and enlarge row 3 and the smart-card label; every branch,
                    // including the unknown-status one, enables Proceed.
                    if(data.policy_status == "1"){
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;
                        this.lblStatus.Content = "Policy active";
                        this.lblSmartCardStatus.Content = "Policy active";
                        var bc = new BrushConverter();

                        Brush BrushColor = (Brush)bc.ConvertFromString("#267326");
                        this.lblStatus.Foreground = BrushColor;
                        this.lblSmartCardStatus.Foreground = BrushColor;
                        this.btnProceed.IsEnabled = true;
                    }
                    else if(data.policy_status == "2"){
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;
                        this.lblStatus.Content = "Policy expired";
                        this.lblSmartCardStatus.Content = "Policy expired";
                        var bc = new BrushConverter();

                        Brush BrushColor = (Brush)bc.ConvertFromString("#ff3300");
                        this.lblStatus.Foreground = BrushColor;
                        this.lblSmartCardStatus.Foreground = BrushColor;
                        this.btnProceed.IsEnabled = true;
                    }
                    else if(data.policy_status == "3"){
                        this.gridProfile.RowDefinitions[3].MinHeight = 105;
                        this.lblSmartCardStatus.Height = 28;
                        this.lblStatus.Content = "Insufficient funds";
                        this.lblSmartCardStatus.Content = "Insufficient funds";
                        var bc = new BrushConverter();

                        Brush BrushColor = (Brush)bc.ConvertFromString("#FF5733");
                        this.lblStatus.Foreground = BrushColor;
                        this.lblSmartCardStatus.Foreground = BrushColor;
                        this.btnProceed.IsEnabled = true;
                    }
                    else
                    {
                        this.btnProceed.IsEnabled = true;
                    }
                   
                }

                // Reached whenever nothing above threw, whether or not any cards came back.
                this.ShowEmployerField();

            }
            catch (Exception e)
            {

            }

            try
            {
                // These fields are set before the selection-count check, so they update even when
                // more than one item is selected.
                _benificiaryId = listData.entity_id;
                _principlePhone = listData.principle_phone;
                _principalId = listData.ent_dep_parent_on_policy;

                // The phone panel is shown only for a member without a phone whose is_principle is
                // the string "false"; when a phone exists its visibility is left unchanged.
                if (listData != null && listData.phone == null)
                {
                    if (listData != null && listData.is_principle == "false")
                    {
                        this.stackPanelPhone.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.stackPanelPhone.Visibility = Visibility.Collapsed;
                    }
                }

            }

            catch (Exception e) { }

            // Exactly one selected item copies the member into the form and clears the list; any
            // other count puts the saved source back.
            if (listBoxInsuranceData.SelectedItems.Count == 1)
            {
                this._entityId = Convert.ToString(listData.entity_id);

                txtPatientName.Text = Convert.ToString(listData.beneficiary_name);
                txtPatientDob.Text = Convert.ToString(listData.dob);
                txtPatientNewMobileNumber.Text = Convert.ToString(listData.phone);
                txtMembershipId.Text = listData.entity_id;

                string entname = Convert.ToString(listData.policy_holder_name);
                txtEmployerName.Text = string.IsNullOrWhiteSpace(entname) ? "N/A" : entname;


                if (string.IsNullOrWhiteSpace(listData.photo_id_number_frontend))
                {
                    this.imgId3.Source = bitmapDefault;
                    this.imgMembershipUpload3.Source = bitmapAddIconDefault;
                }
                else
                {
                    this.imgId3.Source = new BitmapImage(new Uri(apiURL + listData.photo_id_number_frontend));
                    this.imgMembershipUpload3.Source = null;
                }

                if (string.IsNullOrWhiteSpace(listData.photo_id_number_backend))
                {
                    this.imgId4.Source = bitmapDefault;
                    this.imgMembershipUpload4.Source = bitmapAddIconDefault;
                }
                else
                {
                    this.imgId4.Source = new BitmapImage(new Uri(apiURL + listData.photo_id_number_backend));
                    this.imgMembershipUpload4.Source = null;
                }

                if (!string.IsNullOrWhiteSpace(listData.sex))
                {
                    // "Male" selects index 0, any other non-blank value index 1, and a blank value
                    // clears the selection.
                    cmbPatientGender.SelectedIndex = listData.sex == "Male" ? 0 : 1;
                }
                else
                {
                    cmbPatientGender.SelectedIndex = -1;
                }

                // The insurer is matched by name, not id; FindIndex returns -1 when no name
                // matches, which clears the combo box selection.
                int id = _insuranceList.body.FindIndex(x => x.name == listData.insurance_company_name);
                this.cmbInsuranceCompany.SelectedIndex = id;

                if (!string.IsNullOrWhiteSpace(Convert.ToString(listData.phone)))
                {
                    // A known phone locks the number field; this method never unlocks it again.
                    txtPatientNewMobileNumber.IsReadOnly = true;
                }

                // An empty string is an empty character sequence, so this empties the list box
                // while the selected member's data stays in the form.
                listBoxInsuranceData.ItemsSource = "";
                cbMemberConfirmation.Visibility = Visibility.Visible;
                // Moves the caret to the end of the membership id just filled in.
                txtMembershipId.CaretIndex = txtMembershipId.Text.Length;
            }
            else
            {
                listBoxInsuranceData.ItemsSource = res;
            }
        }
    }
}
