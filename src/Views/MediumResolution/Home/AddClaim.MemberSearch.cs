/*
 * Handles a change of insurance company on the add-claim page by searching for the patient under
 * that company and filling the patient, card-image, benefit and policy-status controls from the
 * results. The handler builds a search request from either the membership-number or the smart-card
 * text box. It then clears every result control and awaits the patient lookup on the UI thread.
 * Companies whose name contains "liaison" and smart-card searches take the same path: a second
 * service call fetches the company card for the first returned record, then one record fills the
 * form directly or several are offered in a popup list. A plain member-number search for any other
 * company only binds the returned records to a list, while the card paths also store user, entity,
 * beneficiary and principal ids in page fields shared with the rest of the partial class.
 */
using SelsaVel.Models.Home;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using ToastNotifications.Messages;

namespace SelsaVel.Views.MediumResolution.Home
{
    public partial class AddClaim : System.Windows.Controls.Page
    {
        /// <summary>
        /// Matches any run of one or more characters that are not the digits 0-9; being static, one
        /// compiled instance serves every page.
        /// </summary>
        private static readonly Regex _regex = new Regex("[^0-9]+");
        /// <summary>
        /// This field and the next are static, so their values are shared by every AddClaim
        /// instance rather than held per page; both start as empty strings.
        /// </summary>
        private static string type_id = string.Empty;
        private static string lastTotalQuantityValue = string.Empty;

        #region Button Event (Patient Search)
        /// <summary>
        /// Runs whenever the company selection changes, including when this handler itself sets
        /// SelectedIndex further down. As an async void event handler, any exception it does not
        /// catch is raised on the UI context rather than returned to a caller. SelectedIndex is
        /// used directly as an index into _insuranceList.body, so the combo's items must line up
        /// one-to-one with that list.
        /// </summary>
        private async void cmbInsuranceCompany_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The company name is read before any await and reused for both "liaison" tests, so
            // the branch taken after the lookup follows the selection as it was when the handler
            // started.
            string selectedInsurance = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

            // Only the token is set here; the search text, search-type flag, provider name and
            // company id are filled in over the next steps before the request is sent.
            reqGetPatientDataByMemberShipId req = new reqGetPatientDataByMemberShipId()
            {
                token = this._token
            };

            // IsChecked is a nullable bool and Convert.ToBoolean turns null into false, so an
            // unset radio button falls through to the smart-card search.
            if (Convert.ToBoolean(RadioButtonMemberNumber.IsChecked))
            {
                req.search = this.txtMembershipId.Text;
                // The flag is sent as the string "0" or "1", and the same string is tested after
                // the call to choose which result branch runs.
                req.is_search_by_smartcard = "0";
            }
            else
            {
                req.search = this.txtSmartCardNumber.Text;
                req.is_search_by_smartcard = "1";
            }


            // The provider name is sent empty on every search from this handler.
            req.smartcard_provider_name = "";

            // A company whose lower-cased name contains "liaison" is searched with the
            // member-number flag even when the smart-card radio is checked and the smart-card text
            // went into search. The "0" flag then sends it into the liaison path below, so the
            // smart-card branch at the end only runs for other companies.
            if (selectedInsurance.ToLower().Contains("liaison"))
            {
                req.is_search_by_smartcard = "0";
            }

            // Everything from the last lookup is cleared before the call, so benefits, images or
            // status from a previous company do not stay on screen. Hidden keeps the More panel's
            // layout space, unlike the Collapsed used later when there are three benefits or
            // fewer.
            this.stackPanelMoreButton.Visibility = Visibility.Hidden;
            this.lblPatientBenefits1.Text = string.Empty;
            this.lblPatientBenefits1.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
            this.lblPatientBenefits2.Text = string.Empty;
            this.lblPatientBenefits2.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
            this.lblPatientBenefits3.Text = string.Empty;
            this.lblPatientBenefits3.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
            this.labelCount.Content = "";
            // The chained assignment sets all eight image controls to null; the not-found paths
            // later put bitmapDefault back into the four imgId controls only.
            this.imgId.Source = imgId3.Source = imgId2.Source = imgId4.Source = imgMembershipUpload.Source = imgMembershipUpload2.Source = imgMembershipUpload3.Source = imgMembershipUpload4.Source = null;
            this.lblSmartCardStatus.Content = string.Empty;
            this.lblStatus.Content = string.Empty;
            // Proceed stays disabled until a company card is matched below. Every policy_status
            // outcome re-enables it, including unknown values, while the plain member-number path
            // and a lookup that matches no card leave it disabled.
            btnProceed.IsEnabled = false;

            btnNewMemshipIdCard.Visibility = Visibility.Collapsed;
            btnNewSmartCard.Visibility = Visibility.Collapsed;

            //call the patient search method
            req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
            // ConfigureAwait(true) resumes on the captured UI context, which every control write
            // after this await needs.
            var resp = await _service.GetPatientDataByMemberShipId(req).ConfigureAwait(true);
            // Three paths follow: a member-number search for a non-liaison company binds a list,
            // while the liaison case and the smart-card case each fetch the company card and fill
            // the form in the same way.
            if (req.is_search_by_smartcard == "0")
            {
                if (!selectedInsurance.ToLower().Contains("liaison"))
                {
                    if (resp != null && resp.body != null)
                    {
                        // A non-empty body is bound to listBoxInsuranceData as it is; no form
                        // fields, images or benefits are filled in on this path.
                        if (resp.body.Count > 0)
                        {
                            listBoxInsuranceData.ItemsSource = resp.body;
                        }
                        else
                        {
                            // With no records the patient fields are blanked and the four ID
                            // images get the default bitmap instead of the null left by the
                            // earlier reset.
                            this.txtPatientName.Text = string.Empty;
                            this.txtPatientDob.Text = string.Empty;
                            this.txtPatientNewMobileNumber.Text = string.Empty;
                            cmbPatientGender.SelectedIndex = -1;

                            imgId.Source = bitmapDefault;
                            imgId2.Source = bitmapDefault;
                            imgId3.Source = bitmapDefault;
                            imgId4.Source = bitmapDefault;

                            this.lblPatientBenefits1.Text = string.Empty;
                            this.lblPatientBenefits1.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                            this.lblPatientBenefits2.Text = string.Empty;
                            this.lblPatientBenefits2.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                            this.lblPatientBenefits3.Text = string.Empty;
                            this.lblPatientBenefits3.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");

                            // An authentication error is shown as a toast; any other empty result
                            // shows no message and binds the empty list, so earlier rows disappear
                            // from listBoxInsuranceData.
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
                        // Reached for both a non-empty and an empty body, so the member
                        // confirmation checkbox is hidden on every result of this branch; when
                        // resp or its body is null, nothing after the call runs here.
                        cbMemberConfirmation.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Liaison path: only a non-empty body goes on, and the first record supplies
                    // the ids for the card lookup even when several records came back.
                    if(resp.body != null && resp.body.Count > 0)
                    {
                        reqInsuranceList req1 = new reqInsuranceList
                        {
                            token = this._token,
                            user_Id = resp.body[0].user_id,
                            entity_id = resp.body[0].entity_id,
                        };

                        // These page fields are overwritten on each non-empty lookup, before the
                        // card request has been made.
                        _userId     = resp.body[0].user_id;
                        _entityId   = resp.body[0].entity_id;

                        // This empty response is replaced by the result of one of the two awaited
                        // calls below.
                        respInsuranceDetailCard res = new respInsuranceDetailCard();

                        // The endpoint name passed to GetInsuranceForCard depends on the first
                        // record: a non-blank user_id uses "patient_insurance_company_md", while
                        // an empty or whitespace one uses "get_benefits_with_entity".
                        if (!String.IsNullOrWhiteSpace(resp.body[0].user_id))
                        {
                            res = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md").ConfigureAwait(true);
                        }
                        else
                        {
                            res = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity").ConfigureAwait(true);
                        }

						
						// Any exception in this block, for example from First below or from
						// building an image Uri, is swallowed. The rest of the block is skipped,
						// including ShowEmployerField, and controls not yet written keep the
						// values the reset gave them.
						try
						{
                            if (res.body != null && res.body.Count > 0)
                            {
                                // Picks the card whose id equals the selected company id. If
                                // several match, the first is used; if none match, First throws
                                // and the catch ends the block.
                                var cardsData = res.body.Where(x => x.id == req.insurance_company_id).ToList().Cast<InsuranceDetailCard>().First();

                                // Each card image follows the same rule: a blank path shows the
                                // default picture plus the add-icon overlay, while a set path
                                // loads apiURL joined to that path and removes the overlay.
                                if (String.IsNullOrWhiteSpace(cardsData.insurance_company_member_card))
                                {
                                    imgId.Source = bitmapDefault;
                                    imgMembershipUpload.Source = bitmapAddIconDefault;
                                }
                                else
                                {
                                    imgId.Source = new BitmapImage(new Uri(apiURL + cardsData.insurance_company_member_card));
                                    imgMembershipUpload.Source = null;
                                }

                                // The selfie uses the second image pair by the same blank-or-load
                                // rule.
                                if (String.IsNullOrWhiteSpace(cardsData.insurance_company_selfie))
                                {
                                    imgId2.Source = bitmapDefault;
                                    imgMembershipUpload2.Source = bitmapAddIconDefault;
                                }
                                else
                                {
                                    imgId2.Source = new BitmapImage(new Uri(apiURL + cardsData.insurance_company_selfie));
                                    imgMembershipUpload2.Source = null;
                                }

                                int count = 0;
                                // A null benefits value converts to an empty string, so count
                                // stays 0 and no benefit label or More panel is touched.
                                if (!String.IsNullOrWhiteSpace(Convert.ToString(cardsData.benefits)))
                                {
                                    count = cardsData.benefits.Count();
                                }
                                if (count > 0)
                                {
                                    // Only three labels exist, so more than three benefits shows
                                    // the More panel with the overflow count: 5 benefits gives
                                    // "+2".
                                    if (count > 3)
                                    {
                                        this.stackPanelMoreButton.Visibility = System.Windows.Visibility.Visible;
                                        this.labelCount.Content = "+" + (count - 3).ToString();
                                    }
                                    else
                                    {
                                        this.stackPanelMoreButton.Visibility = System.Windows.Visibility.Collapsed;
                                    }

                                    //insuranceBenefitsList
                                    insuranceBenefitsList = cardsData.benefits;

                                    // Status colour rule for each label: status 1 uses color2,
                                    // status 2 uses coloryellow, and any other value, including 0
                                    // or a negative number, falls to color1.
                                    var color1 = (Brush)new BrushConverter().ConvertFromString("#ff9980");
                                    var color2 = (Brush)new BrushConverter().ConvertFromString("#b3ffd9");
                                    var coloryellow = (Brush)new BrushConverter().ConvertFromString("#ffff99");

                                    // count is at least 1 here. Case 1 fills one label and case 2
                                    // fills two, while default covers 3 and above, filling all
                                    // three. Labels left unfilled keep the empty text and white
                                    // background from the reset.
                                    switch (count)
                                    {
                                        case 1:
                                            lblPatientBenefits1.Text = cardsData.benefits[0].name;

                                            lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                            break;
                                        case 2:
                                            lblPatientBenefits1.Text = cardsData.benefits[0].name;
                                            lblPatientBenefits2.Text = cardsData.benefits[1].name;

                                            lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                            lblPatientBenefits2.Background = cardsData.benefits[1].status == 1 ? color2 : cardsData.benefits[1].status == 2 ? coloryellow : color1;
                                            break;
                                        default:
                                            lblPatientBenefits1.Text = cardsData.benefits[0].name;
                                            lblPatientBenefits2.Text = cardsData.benefits[1].name;
                                            lblPatientBenefits3.Text = cardsData.benefits[2].name;

                                            lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                            lblPatientBenefits2.Background = cardsData.benefits[1].status == 1 ? color2 : cardsData.benefits[1].status == 2 ? coloryellow : color1;
                                            lblPatientBenefits3.Background = cardsData.benefits[2].status == 1 ? color2 : cardsData.benefits[2].status == 2 ? coloryellow : color1;
                                            break;
                                    }
                                }

                                // policy_status is compared as a string. "1", "2" and "3" each
                                // raise the minimum height of grid row 3 to 105 and set the
                                // smart-card status label's height to 28, then write the same text
                                // and colour to both status labels. RowDefinitions[3] needs at
                                // least four rows in gridProfile.
                                if (cardsData.policy_status == "1")
                                {
                                    this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                    lblSmartCardStatus.Height = 28;

                                    this.lblStatus.Content = "Policy active";
                                    this.lblSmartCardStatus.Content = "Policy active";

                                    var color1 = (Brush)new BrushConverter().ConvertFromString("#267326");

                                    this.lblStatus.Foreground = color1;
                                    this.lblSmartCardStatus.Foreground = color1;

                                    // Proceed is enabled for every status, so an expired or
                                    // underfunded policy does not stop the user from continuing
                                    // from this page.
                                    btnProceed.IsEnabled = true;
                                }
                                else if (cardsData.policy_status == "2")
                                {
                                    this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                    lblSmartCardStatus.Height = 28;

                                    this.lblStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";
                                    this.lblSmartCardStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";


                                    var color1 = (Brush)new BrushConverter().ConvertFromString("#ff3300");

                                    this.lblStatus.Foreground = color1;
                                    this.lblSmartCardStatus.Foreground = color1;

                                    btnProceed.IsEnabled = true;
                                }
                                else if (cardsData.policy_status == "3")
                                {
                                    this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                    lblSmartCardStatus.Height = 28;

                                    this.lblStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";
                                    this.lblSmartCardStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";


                                    var color1 = (Brush)new BrushConverter().ConvertFromString("#FF5733");

                                    this.lblStatus.Foreground = color1;
                                    this.lblSmartCardStatus.Foreground = color1;
                                    btnProceed.IsEnabled = true;
                                }
                                else
                                {
                                    // An unrecognised status enables Proceed but leaves both
                                    // status labels empty, as the reset left them.
                                    btnProceed.IsEnabled = true;
                                }
                            }
                            // Runs only when the block above finishes without an exception, which
                            // includes the case where the card list came back empty.
                            ShowEmployerField();
                        }
						catch(Exception ex)
						{
						}

						// Kept in its own try, so a failure in the card block does not stop these
						// ids from being stored.
						try
						{
                            // The ids come from the first record even when several records were
                            // returned and the user has not yet picked one from the popup.
                            _benificiaryId = resp.body[0].entity_id;
                            _principlePhone = resp.body[0].principle_phone;
                            _principalId = resp.body[0].ent_dep_parent_on_policy;

                            // The phone panel changes only when the first record has no phone: it
                            // is shown when is_principle is the string "false" and collapsed
                            // otherwise. When a phone is present, its visibility is left as it
                            // was.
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
                        }

                        // Exactly one record fills the form directly, while two or more go to a
                        // popup for the user to choose; the body is known to be non-empty here.
                        if (resp.body.Count == 1)
                        {
                            // _entityId is set again from the same record, this time through
                            // Convert.ToString, which yields an empty string for a null.
                            _entityId = Convert.ToString(resp.body[0].entity_id);
                            this.txtPatientName.Text = Convert.ToString(resp.body[0].beneficiary_name);
                            this.txtPatientDob.Text = Convert.ToString(resp.body[0].dob);
                            this.txtPatientNewMobileNumber.Text = Convert.ToString(resp.body[0].phone);
                            var policyHolderName = Convert.ToString(resp.body[0].policy_holder_name);
                            // A blank or whitespace policy holder name shows "N/A" in the employer
                            // field.
                            this.txtEmployerName.Text = string.IsNullOrWhiteSpace(policyHolderName) == true ? "N/A" : policyHolderName;

                            // Front and back ID photos use imgId3 and imgId4 with the same
                            // blank-or-load rule as the card images; unlike those, these loads sit
                            // outside any try block.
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

                            if (!String.IsNullOrWhiteSpace(resp.body[0].sex))
                            {
                                // Gender maps the exact string "Male" to index 0 and every other
                                // non-blank value to 1; a blank value clears the selection.
                                cmbPatientGender.SelectedIndex = resp.body[0].sex == "Male" ? 0 : 1;
                            }
                            else
                            {
                                cmbPatientGender.SelectedIndex = -1;
                            }

                            // Finds the company in the list by the name on the record. Setting a
                            // different SelectedIndex raises SelectionChanged again, so the whole
                            // handler reruns for that company. FindIndex returns -1 when no name
                            // matches.
                            var index = _insuranceList.body.FindIndex(x => x.name == resp.body[0].insurance_company_name);
                            cmbInsuranceCompany.SelectedIndex = index;

                            if (!String.IsNullOrWhiteSpace(Convert.ToString(resp.body[0].phone)))
                            {
                                // A known phone number is locked; nothing in this handler sets
                                // IsReadOnly back to false for a later patient.
                                txtPatientNewMobileNumber.IsReadOnly = true;
                            }
                            cbMemberConfirmation.Visibility = Visibility.Visible;

                        }
                        else
                        {

                            // With several records the list is offered in popupEmployer so one can
                            // be chosen; the name, date of birth and photo fields stay as the
                            // reset left them.
                            listBoxPatient.ItemsSource = resp.body;
                            popupEmployer.IsOpen = true;
                            cbMemberConfirmation.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // Empty or null body: fields are blanked as in the member-number branch,
                        // but here a non-auth result also shows the no-data message.
                        this.txtPatientName.Text        = string.Empty;
                        this.txtPatientDob.Text         = string.Empty;
                        this.txtPatientNewMobileNumber.Text = string.Empty;
                        cmbPatientGender.SelectedIndex  = -1;

                        imgId.Source                    = bitmapDefault;
                        imgId2.Source                   = bitmapDefault;
                        imgId3.Source                   = bitmapDefault;
                        imgId4.Source                   = bitmapDefault;

                        this.lblPatientBenefits1.Text   = string.Empty;
                        this.lblPatientBenefits1.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                        this.lblPatientBenefits2.Text   = string.Empty;
                        this.lblPatientBenefits2.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                        this.lblPatientBenefits3.Text   = string.Empty;
                        this.lblPatientBenefits3.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");

                        if (resp.message == _customMessages.authError)
                        {
                            notifier.ShowError(resp.message, options);
                        }
                        else notifier.ShowError(_customMsz.no_data_found, options);
                    }
                }
            }
            else
            {
                // Smart-card search for a company whose name lacks "liaison". From here on the
                // steps mirror the liaison path above, with the same endpoints, card matching,
                // benefit colours, status texts and id storage.
                if (resp.body != null && resp.body.Count > 0)
                {
                    reqInsuranceList req1 = new reqInsuranceList
                    {
                        token = this._token,
                        user_Id = resp.body[0].user_id,
                        entity_id = resp.body[0].entity_id,
                    };

                    _userId = resp.body[0].user_id;
                    _entityId = resp.body[0].entity_id;

                    respInsuranceDetailCard res = new respInsuranceDetailCard();

                    // Same endpoint choice as the liaison path: a blank user_id switches to
                    // "get_benefits_with_entity".
                    if (!String.IsNullOrWhiteSpace(resp.body[0].user_id))
                    { 
                        res = await _service.GetInsuranceForCard(req1, "patient_insurance_company_md").ConfigureAwait(true);                  
                    }
                    else
                    {
                        res = await _service.GetInsuranceForCard(req1, "get_benefits_with_entity").ConfigureAwait(true);
                    }

					// As in the liaison path, a swallowed exception skips the rest of the card
					// work, including ShowEmployerField.
					try
					{
                        if (res.body != null && res.body.Count > 0)
                        {
                            // Matching is by the selected company id, so a res.body with no entry
                            // for that id makes First throw into the catch, leaving Proceed
                            // disabled.
                            var cardsData = res.body.Where(x => x.id == req.insurance_company_id).ToList().Cast<InsuranceDetailCard>().First();

                            if (String.IsNullOrWhiteSpace(cardsData.insurance_company_member_card))
                            {
                                imgId.Source = bitmapDefault;
                                imgMembershipUpload.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId.Source = new BitmapImage(new Uri(apiURL + cardsData.insurance_company_member_card));
                                imgMembershipUpload.Source = null;
                            }

                            if (String.IsNullOrWhiteSpace(cardsData.insurance_company_selfie))
                            {
                                imgId2.Source = bitmapDefault;
                                imgMembershipUpload2.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId2.Source = new BitmapImage(new Uri(apiURL + cardsData.insurance_company_selfie));
                                imgMembershipUpload2.Source = null;
                            }

                            // Example: with 4 benefits, count - 3 puts "+1" on labelCount and the
                            // default case fills all three labels from the first three entries.
                            int count = 0;
                            if (!String.IsNullOrWhiteSpace(Convert.ToString(cardsData.benefits)))
                            {
                                count = cardsData.benefits.Count();
                            }
                            if (count > 0)
                            {
                                if (count > 3)
                                {
                                    this.stackPanelMoreButton.Visibility = System.Windows.Visibility.Visible;
                                    this.labelCount.Content = "+" + (count - 3).ToString();
                                }
                                else
                                {
                                    this.stackPanelMoreButton.Visibility = System.Windows.Visibility.Collapsed;
                                }

                                //insuranceBenefitsList
                                insuranceBenefitsList = cardsData.benefits;

                                var color1 = (Brush)new BrushConverter().ConvertFromString("#ff9980");
                                var color2 = (Brush)new BrushConverter().ConvertFromString("#b3ffd9");
                                var coloryellow = (Brush)new BrushConverter().ConvertFromString("#ffff99");

                                switch (count)
                                {
                                    case 1:
                                        lblPatientBenefits1.Text = cardsData.benefits[0].name;

                                        lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                        break;
                                    case 2:
                                        lblPatientBenefits1.Text = cardsData.benefits[0].name;
                                        lblPatientBenefits2.Text = cardsData.benefits[1].name;

                                        lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                        lblPatientBenefits2.Background = cardsData.benefits[1].status == 1 ? color2 : cardsData.benefits[1].status == 2 ? coloryellow : color1;
                                        break;
                                    default:
                                        lblPatientBenefits1.Text = cardsData.benefits[0].name;
                                        lblPatientBenefits2.Text = cardsData.benefits[1].name;
                                        lblPatientBenefits3.Text = cardsData.benefits[2].name;

                                        lblPatientBenefits1.Background = cardsData.benefits[0].status == 1 ? color2 : cardsData.benefits[0].status == 2 ? coloryellow : color1;
                                        lblPatientBenefits2.Background = cardsData.benefits[1].status == 1 ? color2 : cardsData.benefits[1].status == 2 ? coloryellow : color1;
                                        lblPatientBenefits3.Background = cardsData.benefits[2].status == 1 ? color2 : cardsData.benefits[2].status == 2 ? coloryellow : color1;
                                        break;
                                }
                            }

                            // The status texts, the colours and the row-3 minimum height of 105
                            // are the same as in the liaison path; the unknown-status branch only
                            // enables Proceed.
                            if (cardsData.policy_status == "1")
                            {
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                lblSmartCardStatus.Height = 28;

                                this.lblStatus.Content = "Policy active";
                                this.lblSmartCardStatus.Content = "Policy active";

                                var color1 = (Brush)new BrushConverter().ConvertFromString("#267326");

                                this.lblStatus.Foreground = color1;
                                this.lblSmartCardStatus.Foreground = color1;

                                btnProceed.IsEnabled = true;
                            }
                            else if (cardsData.policy_status == "2")
                            {
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                lblSmartCardStatus.Height = 28;

                                this.lblStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";
                                this.lblSmartCardStatus.Content = "Policy expired. Policy Expired. Please call 0700000000";


                                var color1 = (Brush)new BrushConverter().ConvertFromString("#ff3300");

                                this.lblStatus.Foreground = color1;
                                this.lblSmartCardStatus.Foreground = color1;

                                btnProceed.IsEnabled = true;
                            }
                            else if (cardsData.policy_status == "3")
                            {
                                this.gridProfile.RowDefinitions[3].MinHeight = 105;
                                lblSmartCardStatus.Height = 28;

                                this.lblStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";
                                this.lblSmartCardStatus.Content = "Insufficient funds. Policy Expired. Please call 0700000000";


                                var color1 = (Brush)new BrushConverter().ConvertFromString("#FF5733");

                                this.lblStatus.Foreground = color1;
                                this.lblSmartCardStatus.Foreground = color1;
                                btnProceed.IsEnabled = true;
                            }
                            else
                            {
                                btnProceed.IsEnabled = true;
                            }
                        }
                        // Reached only when the card block above raised no exception.
                        ShowEmployerField();
                    }
					catch (Exception ex)
					{

					}

					// The ids are again stored in a separate try, so an error while reading the
					// card does not prevent it.
					try
					{
                        _benificiaryId = resp.body[0].entity_id;
                        _principlePhone = resp.body[0].principle_phone;
                        _principalId = resp.body[0].ent_dep_parent_on_policy;

                        // As above, the phone panel is shown only for a record with no phone whose
                        // is_principle is "false".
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

					}

                    // One record fills the form, while more open the popup, as in the liaison
                    // path.
                    if (resp.body.Count == 1)
                    {
                        _entityId = Convert.ToString(resp.body[0].entity_id);
                        this.txtPatientName.Text = Convert.ToString(resp.body[0].beneficiary_name);
                        this.txtPatientDob.Text = Convert.ToString(resp.body[0].dob);
                        this.txtPatientNewMobileNumber.Text = Convert.ToString(resp.body[0].phone);
                        var policyHolderName = Convert.ToString(resp.body[0].policy_holder_name);
                        // Example: a policy_holder_name of three spaces counts as whitespace, so
                        // the employer field shows "N/A".
                        this.txtEmployerName.Text = string.IsNullOrWhiteSpace(policyHolderName) == true ? "N/A" : policyHolderName;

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

                        if (!String.IsNullOrWhiteSpace(resp.body[0].sex))
                        {
                            // Example: sex "Female" or "M" both give index 1, because only the
                            // exact string "Male" selects index 0.
                            cmbPatientGender.SelectedIndex = resp.body[0].sex == "Male" ? 0 : 1;
                        }
                        else
                        {
                            cmbPatientGender.SelectedIndex = -1;
                        }

                        // Re-selecting by name can raise this handler again. With the smart-card
                        // radio still checked, that rerun searches the same smart-card text under
                        // the matched company.
                        var index = _insuranceList.body.FindIndex(x => x.name == resp.body[0].insurance_company_name);
                        cmbInsuranceCompany.SelectedIndex = index;

                        if (!String.IsNullOrWhiteSpace(Convert.ToString(resp.body[0].phone)))
                        {
                            txtPatientNewMobileNumber.IsReadOnly = true;
                        }
                        cbMemberConfirmation.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Several smart-card matches are listed in the popup, and the confirmation
                        // checkbox is shown just as for a single match.
                        listBoxPatient.ItemsSource = resp.body;
                        popupEmployer.IsOpen = true;
                        cbMemberConfirmation.Visibility = Visibility.Visible;
                    }

                }
                else
                {
                    // No smart-card match: the fields are blanked as in the liaison path, followed
                    // by the auth-error toast or the generic no-data toast.
                    this.txtPatientName.Text        = string.Empty;
                    this.txtPatientDob.Text         = string.Empty;
                    this.txtPatientNewMobileNumber.Text = string.Empty;
                    cmbPatientGender.SelectedIndex  = -1;

                    imgId.Source                    = bitmapDefault;
                    imgId2.Source                   = bitmapDefault;
                    imgId3.Source                   = bitmapDefault;
                    imgId4.Source                   = bitmapDefault;

                    this.lblPatientBenefits1.Text   = string.Empty;
                    this.lblPatientBenefits1.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                    this.lblPatientBenefits2.Text   = string.Empty;
                    this.lblPatientBenefits2.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");
                    this.lblPatientBenefits3.Text   = string.Empty;
                    this.lblPatientBenefits3.Background = (Brush)new BrushConverter().ConvertFromString("#ffffff");

                    if (resp.message == _customMessages.authError)
                    {
                        notifier.ShowError(resp.message, options);

                    }
                    else notifier.ShowError(_customMsz.no_data_found, options);
                }
            }
        }
        #endregion 
    }
}
