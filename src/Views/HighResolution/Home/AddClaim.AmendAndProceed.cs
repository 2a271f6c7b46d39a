/*
 * Sets up the high-resolution create-claim page, reloads a drafted claim so it can be amended, and
 * handles the patient step's Proceed. initailBinding builds the page and resets every panel to the
 * patient step. getData fetches the draft whose id is in sendOTPRes, and BindDataForEdit spreads
 * the answer over all steps before checkFormRedirection jumps to the saved step. Proceed on a new
 * claim validates the patient, checks the phone with the backend and then saves; a claim that
 * already has a drafted id goes straight to the image check. Page state such as _entityId,
 * _userId, type_id and addMedicineGridDataInfo is written here and read by the page's other parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SelsaVel.Auxiliary;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Microsoft.Win32;
using ToastNotifications.Messages;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Calls InitializeComponent itself, so it must run before any control is touched. It opens
        /// on the patient step with the other steps collapsed, member-number search selected and
        /// the insurer list and settings requested.
        /// </summary>
        public void initailBinding()
        {
            InitializeComponent();
            // Gives both upload icons their fixed size.
            bindImg();

            stackPanelSmartCard.Visibility = Visibility.Collapsed;
            stackPanelMemberNo.Visibility = Visibility.Collapsed;
            stackPanelMemberNobtn.Visibility = Visibility.Collapsed;
            stackPanelSmartCardbtn.Visibility = Visibility.Collapsed;
            SubPanelSendOTP.Visibility = Visibility.Collapsed;

            stackPanelPatientInfo.Visibility = Visibility.Visible;
            stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
            stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;

            btnPress1.Visibility = Visibility.Collapsed;
            btnPress2.Visibility = Visibility.Collapsed;
            btnPress3.Visibility = Visibility.Collapsed;
            btnPress4.Visibility = Visibility.Collapsed;
            btnPress5.Visibility = Visibility.Collapsed;

            cancelTCEImg1.Visibility = Visibility.Collapsed;
            cancelTCEImg2.Visibility = Visibility.Collapsed;
            cancelTCEImg3.Visibility = Visibility.Collapsed;
            cancelTCEImg4.Visibility = Visibility.Collapsed;
            cancelTCEImg5.Visibility = Visibility.Collapsed;

            // Member-number search is the default, matching the visible panelMemberNo and the
            // hidden smart card panels.
            RadioButtonMemberNumber.IsChecked = true;

            borderSearchPatient.Visibility = Visibility.Collapsed;

            panelSmartCard1.Visibility = Visibility.Collapsed;
            panelSmartCard2.Visibility = Visibility.Collapsed;
            panelMemberNo.Visibility = Visibility.Visible;
            lblStatus.Content = string.Empty;
            lblSmartCardStatus.Content = string.Empty;

            // BindDataForEdit later finds the draft's insurer in _insuranceList.body, which this
            // call fills.
            getInsuranceList();
            GetSetting();

            // Today's date as year-month-day, the same format used for birth dates below.
            txtClaimDate.Text = Convert.ToString(DateTime.Now.ToString("yyyy-MM-dd"));
            lblotpVerification.Content = "Please enter the 4 digit code sent to ";

            //configuring typing assistant to delay service calls
            assistant = new TypeAssistant(Delay: 500);
            // Each search box has its own TypeAssistant, so typing in one box never restarts
            // another box's wait. Idled fires on a timer thread 500 ms after the last key.
            assistant.Idled += assistant_Idled;

            TASearchSmartCard = new TypeAssistant(Delay: 500);
            TASearchSmartCard.Idled += TASearchSmartCard_Idled;

            TASearchMemberNumber = new TypeAssistant(Delay: 500);
            TASearchMemberNumber.Idled += TASearchMemberNumber_Idled;

            TASearchDoctors = new TypeAssistant(Delay: 500);
            TASearchDoctors.Idled += TASearchDoctors_Idled;

            TASearchClinic = new TypeAssistant(Delay: 500);
            TASearchClinic.Idled += TASearchClinic_Idled;

            TASearchICD10 = new TypeAssistant(Delay: 500);
            TASearchICD10.Idled += TASearchICD10_Idled;

            subPanelgetImage.Visibility = Visibility.Collapsed;

            TASearchClinicCity = new TypeAssistant(Delay: 500);
            TASearchClinicCity.Idled += TASearchClinicCity_Idled;

            TASearchDoctorCity = new TypeAssistant(Delay: 500);
            TASearchDoctorCity.Idled += TASearchDoctorCity_Idled;

            TASearchMedicine = new TypeAssistant(Delay: 500);
            TASearchMedicine.Idled += TASearchMedicine_Idled;

            // Stays disabled until the information declaration is ticked, which is what
            // cbMemberConfirmationChecked does.
            btnProceed.IsEnabled = false;

            // Default claim type until a draft sets it; BindDataForEdit treats "2" as a doctor
            // claim.
            type_id = "5";
        }

        /// <summary>
        /// Loads the drafted claim off the UI thread. Its completion handler restores the page
        /// opacity and disposes the worker.
        /// </summary>
        public void getData()
        {
            try
            {
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += GetClaimDataWorker_DoWork;
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += GetClaimDataWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Dispatcher.Invoke returns once the async lambda reaches its first await, so the worker
        /// can complete before GetClaimData answers and before BindDataForEdit runs.
        /// </summary>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();
                // The request fields come from page state, so they are read on the UI thread.
                Dispatcher.Invoke(() =>
                {
                    req.token = _token;
                    req.id = Convert.ToString(sendOTPRes.drafted_claim_id);
                    req.is_draft_claim = "1";
                }, DispatcherPriority.Input);

                Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                        // Only an answer that has an id is bound; any other answer, or an
                        // exception, leaves the form as initailBinding left it.
                        if (!String.IsNullOrWhiteSpace(res.id))
                        {
                            BindDataForEdit(res);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }), DispatcherPriority.Input);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills every step from a saved claim and finally calls checkFormRedirection with the
        /// saved form_step. The order matters: grid columns are removed before medicines are bound,
        /// and the patient fields are overwritten several times, with the last assignments winning.
        /// Any exception anywhere stops the binding and shows the generic error.
        /// </summary>
        private void BindDataForEdit(respGetClaim res)
        {
            try
            {
                // A beneficiary whose entity differs from the claim's is a dependant, so the
                // patient's ids come from the beneficiary. Both branches clear check.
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
                // Type "2" is a doctor claim. Columns 9 and 8 are removed in that order: with ten
                // columns numbered 0–9, removing 8 first would shift the old 9 down to 8, and
                // RemoveAt(9) would then fail.
                if (res.type_id == "2")
                {
                    stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                    stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Visible;

                    bdrSyncData.Visibility = Visibility.Collapsed;
                    //remove column index 9 and 8
                    GridView gv = listMedicine.View as GridView;
                    gv.Columns.RemoveAt(9);
                    gv.Columns.RemoveAt(8);
                    // Resized only after the removal.
                    ResizeMedicineGrid(gv);
                }
                else
                {
                    stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
                    stackPanelDoctorClaimSelection.Visibility = Visibility.Collapsed;

                    bdrSyncData.Visibility = Visibility.Visible;
                }

                #region Insurance Company Selection

                //set insurance company dropdown
                _isInsuranceCompanyCode = true;
                // The insurer's position is found in _insuranceList.body. If it is not there,
                // IndexOf gives -1 and the combo shows nothing. The combo is disabled so the
                // insurer of a draft cannot change.
                _insuranceCompanyId = res.insurance_company_id;
                var insurance = new InsuranceComapny();
                insurance.id = Convert.ToInt32(_insuranceCompanyId);
                insurance.name = res.insurance_name;

                var companyObj = _insuranceList.body.Where(x => x.id == Convert.ToInt32(_insuranceCompanyId)).FirstOrDefault();
                var index = _insuranceList.body.IndexOf(companyObj);
                cmbInsuranceCompany.SelectedIndex = index;
                cmbInsuranceCompany.IsEnabled = false;
                #endregion
                #region Patient
                txtClaimDate.Text = res.claim_date;
                // Keeps the saved phone in sendOTPRes alongside the drafted claim id.
                sendOTPRes.phone_number = res.user_phone;
                cmbPatientGender.IsEnabled = false;
                #endregion

                #region Medicine
                //set flags for searching clinic, doctors and medcine
                _isClinicSearch = true;
                _isIDC10Search = true;

                //set doctor name and id
                if (!String.IsNullOrWhiteSpace(res.doctor_name))
                    txtDoctorName.Text = res.doctor_name + "(" + res.doctor_phone + ")";
                // The doctor's id is kept even when no name came back.
                _doctorId = res.doctor_id;
                // set clinic name and id
                txtClinicName.Text = res.hospital_name;
                _hospitalId = res.hospital_id;
                //set total amount
                totalAmount.Content = "Total Amount : " + Convert.ToString(res.pharmacy_claim_amount);
                //set doctor phone
                if (!string.IsNullOrEmpty(res.doctor_phone_code))
                {
                    txtDoctorPhoneCode.Content = "+" + res.doctor_phone_code;
                }
                txtDoctorPhoneNumber.Content = res.doctor_phone_number;
                //set clinic phone
                if (!string.IsNullOrEmpty(res.phone_list))
                {
                    // The first three characters are shown as the country code and the rest as the
                    // number: "123456789012" shows as "+123    456789012". A value shorter than
                    // three characters makes Substring throw, which ends the whole binding.
                    String CountryCode = "+" + res.phone_list.Substring(0,3);
                    String PhoneNo = res.phone_list.Substring(3);
                    txtClincPhoneCode.Content = CountryCode + "    " + PhoneNo;
                }

                // set icd10
                txtICD10.Text = res.icd10_code;
                // The description is shown as a label beside the code.
                txticd10Des.Content = res.icd10_code_description;

                //set private practice
                if (!String.IsNullOrWhiteSpace(res.private_practice) && Convert.ToBoolean(res.private_practice))
                    cbPrivatePractice.IsChecked = true;

                // Hands both image lists to BindImgaes.
                documents documents = res.documents;
                BindImgaes(documents);

                //set medicine
                List<MedicineDetails> medicineArray = res.medicine_information;
                List<addMedicineIntoTable> addMedicineGridInfo = new List<addMedicineIntoTable>();
                int index1 = 1;
                // Each saved medicine becomes a grid row. Its codes are parsed through the enums,
                // with "_" turned into a space: form "2" gives "Capsule", frequency "2" gives
                // "Twice a day" and food "0" gives "NA". A number with no enum member, such as
                // "12", is shown as "12", while a non-numeric text that matches no name throws.
                foreach (MedicineDetails obj in medicineArray)
                {
                    var formulationName = Enum.Parse(typeof(EnumMedicineFormParams), obj.form).ToString();
                    var formulationFinalName = formulationName.Replace("_", " ");
                    var foodintakeName = Enum.Parse(typeof(EnumMedicineFoodInstructions), obj.food_instruction).ToString();
                    var foodintakeFinalName = foodintakeName.Replace("_", " ");
                    var frequencyName = Enum.Parse(typeof(EnumMedicineFrequncy), obj.frequency).ToString();
                    var frequencyFinalName = frequencyName.Replace("_", " ");
                    addMedicineIntoTable medObj = new addMedicineIntoTable();
                    medObj.dosage = obj.dosage;
                    medObj.drug_id = obj.drug_id;
                    // "1" gives "1 day" and "5" gives "5 days".
                    medObj.duration = obj.duration + (obj.duration == "1" ? " day" : " days");
                    medObj.foodInstruction = foodintakeFinalName;
                    medObj.formulation = formulationFinalName;
                    medObj.frequency = frequencyFinalName;
                    // Rows are numbered from 1 in the saved order.
                    medObj.id = index1;
                    medObj.name = obj.drug_name;
                    medObj.notes = "";
                    medObj.price = obj.price;
                    medObj.quantity = obj.quantity;
                    medObj.supplyingFrequency = obj.supplying_frequency;
                    var repetitionCycle = Convert.ToString(obj.repetition_cycle);
                    // Convert.ToString turns a null into "", which falls through to "One time"
                    // like any value other than 14, 28 or 30.
                    if (repetitionCycle == "14")
                        medObj.repetitionCycle = "2 weeks";
                    else if (repetitionCycle == "28")
                        medObj.repetitionCycle = "4 weeks";
                    else if (repetitionCycle == "30")
                        medObj.repetitionCycle = "30 days";
                    else
                        medObj.repetitionCycle = "One time";
                    addMedicineGridInfo.Add(medObj);
                    index1 = index1 + 1;
                    // After the loop this holds the last medicine's quantity.
                    lastTotalQuantityValue = obj.quantity;
                }
                // The page keeps this list as the medicine grid's data, and the grid is bound to
                // it.
                addMedicineGridDataInfo = addMedicineGridInfo;
                listMedicine.ItemsSource = addMedicineGridDataInfo;
                #endregion

                #region member info

                //UAP (Smart Card Users)
                if (res.insurance_name.ToLower().Contains("uap"))
                {
                    // An insurer whose name contains "uap", in any case, gets the smart card
                    // panels and only the smart card radio.
                    panelSmartCard1.Visibility = Visibility.Collapsed;
                    panelSmartCard2.Visibility = Visibility.Visible;
                    panelMemberNo.Visibility = Visibility.Collapsed;

                    RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                    RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                }

                // Same dependant-or-principal split as above, now for the member fields. A
                // dependant also gets the principal's phone option ticked and locked.
                if (res.entity_id != res.beneficiary.entity_id)
                {
                    check = false;
                    txtMembershipId.Text = res.beneficiary.entity_id;
                    stackPanelPhone.Visibility = Visibility.Visible;
                    cbPrimaryPhoneNumber.IsChecked = true;
                    cbPrimaryPhoneNumber.IsEnabled = false;
                    txtPatientName.Text = res.beneficiary.beneficiary_name;
                    // Convert.ToDateTime followed by ToString normalizes the birth date to
                    // year-month-day; a date it cannot parse throws.
                    txtPatientDob.Text = Convert.ToString((Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd")));
                    cmbPatientGender.Text = res.beneficiary.gender;
                }
                else
                {
                    check = false;
                    txtMembershipId.Text = res.entity_id;
                    txtPatientName.Text = res.user_name;
                    txtPatientDob.Text = Convert.ToString((Convert.ToDateTime(res.user_date_birth).ToString("yyyy-MM-dd")));
                    cmbPatientGender.Text = res.user_gender;
                }
              
                // Kept in its own try so that a failure in the search options does not stop the
                // rest of the binding.
                try
                {
                    var insuranceCard = Convert.ToString(res.is_insurance_card);
                    var smartCard = Convert.ToString(res.is_smart_card);
                    var smartCardUsed = Convert.ToString(res.is_smart_used);
                    var employerName = res.beneficiary.policy_holder_name;
                    var smartcardNo = res.beneficiary.employee_number;
                    var memberNo = res.entity_id;
                    txtSmartCardNumber.IsReadOnly = true;

                    // Convert.ToString turns null flags into "" before they are passed on.
                    ShowSearchOptionsForEdit(insuranceCard, smartCard, smartCardUsed, smartcardNo, memberNo, employerName);
                }
                catch (Exception)
                {
                }
                #region Employer & Employee Information UI Control

                // An employee number brings in the employer and smart card fields. For insurers
                // whose name does not contain "uap", the smart card radio is checked and the
                // patient fields are set again after it.
                if (!string.IsNullOrWhiteSpace(res.beneficiary.employee_number))
                {
                    txtEmployerName.Text = res.beneficiary.policy_holder_name;
                    txtSmartCardNumber.Text = res.beneficiary.employee_number;

                    //UAP (Smart Card Users)
                    if (res.insurance_name.ToLower().Contains("uap"))
                    {
                        txtSmartCardNumber.IsReadOnly = true;
                    }
                    else
                    {
                        RadioButtonSmartCardNumber.IsChecked = true;
                        txtClaimDate.Text = res.claim_date;
                        sendOTPRes.phone_number = res.user_phone;
                        txtPatientNewMobileNumber.Text = res.user_phone;
                        if (res.entity_id != res.beneficiary.entity_id)
                        {
                            check = false;
                            txtMembershipId.Text = res.beneficiary.entity_id;
                            txtPatientName.Text = res.beneficiary.beneficiary_name;
                            txtPatientDob.Text = Convert.ToString((Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd")));
                            cmbPatientGender.Text = res.beneficiary.gender;
                        }
                        else
                        {
                            check = false;
                            txtMembershipId.Text = res.entity_id;
                            txtPatientName.Text = res.user_name;
                            txtPatientDob.Text = Convert.ToString((Convert.ToDateTime(res.user_date_birth).ToString("yyyy-MM-dd")));
                            cmbPatientGender.Text = res.user_gender;
                        }
                        txtEmployerName.IsReadOnly = true;
                        txtSmartCardNumber.IsReadOnly = true;
                    }
                }

                #endregion

                // These run whatever branch ran above, so the name, birth date and gender shown
                // always end as the beneficiary's.
                txtPatientNewMobileNumber.Text = res.user_phone;
                txtPatientName.Text = res.beneficiary.beneficiary_name;
                txtPatientDob.Text = Convert.ToString((Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd")));
                cmbPatientGender.Text = res.beneficiary.gender;
                // Ticked and locked, which enables Proceed through cbMemberConfirmationChecked.
                cbMemberConfirmation.Visibility = Visibility.Visible;
                cbMemberConfirmation.IsChecked = true;
                cbMemberConfirmation.IsEnabled = false;
                #endregion

                //getting the type_id
                if (res.type_id == "2")
                {
                    //doctor
                    txtDoctorName.IsReadOnly = true;
                    // A doctor claim's medical details are read-only and no medicine can be added.
                    txtClinicName.IsReadOnly = true;
                    txtICD10.IsReadOnly = true;
                    cbPrivatePractice.IsEnabled = false;
                    bdrAddNewMedicine.Visibility = Visibility.Collapsed;
                    type_id = "2";
                }
                else
                {
                    // Any other claim takes its type from the answer.
                    type_id = res.type_id;
                }
                ShowEmployerField();
                // Convert.ToInt16 gives 0 for a null form_step, and throws for a non-numeric one.
                checkFormRedirection(Convert.ToInt16(res.form_step), Convert.ToInt16(res.type_id));
            }
            catch (Exception)
            {
                notifier.ShowError(_customMsz.somthing_went_wrong, options);
            }

        }

        /// <summary>
        /// Column 0 is fixed at 70 and column 9 at 100, and columns 1–8 are widened by 20 each. It
        /// reads indexes up to 9, so the grid needs at least ten columns when this runs. A column
        /// left at automatic width (NaN) stays automatic after the + 20.
        /// </summary>
        private void ResizeMedicineGrid(GridView gv)
        {
            gv.Columns[0].Width = 70;
            gv.Columns[1].Width = gv.Columns[1].Width + 20;
            gv.Columns[2].Width = gv.Columns[2].Width + 20;
            gv.Columns[3].Width = gv.Columns[3].Width + 20;
            gv.Columns[8].Width = gv.Columns[8].Width + 20;
            gv.Columns[4].Width = gv.Columns[4].Width + 20;
            gv.Columns[6].Width = gv.Columns[6].Width + 20;
            gv.Columns[5].Width = gv.Columns[5].Width + 20;
            gv.Columns[7].Width = gv.Columns[7].Width + 20;
            gv.Columns[9].Width = 100;
        }

        /// <summary>
        /// Restores the page dimmed during loading and releases the worker.
        /// </summary>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Both upload icons become 28 wide and 31 high.
        /// </summary>
        public void bindImg()
        {
            imgUploadPrescription.Width = 28;
            imgUploadClaimForm.Width = 28;

            imgUploadPrescription.Height = 31;
            imgUploadClaimForm.Height = 31;

        }

        #region validateNumberForOTPSending
        /// <summary>
        /// Dims the page and asks the backend whether the typed number may be used, for the
        /// selected insurer and for the principal's entity when the primary phone box is ticked, or
        /// else the patient's. A code other than 200 shows the first message and returns false. On
        /// 200 the loader is left on and SavePatientInformation runs. If an exception occurs, the
        /// loader is hidden and the method still returns true.
        /// </summary>
        public async Task<bool> checkUserPhoneNumber()
        {
            loader.Visibility = Visibility.Visible;
            mainGrid.Opacity = 0.3;
            bool isPhoneNumberValid = true;

            try
            {
                reqVerifyPhoneNumber req = new reqVerifyPhoneNumber();
                req.token = _token;
                req.check_phone_existance = "1";
                // A combo with nothing selected (index -1) throws here, which ends in the catch.
                req.insurance_company_id = Convert.ToString(_insuranceList.body[cmbInsuranceCompany.SelectedIndex].id);
                req.full_phone_number = txtPatientNewMobileNumber.Text;
                if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                    req.entity_id = _principalId;
                else
                    req.entity_id = _entityId;

                resVerifyPhoneNumber res = await _service.VerifyPhoneNumber(req);
                if (res.code != "200")
                {
                    isPhoneNumberValid = false;
                    // If messages is empty, indexing it throws; the result has already been set to
                    // false.
                    MessageBox.Show(res.messages[0], "Invaild Phone Number", MessageBoxButton.OK, MessageBoxImage.Error);
                    loader.Visibility = Visibility.Collapsed;
                    mainGrid.Opacity = 1;
                }
                else
                {
                    // Called from the UI thread, Invoke runs the save at once.
                    Dispatcher.Invoke(new Action(async () =>
                    {
                        SavePatientInformation();
                    }), DispatcherPriority.Input);
                }
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }

            return isPhoneNumberValid;
        }
        #endregion

        #region btnProceed Click
        /// <summary>
        /// A claim without a drafted id still needs its patient step: validation comes first, then
        /// the phone check, which saves on success. A claim that already has a draft id goes on to
        /// the image check.
        /// </summary>
        private void btnProceed_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {

                    if (validatePatientInfo() == false)
                    {
                        // This call starts the phone check; the check itself hides the loader on
                        // failure and saves on success.
                        if (Convert.ToBoolean(checkUserPhoneNumber()))
                        {
                        }
                        else
                        {
                            loader.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                        }
                    }
                }
                else
                {

                    // The draft already exists, so only its images are checked.
                    checkImageData();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region validatePatientInfo

        /// <summary>
        /// Returns true when something is wrong. The checks stop at the first failure, in this
        /// order: name, phone, gender, declaration, policy status. The failing field is marked red
        /// and a toast is shown.
        /// </summary>
        public bool validatePatientInfo()
        {
            bool b = false;
            if (String.IsNullOrWhiteSpace(txtPatientName.Text))
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Red);
                b = true;
                notifier.ShowError("Please add the patient's name", options);
                return b;
            }
            else
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Transparent);
                // The phone must be exactly 12 characters with its country code, as in
                // "123456789012"; 11 or 13 characters fail.
                if (String.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text) || txtPatientNewMobileNumber.Text.Length != 12)
                {
                    bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                    b = true;
                    if (String.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text))
                    {
                        notifier.ShowError("Please add the patient's phone number", options);
                    }
                    else if (txtPatientNewMobileNumber.Text.Length != 12)
                    {
                        notifier.ShowError("Please add the patient's phone number with country code", options);
                    }
                    return b;
                }
                else
                {
                    bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Transparent);
                    // Gender is required only without the principal's phone, because ticking that
                    // box clears and disables the gender combo.
                    if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked) == false && cmbPatientGender.SelectedIndex == -1)
                    {
                        bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Red);
                        b = true;
                        notifier.ShowError("Please select the patient's gender", options);
                        return b;
                    }
                    else
                    {
                        bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Transparent);
                        if (!Convert.ToBoolean(cbMemberConfirmation.IsChecked))
                        {
                            cbMemberConfirmation.Foreground = new SolidColorBrush(Colors.Red);
                            cbMemberConfirmation.FontWeight = FontWeights.SemiBold;
                            b = true;
                            notifier.ShowError("Please Accept the Information Declaration", options);
                            return b;
                        }
                        else
                        {
                            var bc = new BrushConverter();
                            // Puts back the declaration's normal text colour after an earlier red
                            // mark.
                            var actualColor = (Brush)bc.ConvertFrom("#6a6e7b");
                            cbMemberConfirmation.Foreground = actualColor;
                            cbMemberConfirmation.FontWeight = FontWeights.Normal;

                            //Check if Smart card policy expired , smart card has insufficient funds
                            if (lblStatus.Content == "Policy expired" || lblSmartCardStatus.Content == "Policy expired")
                            {
                                // Either search's status label can block the claim; expiry is
                                // checked before funds.
                                b = true;
                                notifier.ShowError("Policy Expired. Please call 0700000000", options);
                                return b;
                            }
                            else if (lblStatus.Content == "Insufficient funds" || lblSmartCardStatus.Content == "Insufficient funds")
                            {
                                b = true;
                                notifier.ShowError("Insufficient funds. Please call 0700000000", options);
                                return b;
                            }
                            else
                                return b;
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// sendOtpAndSavePhoneNumber is async void, so this catch covers only its part that runs
        /// before the first await.
        /// </summary>
        public void updateNumberAndProceed()
        {
            try
            {
                sendOtpAndSavePhoneNumber();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs only when checkPhoneNumber returns false. A user_status of 6, 1 or 3 counts as the
        /// code sent. Otherwise the answer's message is shown, and the auth error message also
        /// opens the main window. With no message, a generic error box is shown.
        /// </summary>
        public async void sendOtpAndSavePhoneNumber()
        {
            try
            {
                if (!checkPhoneNumber())
                {
                    var res = await sendOtpWithMobileNumber();
                    if (res.user_status == 6 || res.user_status == 1 || res.user_status == 3)
                    {
                        notifier.ShowSuccess(_customMsz.otp_resend_success, options);
                    }
                    else if (!string.IsNullOrWhiteSpace(res.message))
                    {
                        notifier.ShowError(res.message, options);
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
            catch (Exception)
            {
            }
        }
        #region Primary phone Number 
        /// <summary>
        /// Uses the principal's phone for a dependant: the number is filled in and locked, and the
        /// gender and member information are cleared or disabled.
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
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears the number rather than restoring the one typed before, and unlocks the fields.
        /// </summary>
        private void cbPhoneNumberUnChecked(object sender, RoutedEventArgs e)
        {
            txtPatientNewMobileNumber.Text = string.Empty;
            txtPatientNewMobileNumber.IsReadOnly = false;
            cmbPatientGender.IsEnabled = true;
            grdMemberInformation.IsEnabled = true;
            stackPanelImageMessage.Visibility = Visibility.Collapsed;
            lblUsePrimaryPhoneNumberMessage.Content = string.Empty;
        }
        #endregion
        #region PrivatePractice

        /// <summary>
        /// A private practice has no clinic: the clinic box is dimmed, locked and its suggestions
        /// are dropped.
        /// </summary>
        private void cbPrivatepracticeChecked(object sender, RoutedEventArgs e)
        {
            stackPanelClinc.Opacity = 0.3;
            txtClinicName.IsReadOnly = true;
            listBoxClinc.ItemsSource = null;
        }

        /// <summary>
        /// Unlocks the clinic box; the suggestions come back only with a new search.
        /// </summary>
        private void cbPrivatepracticeUnChecked(object sender, RoutedEventArgs e)
        {
            stackPanelClinc.Opacity = 1;
            txtClinicName.IsReadOnly = false;
        }

        #endregion

        /// <summary>
        /// Proceed is tied to the information declaration.
        /// </summary>
        private void cbMemberConfirmationChecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = true;
        }

        /// <summary>
        /// Unticking the declaration disables Proceed again.
        /// </summary>
        private void cbMemberConfirmationUnchecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = false;
        }
    }
}
