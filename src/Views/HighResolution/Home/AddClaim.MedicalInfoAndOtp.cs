/*
 * Handles the medical-information and OTP steps of the add-claim page, along with the benefits
 * popup and the full-size image preview. The user builds a medicine list in a popup. Medicine
 * names are searched in the local SQLite drug tables, with a fallback to an API-driven full-text
 * search. bindMedicineList renumbers the rows and recomputes the total. Proceeding runs a
 * BackgroundWorker that reads the form through the Dispatcher, posts the drafted claim and stores
 * the reply in the shared sendOTPRes field; that reply's type_id decides whether the OTP panel or
 * the upload panel comes next. OTP verification uses a second worker that reads
 * sendOTPRes.drafted_claim_id, so it depends on the save having run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Data;
using System.Windows.Input;
using System.Threading.Tasks;
using static SelsaVel.Auxiliary.Enum.EnumMedicineFrequncy;
using static SelsaVel.Auxiliary.Enum.EnumMedicineFoodInstructions;
using static SelsaVel.Auxiliary.Enum.EnumMedicineFormParams;
using SelsaVel.Models.Accounts.Otp;
using System.Net.NetworkInformation;
using SelsaVel.Models.Home;
using Microsoft.Win32;
using System.Drawing.Imaging;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using ToastNotifications.Messages;
using ToastNotifications.Core;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.SqlLiteDB;
using System.Windows.Threading;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.Net.Http;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        #region Insurance benefits popup Click Events

        /// <summary>
        /// Click event for opening the insurance benefits popup window.
        /// </summary>
        /// <param name="sender"> Button which raises the click event. </param>
        /// <param name="e"> Collection of event arguments. </param>
        private void openbenefitpopup_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds one brush for each claim status; the ternary below maps status 1 to
                // ValidClaim, status 2 to ApprovalClaim and every other value to InvalidClaim.
                BrushConverter bc = new BrushConverter();
                Brush InvalidClaim = (Brush)bc.ConvertFromString("#ff9980");
                Brush ValidClaim = (Brush)bc.ConvertFromString("#b3ffd9");

                Brush ApprovalClaim = (Brush)bc.ConvertFromString("#ffff99");

                popupShowBenefits.Visibility = System.Windows.Visibility.Visible;
                lstboxBenefits.Children.Clear();
                lstboxBenefits2.Children.Clear();
                lstboxBenefits3.Children.Clear();
                // Entries before index 3 are never shown here. Index 3 goes to the first panel,
                // index 4 to the second, and every later entry to the third. For example, a list
                // of 7 entries puts entry 3 in panel one, entry 4 in panel two, and entries 5 and
                // 6 in panel three. With 3 or fewer entries the popup opens with all panels empty.
                for (int i = 3; i < insuranceBenefitsList.Count; i++)
                {
                    Label label = new Label();
                    label.Content = insuranceBenefitsList[i].name;
                    label.FontSize = 18;
                    label.FontWeight = FontWeights.SemiBold;
                    label.FontFamily = new System.Windows.Media.FontFamily("Arial Round");
                    label.Background = insuranceBenefitsList[i].status == 1 ? ValidClaim : insuranceBenefitsList[i].status == 2 ? ApprovalClaim : InvalidClaim;

                    if (i == 3)
                    {
                        lstboxBenefits.Children.Add(label);
                    }
                    else if (i == 4)
                    {
                        lstboxBenefits2.Children.Add(label);
                    }
                    else
                    {
                        lstboxBenefits3.Children.Add(label);
                    }
                }

                // The popup is opened only after all three panels have been cleared and refilled,
                // so stale labels from an earlier opening never show.
                popupShowBenefits.IsOpen = true;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// click event for closing the insurance benefits popup window.
        /// </summary>
        /// <param name="sender"> Button which raises the click event. </param>
        /// <param name="e"> Collection of event arguments. </param>
        private void imgButtonBenefitOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both hides and closes the popup, whereas imgButtonBenefitsOk_Click only sets
                // IsOpen to false.
                popupShowBenefits.Visibility = System.Windows.Visibility.Hidden;
                popupShowBenefits.IsOpen = false;
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region zoom out and zoom in images

        /// <summary>
        /// Chooses the preview source from the name of the clicked hyperlink. A source whose string
        /// form contains apiURL opens the zoomable preview. Any other source (for example, an empty
        /// slot) closes the preview and may start the upload flow instead. If the name matches none
        /// of the four hyperlinks, imgFullImage keeps whatever source it had before.
        /// </summary>
        private void showImage_Click(object sender, RoutedEventArgs e) //for viewing images on upload documents page
        {
            try
            {
                // The sender must be a Hyperlink; any other sender makes the 'as' cast null, and
                // reading Name then throws into the empty catch.
                String hyperlinkName = Convert.ToString((sender as Hyperlink).Name);
                if (hyperlinkName == "hyperimgId")
                {
                    imgName.Content = "Membership card photo";
                    imgFullImage.Source = imgId.Source;
                }
                else if (hyperlinkName == "hyperimgId2")
                {
                    imgName.Content = "Member photo with Membership card";
                    imgFullImage.Source = imgId2.Source;
                }
                else if (hyperlinkName == "hyperimgId3")
                {
                    imgName.Content = "Member's ID photo: front";
                    imgFullImage.Source = imgId3.Source;
                }
                else if (hyperlinkName == "hyperimgId4")
                {
                    imgName.Content = "Member's ID photo: back";
                    imgFullImage.Source = imgId4.Source;
                }

                var imgArray = Convert.ToString(imgFullImage.Source);

                // Only images already held on the server have a source containing apiURL, so only
                // those are previewed.
                if (imgArray.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;
                    // The image's RenderTransform must be a TransformGroup with a ScaleTransform
                    // at child index 1 and a TranslateTransform at index 2. Scale, rotation,
                    // translation and the shared origin are reset so each preview starts unzoomed
                    // and centred.
                    var transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    var st = (ScaleTransform)transformGroup.Children[1];
                    var translate = (TranslateTransform)transformGroup.Children[2];
                    st.ScaleX = 1;
                    st.ScaleY = 1;
                    Rotator.Angle = 0;
                    translate.X = 0;
                    translate.Y = 0;
                    origin = new Point(0, 0);
                }
                else
                {
                    popupShowImage.IsOpen = false;
                    // The upload option is offered only while at least one of the four upload
                    // slots still shows the default add icon; this is a reference comparison
                    // against bitmapAddIconDefault.
                    if (imgMembershipUpload4.Source == bitmapAddIconDefault || imgMembershipUpload3.Source == bitmapAddIconDefault || imgMembershipUpload2.Source == bitmapAddIconDefault || imgMembershipUpload.Source == bitmapAddIconDefault)
                        checkForAddImages(hyperlinkName);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Maps a preview hyperlink name to the matching upload hyperlink name and opens the upload
        /// options for it. An unrecognised name passes an empty branchName on.
        /// </summary>
        private void checkForAddImages(String parentName)
        {
            try
            {
                String branchName = string.Empty;
                // Uploading needs a drafted claim id, which the medicine save step stores in
                // sendOTPRes.
                if (!string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {

                    if (parentName == "hyperimgId4")
                        branchName = "hyperImgUploadId4";
                    else if (parentName == "hyperimgId3")
                        branchName = "hyperImgUploadId3";
                    else if (parentName == "hyperimgId2")
                        branchName = "hyperImgUploadId2";
                    else if (parentName == "hyperimgId")
                        branchName = "hyperImgUploadId";
                    SelectUploadPatientImagesOptions(branchName);
                }
                else
                {
                    // Without a drafted claim there is nothing to attach images to, so only an
                    // error toast is shown.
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
        #endregion

        #region Patient and Medical section
        public void goToPatientInfoSection_Click(object sender, RoutedEventArgs e)
        {
            showProfile();
        }

        /// <summary>
        /// The panels are switched before the status update, so the medical section is shown even
        /// if the conversion or the status call throws.
        /// </summary>
        public void goToMedicalInfoSection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = System.Windows.Visibility.Hidden;
                stackPanelPatientInfo.Visibility = System.Windows.Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = System.Windows.Visibility.Visible;
                // Convert.ToInt32 turns a null id into 0 and throws on non-numeric text; the throw
                // is caught below.
                AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.picture_missing);
            }
            catch (Exception)
            {

            }


        }
        #endregion


        #region send OTP
        /// <summary>
        /// Resends an OTP to the phone number held in sendOTPRes. On any exception it returns the
        /// freshly created, empty respSendOtp instead of a server reply.
        /// </summary>
        public async Task<respSendOtp> sendOtpWithMobileNumber()
        {
            respSendOtp res = new respSendOtp();

            try
            {
                var msz = sendOTPRes;

                var req = new reqSendOtp();
                // Convert.ToInt32 throws on non-numeric company ids, and that lands in the catch,
                // so the empty response is returned.
                req.insurance_company_id = Convert.ToInt32(_insuranceCompanyId);
                req.is_claim_verification = 1;
                req.phone_number = sendOTPRes.phone_number;
                req.phone_code = sendOTPRes.phone_code;
                req.user_role = 4;
                // The device identifier sent with OTP and claim requests is the value from
                // _commonService.GetMACAddress.
                req.phone_id = _commonService.GetMACAddress();
                req.os_type = 3;
                req.full_phone_number = _principlePhone;
                res = await _accountservice.SendOtp(req);
            }
            catch (Exception)
            {

            }
            return res;
        }
        /// <summary>
        /// Runs on the worker thread, so every control read and write is marshalled to the UI
        /// thread through Dispatcher.Invoke. The first Invoke fills the request synchronously. The
        /// second one sends it and updates the UI.
        /// </summary>
        private void saveUserMedcicineDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool isSendOTPCompleted = false;
            try
            {

                var req = new reqAddClaimSendOtp();

                Dispatcher.Invoke(new Action(() =>
                {
                    // Throws if no insurance company is selected, because SelectedIndex is then
                    // -1.
                    var claimType = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

                    // Replaces the label's prefix with "0", so "Total Amount : 12.50" becomes
                    // "012.50".
                    req.amount = Convert.ToString(totalAmount.Content).Replace("Total Amount : ", "0");
                    req.doctor_id = _doctorId;
                    // Sends "True" or "False" as text. If IsChecked is null, .Value on the next
                    // line throws and the whole save is abandoned in the outer catch.
                    req.private_practice = Convert.ToString(cbPrivatePractice.IsChecked);
                    if (cbPrivatePractice.IsChecked.Value)
                        req.hospital_id = "0";
                    else
                        req.hospital_id = _hospitalId;
                    req.os_type = "3";
                    // The ICD-10 code is the text before the first space, so "J45.9 Asthma" gives
                    // "J45.9"; text with no space is sent whole.
                    int position = txtICD10.Text.IndexOf(' ');

                    string icd10Substring = string.Empty;
                    if (position == -1)
                    {
                        icd10Substring = txtICD10.Text;
                    }
                    else
                    {
                        icd10Substring = txtICD10.Text.Substring(0, position);
                    }

                    req.primary_diagnosis_icd10_code = icd10Substring;
                    req.icd10_code_description = Convert.ToString(txticd10Des.Content);
                    req.icd10_code = icd10Substring;
                    // DrugsListForSave reads listMedicine.ItemsSource, which is why it must run
                    // inside this UI-thread block.
                    req.drugs = DrugsListForSave();
                    req.phone_id = _commonService.GetMACAddress();
                    // Carries the drug ids collected by the edit and delete handlers when a row
                    // was removed or its drug replaced.
                    req.removedDrugIds = _removedDrugIds;
                    // The employee number is sent only when the selected insurance name contains
                    // "liaison", ignoring case.
                    if (claimType.ToLower().Contains("liaison"))
                    {
                        req.employee_number = txtSmartCardNumber.Text;
                    }
                }), DispatcherPriority.Input);

                // Invoke returns the Task from the async lambda, and Wait blocks the worker until
                // the whole reply is handled. That delay keeps RunWorkerCompleted, which hides the
                // loader, from running early. Blocking does not deadlock because the worker is not
                // the UI thread.
                Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    try
                    {

                        // The current drafted id is passed in, and the reply replaces sendOTPRes
                        // entirely, so later steps see only the fields this reply carries.
                        var res = await _service.AddPharmacyClaimApiService(req, Convert.ToString(sendOTPRes.drafted_claim_id));
                        sendOTPRes = res;
                        // A non-empty drafted_claim_id is taken as success. Otherwise the first
                        // server message is shown.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(sendOTPRes.drafted_claim_id)))
                        {
                            string _id = Convert.ToString(sendOTPRes.drafted_claim_id);
                            // A non-numeric id throws here and reaches the catch, which shows the
                            // generic error.
                            draftedId = Convert.ToInt32(_id);
                            type_id = sendOTPRes.type_id;
                            if (!String.IsNullOrEmpty(_id))
                            {
                                // A type_id of "2" skips OTP and goes straight to uploads with the
                                // doctor-claim selection, recording form status 4. Any other type
                                // clears the four OTP boxes and shows the OTP panels.
                                if (sendOTPRes.type_id != "2")
                                {
                                    txtOtp1.Text = string.Empty;
                                    txtOtp2.Text = string.Empty;
                                    txtOtp3.Text = string.Empty;
                                    txtOtp4.Text = string.Empty;
                                    lblotpVerification.Content = "Please enter the 4 digit OTP sent to the patient with Phone Number +" + txtPatientNewMobileNumber.Text;
                                    txtOtp1.Focus();
                                    stackPanelMedicalInfo.Visibility = System.Windows.Visibility.Hidden;
                                    stackPanelVerifyPatientInfo.Visibility = System.Windows.Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = System.Windows.Visibility.Visible;
                                    stackPanelDoctorClaimInstructions.Visibility = System.Windows.Visibility.Hidden;
                                    stackPanelVerifyPatientInfoPharmacyClaimsSelection.Visibility = System.Windows.Visibility.Visible;

                                    SubPanelSendOTP.Visibility = System.Windows.Visibility.Hidden;
                                    SubPanelPhoneNumber.Visibility = System.Windows.Visibility.Visible;
                                    SubPanelOTPCell.Visibility = System.Windows.Visibility.Visible;
                                    SubPanelResndOTP.Visibility = System.Windows.Visibility.Visible;
                                    SubPanelVerifyOTP.Visibility = System.Windows.Visibility.Visible;
                                    ServerScroll.ScrollToTop();
                                }
                                else
                                {
                                    lblClaimNumber.Content = "Claim Number:" + _id;
                                    stackPanelUploadPrescriptionInfo.Visibility = System.Windows.Visibility.Visible;
                                    stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                                    stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                                    stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = System.Windows.Visibility.Hidden;
                                    stackPanelUploadDocumentsDoctorClaimSelection.Visibility = System.Windows.Visibility.Visible;
                                    stackPaneluploadDocuments.Visibility = System.Windows.Visibility.Hidden;
                                    stackPanelDoctorClaimInstructions.Visibility = System.Windows.Visibility.Visible;
                                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                                    ServerScroll.ScrollToTop();
                                }

                            }

                            // When the server reports changed prices, the new prices are kept and
                            // written to the local drug database.
                            if (Convert.ToBoolean(sendOTPRes.is_price_updated))
                            {
                                _updatesForMedList = sendOTPRes.drugs_new_prices;
                                updatePriceOnLocalDb();
                            }
                        }
                        else
                        {
                            // An empty messages list makes this indexing throw, which the catch
                            // below turns into the generic error box.
                            System.Windows.MessageBox.Show(Convert.ToString(sendOTPRes.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                            // An authentication error sends the user back to the main window after
                            // the message is shown.
                            if (sendOTPRes.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }




                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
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
        /// Runs after DoWork returns. Because that method waits for the reply, the loader is
        /// cleared only after the UI has moved on; the focus call then puts the cursor in the first
        /// OTP box.
        /// </summary>
        private void saveUserMedcicineDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnProceedMedicine.IsEnabled = true;
            mainGrid.Opacity = 1;
            txtOtp1.Focus();
        }

        /// <summary>
        /// Builds the list of drugs to be saved with the claim
        /// </summary>
        /// <returns> Drugs list will be returned </returns>
        public List<reqDrugsSave> DrugsListForSave()
        {
            // A null ItemsSource makes medicine.Count throw inside the try, so an empty list is
            // returned. Any other ItemsSource type throws from this cast, outside the try.
            var medicine = (List<addMedicineIntoTable>)listMedicine.ItemsSource;
            List<reqDrugsSave> workerDataList = new List<reqDrugsSave>();
            try
            {
                for (int i = 0; i < medicine.Count; i++)
                {
                    var foodIns = medicine[i].foodInstruction.Replace(" ", "_");
                    var formulation = medicine[i].formulation.Replace(" ", "_");
                    // Display texts become enum member names by replacing spaces with underscores,
                    // so "A B" parses as A_B. Enum.Parse throws on an unknown name; the catch then
                    // returns only the drugs already added before the failing row.
                    int form = (int)Enum.Parse(typeof(EnumMedicineFormParams), formulation);
                    EnumMedicineFormParams _form1 = (EnumMedicineFormParams)Enum.Parse(typeof(EnumMedicineFormParams), formulation);
                    // The food instruction also drops "/" before parsing, unlike the formulation
                    // and frequency texts.
                    var foodInc = medicine[i].foodInstruction.Replace(" ", "_").Replace("/", "");
                    int foodInstruction = (int)Enum.Parse(typeof(EnumMedicineFoodInstructions), foodInc);
                    var freque = medicine[i].frequency.Replace(" ", "_");
                    int frequency = (int)Enum.Parse(typeof(EnumMedicineFrequncy), freque);
                    var suppliedFrequnec = medicine[i].repetitionCycle;
                    // Converts the repetition cycle to days: "2 weeks" is 14, "4 weeks" is 28, "30
                    // days" is 30, and anything else, including empty, is "0".
                    string suppliedFrequency = "0";
                    if (suppliedFrequnec == "2 weeks")
                        suppliedFrequency = "14";
                    else if (suppliedFrequnec == "4 weeks")
                        suppliedFrequency = "28";
                    else if (suppliedFrequnec == "30 days")
                        suppliedFrequency = "30";
                    else
                        suppliedFrequency = "0";

                    // Only the first word of the duration is sent, so "7 days" gives "7". Enum
                    // values are sent as their integer strings.
                    var reqDrugsSave = new reqDrugsSave()
                    {
                        type = "1",
                        duration = medicine[i].duration.Split()[0],
                        food_instruction = Convert.ToString(foodInstruction),
                        frequency = frequency.ToString(),
                        form = form.ToString(),
                        drug_name = medicine[i].name,
                        drug_id = medicine[i].drug_id,
                        dosage = medicine[i].dosage,
                        price = medicine[i].price,
                        pharmacy_quantity = medicine[i].quantity,
                        supplying_frequency = medicine[i].supplyingFrequency,
                        repetition_cycle = suppliedFrequency
                    };
                    workerDataList.Add(reqDrugsSave);
                }

            }
            catch (Exception)
            {
            }
            return workerDataList;
        }
        /// <summary>
        /// Each click replaces the shared backgroundWorker field with a new worker. The verify
        /// button is disabled until RunWorkerCompleted re-enables it.
        /// </summary>
        private async void btnProccedOtp_Click(object sender, RoutedEventArgs e)
        {
            lblVerfyOtpMessage.Content = string.Empty;
            loader.Visibility = Visibility.Visible;
            btnVerifyOTP.IsEnabled = false;
            mainGrid.Opacity = .3;
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(verifyOtpWorker_ProgressChanged);
            backgroundWorker.DoWork += new DoWorkEventHandler(verifyOtpWorker_DoWork);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(verifyOtpWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Pressing Enter starts the same verification as clicking the button.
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
                    mainGrid.Opacity = .3;
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(verifyOtpWorker_ProgressChanged);
                    backgroundWorker.DoWork += new DoWorkEventHandler(verifyOtpWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(verifyOtpWorker_RunWorkerCompleted);
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Reads the four OTP boxes and the patient fields on the UI thread, then verifies them
        /// against the drafted claim held in sendOTPRes.
        /// </summary>
        private void verifyOtpWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var req = new reqClaimVerifyOtp();

                Dispatcher.Invoke(new Action(() =>
                {

                    // The code is the four boxes joined in order, so "1", "2", "3" and "4" give
                    // "1234".
                    req.auth_code = txtOtp1.Text + txtOtp2.Text + txtOtp3.Text + txtOtp4.Text;
                    req.dob = txtPatientDob.Text;
                    req.full_phone_number = txtPatientNewMobileNumber.Text;
                    req.gender = cmbPatientGender.Text;
                    req.patient_name = txtPatientName.Text;
                    req.phone_id = _commonService.GetMACAddress();

                }), DispatcherPriority.Input);

                // The async lambda runs as an async void Action and is not waited on, so DoWork
                // returns once the request has started. The reply is handled later on the UI
                // thread.
                Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        string id = Convert.ToString(sendOTPRes.drafted_claim_id);
                        var res = await _service.VerifyClaimApiService(req, _token, id);
                        string status = res.code;
                        // Code "200" moves to uploads with the pharmacy-claim selection and
                        // records form status 4. Code "1400" shows the invalid-OTP toast. Any
                        // other code shows the first server message.
                        if (status == "200")
                        {
                            lblClaimNumber.Content = "Claim Number:" + id;
                            stackPanelUploadPrescriptionInfo.Visibility = System.Windows.Visibility.Visible;
                            stackPanelVerifyPatientInfo.Visibility = System.Windows.Visibility.Hidden;
                            stackPanelMedicalInfo.Visibility = System.Windows.Visibility.Hidden;
                            stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = System.Windows.Visibility.Visible;
                            stackPanelUploadDocumentsDoctorClaimSelection.Visibility = System.Windows.Visibility.Hidden;
                            AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), 4);
                            ServerScroll.ScrollToTop();
                        }
                        else if (status == "1400")
                        {
                            notifier.ShowError(_customMsz.invalid_otp, options);
                        }
                        else
                        {
                            string _msz = res.messages[0];

                            try
                            {
                                notifier.ShowError(_msz, options);
                            }
                            catch (Exception ex)
                            {

                            }

                            // An authentication error returns the user to the main window.
                            if (res.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }), DispatcherPriority.Input);



            }
            catch (Exception)
            {

            }
        }

        private void verifyOtpWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Removes the loader and dimming and re-enables the verify button, whatever the outcome of
        /// DoWork.
        /// </summary>
        private void verifyOtpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            loader.Visibility = Visibility.Hidden;
            btnVerifyOTP.IsEnabled = true;
            mainGrid.Opacity = 1;
        }
        #endregion

        #region Upload Documents Section
        /// <summary>
        /// Returns true, after showing an error box, only when the number matches _regex and is not
        /// exactly 12 characters long. Text that does not match the regex returns false, as does a
        /// thrown exception.
        /// </summary>
        public bool checkPhoneNumber()
        {
            bool isInValidNumber = false;
            try
            {


                if (_regex.IsMatch(txtPatientNewMobileNumber.Text))
                {
                    if (txtPatientNewMobileNumber.Text.Length != 12)
                    {
                        System.Windows.MessageBox.Show(_customMsz.invalid_phone_number, "Invalid phone number", MessageBoxButton.OK, MessageBoxImage.Error);
                        return true;

                    }
                }


            }
            catch (Exception)
            {

            }
            return isInValidNumber;
        }
        #endregion
        #region Medicine section
        private void btnClearMedicine_Click(object sender, EventArgs e)
        {
            clearMedicinePopupFields();
        }

        /// <summary>
        /// The quantity to supply: the dosage, times the doses a day of the frequency, times the days of the duration.
        /// </summary>
        public void calculateQuentity()
        {
            try
            {
                // Empty dosage counts as 0. For example, dosage 2, a frequency whose enum value is
                // 3, and duration "7 days" give 2 × 3 × 7 = 42. Unparseable input leaves the
                // quantity box unchanged.
                int dosage = String.IsNullOrWhiteSpace(txtDosage.Text) ? 0 : Convert.ToInt32(txtDosage.Text);
                // The enum's integer value is used as the number of doses a day.
                int dosesADay = (int)Enum.Parse(typeof(EnumMedicineFrequncy), Convert.ToString(cmbFrequency.SelectedValue).Replace(" ", "_"));
                int days = Convert.ToInt32(Convert.ToString(cmbDuration.SelectedValue).Split()[0]);
                txtTotalMedicineQuantity.Text = Convert.ToString(dosage * dosesADay * days);
            }
            catch (Exception)
            {
            }
        }

        private void btnAddMedicine_Click(object sender, RoutedEventArgs e)
        {
            clearMedicinePopupFields();
            // A local id of 0 matches no row, because bindMedicineList numbers rows from 1, so the
            // popup adds a new row.
            isMedicineLocalId = 0;
            showMedicinePopup("Add Medicine", "Add", Visibility.Collapsed);
            txtMedicineName.Focus();
        }

        private void btnEditMedicine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked button's DataContext is the row being edited; its local id tells
                // btnAddMedicineToTable_Click which row to update.
                var medicine = (addMedicineIntoTable)((Button)sender).DataContext;
                isMedicineLocalId = medicine.id;
                // Setting this flag before changing txtMedicineName stops the TextChanged handler
                // from starting a search for the loaded name.
                _isMedicineSearch = true;
                txtMedicineName.Text = medicine.name;
                _medicineName = medicine.name;
                drugId = medicine.drug_id;
                txtAddPrice.Text = medicine.price;
                cmbFormulation.SelectedValue = medicine.formulation;
                txtDosage.Text = medicine.dosage;
                cmbFrequency.SelectedValue = medicine.frequency;
                cmbDuration.SelectedValue = medicine.duration;
                cmbFoodInstructions.SelectedValue = medicine.foodInstruction;
                cmbSupplyingfrequency.SelectedValue = medicine.supplyingFrequency;
                cmbRepetitioncycle.SelectedValue = medicine.repetitionCycle;
                txtTotalMedicineQuantity.Text = medicine.quantity;
                showMedicinePopup("Edit Medicine", "Update", Visibility.Visible);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The cancel argument sets the visibility of the update-button panel: collapsed for
        /// adding, visible for editing.
        /// </summary>
        private void showMedicinePopup(string header, string button, Visibility cancel)
        {
            lblError.Content = string.Empty;
            lblMedicineHeader.Content = header;
            btnAddMedicine.Content = button;
            stackPanelUpdateMedicineBtn.Visibility = cancel;
            popupAddMedicine.IsOpen = true;
            mainGrid.Opacity = 0.3;
        }

        private void btnAddMedicineToTable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The name must still equal the one picked from the search list; typing after
                // picking fails this check until a drug is picked again.
                if (String.IsNullOrWhiteSpace(drugId) || txtMedicineName.Text != _medicineName)
                    lblError.Content = "Please select the medicine from the list.";
                else if (String.IsNullOrWhiteSpace(txtDosage.Text) || cmbFormulation.SelectedIndex < 0 || cmbFrequency.SelectedIndex < 0 || cmbDuration.SelectedIndex < 0 || cmbFoodInstructions.SelectedIndex < 0)
                    lblError.Content = "Please fill in the formulation, dosage, frequency, duration and food instruction.";
                else if (!int.TryParse(txtTotalMedicineQuantity.Text, out int quantity) || quantity <= 0)
                    lblError.Content = "Please enter the quantity.";
                else
                {
                    // The list is created lazily on the first add.
                    addMedicineGridDataInfo = addMedicineGridDataInfo ?? new List<addMedicineIntoTable>();
                    // When a row is found by local id it is updated in place; otherwise a new row
                    // is appended.
                    var medicine = addMedicineGridDataInfo.FirstOrDefault(x => x.id == isMedicineLocalId);
                    if (medicine == null)
                    {
                        medicine = new addMedicineIntoTable { notes = "" };
                        addMedicineGridDataInfo.Add(medicine);
                    }
                    else if (medicine.drug_id != drugId)
                        _removedDrugIds.Add(medicine.drug_id);
                    medicine.drug_id = drugId;
                    medicine.name = _medicineName;
                    medicine.price = txtAddPrice.Text;
                    medicine.formulation = cmbFormulation.Text;
                    medicine.dosage = txtDosage.Text;
                    medicine.frequency = cmbFrequency.Text;
                    medicine.duration = cmbDuration.Text;
                    medicine.foodInstruction = cmbFoodInstructions.Text;
                    medicine.supplyingFrequency = cmbSupplyingfrequency.Text;
                    medicine.repetitionCycle = cmbRepetitioncycle.Text;
                    medicine.quantity = txtTotalMedicineQuantity.Text;
                    bindMedicineList();
                    closePopup_click(sender, e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deleting also records the drug id so the next save sends it in removedDrugIds.
        /// </summary>
        private void btnDeleteMedicine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.Windows.MessageBox.Show(_customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var medicine = (addMedicineIntoTable)((Button)sender).DataContext;
                    addMedicineGridDataInfo.Remove(medicine);
                    _removedDrugIds.Add(medicine.drug_id);
                    bindMedicineList();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the claim's medicines, numbered, and their total amount.
        /// </summary>
        private void bindMedicineList()
        {
            // Renumbers rows 1 to n after every change, so each row's id matches its position and
            // can be found again when editing.
            for (int i = 0; i < addMedicineGridDataInfo.Count; i++)
                addMedicineGridDataInfo[i].id = i + 1;
            // ItemsSource is set to null first because the same list instance is reassigned;
            // without that the view would not refresh.
            listMedicine.ItemsSource = null;
            listMedicine.ItemsSource = addMedicineGridDataInfo;
            double total = addMedicineGridDataInfo.Sum(x => (string.IsNullOrWhiteSpace(x.price) ? 0 : Convert.ToDouble(x.price)) * Convert.ToDouble(x.quantity));
            totalAmount.Content = "Total Amount : " + total.ToString("0.00");
        }

        private void closePopup_click(object sender, RoutedEventArgs e)
        {
            popupAddMedicine.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        private void btnCancelMedicine_Click(object sender, RoutedEventArgs e)
        {
            isMedicineLocalId = 0;
            closePopup_click(sender, e);
        }

        /// <summary>
        /// The checks run in order, and only the first failing one is reported. Private practice
        /// removes the need for a hospital.
        /// </summary>
        private void btnProceedMedicine_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(_doctorId))
                notifier.ShowError("Please select the doctor", options);
            else if (String.IsNullOrWhiteSpace(_hospitalId) && cbPrivatePractice.IsChecked != true)
                notifier.ShowError("Please select the hospital or clinic", options);
            else if (String.IsNullOrWhiteSpace(txtICD10.Text))
                notifier.ShowError("Please add the ICD-10 code", options);
            else if (listMedicine.Items.Count == 0)
                notifier.ShowError("Please add the medicines", options);
            else
            {
                loader.Visibility = Visibility.Visible;
                btnProceedMedicine.IsEnabled = false;
                mainGrid.Opacity = .3;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(saveUserMedcicineDataWorker_ProgressChanged);
                backgroundWorker.DoWork += new DoWorkEventHandler(saveUserMedcicineDataWorker_DoWork);
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(saveUserMedcicineDataWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Resending delegates to updateNumberAndProceed.
        /// </summary>
        private void btnResnedOtp_Click(object sender, RoutedEventArgs e)
        {
            updateNumberAndProceed();
        }
        /// <summary>
        /// Runs the local medicine search on the UI thread once TASearchMedicine reports the typing
        /// has idled.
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
        private void txtMedicineName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag skips exactly one change: a text set by code clears it instead of
                // starting a search.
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
        /// Searches needs more than two characters. Matching is case-insensitive on name or
        /// brand_name within the current insurance company, and at most 50 results are shown. If
        /// the text is two characters or fewer, count stays 10, so no API search follows.
        /// </summary>
        private void getMedicinesSearchDataFromLocal()
        {
            try
            {
                List<Drugs> medList = new List<Drugs>();

                int insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0;
                int count = 10;
                if (txtMedicineName.Text.Length > 2)
                {



                    using (SQLiteDBContext db = new SQLiteDBContext())
                    {
                        var drg = db.Drugs.Where(aa =>
                          (aa.name.ToLower().Contains(txtMedicineName.Text.ToLower())
                          || aa.brand_name.ToLower().Contains(txtMedicineName.Text.ToLower())) && aa.insurance_company_id == insCompanyId
                          ).Distinct().ToList();

                        for (int i = 0; i < drg.Count; i++)
                        {

                            var med1 = new Drugs();
                            med1.brand_name = drg[i].brand_name;
                            med1.dosage_units = drg[i].dosage_units;
                            med1.drug_id = drg[i].drug_id;
                            med1.id = drg[i].id;
                            med1.insurance_company_id = drg[i].insurance_company_id;
                            med1.insurance_company_name = drg[i].insurance_company_name;
                            med1.local_agent = drg[i].local_agent;
                            med1.manufacturer_company = drg[i].manufacturer_company;
                            med1.name = drg[i].name;
                            med1.pharmacy_price = drg[i].pharmacy_price;
                            med1.user_id = drg[i].user_id;
                            medList.Add(med1);
                        }
                        // For example, 120 matches show the first 50, and 7 matches show all 7.
                        if (drg.Count > 50)
                            count = 50;
                        else
                            count = drg.Count;
                        listBoxMedicineName.ItemsSource = medList.GetRange(index, count);
                    }
                }
                else
                {
                    listBoxMedicineName.ItemsSource = "";
                }
                // When nothing matches locally, the search falls back to the API-driven full-text
                // search.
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
        /// Sends the typed text to searchMedicineAPI and turns the returned terms into a full-text
        /// MATCH query on DrugsFTS for the current company. At most the 10 best-ranked rows are
        /// shown.
        /// </summary>
        private async void getMedicineAPISearchFromLiveDB()
        {
            try
            {
                var resMedicine = new resSearchMedicine();
                var reqSearchMedicine = new reqSearchMedicine();

                int insCompanyId = Convert.ToInt32(_insuranceCompanyId);
                int index = 0;
                int count = 10;
                if (txtMedicineName.Text.Length > 2)
                {
                    reqSearchMedicine.search = txtMedicineName.Text;
                    resMedicine = await _service.searchMedicineAPI(reqSearchMedicine);
                    // Each returned term is lowercased while " OR " stays uppercase, since SQLite
                    // full-text search treats only uppercase OR as an operator. For example, terms
                    // "Abc" and "Def" give "abc OR def".
                    string[] Apis = new string[resMedicine.body.Count];
                    for (int i = 0; i < resMedicine.body.Count; i++)
                    {
                        Apis[i] = resMedicine.body[i].ToString().ToLower();
                    }
                    var result = string.Join(" OR ", Apis);
                    using (SQLiteDBContext db = new SQLiteDBContext())
                    {
                        // The {0} and {1} placeholders are passed as parameters by FromSqlRaw, not
                        // spliced into the SQL text.
                        var drg = db.DrugsFTS.FromSqlRaw("Select RowId, drug_id, name, brand_name, pharmacy_price, insurance_company_id, user_id from DrugsFTS where name MATCH {0} And insurance_company_id = {1} ORDER BY Rank"
                            , result, insCompanyId).Distinct().ToList();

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
        #endregion
        #region Validate_Drug
        /// <summary>
        /// A pick from either search list fills the name, price and drug id, then recalculates
        /// quantity and totals. The local search yields Drugs items, and the API fallback yields
        /// DrugsFTS items.
        /// </summary>
        private void listBoxMedicineName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxMedicineName.SelectedItem != null)
                {
                    // Set before txtMedicineName.Text changes, so the resulting TextChanged does
                    // not start another search.
                    _isMedicineSearch = true;

                    Type aType = listBoxMedicineName.SelectedItem.GetType();
                    if (aType.Name == "Drugs")
                    {
                        var list = (Drugs)listBoxMedicineName.SelectedItem;
                        _medicineName = list.brand_name;
                        txtMedicineName.Text = list.brand_name;
                        txtAddPrice.Text = list.pharmacy_price;
                        drugId = list.drug_id;
                    }
                    else
                    {
                        var list = (DrugsFTS)listBoxMedicineName.SelectedItem;
                        _medicineName = list.brand_name;
                        txtMedicineName.Text = list.brand_name;
                        txtAddPrice.Text = list.pharmacy_price;
                        drugId = list.drug_id;
                    }




                    lblError.Content = string.Empty;
                    // An empty string is an empty sequence, so this clears the list. The
                    // SelectionChanged this raises has a null SelectedItem and is skipped by the
                    // check above.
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
        /// Takes the first selected doctor, shows its name and phone, stores its id for the save
        /// request, then clears and hides the list.
        /// </summary>
        private void listBoxDoctor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxDoctor.SelectedItem != null)
                {

                    resDoctorProgressiveSearch item = new resDoctorProgressiveSearch();


                    var selections = listBoxDoctor.SelectedItems;
                    item = selections.Cast<resDoctorProgressiveSearch>().First();


                    txtDoctorName.Text = item.text;
                    // Trailing spaces are added after the phone code inside the label content.
                    txtDoctorPhoneCode.Content = "+" + item.phone_code + "        ";
                    txtDoctorPhoneNumber.Content = item.phone_number;
                    _doctorId = Convert.ToString(item.id);
                    listBoxDoctor.ItemsSource = "";
                    bdrlistBoxDoctor.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception)
            {

            }

        }
        #endregion
        #region txtDoctor_TextChanged
        /// <summary>
        /// Each keystroke is passed to TASearchDoctors, which decides when to run the doctor
        /// search.
        /// </summary>
        private async void txtDoctorName_TextChanged(object sender, EventArgs e)
        {
            TASearchDoctors.TextChanged();
        }
        #endregion
    }
}
