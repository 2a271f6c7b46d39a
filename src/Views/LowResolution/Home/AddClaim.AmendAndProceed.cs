/*
 * Loads the claim page's patient step and reloads a drafted claim for editing. initailBinding
 * builds the page, shows only the patient section and wires the search-box typing assistants.
 * getData fetches the drafted claim on a BackgroundWorker through _service and passes the response
 * to BindDataForEdit. That method fills the patient, doctor, clinic, ICD10, document and medicine
 * fields, locks what may not change and calls checkFormRedirection with the saved step. Proceeding
 * either validates the patient form and verifies the phone before SavePatientInformation runs, or,
 * for a drafted claim, goes straight to checkImageData; sendOTPRes, _entityId, _userId and type_id
 * are shared fields of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Messages;
using System.Media;
using SelsaVel.Auxiliary.Enum;
using System.ComponentModel;
using SelsaVel.Models.Home;
using SelsaVel.Models.Accounts.Otp;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for addClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Calls InitializeComponent itself, so the XAML controls exist only after this runs; every
        /// other method here reads or writes those controls and depends on this having run first.
        /// </summary>
        public void initailBinding() {
             InitializeComponent();
            bindImg();
            // Initial layout
            stackPanelSmartCard.Visibility = Visibility.Hidden;
            stackPanelMemberNo.Visibility = Visibility.Hidden;
            stackPanelMemberNobtn.Visibility = Visibility.Hidden;
            stackPanelSmartCardbtn.Visibility = Visibility.Hidden;
            SubPanelSendOTP.Visibility = Visibility.Hidden;
            stackPanelPatientInfo.Visibility = Visibility.Visible;
            stackPanelMedicalInfo.Visibility = Visibility.Hidden;
            stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
            btnPress1.Visibility = Visibility.Hidden;
            btnPress2.Visibility = Visibility.Hidden;
            btnPress3.Visibility = Visibility.Hidden;
            btnPress4.Visibility = Visibility.Hidden;
            btnPress5.Visibility = Visibility.Hidden;
            cancelTCEImg1.Visibility = Visibility.Hidden;
            cancelTCEImg2.Visibility = Visibility.Hidden;
            cancelTCEImg3.Visibility = Visibility.Hidden;
            cancelTCEImg4.Visibility = Visibility.Hidden;
            cancelTCEImg5.Visibility = Visibility.Hidden;
            // Member number is the default search mode, which matches panelMemberNo being the
            // visible panel while both smart card panels stay hidden.
            RadioButtonMemberNumber.IsChecked = true;
            borderSearchPatient.Visibility = Visibility.Hidden;
            panelSmartCard1.Visibility = Visibility.Hidden;
            panelSmartCard2.Visibility = Visibility.Hidden;
            panelMemberNo.Visibility = Visibility.Visible;
            lblStatus.Content = string.Empty;
            lblSmartCardStatus.Content = string.Empty;


            // The loaded insurance list is what BindDataForEdit and checkUserPhoneNumber index by
            // the combo box position, so the combo items and _insuranceList.body must keep the
            // same order.
            getInsuranceList();
            GetSetting();
            
            // Get Current date as claim date
            txtClaimDate.Text = Convert.ToString(System.DateTime.Now.ToString("yyyy-MM-dd"));

            lblotpVerification.Content = "Please enter the 4 digit code sent to ";
            // Typing Assistant
            assistant = new Sevices.TypeAssistant(500);
            assistant.Idled += assistant_Idled;

            TASearchSmartCard = new Sevices.TypeAssistant(500);
            TASearchSmartCard.Idled += TASearchSmartCard_Idled;

            TASearchMemberNumber = new Sevices.TypeAssistant(500);
            TASearchMemberNumber.Idled += TASearchMemberNumber_Idled;


            TASearchDoctors = new Sevices.TypeAssistant(500);
            TASearchDoctors.Idled += TASearchDoctors_Idled;

            TASearchClinic = new Sevices.TypeAssistant(500);
            TASearchClinic.Idled += TASearchClinic_Idled;

            TASearchICD10 = new Sevices.TypeAssistant(500);
            TASearchICD10.Idled += TASearchICD10_Idled;


            subPanelgetImage.Visibility = Visibility.Hidden;
            TASearchClinicCity = new Sevices.TypeAssistant(500);
            TASearchClinicCity.Idled += TASearchClinicCity_Idled;

            TASearchDoctorCity = new Sevices.TypeAssistant(500);
            TASearchDoctorCity.Idled += TASearchDoctorCity_Idled;

            TASearchMedicine = new Sevices.TypeAssistant(500);
            TASearchMedicine.Idled += TASearchMedicine_Idled;

            // Proceed starts disabled; ticking the member declaration checkbox enables it through
            // cbMemberConfirmationChecked.
            btnProceed.IsEnabled = false;

            // Default claim type for a new claim; BindDataForEdit replaces it with the drafted
            // claim's type_id.
            type_id = "5";
        }
        #region
        public void getData() {
            try
            {
                // A fresh worker is created on every call and replaces the field, so the completed
                // handler disposes whichever worker was started last.
                backgroundWorker = new BackgroundWorker();
                // what to do in the background thread
                backgroundWorker.DoWork += new DoWorkEventHandler(GetClaimDataWorker_DoWork);

                // what to do when worker reports progress
                backgroundWorker.WorkerReportsProgress = true;

                // what to do when worker completes its task (notify the user)
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetClaimDataWorker_RunWorkerCompleted);

                  backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex) {
            }
        }
        #endregion
        /// <summary>
        /// Runs on a worker thread, so the token and claim id are read through Dispatcher.Invoke.
        /// The second Invoke receives an async lambda, which hands control back at its first await;
        /// DoWork can therefore finish, and RunWorkerCompleted restore the page opacity, before
        /// GetClaimData answers and BindDataForEdit runs.
        /// </summary>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();
                this.Dispatcher.Invoke(() =>
                {
                    req.token = _token;
                    req.id = Convert.ToString(sendOTPRes.drafted_claim_id);
                    // The request carries the drafted claim id from sendOTPRes and flags it as a
                    // draft claim id.
                    req.is_draft_claim = "1";
                }, DispatcherPriority.Normal);
                this.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                        // A response without an id leaves the form untouched, and any exception
                        // from the service call is swallowed inside the lambda.
                        if (!string.IsNullOrWhiteSpace(res.id))
                        {
                            BindDataForEdit(res);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Repopulates the whole form from a saved claim and locks the fields that may not change.
        /// Any exception, for example an enum value not found in the medicine list or a missing
        /// beneficiary, stops binding part-way and shows the generic error toast.
        /// </summary>
        private void BindDataForEdit(respGetClaim res)
        {
            try
            {
                // When the claim's entity differs from its beneficiary's entity, the beneficiary's
                // entity and user ids become the working ids; otherwise the claim owner's ids are
                // used.
                if (res.entity_id != res.beneficiary.entity_id)
                {
                    check = false;
                    _entityId = res.beneficiary.entity_id;
                    _userId = res.beneficiary.userId;
                }
                else
                {
                    check = false;
                    _entityId = res.entity_id;
                    _userId = res.user_id;
                }
                // Type "2" switches to the doctor-claim layout: the doctor selection panel shows,
                // the sync border hides and two medicine columns are dropped.
                if (res.type_id == "2")
                {
                    stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Hidden;
                    stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Visible;
                    txtDoctorPhoneCode.Margin = new Thickness(-15, 12, 0, 0);
                    txtDoctorPhoneNumber.Margin = new Thickness(-60, 12, 0, 0);
                    bdrSyncData.Visibility = Visibility.Hidden;
                    GridView gv = listMedicine.View as GridView;
                    // Column 9 is removed before column 8 so that index 8 still points at the same
                    // column it did before the first removal.
                    gv.Columns.RemoveAt(9);
                    gv.Columns.RemoveAt(8);
                    ResizeMedicineGrid(gv);
                    
                }
                else
                {
                    stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
                    stackPanelDoctorClaimSelection.Visibility = Visibility.Hidden;
                    bdrSyncData.Visibility = Visibility.Visible;
                }
                // For same insuracne company dont call again
                _isInsuranceCompanyCode = true;
                _insuranceCompanyId = res.insurance_company_id;
                InsuranceComapny i1 = new InsuranceComapny();
                i1.id = Convert.ToInt32(_insuranceCompanyId);
                i1.name =  res.insurance_name;

                //Get index and assign it to the dropdown. Dont pass any event.
                InsuranceComapny i = _insuranceList.body.Where(x => x.id == Convert.ToInt32(_insuranceCompanyId)).FirstOrDefault();
               // IndexOf gives -1 when no listed company has the saved id, and SelectedIndex -1
               // clears the combo selection instead of throwing.
               var ind = _insuranceList.body.IndexOf(i);
                cmbInsuranceCompany.SelectedIndex = ind;
                cmbInsuranceCompany.IsEnabled = false;
                txtClaimDate.Text = res.claim_date;
                sendOTPRes.phone_number = res.user_phone;
                cmbPatientGender.IsEnabled = false;
                _isClinicSearch = true;
                _isIDC10Search = true;
                // The doctor box shows the name followed by the phone in brackets, so name "A" and
                // phone "123" give "A(123)"; with no name the box keeps its current text.
                if (!string.IsNullOrWhiteSpace(res.doctor_name))
                    txtDoctorName.Text = res.doctor_name + "(" + res.doctor_phone + ")";
               _doctorId = res.doctor_id;
               txtClinicName.Text = res.hospital_name;
                _hospitalId = res.hospital_id;


                // The total label takes pharmacy_claim_amount whatever the claim type.
                totalAmount.Content = "Total Amount : " + Convert.ToString(res.pharmacy_claim_amount);


                // ClinicDoctor info

                if (!string.IsNullOrEmpty(res.doctor_phone_code))
                {
                    txtDoctorPhoneCode.Content = "+" + res.doctor_phone_code;
                }
                txtDoctorPhoneNumber.Content = res.doctor_phone_number;

                if (!string.IsNullOrEmpty(res.phone_list))
                {
                    // phone_list is split after its first three characters: "123456789012" gives
                    // "+123" and "456789012", joined with four spaces. A value shorter than three
                    // characters throws and ends binding through the outer catch.
                    string phonecode = "+" + res.phone_list.Substring(0, 3);
                    string phonenumber = res.phone_list.Substring(3);
                    txtClincPhoneCode.Content = phonecode + "    " + phonenumber;
                }
                txtICD10.Text = res.icd10_code;
                txticd10Des.Content = res.icd10_code_description;
                // private_practice must be text Convert.ToBoolean accepts, such as "True" or
                // "false"; a false value leaves the checkbox as it was.
                if (!string.IsNullOrWhiteSpace(res.private_practice)){
                    if(Convert.ToBoolean(res.private_practice))
                    cbPrivatePractice.IsChecked = true;
                    
                }
                documents docs = res.documents;
                //Files upload
                BindImgaes(docs);

                // Medicine data binding
                List<MedicineDetails> mlist = res.medicine_information;
                List<addMedicineIntoTable> ml = new List<addMedicineIntoTable>();
                int incVal = 1;
                foreach (var item in mlist)
                {
                    // Each stored form, food instruction and frequency is parsed as a member name
                    // or number of its enum and displayed with underscores turned into spaces, so
                    // a member named X_Y shows as "X Y".
                    string entityForm = ((EnumMedicineFormParams)Enum.Parse(typeof(EnumMedicineFormParams), item.form)).ToString();
                    string formStr = entityForm.Replace("_", " ");
                    string instructionS = ((EnumMedicineFoodInstructions)Enum.Parse(typeof(EnumMedicineFoodInstructions), item.food_instruction)).ToString();
                    string instruction = instructionS.Replace("_", " ");
                    string frequencyOld = ((EnumMedicineFrequncy)Enum.Parse(typeof(EnumMedicineFrequncy), item.frequency)).ToString();
                    string frequency = frequencyOld.Replace("_", " ");
                    addMedicineIntoTable m1 = new addMedicineIntoTable();
                    m1.dosage = item.dosage;
                    m1.drug_id = item.drug_id;
                    // Duration gets a unit suffix: "1" becomes "1 day", "5" becomes "5 days".
                    m1.duration = item.duration + (item.duration == "1" ? " day" : " days");
                    m1.foodInstruction = instruction;
                    m1.formulation = formStr;
                    m1.frequency = frequency;
                    // Rows are renumbered from 1 in response order; the grid id is not a server
                    // id.
                    m1.id = incVal;
                    m1.name = item.drug_name;
                    m1.notes = "";
                    m1.price = item.price;
                    m1.quantity = item.quantity;
                    m1.supplyingFrequency = item.supplying_frequency;
                    String repCycle = Convert.ToString(item.repetition_cycle);
                    // The repetition cycle in days maps to a label: 14 gives "2 weeks", 28 "4
                    // weeks", 30 "30 days"; any other value, such as 7 or null, gives "One time".
                    if (repCycle == "14")
                        m1.repetitionCycle = "2 weeks";
                    else if (repCycle == "28")
                        m1.repetitionCycle = "4 weeks";
                    else if (repCycle == "30")
                        m1.repetitionCycle = "30 days";
                    else
                        m1.repetitionCycle = "One time";
                    ml.Add(m1);
                    incVal += 1;
                    // After the loop this holds the last medicine's quantity, or keeps its earlier
                    // value when the list is empty.
                    lastTotalQuantityValue = item.quantity;
                }
                addMedicineGridDataInfo = ml;
                // The grid is bound to the same list instance stored in addMedicineGridDataInfo.
                listMedicine.ItemsSource = addMedicineGridDataInfo;
                // When the lower-cased insurance name contains the substring checked here, only
                // the second smart card panel and the smart card radio option stay visible.
                if (res.insurance_name.ToLower().Contains("uap"))
                {
                    panelSmartCard1.Visibility = Visibility.Hidden;
                    panelSmartCard2.Visibility = Visibility.Visible;
                    panelMemberNo.Visibility = Visibility.Hidden;
                    RadioButtonMemberNumber.Visibility = Visibility.Hidden;
                    RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                }
                #region Member related informationn
                // The beneficiary-versus-owner split picks whose details fill the member fields;
                // for a beneficiary the primary phone option is ticked and locked and the phone
                // panel shown.
                if (res.entity_id != res.beneficiary.entity_id)
                {
                    check = false;
                    txtMembershipId.Text = res.beneficiary.entity_id;
                    stackPanelPhone.Visibility = Visibility.Visible;
                    cbPrimaryPhoneNumber.IsChecked = true;
                    cbPrimaryPhoneNumber.IsEnabled = false;
                    txtPatientName.Text = res.beneficiary.beneficiary_name;
                    txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd"));
                    cmbPatientGender.Text = res.beneficiary.gender;
                }
                else
                {
                    check = false;
                    txtMembershipId.Text = res.entity_id;
                    txtPatientName.Text = res.user_name;
                    txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.user_date_birth).ToString("yyyy-MM-dd"));
                    cmbPatientGender.Text = res.user_gender;
                }
                // Card flags are turned into strings before ShowSearchOptionsForEdit decides which
                // search options appear; a failure here is swallowed so binding continues.
                try
                {
                    string is_insurance_card = Convert.ToString(res.is_insurance_card);
                    string is_smart_card = Convert.ToString(res.is_smart_card);
                    string is_smart_used = Convert.ToString(res.is_smart_used);
                    string policy_holder_name = res.beneficiary.policy_holder_name;
                    string employee_number = res.beneficiary.employee_number;
                    string entity_id = res.entity_id;

                    txtSmartCardNumber.IsReadOnly = true;
                    ShowSearchOptionsForEdit(is_insurance_card, is_smart_card, is_smart_used, employee_number, entity_id, policy_holder_name);
                }
                catch (Exception ex)
                {
                }
                // A beneficiary employee number fills the smart card number and employer name. For
                // the insurer matched above the box is only made read-only; for others the smart
                // card option is selected, the member fields are written again and both boxes are
                // locked.
                if (!string.IsNullOrWhiteSpace(res.beneficiary.employee_number))
                {
                    txtEmployerName.Text = res.beneficiary.policy_holder_name;
                    txtSmartCardNumber.Text = res.beneficiary.employee_number;
                    if (res.insurance_name.ToLower().Contains("uap")) {
                        txtSmartCardNumber.IsReadOnly = true;
                    }else { 
                    RadioButtonSmartCardNumber.IsChecked = true;
                    txtClaimDate.Text = res.claim_date;
                    sendOTPRes.phone_number = res.user_phone;
                        txtPatientNewMobileNumber.Text = res.user_phone;
                    if (res.entity_id != res.beneficiary.entity_id)
                    {
                        check = false;
                        txtMembershipId.Text = res.beneficiary.entity_id;
                        txtPatientName.Text = res.beneficiary.beneficiary_name;
                        txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd"));
                        cmbPatientGender.Text = res.beneficiary.gender; 
                    }
                    else
                    {
                        check = false;
                        txtMembershipId.Text = res.entity_id;
                        txtPatientName.Text = res.user_name;
                        txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.user_date_birth).ToString("yyyy-MM-dd"));
                        cmbPatientGender.Text = res.user_gender;
                    }
                        txtEmployerName.IsReadOnly = true;
                        txtSmartCardNumber.IsReadOnly = true;
                    }
                }
                else
                {
                }
                // showing patient related info
                txtPatientNewMobileNumber.Text = res.user_phone;
                // These final writes always use the beneficiary's name, date of birth and gender,
                // overriding whatever the branches above set.
                txtPatientName.Text = res.beneficiary.beneficiary_name;
                txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd"));
                cmbPatientGender.Text = res.beneficiary.gender;
                #endregion
                // The declaration is pre-ticked and locked for an edited claim, which keeps
                // Proceed usable.
                cbMemberConfirmation.Visibility = Visibility.Visible;
                cbMemberConfirmation.IsChecked = true;
                cbMemberConfirmation.IsEnabled = false;
                if (res.type_id == "2")
                {
                    // A type "2" claim keeps its doctor, clinic, ICD10 and private practice values
                    // fixed and cannot get new medicines.
                    txtDoctorName.IsReadOnly = true;
                    txtClinicName.IsReadOnly = true;
                    txtICD10.IsReadOnly = true;
                    cbPrivatePractice.IsEnabled = false;
                    bdrAddNewMedicine.Visibility = Visibility.Hidden;
                    type_id = "2";
                }
                else
                {
                    type_id = res.type_id;
                }
                ShowEmployerField();
                // form_step and type_id must be numeric text within Int16 range; otherwise Convert
                // throws and binding ends in the error toast after every field has been filled.
                checkFormRedirection(Convert.ToInt16(res.form_step), Convert.ToInt16(res.type_id));
            }
            catch (Exception ex) { notifier.ShowError(_customMsz.somthing_went_wrong, options); }
        }
        /// <summary>
        /// Widths are set by position, so which column gets which width depends on the column order
        /// in the view, and indexes 0 to 9 must exist when this runs.
        /// </summary>
        private void ResizeMedicineGrid(GridView gv)
        {
            gv.Columns[0].Width = 50;
            gv.Columns[1].Width = 100;
            gv.Columns[2].Width = 75;
            gv.Columns[3].Width = 110;
            gv.Columns[9].Width = 110;
            gv.Columns[4].Width = 110;
            gv.Columns[6].Width = 120;
            gv.Columns[5].Width = 90;
            gv.Columns[7].Width = 80;
            gv.Columns[8].Width = 100;
        }
        /// <summary>
        /// Runs on the UI thread once DoWork returns: restores full opacity and disposes the
        /// worker.
        /// </summary>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mainGrid.Opacity = 1;
             backgroundWorker.Dispose();
        }
        public void bindImg() {
            // Both upload icons get the same fixed size, 28 by 31.
            imgUploadPrescription.Width = 28;
            imgUploadClaimForm.Width = 28;
            imgUploadPrescription.Height = 31;
            imgUploadClaimForm.Height = 31;
        }
        #region Button proceed ACTION
        /// <summary>
        /// Shows the loader and dims the page while the phone is checked for the selected insurer.
        /// A non-200 code shows the first server message, restores the page and returns false;
        /// success queues SavePatientInformation on the dispatcher and returns true. An exception
        /// restores the page but still returns true, because the flag starts true.
        /// </summary>
        public async Task<bool> checkUserPhoneNumber() {
            loader.Visibility = Visibility.Visible;
            mainGrid.Opacity = 0.3;
            bool isPhoneNumberValid = true;

            try
            {
                reqVerifyPhoneNumber req = new reqVerifyPhoneNumber();
                req.token = _token;
                req.check_phone_existance = "1";
                // The insurer is taken by combo position, so with no selection the index is -1 and
                // the lookup throws into the catch.
                req.insurance_company_id = Convert.ToString(_insuranceList.body[cmbInsuranceCompany.SelectedIndex].id);
                req.full_phone_number = txtPatientNewMobileNumber.Text;
                // With the primary phone option ticked, the principal's entity is sent instead of
                // the patient's.
                if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                    req.entity_id = _principalId;
                else
                    req.entity_id = _entityId;
                resVerifyPhoneNumber res = await _service.VerifyPhoneNumber(req);
                if (res.code != "200")
                {
                    isPhoneNumberValid = false;
                    MessageBox.Show(res.messages[0], "Invaild Phone Number", MessageBoxButton.OK, MessageBoxImage.Error);
                    loader.Visibility = Visibility.Hidden;
                    mainGrid.Opacity = 1;
                }
                else { 
                    this.Dispatcher.Invoke(async () =>
                    {
                        SavePatientInformation();
                    }, DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            return isPhoneNumberValid;
        }
        // Proceed Patient information
        private async void btnProceed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a drafted claim id this is a new claim, so the patient form is validated
                // and the phone verified; a drafted claim goes straight to checkImageData.
                if (string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                { // Validating Patient infromation
                    // validatePatientInfo returns true when a check fails, so this negation means
                    // every check passed.
                    if (!validatePatientInfo())
                    {
                        if (await checkUserPhoneNumber())
                        {
                       
                        }
                        else {
                            // A rejected phone number must bring the page back from the loading
                            // state.
                            loader.Visibility = Visibility.Hidden;
                            mainGrid.Opacity = 1;
                        }
                    }
                    else
                    {
                    }
                }
                else
                { // Validating
                    checkImageData();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns true at the first failing check and false when all pass, so callers negate it.
        /// Checks run in order name, phone, gender, declaration, then policy status; each failure
        /// marks its control red and shows one toast, and each pass resets that control's styling.
        /// </summary>
        public bool validatePatientInfo()
        {
            bool validationFlag = false;
            // Check patient name
            if (string.IsNullOrWhiteSpace(txtPatientName.Text))
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Red);
                validationFlag = true;
                ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Please add the patient's name", options);
                return validationFlag;
            }
            else
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            // The phone must be exactly 12 characters: empty text gets the "add phone number"
            // toast, while for example a 10-character number gets the country code toast.
            if (string.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text) ||  !(txtPatientNewMobileNumber.Text.Length == 12))
            {
                bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                validationFlag = true;
                if (string.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text))
                {
                    ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Please add the patient's phone number", options);
                }
                else if (!(txtPatientNewMobileNumber.Text.Length == 12))
                {
                    ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Please add the patient's phone number with country code", options);
                }
                return validationFlag;

            }
            else
            {
                bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            // Gender is required only when the primary phone is not used, since
            // cbPhoneNumberChecked clears and disables the gender box.
            if (!Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked) && cmbPatientGender.SelectedIndex == -1)
            {
                bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Red);
                validationFlag = true;
                ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Please select the patient's gender", options);
                return validationFlag;
            }
            else
            {
                bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            if (!Convert.ToBoolean(cbMemberConfirmation.IsChecked))
            {
                cbMemberConfirmation.Foreground = new SolidColorBrush(Colors.Red);
                cbMemberConfirmation.FontWeight = FontWeights.SemiBold;
                validationFlag = true;
                ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Please Accept the Information Declaration", options);
                return validationFlag;
            }
            else
            {
                BrushConverter converter = new BrushConverter();
                Brush brush = (Brush)converter.ConvertFromString("#6a6e7b");
                cbMemberConfirmation.Foreground = brush;
                cbMemberConfirmation.FontWeight = FontWeights.Normal;
                // The two status labels are compared with fixed status texts; an expired policy or
                // insufficient funds in either label blocks proceeding.
                if (lblStatus.Content == "Policy expired" || lblSmartCardStatus.Content == "Policy expired")
                {
                    validationFlag = true;
                    ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Policy Expired. Please call 0700000000", options);
                    return validationFlag;
                }
                else if (lblStatus.Content == "Insufficient funds" || lblSmartCardStatus.Content == "Insufficient funds")
                {
                    validationFlag = true;
                    ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, "Insufficient funds. Please call 0700000000", options);
                    return validationFlag;
                }
                else {
                    return validationFlag;
                }
            }
        }
        /// <summary>
        /// sendOtpAndSavePhoneNumber is async void, so this try sees only exceptions thrown before
        /// its first await; that method catches its own.
        /// </summary>
        public void updateNumberAndProceed() {
            try
            {
                sendOtpAndSavePhoneNumber();
            }
            catch (Exception ex)
            { }
        }
        #endregion
        #region cbPrimaryPhoneNumber Checked and Unchecked
        /// <summary>
        /// Switches the patient to the principal's phone: fills and locks the number, clears and
        /// disables gender, disables the member information grid and shows why.
        /// </summary>
        private void cbPhoneNumberChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                txtPatientNewMobileNumber.Text = _principlePhone;
                txtPatientNewMobileNumber.IsReadOnly = true;
                stackPanelImageMessage.Visibility = Visibility.Visible;
                lblUsePrimaryPhoneNumberMessage.Content = "You can't update the member information images and gender for dependent member";
                cmbPatientGender.SelectedIndex = -1;
                cmbPatientGender.IsEnabled = false;
                grdMemberInformation.IsEnabled = false;
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Unticking clears the phone text instead of restoring an earlier number, and re-enables
        /// gender and the member grid.
        /// </summary>
        private void cbPhoneNumberUnChecked(object sender, RoutedEventArgs e)
        {
            txtPatientNewMobileNumber.Text = string.Empty;
            txtPatientNewMobileNumber.IsReadOnly = false;
            cmbPatientGender.IsEnabled = true;
            grdMemberInformation.IsEnabled = true;
            stackPanelImageMessage.Visibility = Visibility.Hidden;
            lblUsePrimaryPhoneNumberMessage.Content = string.Empty;
        }
        #endregion
        #region cbPrimaryPhoneNumber cbPrivatepractice and Unchecked
        private void cbPrivatepracticeChecked(object sender, RoutedEventArgs e)
        {
            // Hide the clinc selection button
            stackPanelClinc.Opacity = 0.3;
            // A read-only clinic name and a cleared result list keep a clinic from being picked
            // while private practice is ticked; the opacity only dims the panel.
            txtClinicName.IsReadOnly = true;
            // Hide the clinc list if any results already searched
            listBoxClinc.ItemsSource = null;
        }
        private void cbPrivatepracticeUnChecked(object sender, RoutedEventArgs e)
        {
            stackPanelClinc.Opacity = 1;
            txtClinicName.IsReadOnly = false;
        }
        #endregion
        #region Member Confirmation checked and unchecked
        /// <summary>
        /// Proceed follows the declaration checkbox, and validatePatientInfo checks the same box
        /// again.
        /// </summary>
        private void cbMemberConfirmationChecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = true;
        }
        private void cbMemberConfirmationUnchecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = false;
        }
        #endregion
        #region Update phone number and proceed
        /// <summary>
        /// Sends an OTP only when checkPhoneNumber returns false. User status 6, 1 or 3 counts as
        /// success and shows the resend toast. Any other status shows the server message and
        /// returns to the main window when it equals the auth error text, or shows a generic error
        /// box when the message is empty.
        /// </summary>
        public async void sendOtpAndSavePhoneNumber()
        {
            try {
                if (!checkPhoneNumber())
                {
                    respSendOtp res = await sendOtpWithMobileNumber();
                    if (res.user_status == 6 || res.user_status == 1 || res.user_status == 3)
                    {
                        ToastNotifications.Messages.SuccessExtensions.ShowSuccess(notifier, _customMsz.otp_resend_success, options);
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(res.message))
                        {
                            ToastNotifications.Messages.ErrorExtensions.ShowError(notifier, res.message, options);
                            // Bad auth
                            if (res.message == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                        else
                        {
                            MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }
        #endregion
    }
}
