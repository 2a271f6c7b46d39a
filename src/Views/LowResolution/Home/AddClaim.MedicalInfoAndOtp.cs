/*
 * Drives the middle of the claim wizard: viewing and replacing the uploaded member photos, saving
 * the medicine list as a drafted claim, verifying the patient's OTP, and searching medicines and
 * doctors. Long requests run on a fresh BackgroundWorker per click. Each worker first reads
 * control values on the UI thread, then runs the async API call back on the UI thread, where the
 * result decides which stack panels are shown. The shared sendOTPRes response carries the drafted
 * claim id from the save step into the OTP check, the image upload path and the form-status
 * updates, so saving must happen before those steps. Medicine search tries the local SQLite drug
 * table first and falls back to an API-assisted full-text query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;
using ToastNotifications;
using ToastNotifications.Position;
using ToastNotifications.Messages;
using ToastNotifications.Lifetime;
using ToastNotifications.Core;
using SelsaVel.Models;
using SelsaVel.SqlLiteDB;
using SelsaVel.Auxiliary.Enum;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using SelsaVel.Models.Accounts.Otp;
using Microsoft.EntityFrameworkCore;
using SelsaVel.Models.Home;
using System.Net.Http;
using System.Drawing;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        #region show image on clicking and change view
        /// <summary>
        /// Opens the zoom popup for whichever of the four member photos was clicked, or starts an
        /// upload when that photo is not yet on the server. The sender must be a Hyperlink, and its
        /// Name picks the caption and the image; an unknown name leaves the previous image in the
        /// popup.
        /// </summary>
        private void showImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var senderName = Convert.ToString((sender as System.Windows.Documents.Hyperlink).Name);
                if (senderName == "hyperimgId")
                {
                    imgName.Content = "Membership card photo";
                    imgFullImage.Source = imgId.Source;
                }
                else if (senderName == "hyperimgId2")
                {
                    imgName.Content = "Member photo with Membership card";
                    imgFullImage.Source = imgId2.Source;
                }
                else if (senderName == "hyperimgId3")
                {
                    imgName.Content = "Member's ID photo: front";
                    imgFullImage.Source = imgId3.Source;
                }
                else if (senderName == "hyperimgId4")
                {
                    imgName.Content = "Member's ID photo: back";
                    imgFullImage.Source = imgId4.Source;
                } 

                // An image is treated as uploaded only when its source string contains apiURL;
                // locally loaded or placeholder images take the upload branch instead.
                var _src = Convert.ToString(imgFullImage.Source);
                if(_src.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;
                    // The popup image's transform group is reset on every open so a new photo does
                    // not inherit the zoom, rotation and pan left by the previous one. Its
                    // children are read by position, with index 1 as the scale and index 2 as the
                    // translation.
                    var rotationObject = (TransformGroup)imgFullImage.RenderTransform;
                    var scaleObject = (ScaleTransform)rotationObject.Children[1];
                    var translationObject = (TranslateTransform)rotationObject.Children[2];

                    scaleObject.ScaleX = 1.0;
                    scaleObject.ScaleY = 1.0;
                    Rotator.Angle = 0;
                    translationObject.X = 0;
                    translationObject.Y = 0;
                    origin = new System.Windows.Point(0, 0);
                }
                else
                {
                    popupShowImage.IsOpen = false;
                    // Upload is offered only while at least one of the four upload slots still
                    // shows the default add icon.
                    if ((imgMembershipUpload4.Source == bitmapAddIconDefault)
                        || (imgMembershipUpload3.Source == bitmapAddIconDefault)
                        || (imgMembershipUpload2.Source == bitmapAddIconDefault)
                        || (imgMembershipUpload.Source == bitmapAddIconDefault))
                        checkForAddImages(Convert.ToString(senderName));
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Maps a viewer hyperlink name such as "hyperimgId3" to its upload counterpart
        /// "hyperImgUploadId3" and opens the upload options. An unmatched name passes an empty
        /// string. Uploads need a drafted claim id, so before the medicine list is saved only an
        /// error toast appears.
        /// </summary>
        private void checkForAddImages(string parentName)
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {
                    string _imgName= string.Empty;
                    if (parentName == "hyperimgId4")
                        _imgName = "hyperImgUploadId4";
                    else if (parentName == "hyperimgId3")
                        _imgName = "hyperImgUploadId3";
                    else if (parentName == "hyperimgId2")
                        _imgName = "hyperImgUploadId2";
                    else if (parentName == "hyperimgId")
                        _imgName = "hyperImgUploadId";

                    SelectUploadPatientImagesOptions(_imgName);
                }
                else
                {
                    notifier.ShowError("Please create the template claim first.",options);
                }
            }
            catch (Exception ex)
            { }
        }
        private void imgButtonOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                popupShowImage.IsOpen = false;
            }
            catch (Exception ex)
            { }
        }
        private void imgButtonBenefitsOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                popupShowBenefits.IsOpen = false;
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Rebuilds the benefits list on each open, so it always reflects the current
        /// insuranceBenefitsList. The loop starts at index 2, so the first two entries are never
        /// shown. Status 1, status 2 and any other status each get their own background colour.
        /// </summary>
        private void openbenefitpopup_click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                BrushConverter bc = new BrushConverter();
                lstboxBenefits.Children.Clear();
                for (int i = 2; i < insuranceBenefitsList.Count; i++)
                {
                    Label label = new Label();
                    label.Content = insuranceBenefitsList[i].name;
                    label.Background = (System.Windows.Media.Brush)bc.ConvertFromString(insuranceBenefitsList[i].status == 1 ? "#b3ffd9" : insuranceBenefitsList[i].status == 2 ? "#ffff99" : "#ff9980");
                    lstboxBenefits.Children.Add(label);
                }
                popupShowBenefits.IsOpen = true;
            }
            catch (Exception ex)
            { }
        }
        #endregion
        public void goToPatientInfoSection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            showProfile();
        }
        /// <summary>
        /// Switches to the medical-information panel and records picture_missing as the drafted
        /// claim's form status. A null claim id converts to 0. An empty or non-numeric id throws
        /// after the panels have already switched, and the catch hides that.
        /// </summary>
        public void goToMedicalInfoSection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
                stackPanelPatientInfo.Visibility = Visibility.Collapsed;
                stackPanelMedicalInfo.Visibility = Visibility.Visible;
                AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.picture_missing);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Requests a claim-verification OTP for the phone number held in sendOTPRes. If anything
        /// fails, it returns an empty respSendOtp instead of throwing, so callers must inspect the
        /// response fields.
        /// </summary>
        public async Task<respSendOtp> sendOtpWithMobileNumber()
        {
            var res = new respSendOtp();
            try
            {
                var reqAPI = new reqSendOtp()
                {
                    insurance_company_id = Convert.ToInt32(_insuranceCompanyId),
                    is_claim_verification =1,
                    phone_number = sendOTPRes.phone_number,
                    phone_code = sendOTPRes.phone_code,
                    user_role = 4,
                    phone_id = _commonService.GetMACAddress(),
                    os_type = 3,
                    full_phone_number = _principlePhone
                };
                 res = await _accountservice.SendOtp(reqAPI);
              
            }
            catch (Exception ex)
            {
            }
            return res;
        }

        /// <summary>
        /// Saves the medicine list as a drafted claim on a worker thread. The result decides the
        /// next step: a type_id other than "2" leads to the OTP panel, while "2" goes straight to
        /// document upload.
        /// </summary>
        private void saveUserMedcicineDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var _claimNumberCount = false;
            try
            {
                var req = new reqAddClaimSendOtp();

                // WPF controls may only be read on their own thread, so every field is copied
                // inside Dispatcher.Invoke before the request is sent.
                Dispatcher.Invoke(() =>
                {
                   string insuranceName = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                    // The label prefix is replaced with "0", so "Total Amount : 250" becomes
                    // "0250".
                    req.amount = Convert.ToString(totalAmount.Content).Replace("Total Amount : ", "0");
                    req.doctor_id = _doctorId;

                    req.private_practice = Convert.ToString(cbPrivatePractice.IsChecked);
                    // Private practice is sent as "True" or "False". When it is checked,
                    // hospital_id is forced to "0" whatever hospital was chosen.
                    if (cbPrivatePractice.IsChecked.Value)
                        req.hospital_id = "0";
                    else
                        req.hospital_id = _hospitalId;
                    req.os_type = "3";																				 
                    // The ICD-10 code is the text before the first space, so "J45 Asthma" gives
                    // "J45". Text without a space is used whole.
                    var _index1 = txtICD10.Text.IndexOf(' ');
                    var ICD10Code = string.Empty;
                    if (_index1 == -1)
                    {
                        ICD10Code = txtICD10.Text;
                    }
                    else
                    {
                        ICD10Code = txtICD10.Text.Substring(0, _index1);
                    }
                    req.primary_diagnosis_icd10_code = ICD10Code;
                    req.icd10_code_description = Convert.ToString(txticd10Des.Content);
                    req.icd10_code = ICD10Code;
                    req.drugs = DrugsListForSave();
                    req.phone_id = _commonService.GetMACAddress();
                    req.removedDrugIds = _removedDrugIds;
                    // The employee number is added only when the selected insurer's name contains
                    // "liaison", in any letter case.
                    if (insuranceName.ToLower().Contains("liaison"))
                    {
                        req.employee_number = txtSmartCardNumber.Text;
                    }
                }, DispatcherPriority.Normal);

                // The async lambda becomes a Task. Waiting on it keeps the worker thread busy
                // until the request and the panel changes finish, so RunWorkerCompleted restores
                // the button and loader only after that.
                Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        var _response = await _service.AddPharmacyClaimApiService(req, Convert.ToString(sendOTPRes.drafted_claim_id));
                        // sendOTPRes is replaced by the save response, so its drafted_claim_id,
                        // type_id and phone fields are what later steps such as OTP verification
                        // and uploads use.
                        sendOTPRes = _response;
                        if (!String.IsNullOrWhiteSpace(Convert.ToString(sendOTPRes.drafted_claim_id)))
                        {
                            var _id = Convert.ToString(sendOTPRes.drafted_claim_id);
                            draftedId = Convert.ToInt32(_id);
                            type_id = sendOTPRes.type_id;
                            if (!String.IsNullOrEmpty(_id))
                            {
                                // For claims that need patient confirmation, the four OTP boxes
                                // are cleared and the verification panel with its send, resend and
                                // verify parts is shown.
                                if (sendOTPRes.type_id != "2")
                                {
                                    txtOtp1.Text = String.Empty;
                                    txtOtp2.Text = String.Empty;
                                    txtOtp3.Text = String.Empty;
                                    txtOtp4.Text = String.Empty;
                                    lblotpVerification.Content = "Please enter the 4 digit OTP sent to the patient with Phone Number +" + txtPatientNewMobileNumber.Text;
                                    txtOtp1.Focus();
                                    stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
                                    stackPanelVerifyPatientInfo.Visibility = Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = Visibility.Visible;
                                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Collapsed;
                                    stackPanelVerifyPatientInfoPharmacyClaimsSelection.Visibility = Visibility.Visible;
                                    SubPanelSendOTP.Visibility = Visibility.Collapsed;
                                    SubPanelPhoneNumber.Visibility = Visibility.Visible;
                                    SubPanelOTPCell.Visibility = Visibility.Visible;
                                    SubPanelResndOTP.Visibility = Visibility.Visible;
                                    SubPanelVerifyOTP.Visibility = Visibility.Visible;
                                    ServerScroll.ScrollToTop();
                                }
                                else
                                {
                                    // Type "2" skips OTP and opens the doctor-claim upload panel
                                    // directly, recording form status 4 just as a successful OTP
                                    // check does.
                                    lblClaimNumber.Content = "Claim Number:" + _id;
                                    stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
                                    stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
                                    stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
                                    stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                                    stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = Visibility.Collapsed;
                                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Visible;
                                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                                    ServerScroll.ScrollToTop();
                                }
                            }
                            // When the server has repriced drugs, the new prices are stored in
                            // _updatesForMedList and written to the local database, so later local
                            // searches show the updated prices.
                            if (Convert.ToBoolean(sendOTPRes.is_price_updated))
                            {
                                _updatesForMedList = sendOTPRes.drugs_new_prices;
                                updatePriceOnLocalDb();
                            }
                        }
                        else
                        {
                            // A response without a drafted claim id is a failure. Its first
                            // message is shown, and an authentication-error message sends the user
                            // back to the main window.
                            MessageBox.Show(Convert.ToString(sendOTPRes.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            if (sendOTPRes.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }
                }, DispatcherPriority.Normal).Wait();
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Dims the page, shows the loader and disables the button before the save worker starts,
        /// which stops a second save while one is running. A new worker is created on every click,
        /// and its completed handler undoes these changes.
        /// </summary>
        private void btnProceedMedicine_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            loader.Visibility = Visibility.Visible;
            btnProceedMedicine.IsEnabled = false;
            mainGrid.Opacity = 0.3;
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(saveUserMedcicineDataWorker_ProgressChanged);
            backgroundWorker.DoWork += new DoWorkEventHandler(saveUserMedcicineDataWorker_DoWork);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(saveUserMedcicineDataWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
        private void btnResnedOtp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            updateNumberAndProceed();
        }
        private void saveUserMedcicineDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. Focus moves to the first OTP box for the
        /// case where the OTP panel was just shown.
        /// </summary>
        private void saveUserMedcicineDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            btnProceedMedicine.IsEnabled = true;
            mainGrid.Opacity = 1;
            txtOtp1.Focus();
        }

        /// <summary>
        /// Converts each row of the medicine table into the API's drug format. Display strings
        /// become enum codes: spaces turn into underscores, and for food instruction "/" is also
        /// removed, before Enum.Parse. A row whose text matches no enum name throws, and the rows
        /// built so far are returned.
        /// </summary>
        public List<reqDrugsSave> DrugsListForSave()
        {
            var listChecker = (List<addMedicineIntoTable>)listMedicine.ItemsSource;
            var list = new List<reqDrugsSave>();
            try
            {
                for (int i = 0; i < listChecker.Count; i++)
                                {
                    string formulation = listChecker[i].formulation.Replace(" ", "_");
                    var result = (int)Enum.Parse(typeof(EnumMedicineFormParams), formulation);
                    var _enumFormParams = (EnumMedicineFormParams)Enum.Parse(typeof(EnumMedicineFormParams), formulation);
                    var _foodInstruction = listChecker[i].foodInstruction.Replace(" ", "_").Replace("/", "");
                    var result1 = (int)Enum.Parse(typeof(EnumMedicineFoodInstructions), _foodInstruction);
                    var _frequency = listChecker[i].frequency.Replace(" ", "_");
                    var result2 = (int)Enum.Parse(typeof(EnumMedicineFrequncy), _frequency);
                    // Repetition cycle labels map to day counts: "2 weeks" gives "14", "4 weeks"
                    // gives "28" and "30 days" gives "30". Any other label gives "0".
                    var sup_fre_code = listChecker[i].repetitionCycle;
                    var sup_fre_id = "0";
                    if (sup_fre_code == "2 weeks")
                        sup_fre_id = "14";
                    else if (sup_fre_code == "4 weeks")
                        sup_fre_id = "28";
                    else if (sup_fre_code == "30 days")
                        sup_fre_id = "30";
                    else
                        sup_fre_id = "0";
                    var reqClaim = new reqDrugsSave()
                    {
                        type = "1",
                        duration = listChecker[i].duration.Split()[0],
                        food_instruction = Convert.ToString(result1),
                        frequency = result2.ToString(),
                        form = result.ToString(),
                        drug_name = listChecker[i].name,
                        drug_id = listChecker[i].drug_id,
                        dosage = listChecker[i].dosage,
                        price = listChecker[i].price,
                        pharmacy_quantity = listChecker[i].quantity,
                        supplying_frequency = listChecker[i].supplyingFrequency,
                        repetition_cycle = sup_fre_id
                    };
                    list.Add(reqClaim);
                }
            }
            catch (Exception ex)
            {
            }
            return list;
        }

        /// <summary>
        /// Same worker setup as the save button, but for OTP verification. The previous
        /// verification message is cleared first, so a new result is not mixed with an old one.
        /// </summary>
        private async void btnProccedOtp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            lblVerfyOtpMessage.Content = string.Empty;
            loader.Visibility = Visibility.Visible;
            btnVerifyOTP.IsEnabled = false;
            mainGrid.Opacity = 0.3;
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(verifyOtpWorker_ProgressChanged);
            backgroundWorker.DoWork += new DoWorkEventHandler(verifyOtpWorker_DoWork);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(verifyOtpWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Lets Enter in the OTP boxes start verification exactly as the button does. Other keys
        /// are ignored.
        /// </summary>
        private async void btnProccedOtp_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    lblVerfyOtpMessage.Content = string.Empty;
                    loader.Visibility = Visibility.Visible;
                    btnVerifyOTP.IsEnabled = false;
                    mainGrid.Opacity = 0.3;
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(verifyOtpWorker_ProgressChanged);
                    backgroundWorker.DoWork += new DoWorkEventHandler(verifyOtpWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(verifyOtpWorker_RunWorkerCompleted);
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Verifies the OTP against the drafted claim id from the save step. The four OTP boxes are
        /// joined in order, so "1", "2", "3", "4" gives "1234". The patient details are read on the
        /// UI thread alongside them.
        /// </summary>
        private void verifyOtpWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var req = new reqClaimVerifyOtp();
                Dispatcher.Invoke(() =>
                {
                    req.auth_code = txtOtp1.Text + txtOtp2.Text + txtOtp3.Text + txtOtp4.Text;
                    req.dob = txtPatientDob.Text;
                    req.full_phone_number = txtPatientNewMobileNumber.Text;
                    req.gender = cmbPatientGender.Text;
                    req.patient_name = txtPatientName.Text;
                    req.phone_id = _commonService.GetMACAddress();
                }, DispatcherPriority.Normal);
                Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        var did = Convert.ToString(sendOTPRes.drafted_claim_id);
                        var _result = await _service.VerifyClaimApiService(req, _token, did);
                        var status = _result.code;
                        // Code "200" moves on to the pharmacy-claim upload panel and records form
                        // status 4. Code "1400" shows the invalid-OTP toast. Any other code shows
                        // the server's first message.
                        if (status == "200")
                        {
                            lblClaimNumber.Content = "Claim Number:" + did;
                            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
                            stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
                            stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
                            stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Visible;
                            stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Collapsed;
                            AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                            ServerScroll.ScrollToTop();
                        }
                        else if (status == "1400")
                        {
                            notifier.ShowError(_customMsz.invalid_otp, options);
                        }
                        else 
                        {
                               var _msz = _result.messages[0];
                            try
                            {
                                notifier.ShowError(_msz, options);
                            }
                            catch (Exception ex)
                            {

                            }
                            // An authentication-error message ends the session by opening the main
                            // window.
                            if (_result.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                    }
                }, DispatcherPriority.Normal).Wait();
            }
            catch (Exception ex)
            { }
        }
        private void verifyOtpWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        private void verifyOtpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            btnVerifyOTP.IsEnabled = true;
            mainGrid.Opacity = 1;
        }
        /// <summary>
        /// Returns true when the number should be rejected. The length rule is applied only when
        /// the text matches _regex: a match must be exactly 12 characters, or a message box is
        /// shown. Text that does not match returns false.
        /// </summary>
        public bool checkPhoneNumber()
        {
            var _isWrong = false;
            try
            {
                if (_regex.IsMatch(txtPatientNewMobileNumber.Text))
                {
                    if (txtPatientNewMobileNumber.Text.Length == 12)
                    { }
                    else
                    {
                        MessageBox.Show(_customMsz.invalid_phone_number, "Invalid phone number", MessageBoxButton.OK, MessageBoxImage.Stop);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            { }
            return _isWrong;
        }
        private void btnClearMedicine_Click(object sender, EventArgs e)
        {
            clearMedicinePopupFields();
        }
        /// <summary>
        /// Runs the local medicine search on the UI thread, because it reads txtMedicineName and
        /// sets the list box's items.
        /// </summary>
        private void TASearchMedicine_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(async () =>
            {
                try
                {
                    getMedicinesSearchDataFromLocal();
                }
                catch (Exception ex)
                { }
            }, DispatcherPriority.Normal);
        }
        /// <summary>
        /// _isMedicineSearch is set when a suggestion is picked. That selection writes the chosen
        /// name into the text box, and this flag stops the write from starting a new search. The
        /// flag is reset after skipping one change.
        /// </summary>
        private void txtMedicineName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!_isMedicineSearch)
                {
                    TASearchMedicine.TextChanged();
                }
                else
                {
                    _isMedicineSearch = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Searches the local drug table once more than two characters are typed. The match ignores
        /// case, checks the name or brand name, and keeps only the selected insurer's drugs. At
        /// most 50 results are shown.
        /// </summary>
        private void getMedicinesSearchDataFromLocal()
        {
            try
            {
                var _medicines = new List<Drugs>();
                int insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0, count = 10;
                if (txtMedicineName.Text.Length > 2)
                {
                    using (var db = new SQLiteDBContext())
                    {
                        var drg = db.Drugs.Where(d => (d.name.ToLower().Contains(txtMedicineName.Text.ToLower()) || d.brand_name.ToLower().Contains(txtMedicineName.Text.ToLower())) && d.insurance_company_id == insCompanyId).Distinct().ToList();

                        for (int i = 0; i < drg.Count; i++)
                        {
                            Drugs listData = new Drugs();
                            listData.brand_name = drg[i].brand_name;
                            listData.dosage_units = drg[i].dosage_units;
                            listData.drug_id = drg[i].drug_id;
                            listData.id = drg[i].id;
                            listData.insurance_company_id = drg[i].insurance_company_id;
                            listData.insurance_company_name = drg[i].insurance_company_name;
                            listData.local_agent = drg[i].local_agent;
                            listData.manufacturer_company = drg[i].manufacturer_company;
                            listData.name = drg[i].name;
                            listData.pharmacy_price = drg[i].pharmacy_price;
                            listData.user_id = drg[i].user_id;
                            _medicines.Add(listData);
                        }

                        if (drg.Count > 50)
                            count = 50;
                        else
                            count = drg.Count;
                        listBoxMedicineName.ItemsSource = _medicines.GetRange(index, count);
                    }
                }
                else
                {
                    listBoxMedicineName.ItemsSource = "";
                }
                // count stays 10 when the text is too short, so the API fallback runs only when a
                // local search of three or more characters found nothing.
                if (count == 0)
                {
                    getMedicineAPISearchFromLiveDB();
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fallback search: the API returns related terms, and these are lowercased and joined into
        /// a full-text MATCH expression such as "abc OR xyz". That expression is run against
        /// DrugsFTS for the insurer, sorted by rank, and at most 10 results are shown.
        /// </summary>
        private async void getMedicineAPISearchFromLiveDB()
        {
            try
            {
                resSearchMedicine resMedicine = new resSearchMedicine();
                reqSearchMedicine reqSearchMedicine = new reqSearchMedicine();
                int insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0, count = 10;

                if (txtMedicineName.Text.Length > 2)
                {
                    reqSearchMedicine.search = txtMedicineName.Text;
                    resMedicine = await _service.searchMedicineAPI(reqSearchMedicine);
                    string[] Apis = new string[resMedicine.body.Count];

                    for (int i = 0; i < resMedicine.body.Count; i++)
                    {
                        Apis[i] = resMedicine.body[i].ToString().ToLower();
                    }

                    var result = string.Join(" OR ", Apis);

                    using (var db = new SQLiteDBContext())
                    {
                        // FromSqlRaw turns {0} and {1} into database parameters, so the joined
                        // terms are passed as a value rather than built into the SQL text.
                        var drg = db.DrugsFTS.FromSqlRaw("Select RowId, drug_id, name, brand_name, pharmacy_price, insurance_company_id, user_id from DrugsFTS where name MATCH {0} And insurance_company_id = {1} ORDER BY Rank", result, insCompanyId).Distinct().ToList();

                        if (drg.Count > 10)
                            count = 10;
                        else
                            count = drg.Count;

                        listBoxMedicineName.ItemsSource = drg.GetRange(index, count);
                    }
                }
                else
                {
                    listBoxMedicineName.ItemsSource = "";
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fills the medicine form from either result type, because the list may hold Drugs from
        /// the local search or DrugsFTS from the fallback. After filling the form, it recalculates
        /// quantity, total price and dosage.
        /// </summary>
        private void listBoxMedicineName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxMedicineName.SelectedItem != null)
                {
                    // Set before txtMedicineName.Text is assigned, so the text-changed handler
                    // skips the search that assignment would otherwise start.
                    _isMedicineSearch = true;
                    var type = ((object)listBoxMedicineName.SelectedItem).GetType();
                    if(type.Name == "Drugs")
                    {
                        var _drugs = (Drugs)listBoxMedicineName.SelectedItem;
                        _medicineName = _drugs.brand_name;
                        txtMedicineName.Text = _drugs.brand_name;
                        txtAddPrice.Text = _drugs.pharmacy_price;
                        drugId = _drugs.drug_id;
                    }
                    else
                    {
                        var _drugs = (DrugsFTS)listBoxMedicineName.SelectedItem;
                        _medicineName = _drugs.brand_name;
                        txtMedicineName.Text = _drugs.brand_name;
                        txtAddPrice.Text = _drugs.pharmacy_price;
                        drugId = _drugs.drug_id;
                    }
                    
                    lblError.Content = string.Empty;
                    // Clearing ItemsSource closes the suggestion list. The form fields are already
                    // filled from the selected item.
                    listBoxMedicineName.ItemsSource = "";
                    calculateQuentity();
                    calculateTotalPriceAndDoasage();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Takes the first selected doctor and stores its id in _doctorId, which the claim save
        /// request sends. It then hides the suggestion list.
        /// </summary>
        private void listBoxDoctor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxDoctor.SelectedItem != null)
                {
                    resDoctorProgressiveSearch _doctors = new resDoctorProgressiveSearch();
                    var selectedItems = listBoxDoctor.SelectedItems;
                    _doctors = selectedItems.Cast<resDoctorProgressiveSearch>().First();
                    txtDoctorName.Text = _doctors.text;
                    txtDoctorPhoneCode.Content = "+" + _doctors.phone_code + "        ";
                    txtDoctorPhoneNumber.Content = _doctors.phone_number;
                    _doctorId = Convert.ToString(_doctors.id);
                    listBoxDoctor.ItemsSource = "";
                    bdrlistBoxDoctor.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Each keystroke only notifies TASearchDoctors. The search itself runs from the
        /// TASearchDoctors_Idled handler.
        /// </summary>
        private async void txtDoctorName_TextChanged(object sender, EventArgs e)
        {
            TASearchDoctors.TextChanged();
        }
        /// <summary>
        /// Marshals SearchDoctors onto the UI thread so it can read and update the doctor controls.
        /// </summary>
        private void TASearchDoctors_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SearchDoctors();
            });
        }
    }
}
