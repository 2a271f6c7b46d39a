/*
 * Drives the medical-information and OTP steps of the add-claim page: the benefits and image
 * popups, switching between form panels, saving the medicine list as a draft claim, verifying the
 * patient's OTP, and the medicine and doctor search boxes. The draft claim id in sendOTPRes is
 * shared state. The save step replaces sendOTPRes, and the image-upload, form-status and
 * OTP-verify steps read its drafted_claim_id afterwards, so the save must have succeeded first.
 * Save and verify each run on a fresh BackgroundWorker that copies control values on the UI
 * thread, awaits the API call there, and then restores the busy UI when it completes. Medicine
 * search tries the local SQLite table first and falls back to an API-assisted full-text query only
 * when nothing matches locally.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;
using SelsaVel.SqlLiteDB;
using MaterialDesignThemes.Wpf;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {

        /// <summary>
        /// Only insuranceBenefitsList entries from index 3 onward are shown. Index 3 goes to the
        /// first panel, index 4 to the second and every later index to the third; for example, 7
        /// entries put one label in each of the first two panels and two in the third. With 4 or
        /// fewer entries, the panels for the missing indexes stay empty, and with fewer than 4 all
        /// three are empty, but the popup still opens.
        /// </summary>
        private void openbenefitpopup_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The three brushes are converted once per call and shared by every label built
                // below.
                var bc = new BrushConverter();
                Brush CraftInn = (Brush)bc.ConvertFrom("#ff9980");
                Brush Conditional = (Brush)bc.ConvertFrom("#b3ffd9");
                Brush awaiting = (Brush)bc.ConvertFrom("#ffff99");
                popupShowBenefits.Visibility = Visibility.Visible;
                // The panels are cleared first so that reopening the popup does not append a
                // second copy of every label.
                lstboxBenefits.Children.Clear();
                lstboxBenefits2.Children.Clear();
                lstboxBenefits3.Children.Clear();
                for (var i = 3; i < insuranceBenefitsList.Count; i++)
                {
                    Label bdrBean = new Label();
                    bdrBean.Content = insuranceBenefitsList[i].name;
                    bdrBean.FontSize = 18;
                    bdrBean.FontWeight = FontWeights.SemiBold;
                    bdrBean.FontFamily = new FontFamily("Arial Round");                  
                    // Status 1 and status 2 each get their own brush, and any other status value
                    // falls through to the third brush.
                    bdrBean.Background = insuranceBenefitsList[i].status == 1 ? Conditional : insuranceBenefitsList[i].status == 2 ? awaiting : CraftInn;
                    if (i == 3)
                    {
                        lstboxBenefits.Children.Add(bdrBean);
                    }
                    else if (i == 4)
                    {
                        lstboxBenefits2.Children.Add(bdrBean);
                    }
                    else
                    {
                        lstboxBenefits3.Children.Add(bdrBean);
                    }
                }
                popupShowBenefits.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Visibility and IsOpen are both reset because the opener sets both; the opener sets
        /// Visibility back to Visible each time, so hiding here does not block the next opening.
        /// </summary>
        private void imgButtonBenefitOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupShowBenefits.Visibility = Visibility.Hidden;
                popupShowBenefits.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The clicked hyperlink's Name picks which thumbnail and caption are copied into the
        /// full-size viewer. If no name matches, the viewer keeps whatever source it last had.
        /// </summary>
        private void showImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tag = Convert.ToString(((Hyperlink)sender).Name);
                if (tag == "hyperimgId")
                {
                    imgName.Content = "Membership card photo";
                    imgFullImage.Source = imgId.Source;
                }
                else if (tag == "hyperimgId2")
                {
                    imgName.Content = "Member photo with Membership card";
                    imgFullImage.Source = imgId2.Source;
                }
                else if (tag == "hyperimgId3")
                {
                    imgName.Content = "Member's ID photo: front";
                    imgFullImage.Source = imgId3.Source;
                }
                else if (tag == "hyperimgId4")
                {
                    imgName.Content = "Member's ID photo: back";
                    imgFullImage.Source = imgId4.Source;
                }

                // Only an image whose source text contains apiURL is opened in the viewer.
                // Anything else is handled as not yet uploaded and may lead to the upload picker
                // instead.
                var checkIfApiImage = Convert.ToString(imgFullImage.Source);
                if (checkIfApiImage.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;
                    // The render transform is cast as a group holding the scale at index 1 and the
                    // translation at index 2. Zoom, pan, rotation and the drag origin are reset so
                    // every image opens unzoomed and centred. If the cast fails, the catch
                    // swallows it after the popup is already open.
                    var group = (TransformGroup)imgFullImage.RenderTransform;
                    var xform = (ScaleTransform)group.Children[1];
                    var translate = (TranslateTransform)group.Children[2];
                    xform.ScaleX = 1.0;
                    xform.ScaleY = 1.0;
                    Rotator.Angle = 0;
                    translate.X = 0;
                    translate.Y = 0;
                    origin = new Point(0, 0);
                }
                else
                {
                    popupShowImage.IsOpen = false;
                    // The upload flow starts when any of the four upload slots still holds the
                    // default add-icon bitmap; this is a reference comparison against
                    // bitmapAddIconDefault.
                    if ((imgMembershipUpload4.Source == bitmapAddIconDefault ||
                         imgMembershipUpload3.Source == bitmapAddIconDefault ||
                         imgMembershipUpload2.Source == bitmapAddIconDefault) ||
                        imgMembershipUpload.Source == bitmapAddIconDefault) checkForAddImages(tag);
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Translates a viewer hyperlink name into the matching upload hyperlink name and opens the
        /// upload options for it. This only works once a draft claim id exists; otherwise the user
        /// gets an error toast. An unrecognised name passes an empty string on.
        /// </summary>
        private void checkForAddImages(string parentName)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {
                    string hyperImgUpload = string.Empty;
                    if (parentName == "hyperimgId4")
                    {

                        hyperImgUpload = "hyperImgUploadId4";
                    }
                    else if (parentName == "hyperimgId3")
                    {

                        hyperImgUpload = "hyperImgUploadId3";
                    }
                    else if (parentName == "hyperimgId2")
                    {

                        hyperImgUpload = "hyperImgUploadId2";
                    }
                    else if (parentName == "hyperimgId")
                    {

                        hyperImgUpload = "hyperImgUploadId";
                    }
                    SelectUploadPatientImagesOptions(hyperImgUpload);
                }
                else
                {
                    notifier.ShowError("Please create the template claim first.", options);
                }
            }
            catch (Exception)
            {
            }
        }
        private void imgButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupShowImage.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only IsOpen is cleared here; Visibility is left as it is because openbenefitpopup_click
        /// sets it to Visible again before the next opening.
        /// </summary>
        private void imgButtonBenefitsOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupShowBenefits.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        public void goToPatientInfoSection_Click(object sender, RoutedEventArgs e)
        {
            showProfile();
        }

        /// <summary>
        /// The panels are switched before the status update. A null draft id converts to 0, while a
        /// non-numeric id throws after the switch, and the catch hides that error.
        /// </summary>
        public void goToMedicalInfoSection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelPatientInfo.Visibility = Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = Visibility.Visible;

                AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.picture_missing);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The OTP request uses the phone number and code stored in sendOTPRes plus this device's
        /// identifier; the numeric flags are fixed values sent as-is. If anything throws, the
        /// freshly created, unfilled respSendOtp is returned, so callers always get a non-null
        /// object.
        /// </summary>
        public async Task<respSendOtp> sendOtpWithMobileNumber()
        {
            respSendOtp res = new respSendOtp();
            try
            {
                var req = new reqSendOtp()
                {
                    insurance_company_id = Convert.ToInt32(_insuranceCompanyId),
                    is_claim_verification = 1,
                    phone_number = sendOTPRes.phone_number,
                    phone_code = sendOTPRes.phone_code,
                    user_role = 4,
                    phone_id = _commonService.GetMACAddress(),
                    os_type = 3,
                    full_phone_number = _principlePhone

                };
                res = await _accountservice.SendOtp(req);
            }
            catch (Exception)
            {
            }
            return res;
        }

        private void btnResnedOtp_Click(object sender, RoutedEventArgs e)
        {
            updateNumberAndProceed();
        }

        /// <summary>
        /// The button is disabled and the grid dimmed until
        /// saveUserMedcicineDataWorker_RunWorkerCompleted restores them, which keeps a second save
        /// from starting mid-request. A new worker is created on every click, so handlers from
        /// earlier runs are not reattached to it.
        /// </summary>
        private void btnProceedMedicine_Click(object sender, RoutedEventArgs e)
        {
            loader.Visibility = Visibility.Visible;
            btnProceedMedicine.IsEnabled = false;
            mainGrid.Opacity = 0.3;
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.saveUserMedcicineDataWorker_ProgressChanged);
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.saveUserMedcicineDataWorker_DoWork);
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.saveUserMedcicineDataWorker_RunWorkerCompleted);
            this.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread but touches controls only through two Dispatcher.Invoke calls.
        /// The first call synchronously copies form values into req. The second runs an async
        /// lambda on the UI thread and Waits on the Task it returns, so the worker, and with it
        /// RunWorkerCompleted, finishes only after the API reply has been applied.
        /// </summary>
        private void saveUserMedcicineDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var req = new reqAddClaimSendOtp();
                Dispatcher.Invoke(() =>
                {
                    // A SelectedIndex of -1 throws here, and the outer catch drops the whole save
                    // without sending it.
                    var ins_comp_name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                    // The label prefix is replaced by "0" rather than removed; for example, "Total
                    // Amount : 125.50" becomes "0125.50".
                    req.amount = Convert.ToString(totalAmount.Content).Replace("Total Amount : ", "0");
                    req.doctor_id = _doctorId;
                    req.private_practice = Convert.ToString(cbPrivatePractice.IsChecked);
                    // IsChecked.Value throws if the checkbox reports null. With private practice
                    // checked, hospital id "0" is sent instead of _hospitalId.
                    if (cbPrivatePractice.IsChecked.Value)
                        req.hospital_id = "0";
                    else
                        req.hospital_id = _hospitalId;
                    req.os_type = "3";
                    // The ICD-10 code is the text before the first space: "A00 some description"
                    // gives "A00", and text without a space is used whole.
                    var startIndex = txtICD10.Text.IndexOf(' ');
                    var icd10 = string.Empty;
                    if (startIndex == -1)
                    {
                        icd10 = txtICD10.Text;
                    }
                    else
                    {
                        icd10 = txtICD10.Text.Substring(0, startIndex);
                    }
                    req.primary_diagnosis_icd10_code = icd10;
                    req.icd10_code_description = Convert.ToString(txticd10Des.Content);
                    req.icd10_code = icd10;
                    req.drugs = DrugsListForSave();
                    req.phone_id = _commonService.GetMACAddress();
                    req.removedDrugIds = _removedDrugIds;
                    // The employee number is sent only when the selected insurance company's
                    // lower-cased name contains "liaison".
                    if (ins_comp_name.ToLower().Contains("liaison"))
                    {
                        req.employee_number = txtSmartCardNumber.Text;
                    }
                }, DispatcherPriority.Input);
                Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    try
                    {
                        // sendOTPRes is overwritten by the reply, and the draft id from the
                        // previous reply is sent with the request. The later branches and every
                        // other step that reads drafted_claim_id therefore see the id returned by
                        // this call.
                        sendOTPRes = await _service.AddPharmacyClaimApiService(req, Convert.ToString(sendOTPRes.drafted_claim_id));
                        // A non-blank drafted_claim_id in the reply is the success signal;
                        // otherwise the first server message is shown.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(sendOTPRes.drafted_claim_id)))
                        {
                            var _id = Convert.ToString(sendOTPRes.drafted_claim_id);
                            // Convert.ToInt32 throws on a non-numeric id, which lands in the inner
                            // catch and shows the generic error.
                            draftedId = Convert.ToInt32(_id);
                            type_id = sendOTPRes.type_id;
                            if (!string.IsNullOrEmpty(_id))
                            {
                                // A type_id other than "2" leads to OTP verification: the four
                                // digit boxes are cleared, the prompt names the patient's number,
                                // and the OTP panels are shown. Type "2" skips OTP entirely, shows
                                // the doctor-claim upload panel and records form status 4
                                // directly.
                                if (sendOTPRes.type_id != "2")
                                {
                                    txtOtp1.Text = string.Empty;
                                    txtOtp2.Text = string.Empty;
                                    txtOtp3.Text = string.Empty;
                                    txtOtp4.Text = string.Empty;
                                    lblotpVerification.Content = "Please enter the 4 digit OTP sent to the patient with Phone Number +" + txtPatientNewMobileNumber.Text;

                                    txtOtp1.Focus();
                                    stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                                    stackPanelVerifyPatientInfo.Visibility = Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = Visibility.Visible;
                                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Hidden;

                                    stackPanelVerifyPatientInfoPharmacyClaimsSelection.Visibility = Visibility.Visible;
                                    SubPanelSendOTP.Visibility = Visibility.Hidden;

                                    SubPanelPhoneNumber.Visibility = Visibility.Visible;
                                    SubPanelOTPCell.Visibility = Visibility.Visible;
                                    SubPanelResndOTP.Visibility = Visibility.Visible;
                                    SubPanelVerifyOTP.Visibility = Visibility.Visible;
                                    ServerScroll.ScrollToTop();
                                }
                                else
                                {
                                    lblClaimNumber.Content = "Claim Number:" + _id;
                                    stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
                                    stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                                    stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                                    stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Hidden;
                                    stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = Visibility.Hidden;
                                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Visible;
                                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                                    ServerScroll.ScrollToTop();
                                }
                            }
                            // When the server reports changed prices, the new price list is kept
                            // in _updatesForMedList and written into the local database.
                            if (Convert.ToBoolean(sendOTPRes.is_price_updated))
                            {

                                _updatesForMedList = sendOTPRes.drugs_new_prices;
                                updatePriceOnLocalDb();
                            }
                        }
                        else
                        {
                            // An empty messages list throws here and falls into the inner catch's
                            // generic error. An authentication-error message also sends the user
                            // back to the main window.
                            MessageBox.Show(Convert.ToString(sendOTPRes.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            if (sendOTPRes.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }), DispatcherPriority.Input).Wait();
            }
            catch (Exception)
            {

            }
        }
        private void saveUserMedcicineDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on the UI thread once DoWork has returned. It undoes the busy state set in
        /// btnProceedMedicine_Click and puts focus on the first OTP box.
        /// </summary>
        private void saveUserMedcicineDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnProceedMedicine.IsEnabled = true;
            mainGrid.Opacity = 1;
            txtOtp1.Focus();
        }

        /// <summary>
        /// Turns each row of the medicine table into a save request. Form, food instruction and
        /// frequency texts become enum member names by replacing spaces with underscores, and also
        /// dropping '/' for the food instruction, so "A B/C" becomes "A_BC"; each is then parsed to
        /// its integer value. If Enum.Parse finds no match, it throws and the catch ends the loop,
        /// so the list returned holds only the rows before the failing one. A null ItemsSource
        /// gives an empty list.
        /// </summary>
        public List<reqDrugsSave> DrugsListForSave()
        {
            var res = (List<addMedicineIntoTable>)listMedicine.ItemsSource;
            var list = new List<reqDrugsSave>();
            try
            {
                for (var i = 0; i < res.Count; i++)
                {
                    string formulation = res[i].formulation.Replace(" ", "_");
                    var formulationID = (int)Enum.Parse(typeof(EnumMedicineFormParams), formulation);


                    var instructions = res[i].foodInstruction.Replace(" ", "_").Replace("/", "");
                    var instructionID = (int)Enum.Parse(typeof(EnumMedicineFoodInstructions), instructions);

                    var frequency = res[i].frequency.Replace(" ", "_");
                    var frequencyID = (int)Enum.Parse(typeof(EnumMedicineFrequncy), frequency);

                    // The repetition cycle maps to a day count: "2 weeks" gives 14, "4 weeks"
                    // gives 28, "30 days" gives 30, and any other text gives 0.
                    var supplyFrequency = res[i].repetitionCycle;
                    var supplyFrequencyID = "0";
                    if (supplyFrequency == "2 weeks")
                    {
                        supplyFrequencyID = "14";
                    }
                    else if (supplyFrequency == "4 weeks")
                    {
                        supplyFrequencyID = "28";
                    }
                    else if (supplyFrequency == "30 days")
                    {
                        supplyFrequencyID = "30";
                    }
                    else
                    {
                        supplyFrequencyID = "0";
                    }

                    // Duration keeps only its first whitespace-separated token, so "5 days" is
                    // sent as "5".
                    var medicine = new reqDrugsSave
                    {
                        type = "1",
                        duration = res[i].duration.Split()[0],
                        food_instruction = Convert.ToString(instructionID),
                        frequency = frequencyID.ToString(),
                        form = formulationID.ToString(),
                        drug_name = res[i].name,
                        drug_id = res[i].drug_id,
                        dosage = res[i].dosage,
                        price = res[i].price,
                        pharmacy_quantity = res[i].quantity,
                        supplying_frequency = res[i].supplyingFrequency,
                        repetition_cycle = supplyFrequencyID
                    };
                    list.Add(medicine);
                }
            }
            catch (Exception)
            {

            }
            return list;
        }

        /// <summary>
        /// Starts the same busy-state pattern as the save step, running OTP verification on a new
        /// worker. The previous verification message is cleared first.
        /// </summary>
        private async void btnProccedOtp_Click(object sender, RoutedEventArgs e)
        {
            lblVerfyOtpMessage.Content = string.Empty;
            loader.Visibility = Visibility.Visible;
            btnVerifyOTP.IsEnabled = false;
            mainGrid.Opacity = 0.3;
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.verifyOtpWorker_ProgressChanged);
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.verifyOtpWorker_DoWork);
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.verifyOtpWorker_RunWorkerCompleted);
            this.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Pressing Enter runs exactly the same sequence as btnProccedOtp_Click; other keys are
        /// ignored.
        /// </summary>
        private async void btnProccedOtp_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Enter)
                {
                    lblVerfyOtpMessage.Content = string.Empty;
                    loader.Visibility = Visibility.Visible;
                    btnVerifyOTP.IsEnabled = false;
                    mainGrid.Opacity = 0.3;
                    this.backgroundWorker = new BackgroundWorker();
                    this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.verifyOtpWorker_ProgressChanged);
                    this.backgroundWorker.DoWork += new DoWorkEventHandler(this.verifyOtpWorker_DoWork);
                    this.backgroundWorker.WorkerReportsProgress = true;
                    this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.verifyOtpWorker_RunWorkerCompleted);
                    this.backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies the OTP and patient details on the UI thread, then awaits VerifyClaimApiService
        /// there, passing the draft id from the last save. The worker blocks on Wait until this
        /// finishes. The four boxes are joined in order, so "1", "2", "3" and "4" give the code
        /// "1234".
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
                }, DispatcherPriority.Input);
                Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    try
                    {
                        var _id = Convert.ToString(sendOTPRes.drafted_claim_id);
                        var result = await _service.VerifyClaimApiService(req, _token, _id);
                        var status = result.code;
                        // Code "200" opens the pharmacy-claim upload panel and records form status
                        // 4. Code "1400" shows the invalid-OTP toast, and any other code shows the
                        // first server message.
                        if (status == "200")
                        {
                            lblClaimNumber.Content = "Claim Number:" + _id;
                            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
                            stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                            stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                            stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Visible;
                            stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Hidden;
                            AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                            ServerScroll.ScrollToTop();
                        }
                        else if (status == "1400")
                        {
                            notifier.ShowError(_customMsz.invalid_otp, options);
                        }
                        else
                        {
                            // messages[0] is read outside the small try, so an empty list falls
                            // through to the outer catch's generic message box. Only a failure of
                            // the toast itself is swallowed silently.
                            var _msz = result.messages[0];
                            try
                            {
                                notifier.ShowError(_msz, options);
                            }
                            catch (Exception ex)
                            {
                            }
                            if (result.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }), DispatcherPriority.Input).Wait();
            }
            catch (Exception)
            {

            }
        }
        private void verifyOtpWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on the UI thread after verification and re-enables the verify button disabled by
        /// the click and Enter handlers.
        /// </summary>
        private void verifyOtpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnVerifyOTP.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Returns true when the number is rejected, that is, when it matches _regex but is not 12
        /// characters long, and shows a message in that case. It returns false for everything else,
        /// including when an exception occurs.
        /// </summary>
        public bool checkPhoneNumber()
        {
            var isValid = false;
            try
            {
                if (_regex.IsMatch(txtPatientNewMobileNumber.Text) && (txtPatientNewMobileNumber.Text.Length != 12))
                {
                    MessageBox.Show(_customMsz.invalid_phone_number, "Invalid phone number", MessageBoxButton.OK, MessageBoxImage.Error);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return isValid;
        }

        private void btnClearMedicine_Click(object sender, EventArgs e)
        {
            clearMedicinePopupFields();
        }

        /// <summary>
        /// The local search reads txtMedicineName and replaces the suggestion list's ItemsSource,
        /// so it is dispatched onto the UI thread.
        /// </summary>
        private void TASearchMedicine_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(async () =>
            {
                try
                {
                    getMedicinesSearchDataFromLocal();
                }
                catch (Exception)
                {
                }
            }), DispatcherPriority.Input);
        }

        /// <summary>
        /// _isMedicineSearch is set by listBoxMedicineName_SelectionChanged just before it writes
        /// the chosen name into the box. The TextChanged event caused by that write is consumed
        /// once and resets the flag, so the search is not restarted; typed text is passed on to
        /// TASearchMedicine.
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
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The search starts after 3 or more characters. It does a case-insensitive substring match
        /// on name or brand name, limited to the current insurance company, and shows at most 50
        /// matches. When the text is too short, count stays at 10, so the API fallback runs only
        /// when a real query returns no matches.
        /// </summary>
        private void getMedicinesSearchDataFromLocal()
        {

            try
            {
                var drugGessList = new List<Drugs>();
                var insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0;
                int count = 10;
                if (txtMedicineName.Text.Length > 2)
                {
                    using (var db = new SQLiteDBContext())
                    {

                        var drgGuess = db.Drugs.Where(drg => (drg.name.ToLower().Contains(txtMedicineName.Text.ToLower()) || drg.brand_name.ToLower().Contains(txtMedicineName.Text.ToLower())) && drg.insurance_company_id == insCompanyId).Distinct().ToList();

                        for (int i = 0; i < drgGuess.Count; i++)
                        {
                            // Each match is copied into a new Drugs object holding only the listed
                            // fields, so the list binds to objects that do not depend on the
                            // context disposed below.
                            Drugs tempDrug = new Drugs();
                            tempDrug.brand_name = drgGuess[i].brand_name;
                            tempDrug.dosage_units = drgGuess[i].dosage_units;
                            tempDrug.drug_id = drgGuess[i].drug_id;
                            tempDrug.id = drgGuess[i].id;
                            tempDrug.insurance_company_id = drgGuess[i].insurance_company_id;
                            tempDrug.insurance_company_name = drgGuess[i].insurance_company_name;
                            tempDrug.local_agent = drgGuess[i].local_agent;
                            tempDrug.manufacturer_company = drgGuess[i].manufacturer_company;
                            tempDrug.name = drgGuess[i].name;
                            tempDrug.pharmacy_price = drgGuess[i].pharmacy_price;
                            tempDrug.user_id = drgGuess[i].user_id;
                            drugGessList.Add(tempDrug);
                        }

                        if (drgGuess.Count > 50)
                            count = 50;
                        else
                            count = drgGuess.Count;


                        listBoxMedicineName.ItemsSource = drugGessList.GetRange(index, count);
                    }
                }
                else
                {
                    // An empty string used as ItemsSource yields no items, which clears the
                    // suggestion list.
                    listBoxMedicineName.ItemsSource = "";
                }
                if (count == 0)
                {

                    getMedicineAPISearchFromLiveDB();
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Fallback search: the typed text goes to searchMedicineAPI, and each returned term is
        /// lower-cased and joined with " OR " into an FTS MATCH expression; for example, terms "a"
        /// and "b" give "a OR b". DrugsFTS is then queried for the current insurance company,
        /// ordered by rank, and up to 10 rows are shown. Exceptions are swallowed because this is
        /// an async void method.
        /// </summary>
        private async void getMedicineAPISearchFromLiveDB()
        {
            try
            {
                var resMedicine = new resSearchMedicine();
                var reqSearchMedicine = new reqSearchMedicine();
                var insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0;
                int count = 10;

                if (txtMedicineName.Text.Length > 2)
                {
                    reqSearchMedicine. search = txtMedicineName.Text;
                    resMedicine = await _service.searchMedicineAPI(reqSearchMedicine);
                    string[] Apis = new string[resMedicine.body.Count];

                    for (var i = 0; i < resMedicine.body.Count; i++)
                    {
                        Apis[i] = resMedicine.body[i].ToString().ToLower();
                    }
                    

                    var result = string.Join(" OR ", Apis);
                    using (var db = new SQLiteDBContext())
                    {

                        // The {0} and {1} placeholders in FromSqlRaw are sent as database
                        // parameters, so the joined terms and company id are not spliced into the
                        // SQL text.
                        var drg = db.DrugsFTS
                        .FromSqlRaw("Select RowId, drug_id, name, brand_name, pharmacy_price, insurance_company_id, user_id from DrugsFTS where name MATCH {0} And insurance_company_id = {1} ORDER BY Rank", result, insCompanyId)
                        .Distinct().ToList();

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
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Suggestions come either from the local search (Drugs) or from the full-text fallback
        /// (DrugsFTS), so the runtime type name decides the cast. Clearing ItemsSource afterwards
        /// raises this event again with no selection, which the null check skips. Quantity and
        /// total are recalculated for the newly chosen drug and its price.
        /// </summary>
        private void listBoxMedicineName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxMedicineName.SelectedItem != null)
                {
                    // The flag is set before the text is written so that
                    // txtMedicineName_TextChanged skips the search caused by this write.
                    _isMedicineSearch = true;
                    var getType = listBoxMedicineName.SelectedItem.GetType();
                    if (getType.Name == "Drugs")
                    {
                        var localDrugs = (Drugs)listBoxMedicineName.SelectedItem;
                        _medicineName = localDrugs.brand_name;
                        txtMedicineName.Text = localDrugs.brand_name;
                        txtAddPrice.Text = localDrugs.pharmacy_price;
                        drugId = localDrugs.drug_id;
                    }
                    else
                    {
                        var localDrugs = (DrugsFTS)listBoxMedicineName.SelectedItem;
                        _medicineName = localDrugs.brand_name;
                        txtMedicineName.Text = localDrugs.brand_name;
                        txtAddPrice.Text = localDrugs.pharmacy_price;

                        drugId = localDrugs.drug_id;
                    }
                    lblError.Content = string.Empty;
                    listBoxMedicineName.ItemsSource = "";

                    calculateQuentity();

                    calculateTotalPriceAndDoasage();
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Takes the first selected doctor and fills in the name, phone code and number. The chosen
        /// id is stored in _doctorId, which the save step later sends as doctor_id. The suggestion
        /// list is then emptied and its border hidden; the emptied list raises this event again,
        /// but the null check stops it.
        /// </summary>
        private void listBoxDoctor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            try
            {
                if (listBoxDoctor.SelectedItem != null)
                {
                    var selectedDoctor = new resDoctorProgressiveSearch();
                    var items = listBoxDoctor.SelectedItems as IList;
                    selectedDoctor = items.Cast<resDoctorProgressiveSearch>().First();
                    txtDoctorName.Text = selectedDoctor.text;
                    txtDoctorPhoneCode.Content = "+" + selectedDoctor.phone_code + "        ";
                    txtDoctorPhoneNumber.Content = selectedDoctor.phone_number;
                    _doctorId = Convert.ToString(selectedDoctor.id);
                    listBoxDoctor.ItemsSource = "";
                    bdrlistBoxDoctor.Visibility = Visibility.Hidden;



                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Every edit of the doctor name is passed to TASearchDoctors, including edits made when a
        /// doctor is picked from the list.
        /// </summary>
        private async void txtDoctorName_TextChanged(object sender, EventArgs e)
        {

            TASearchDoctors.TextChanged();
        }
    }
}
