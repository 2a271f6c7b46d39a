/*
 * Looks up an insurance member for the claim page and fills the patient, card and benefit fields
 * from what the service returns. btnSearch_Click builds the request from the radio buttons, the
 * membership or smartcard text box and the selected insurer. It calls the patient lookup, then
 * either lists the matches or loads the member's insurance card and fills the form. The search
 * runs when the button is clicked, and again through an idle callback after the user types in the
 * membership box. The method shares page state with the rest of the partial class: the token, the
 * insurer list, the default bitmaps and the stored ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SelsaVel.Models.Home;
using Microsoft.Win32;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using ToastNotifications.Lifetime;
using ToastNotifications;
using ToastNotifications.Core;
using System.Text.RegularExpressions;
using System.Windows.Input.StylusPlugIns;
using System.Net.Http;
using System.ComponentModel.DataAnnotations.Schema;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {

        /// <summary>
        /// Matches one or more characters that are not digits, so any match means the text holds
        /// something other than 0 to 9.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+");
        /// <summary>
        /// Static, so this value is shared by every AddClaim page instance rather than held per
        /// page.
        /// </summary>
        private static String type_id = string.Empty;
        private static String lastTotalQuantityValue = string.Empty;

        /// <summary>
        /// member search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The combo's SelectedIndex is used directly as an index into _insuranceList.body, so
            // the two must stay in the same order and an insurer must be selected before
            // searching.
            string insuranceProvider = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
            //call here patient details Api
            var req = new reqGetPatientDataByMemberShipId();
            req.token = _token;

            // IsChecked is a nullable bool, and Convert.ToBoolean turns null into false, so an
            // indeterminate radio button falls through to the smartcard branch.
            if (Convert.ToBoolean(RadioButtonMemberNumber.IsChecked))
            {
                req.search = txtMembershipId.Text;
                req.is_search_by_smartcard = "0";
            }
            else
            {
                req.search = txtSmartCardNumber.Text;
                req.is_search_by_smartcard = "1";
            }

            // The provider name is always sent empty, whichever search mode is chosen.
            req.smartcard_provider_name = "";
            // For an insurer whose name contains this substring, ignoring case, the smartcard flag
            // is forced back to "0". Such a search then skips the early-return branch below and
            // gets the full detail load, even when typed as a smartcard number.
            if (insuranceProvider.ToLower().Contains("liaison"))
            {
                req.is_search_by_smartcard = "0";
            
            }

            // Proceed stays disabled while the request is in flight. In this method it is switched
            // back on only when a card record matching the selected insurer is found.
            btnProceed.IsEnabled = false;

            req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;

            var resp = await _service.GetPatientDataByMemberShipId(req);

            // Member-number searches for ordinary insurers only list the matches in
            // listBoxInsuranceData and return. Smartcard searches, and searches for the
            // special-cased insurer, go on to load card images, benefits and policy status.
            if (req.is_search_by_smartcard == "0" && !insuranceProvider.ToLower().Contains("liaison"))
            {
              
                if (resp != null && resp.body != null) {

                    if (resp.body.Count > 0)
                    {
                        // The list is bound straight to the response body, so every returned
                        // member appears as a row.
                        listBoxInsuranceData.ItemsSource = resp.body;
                    }
                    else
                    {
                        txtPatientName.Text = string.Empty;
                        txtPatientDob.Text = string.Empty;
                        txtPatientNewMobileNumber.Text = string.Empty;
                        cmbPatientGender.SelectedIndex = -1;
                        this.imgId.Source = this.bitmapDefault;
                        this.imgId2.Source = this.bitmapDefault;
                        this.imgId3.Source = this.bitmapDefault;
                        this.imgId4.Source = this.bitmapDefault;

                        var status_boder_color_default = new BrushConverter();

                        var status_box_color = (Brush)status_boder_color_default.ConvertFromString("#ffffff");
                        lblPatientBenefits1.Text = string.Empty;
                        lblPatientBenefits1.Background = status_box_color;

                        lblPatientBenefits2.Text = string.Empty;
                        lblPatientBenefits2.Background = status_box_color;

                        // An auth error is shown as a toast. Any other empty result silently binds
                        // the empty list, which clears rows left by an earlier search.
                        if (resp.message == _customMessages.authError)
                        {
                            notifier.ShowError(resp.message, options);
                        }
                        else
                        {

                            if (resp != null && resp.body != null && resp.body.Count == 0)
                            {
                                listBoxInsuranceData.ItemsSource = resp.body;

                            }
                        }

                    }
                    // The member-confirmation checkbox is hidden in this list-only mode, even when
                    // rows were found.
                    cbMemberConfirmation.Visibility = Visibility.Hidden;

                }
                return;

            }

            // A null or empty body falls to the final else, which clears the form and shows a
            // toast.
            if (resp.body != null && resp.body.Count > 0)
            {
                // fetch the member's insurance cards
                var reqOne = new reqInsuranceList();

                reqOne.token = _token;
                reqOne.user_Id = resp.body[0].user_id;
                reqOne.entity_id = resp.body[0].entity_id;

                // The first result's ids are kept in page fields, so later steps act on this
                // member even when several were returned.
                _userId = resp.body[0].user_id;
                _entityId = resp.body[0].entity_id;

                respInsuranceDetailCard respon = new SelsaVel.Models.Home.respInsuranceDetailCard();

                // With a user id the card is fetched from one endpoint. With a blank user id it is
                // fetched from another, using only the entity id carried in reqOne.
                if (!string.IsNullOrWhiteSpace(resp.body[0].user_id) )
                {
                    respon = await _service.GetInsuranceForCard(reqOne, "patient_insurance_company_md");
                }
                else
                {


                    respon = await _service.GetInsuranceForCard(reqOne, "get_benefits_with_entity");
                }

                try

                {
                    if (respon.body != null && respon.body.Count > 0)


                    {
                        // Only the card whose id equals the insurer chosen in the combo is used.
                        // First throws when none matches, and the catch below absorbs it. The
                        // earlier images, benefits and status then stay on screen, and
                        // ShowEmployerField is skipped.
                        var records = (from x in respon.body where x.id == req.insurance_company_id select x).ToList();


                        var record = (records ?? new List<InsuranceDetailCard>()).Cast<InsuranceDetailCard>().First();


                        if (string.IsNullOrWhiteSpace(record.insurance_company_member_card))
                        {
                            this.imgId.Source = this.bitmapDefault;
                            this.imgMembershipUpload.Source = this.bitmapAddIconDefault;
                        }
                        else
                        {
                            // The image URI is apiURL joined directly with the relative path from
                            // the record, so apiURL must end where that path begins.
                            this.imgId.Source = new BitmapImage(new System.Uri(this.apiURL + record.insurance_company_member_card));
                            this.imgMembershipUpload.Source = null;
                        }

                        if (string.IsNullOrWhiteSpace(record.insurance_company_selfie))
                        {
                            this.imgId2.Source = this.bitmapDefault;
                            this.imgMembershipUpload2.Source = this.bitmapAddIconDefault;
                        }
                        else
                        {
                            this.imgId2.Source = new BitmapImage(new System.Uri(this.apiURL + record.insurance_company_selfie));
                            this.imgMembershipUpload2.Source = null;
                        }



                        // Policy benefits
                        int benefits_count = 0;
                        // Convert.ToString of a null list gives an empty string, so this works as
                        // a null check. A non-null list, even an empty one, passes and then yields
                        // a count of 0.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(record.benefits)))
                        {
                            benefits_count = record.benefits.Count;
                        }

                        if (benefits_count > 0)
                        {
                            // Only two benefits fit in the labels, and the rest are summarised on
                            // the "more" button. For example, 5 benefits show the first two and
                            // the label "+3".
                            if (benefits_count >2) {

                                stackPanelMoreButton.Visibility = Visibility.Visible;
                                labelCount.Content = "+" + (benefits_count - 2).ToString();
                            }
                            else
                            {
                                stackPanelMoreButton.Visibility = Visibility.Hidden;
                            }

                            // The full list is kept in insuranceBenefitsList, so the overflow
                            // beyond the two labels can still be reached.
                            insuranceBenefitsList = record.benefits;

                            var status_boder_color_default = new BrushConverter();

                            var status_0 = (Brush)status_boder_color_default.ConvertFromString("#ff9980");
                            var status_1 = (Brush)status_boder_color_default.ConvertFromString("#b3ffd9");
                            var status_2 = (Brush)status_boder_color_default.ConvertFromString("#ffff99");

                            int status_count = benefits_count;

                            // One benefit fills only the first label, while any count of two or
                            // more fills both. With a single benefit the second label keeps
                            // whatever it held before.
                            switch (status_count)
                            {
                                case 1:
                                    this.lblPatientBenefits1.Text = record.benefits[0].name;
                                    // Status 1 picks status_1, status 2 picks status_2, and any
                                    // other value, including 0 or unknown codes, picks status_0.
                                    this.lblPatientBenefits1.Background = (record.benefits[0].status == 1) ? status_1 : (record.benefits[0].status == 2) ? status_2 : status_0;
                                    break;

                                default:

                                    this.lblPatientBenefits1.Text = record.benefits[0].name;
                                    this.lblPatientBenefits2.Text = record.benefits[1].name;
                                    this.lblPatientBenefits1.Background = (record.benefits[0].status == 1) ? status_1 : (record.benefits[0].status == 2) ? status_2 : status_0;
                                    this.lblPatientBenefits2.Background = (record.benefits[1].status == 1) ? status_1 : (record.benefits[1].status == 2) ? status_2 : status_0;
                                    break;
                            }

                        }

                        //Policy Status

                        if (record.policy_status == "1")
                        {
                            // The three known policy statuses each enlarge grid row 3 and the
                            // smartcard label so the status text fits. They then write the same
                            // message to both labels and enable Proceed.
                            this.gridProfile.RowDefinitions[3].MinHeight = 105;
                            this.lblSmartCardStatus.Height = 28;
                            this.lblStatus.Content = "Policy active";
                            this.lblSmartCardStatus.Content = "Policy active";

                            var status_boder_color = new BrushConverter();

                            var status_box_color = (Brush)status_boder_color.ConvertFromString("#267326");
                            this.lblStatus.Foreground = status_box_color;
                            this.lblSmartCardStatus.Foreground = status_box_color;
                            btnProceed.IsEnabled = true;
                        }
                        else if (record.policy_status == "2")
                        {

                            this.gridProfile.RowDefinitions[3].MinHeight = 105;
                            this.lblSmartCardStatus.Height = 28;
                            this.lblStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";
                            this.lblSmartCardStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";

                            var status_boder_color = new BrushConverter();

                            var status_box_color = (Brush)status_boder_color.ConvertFromString("#ff3300");
                            this.lblStatus.Foreground = status_box_color;
                            this.lblSmartCardStatus.Foreground = status_box_color;

                            btnProceed.IsEnabled = true;
                        }
                        else if (record.policy_status == "3")
                        {
                            this.gridProfile.RowDefinitions[3].MinHeight = 105;
                            this.lblSmartCardStatus.Height = 28;
                            this.lblStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";
                            this.lblSmartCardStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";

                            var status_boder_color = new BrushConverter();

                            var status_box_color = (Brush)status_boder_color.ConvertFromString("#FF5733");
                            this.lblStatus.Foreground = status_box_color;
                            this.lblSmartCardStatus.Foreground = status_box_color;
                            btnProceed.IsEnabled = true;
                        }
                        else
                        {

                            // An unrecognised status still enables Proceed but leaves the labels
                            // and row height as they were.
                            btnProceed.IsEnabled = true;
                        }

                    }

                    ShowEmployerField();

                }
                catch (Exception ex)
                {

                }

                try
                {
                    // These fields are read from the first result whatever the result count. This
                    // block has its own catch, so a failure here does not stop the form filling
                    // below.
                    _benificiaryId = resp.body[0].entity_id;
                    _principlePhone = resp.body[0].principle_phone;
                    _principalId = resp.body[0].ent_dep_parent_on_policy;

                    // The phone panel is shown only when the member has no phone and is_principle
                    // is the string "false". A member with a phone leaves the panel's visibility
                    // unchanged.
                    if (resp != null && resp.body != null && (resp.body[0].phone == null)) {
                        if (resp != null && resp.body != null && (resp.body[0].is_principle == "false"))
                        {
                            stackPanelPhone.Visibility = Visibility.Visible;

                           
                        }
                        else
                        {
                            stackPanelPhone.Visibility = Visibility.Hidden;


                        }

                    }
                }
                catch (Exception ex)
                {

                }

                // A single match fills the form directly. Several matches are bound to
                // listBoxPatient and the popup opens, leaving the choice to the user.
                if (resp.body.Count == 1)
                {
                    _entityId = Convert.ToString(resp.body[0].entity_id);

                    //patient
                    this.txtPatientName.Text = Convert.ToString(resp.body[0].beneficiary_name);
                    this.txtPatientDob.Text = Convert.ToString(resp.body[0].dob);
                    this.txtPatientNewMobileNumber.Text = Convert.ToString(resp.body[0].phone);

                    string employerInsuranceName = Convert.ToString(resp.body[0].policy_holder_name);
                    // A blank policy holder name is shown as "N/A" rather than left empty.
                    txtEmployerName.Text = (string.IsNullOrWhiteSpace(employerInsuranceName)) ? "N/A" : employerInsuranceName;

  

                    // Front and back ID photos follow the same rule as the card images. A blank
                    // path shows the default image plus the add icon, and a set path loads the
                    // photo and clears the icon.
                    if (string.IsNullOrWhiteSpace(resp.body[0].photo_id_number_frontend))
                    {
                        this.imgId3.Source = this.bitmapDefault;
                        this.imgMembershipUpload3.Source = this.bitmapAddIconDefault;
                    }
                    else
                    {
                        this.imgId3.Source = new BitmapImage(new System.Uri(this.apiURL + resp.body[0].photo_id_number_frontend));
                        this.imgMembershipUpload3.Source = null;
                    }

                    if (string.IsNullOrWhiteSpace(resp.body[0].photo_id_number_backend))
                    {
                        this.imgId4.Source = this.bitmapDefault;
                        this.imgMembershipUpload4.Source = this.bitmapAddIconDefault;
                    }
                    else
                    {
                        this.imgId4.Source = new BitmapImage(new System.Uri(this.apiURL + resp.body[0].photo_id_number_backend));
                        this.imgMembershipUpload4.Source = null;
                    }

                    if (!string.IsNullOrWhiteSpace(resp.body[0].sex))
                    {
                        // Only the exact string "Male" selects index 0, and any other non-blank
                        // value selects 1. For example, "male" in lower case selects 1.
                        this.cmbPatientGender.SelectedIndex = resp.body[0].sex == "Male" ? 0 : 1;
                    }
                    else
                    {
                        this.cmbPatientGender.SelectedIndex = -1;
                    }

                    // Insurance Company
                     int insurance_index = _insuranceList.body.FindIndex(x => x.name == resp.body[0].insurance_company_name);
                     this.cmbInsuranceCompany.SelectedIndex = insurance_index;

                    // Phone number
                    if (!string.IsNullOrWhiteSpace(Convert.ToString(resp.body[0].phone)))
                    {
                        // A returned phone makes the number read-only. This method never sets it
                        // back to editable.
                        this.txtPatientNewMobileNumber.IsReadOnly = true;
                    }
                    cbMemberConfirmation.Visibility = Visibility.Visible;
                }
                else
                {
                  
                    //Proceed to select member
                    listBoxPatient.ItemsSource = resp.body;
                    popupEmployer.IsOpen = true;
                    cbMemberConfirmation.Visibility = Visibility.Visible;

                }
            }else
            {
                this.txtPatientName.Text = string.Empty;
                this.txtPatientDob.Text = string.Empty;
                this.txtPatientNewMobileNumber.Text = string.Empty;
                cmbPatientGender.SelectedIndex = -1;
                this.imgId.Source = this.bitmapDefault;
                this.imgId2.Source = this.bitmapDefault;
                this.imgId3.Source = this.bitmapDefault;
                this.imgId4.Source = this.bitmapDefault;
                var status_boder_color_default = new BrushConverter();

                var status_box_color = (Brush)status_boder_color_default.ConvertFromString("#ffffff");
                lblPatientBenefits1.Text = string.Empty;
                lblPatientBenefits1.Background = status_box_color;

                lblPatientBenefits2.Text = string.Empty;
                lblPatientBenefits2.Background = status_box_color;

                // Auth errors show the service's own message. Any other empty result shows the
                // generic no-data message.
                if (resp.message == _customMessages.authError)
                {
                    notifier.ShowError(resp.message, options);
                }
                else
                    notifier.ShowError(_customMsz.no_data_found, options);
            }
        }

        private void MemberNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // only what the user types is searched, not the number the page fills in
            if (txtMembershipId.IsKeyboardFocused)
                TASearchMemberNumber.TextChanged();
        }

        private void TASearchMemberNumber_Idled(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the check on the UI thread and waits for it, because it reads
            // and changes WPF controls.
            Dispatcher.Invoke(() =>
            {
                // The search fires only when more than 2 characters remain after trimming. For
                // example, "123" searches and " 12 " does not. The call passes null for the event
                // args, which btnSearch_Click never reads. It also searches whichever box the
                // checked radio button selects, not necessarily txtMembershipId.
                if (txtMembershipId.Text.Trim().Length > 2)
                    btnSearch_Click(sender, null);
            });
        }
    }
}
