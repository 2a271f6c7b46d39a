/*
 * Looks up a patient by membership number or smart-card number for the selected insurance company
 * and fills the claim page with what comes back. The request goes through _service, and the result
 * takes one of two paths. For a member-number search at a company whose name does not contain
 * "liaison", the matches are bound to listBoxInsuranceData. Smart-card searches and all liaison
 * searches instead fetch the insurance card, benefits and policy status for the first match, then
 * fill the patient fields or open a popup to choose among several matches. Page fields such as
 * _userId, _entityId and _benificiaryId are set along the way for the rest of the page to use.
 */
using Microsoft.Win32;
using SelsaVel.Models.Home;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ToastNotifications.Messages;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ToastNotifications.Position;
using System.Windows.Media.TextFormatting;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    /// 
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Matches one or more consecutive non-digit characters, so any match means the tested text
        /// holds something other than digits.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+"); //regex that matches disallowed text
        /// <summary>
        /// Static, so the value is shared by every AddClaim instance rather than held per page.
        /// </summary>
        static String type_id = String.Empty;
        static String lastTotalQuantityValue = String.Empty;

        /// <summary>
        /// Being async void, this method cannot be awaited by its caller, and any exception that
        /// escapes after an await is raised on the UI dispatcher.
        /// </summary>
        private async void btnGetPatientByMemberId_Click()
        {
            // A company must be selected first, because a SelectedIndex of -1 makes ElementAt
            // throw before any request is built.
            var selectedInsuranceCompany = _insuranceList.body
                             .ElementAt(cmbInsuranceCompany.SelectedIndex).name;

            var req = new reqGetPatientDataByMemberShipId();
            req.token = _token;

            // IsChecked is a nullable bool, and Convert.ToBoolean turns null into false, so an
            // unset radio button falls through to the smart-card branch.
            if (Convert.ToBoolean(RadioButtonMemberNumber.IsChecked))
            {
                //Use membership id
                req.search = txtMembershipId.Text;
                req.is_search_by_smartcard = "0";
            }
            else
            {
                //Use smartcard id
                req.search = txtSmartCardNumber.Text;
                req.is_search_by_smartcard = "1";
            }
                req.smartcard_provider_name = "";

            // The name check ignores case because of ToLower. The flag is forced to "0" but the
            // search text is kept, so a smart-card search at a company named "X Liaison" sends the
            // smart-card number with the flag "0".
            if (selectedInsuranceCompany.ToLower().Contains("liaison"))
            {
                //liaison no smartcard just memberid - hardcoding
                req.is_search_by_smartcard = "0";
            }

            // Proceed stays disabled until the policy-status block below runs. That block is
            // reached only when a card entry for this company is found, so every other outcome
            // leaves Proceed disabled.
            this.btnProceed.IsEnabled = false;

            // Taken from the same selected list entry as the name, so the id and the name always
            // belong to one company.
            req.insurance_company_id = _insuranceList.body
                             .ElementAt(cmbInsuranceCompany.SelectedIndex).id;

            var resp = await _service.GetPatientDataByMemberShipId(req);

            // This picks the path: a member-number search at a non-liaison company only lists the
            // matches, and everything else loads full details. If resp or its body is null on this
            // path, nothing on the page changes.
            if (req.is_search_by_smartcard == "0" && !selectedInsuranceCompany.ToLower().Contains("liaison")) 
            {
                if (resp != null && resp.body != null)
                {
                    if (resp.body.Count > 0)
                    {
                        // Only the match list is bound here; no patient fields are filled on this
                        // path.
                        this.listBoxInsuranceData.ItemsSource = resp.body;
                    }
                    else
                    {
                        // With no matches, the patient fields, the four ID images and the three
                        // benefit labels are reset to blank, default images and a white
                        // background.
                        this.txtPatientName.Text = string.Empty;
                        this.txtPatientDob.Text = string.Empty;
                        this.txtPatientNewMobileNumber.Text = string.Empty;
                        this.cmbPatientGender.SelectedIndex = -1;
                        imgId.Source = bitmapDefault;
                        imgId2.Source = bitmapDefault;
                        imgId3.Source = bitmapDefault;
                        imgId4.Source = bitmapDefault;

                        var bc = new BrushConverter();
                        var color = (Brush)bc.ConvertFromString("#ffffff");

                        this.lblPatientBenefits1.Text = string.Empty;
                        this.lblPatientBenefits1.Background = color;
                        this.lblPatientBenefits2.Text = string.Empty;
                        this.lblPatientBenefits2.Background = color;
                        this.lblPatientBenefits3.Text = string.Empty;
                        this.lblPatientBenefits3.Background = color;

                        // When the service returns the session-expired message, it is shown as an
                        // error toast instead of updating the list.
                        if (resp.message == _customMessages.authError)
                        {
                            //session expired
                            notifier.ShowError(resp.message, options);
                        }
                        else
                        {
                            // At this point the body is known to be non-null and empty, so these
                            // checks pass and the empty list is bound, clearing rows left from an
                            // earlier search.
                            if (resp != null)
                            {
                                if(resp.body != null)
                                {
                                    if(resp.body.Count == 0)
                                    {
                                        this.listBoxInsuranceData.ItemsSource = resp.body;
                                    }
                                }
                            }
                        }
                    }

                    // The member confirmation checkbox is hidden whenever this path gets a
                    // non-null body, whether or not it holds matches.
                    this.cbMemberConfirmation.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // The details path uses only the first match for the card lookup, even when
                // several patients are returned.
                if (resp.body != null && resp.body.Count > 0)
                {
                    var req1 = new reqInsuranceList();
                    req1.token = _token;
                    req1.user_Id = resp.body[0].user_id;
                    req1.entity_id = resp.body[0].entity_id;

                    // These page fields keep the first match's ids for later steps, whatever the
                    // card lookup below returns.
                    _userId = resp.body[0].user_id;
                    _entityId = resp.body[0].entity_id;

                    var respInsuranceCardeCard = new respInsuranceDetailCard();

                    // The endpoint name passed to the service depends on whether the first match
                    // has a user id: "patient_insurance_company_md" when it does,
                    // "get_benefits_with_entity" when it is blank.
                    if (!string.IsNullOrWhiteSpace(resp.body[0].user_id))
                    {
                        respInsuranceCardeCard = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md");
                    }
                    else
                    {
                        respInsuranceCardeCard = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity");
                    }

                    // Any exception in this block, such as First finding no card entry whose id
                    // equals the selected company id or a Uri that cannot be built, is caught and
                    // dropped. The rest of the block is then skipped, including the status labels,
                    // enabling Proceed and ShowEmployerField.
                    try
                    {
                        if (respInsuranceCardeCard.body != null && respInsuranceCardeCard.body.Count > 0)
                        {
                            // Cards are matched to the company chosen in the combo box, not to the
                            // company named in the patient record.
                            var filter = respInsuranceCardeCard.body.Where(x => x.id == req.insurance_company_id).ToList();
                            var data = filter.Cast<InsuranceDetailCard>().First();

                            // A blank path shows the default image and puts the add icon in the
                            // upload slot. Otherwise the path is appended to apiURL to build the
                            // image URI and the add icon is removed.
                            if (string.IsNullOrWhiteSpace(data.insurance_company_member_card))
                            {
                                imgId.Source = bitmapDefault;
                                imgMembershipUpload.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId.Source = new BitmapImage(new Uri(apiURL + data.insurance_company_member_card));
                                imgMembershipUpload.Source = null;
                            }

                            if (string.IsNullOrWhiteSpace(data.insurance_company_selfie))
                            {
                                imgId2.Source = bitmapDefault;
                                imgMembershipUpload2.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId2.Source = new BitmapImage(new Uri(apiURL + data.insurance_company_selfie));
                                imgMembershipUpload2.Source = null;
                            }

                            int benefitsTotalCount = 0;

                            // Convert.ToString of a null benefits list gives an empty string, so
                            // null benefits count as zero and the benefit labels are left as they
                            // are.
                            if (!string.IsNullOrWhiteSpace(Convert.ToString(data.benefits)))
                            {
                                benefitsTotalCount = data.benefits.Count;
                            }

                            if (benefitsTotalCount > 0)
                            {
                                // Only three labels exist, so any extra benefits are shown as a
                                // count on the "more" button; for example, five benefits give
                                // "+2".
                                if(benefitsTotalCount > 3)
                                {
                                    stackPanelMoreButton.Visibility = Visibility.Visible;
                                    labelCount.Content = "+" + (benefitsTotalCount - 3);
                                }
                                else
                                {
                                    stackPanelMoreButton.Visibility = Visibility.Collapsed;
                                }

                                // The full benefits list is kept on the page field, while only the
                                // first three are written to the labels.
                                insuranceBenefitsList = data.benefits;

                                var bc = new BrushConverter();
                                var red = (Brush)bc.ConvertFromString("#ff9980");
                                var green = (Brush)bc.ConvertFromString("#b3ffd9");
                                var yellow = (Brush)bc.ConvertFromString("#ffff99");

                                var totalBenefits = benefitsTotalCount;

                                // One benefit fills the first label, two fill the first two, and
                                // three or more fill all three. Labels past the count are not
                                // written in this switch.
                                switch (totalBenefits)
                                {
                                    case 1:
                                        this.lblPatientBenefits1.Text = data.benefits[0].name;
                                        // A status of 1 maps to green and 2 to yellow; any other
                                        // status value, including 0, maps to red.
                                        this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? green : data.benefits[0].status == 2 ? yellow : red;
                                        break;
                                    case 2:
                                        this.lblPatientBenefits1.Text = data.benefits[0].name;
                                        this.lblPatientBenefits2.Text = data.benefits[1].name;

                                        this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? green : data.benefits[0].status == 2 ? yellow : red;
                                        this.lblPatientBenefits2.Background = data.benefits[1].status == 1 ? green : data.benefits[1].status == 2 ? yellow : red;

                                        break;
                                    default:
                                        this.lblPatientBenefits1.Text = data.benefits[0].name;
                                        this.lblPatientBenefits2.Text = data.benefits[1].name;
                                        this.lblPatientBenefits3.Text = data.benefits[2].name;

                                        this.lblPatientBenefits1.Background = data.benefits[0].status == 1 ? green : data.benefits[0].status == 2 ? yellow : red;
                                        this.lblPatientBenefits2.Background = data.benefits[1].status == 1 ? green : data.benefits[1].status == 2 ? yellow : red;
                                        this.lblPatientBenefits3.Background = data.benefits[2].status == 1 ? green : data.benefits[2].status == 2 ? yellow : red;
                                        break;
                                }
                            }

                            //block logic
                            if (data.policy_status == "1")
                            {
                                // This indexing needs gridProfile to have at least four row
                                // definitions.
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                this.lblSmartCardStatus.Height = 28;
                                this.lblStatus.Content = "Policy active";
                                this.lblSmartCardStatus.Content = "Policy active";
                                var bc = new BrushConverter();
                                var color = (Brush)bc.ConvertFromString("#267326");
                                this.lblStatus.Foreground = color;
                                this.lblSmartCardStatus.Foreground = color;

                                this.btnProceed.IsEnabled = true;
                            }
                            else if (data.policy_status == "2")
                            {
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                this.lblSmartCardStatus.Height = 28;
                                this.lblStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";
                                this.lblSmartCardStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";
                                var bc = new BrushConverter();
                                var color = (Brush)bc.ConvertFromString("#ff3300");
                                this.lblStatus.Foreground = color;
                                this.lblSmartCardStatus.Foreground = color;

                                this.btnProceed.IsEnabled = true;
                            }
                            else if (data.policy_status == "3")
                            {
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                this.lblSmartCardStatus.Height = 28;
                                this.lblStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";
                                this.lblSmartCardStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";
                                var bc = new BrushConverter();
                                var color = (Brush)bc.ConvertFromString("#FF5733");
                                this.lblStatus.Foreground = color;
                                this.lblSmartCardStatus.Foreground = color;

                                this.btnProceed.IsEnabled = true;
                            }
                            else
                            {
                                // For any other status, the status labels keep whatever text and
                                // colour they already had.
                                this.btnProceed.IsEnabled = true;
                            }
                        }

                        // Runs only when nothing above in the try block threw.
                        ShowEmployerField();
                    }
                    catch (Exception ex)
                    {
                        var error = ex;
                    }
                    //end
                    try
                    {
                        // The beneficiary id is the first match's entity_id, the same value stored
                        // in _entityId above.
                        _benificiaryId = resp.body[0].entity_id;
                        _principlePhone = resp.body[0].principle_phone;
                        _principalId = resp.body[0].ent_dep_parent_on_policy;

                        // The phone panel changes only when the record has no phone. It is shown
                        // only when is_principle is exactly the string "false". When a phone is
                        // present, the panel keeps its current visibility.
                        if (resp != null && resp.body != null && resp.body[0].phone == null)
                        {
                            if (resp != null && resp.body != null && resp.body[0].is_principle == "false")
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
                        var error = ex;
                    }

                    // Exactly one match fills the form directly; two or more are listed in a popup
                    // so the user can pick one.
                    if (resp.body.Count == 1)
                    {
                        // This writes the same entity_id again, now passed through
                        // Convert.ToString.
                        _entityId = Convert.ToString(resp.body[0].entity_id);

                        this.txtPatientName.Text = Convert.ToString(resp.body[0].beneficiary_name);
                        this.txtPatientDob.Text = Convert.ToString(resp.body[0].dob);
                        this.txtPatientNewMobileNumber.Text = Convert.ToString(resp.body[0].phone);
                        var employerName = Convert.ToString(resp.body[0].policy_holder_name);
                        // A blank policy holder name is shown as "N/A" so the employer field is
                        // never left empty.
                        this.txtEmployerName.Text = string.IsNullOrWhiteSpace(employerName) ? "N/A" : employerName;

                        if (string.IsNullOrWhiteSpace(resp.body[0].photo_id_number_frontend))
                        {
                            imgId3.Source = bitmapDefault;
                            imgMembershipUpload3.Source = bitmapAddIconDefault;
                        }
                        else
                        {
                            imgId3.Source = new BitmapImage(new Uri(apiURL + resp.body[0].photo_id_number_frontend));
                            imgMembershipUpload3.Source = null;
                        }

                        if (string.IsNullOrWhiteSpace(resp.body[0].photo_id_number_backend))
                        {
                            imgId4.Source = bitmapDefault;
                            imgMembershipUpload4.Source = bitmapAddIconDefault;
                        }
                        else
                        {
                            imgId4.Source = new BitmapImage(new Uri(apiURL + resp.body[0].photo_id_number_backend));
                            imgMembershipUpload4.Source = null;
                        }

                        if (!string.IsNullOrWhiteSpace(resp.body[0].sex))
                        {
                            // The comparison is exact and case-sensitive, so "Male" selects index
                            // 0 while any other non-blank value, including "male", selects index
                            // 1.
                            this.cmbPatientGender.SelectedIndex = (resp.body[0].sex == "Male") ? 0 : 1;
                        }
                        else
                        {
                            this.cmbPatientGender.SelectedIndex = -1;
                        }

                        // The combo box is re-selected by the company name on the patient record;
                        // if no list entry has that exact name, FindIndex returns -1 and the
                        // selection is cleared.
                        int res = _insuranceList.body.FindIndex(x => x.name == resp.body[0].insurance_company_name);

                        this.cmbInsuranceCompany.SelectedIndex = res;

                        if (!string.IsNullOrWhiteSpace(Convert.ToString(resp.body[0].phone)))
                        {
                            // Once a record with a phone locks the mobile field, this method never
                            // sets it back to editable.
                            this.txtPatientNewMobileNumber.IsReadOnly = true;
                        }

                        this.cbMemberConfirmation.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // The popup lists every match; the patient fields are not filled until one
                        // is chosen.
                        this.listBoxPatient.ItemsSource = resp.body;
                        this.popupEmployer.IsOpen = true;
                        this.cbMemberConfirmation.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With no matches on the details path, the form is cleared the same way as on
                    // the list path, and the user always gets an error toast: the session-expired
                    // message, or otherwise the no-data message.
                    this.txtPatientName.Text = string.Empty;
                    this.txtPatientDob.Text = string.Empty;
                    this.txtPatientNewMobileNumber.Text = string.Empty;
                    this.cmbPatientGender.SelectedIndex = -1;
                    imgId.Source = bitmapDefault;
                    imgId2.Source = bitmapDefault;
                    imgId3.Source = bitmapDefault;
                    imgId4.Source = bitmapDefault;

                    var bc = new BrushConverter();
                    var color = (Brush)bc.ConvertFromString("#ffffff");

                    this.lblPatientBenefits1.Text = string.Empty;
                    this.lblPatientBenefits1.Background = color;
                    this.lblPatientBenefits2.Text = string.Empty;
                    this.lblPatientBenefits2.Background = color;
                    this.lblPatientBenefits3.Text = string.Empty;
                    this.lblPatientBenefits3.Background = color;

                    if (resp.message == _customMessages.authError)
                    {
                        //session expired
                        notifier.ShowError(resp.message, options);
                    }
                    else notifier.ShowError(_customMsz.no_data_found, options);
                }
            }
        }
    }
}
