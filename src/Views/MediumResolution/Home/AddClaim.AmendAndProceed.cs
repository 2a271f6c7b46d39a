/*
 * Sets up the add-claim page, refills it from a saved draft claim, and checks the patient step
 * before the claim moves on. initailBinding builds the controls, hides every step except patient
 * info, loads the insurance list and settings, and attaches a TypeAssistant to each search box.
 * getData starts a BackgroundWorker that builds a request from _token and
 * sendOTPRes.drafted_claim_id, fetches the claim on the UI thread and hands it to BindDataForEdit,
 * which fills each step and jumps to the saved form step through checkFormRedirection. On Proceed,
 * a new claim goes through validatePatientInfo and then checkUserPhoneNumber, which saves the
 * patient information when the phone check passes; a draft goes to checkImageData instead. Page
 * fields such as sendOTPRes, _entityId, _userId, _insuranceList and type_id carry state between
 * these steps.
 */
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Messages;
using Microsoft.Win32;
using System.ComponentModel;
using static SelsaVel.Auxiliary.Enum.SharedObjects;
using Image = System.Windows.Controls.Image;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Point = System.Windows.Point;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        public void initailBinding()
        {
            // InitializeComponent runs first so that every named control exists before the
            // visibility and text settings below touch it.
            InitializeComponent();

            // Sets both upload icons to 28 wide and 31 high.
            bindImg();
            // Of the step panels, only stackPanelPatientInfo starts visible. The medical, verify
            // and upload steps stay collapsed until later steps show them.
            stackPanelSmartCard.Visibility = Visibility.Collapsed;
            stackPanelMemberNo.Visibility = Visibility.Collapsed;
            stackPanelMemberNobtn.Visibility = Visibility.Collapsed;
            stackPanelSmartCardbtn.Visibility = Visibility.Collapsed;
            SubPanelSendOTP.Visibility = Visibility.Collapsed;
            stackPanelPatientInfo.Visibility = Visibility.Visible;
            stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
            stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;

            // The five btnPress buttons and the five cancelTCEImg images start hidden.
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

            // Member number is the default search mode. Its radio button is checked and
            // panelMemberNo is shown, while both smart card panels stay collapsed.
            RadioButtonMemberNumber.IsChecked = true;
            borderSearchPatient.Visibility = Visibility.Collapsed;
            panelSmartCard1.Visibility = Visibility.Collapsed;
            panelSmartCard2.Visibility = Visibility.Collapsed;
            panelMemberNo.Visibility = Visibility.Visible;

            // Both status labels start empty. validatePatientInfo later reads them.
            lblStatus.Content = string.Empty;
            lblSmartCardStatus.Content = string.Empty;
            // BindDataForEdit and checkUserPhoneNumber both use the cmbInsuranceCompany position
            // as an index into _insuranceList.body, so the combo items must stay in the same order
            // as that list.
            getInsuranceList();
            GetSetting();

            // The claim date defaults to today in year-month-day form. A draft's claim_date
            // replaces it in BindDataForEdit.
            txtClaimDate.Text = Convert.ToString(DateTime.Now.ToString("yyyy-MM-dd"));
            lblotpVerification.Content = "Please enter the 4 digit code sent to ";
            // Each search box gets its own TypeAssistant with the same delayInterval and its own
            // Idled handler. These are new instances on every call, so only the handlers added
            // here are attached to them.
            assistant = new TypeAssistant(delayInterval);
            assistant.Idled += assistant_Idled;
            TASearchSmartCard = new TypeAssistant(delayInterval);
            TASearchSmartCard.Idled += TASearchSmartCard_Idled;
            TASearchMemberNumber = new TypeAssistant(delayInterval);
            TASearchMemberNumber.Idled += TASearchMemberNumber_Idled;
            TASearchDoctors = new TypeAssistant(delayInterval);
            TASearchDoctors.Idled += TASearchDoctors_Idled;
            TASearchClinic = new TypeAssistant(delayInterval);
            TASearchClinic.Idled += TASearchClinic_Idled;
            TASearchICD10 = new TypeAssistant(delayInterval);
            TASearchICD10.Idled += TASearchICD10_Idled;
            subPanelgetImage.Visibility = Visibility.Collapsed;

            TASearchClinicCity = new TypeAssistant(delayInterval);
            TASearchClinicCity.Idled += TASearchClinicCity_Idled;

            TASearchDoctorCity = new TypeAssistant(delayInterval);
            TASearchDoctorCity.Idled += TASearchDoctorCity_Idled;

            TASearchMedicine = new TypeAssistant(delayInterval);
            TASearchMedicine.Idled += TASearchMedicine_Idled;
            // Proceed stays disabled until cbMemberConfirmation is checked, which enables it
            // through cbMemberConfirmationChecked.
            btnProceed.IsEnabled = false;
            // type_id starts as "5". BindDataForEdit replaces it with the draft's type.
            type_id = "5";
        }
        /// <summary>
        /// Import our methods here
        /// </summary>
        #region Import Methods To Fill From Draft

        public void getData()
        {
            // A new BackgroundWorker is created on each call. Its completion handler restores the
            // grid opacity and disposes it.
            try
            {
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += GetClaimDataWorker_DoWork;
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += GetClaimDataWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// DoWork runs on a worker thread, so both the request setup and the service call are
        /// marshalled to the UI thread through Dispatcher.Invoke.
        /// </summary>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();

                // drafted_claim_id selects the draft to load, and is_draft_claim "1" marks the
                // request as a draft lookup. _token and sendOTPRes are read here on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    req.token = _token;
                    req.id = Convert.ToString(sendOTPRes.drafted_claim_id);
                    req.is_draft_claim = "1";
                }, DispatcherPriority.Normal);

                // Dispatcher.Invoke treats the async lambda as an Action, so it returns at the
                // await. BindDataForEdit then runs later on the UI thread, separately from when
                // the worker reports completion.
                this.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                        // A blank id means no claim came back, and in that case the form is left
                        // untouched.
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
        /// Fills the whole form from a fetched claim: the active ids, the layout for the claim
        /// type, the locked insurance, the doctor and clinic, ICD10, attachments, medicine rows and
        /// patient details. It then redirects to the saved step. Any exception along the way shows
        /// the generic error notification instead.
        /// </summary>
        private void BindDataForEdit(respGetClaim res)
        {
            try
            {
                // If the claim's entity differs from the beneficiary's, the beneficiary's entity
                // and user ids become the active ones. Otherwise the claim owner's ids are used.
                if(res.entity_id != res.beneficiary.entity_id)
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
                
                // type_id "2" gets the doctor-claim layout without the sync border. Any other type
                // gets the pharmacy layout with bdrSyncData shown.
                if (res.type_id == "2")
                {
                    stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Collapsed;
                    stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Visible;
                    txtDoctorPhoneNumber.Margin = new Thickness(-15, 12, 0, 0);
                    bdrSyncData.Visibility = Visibility.Collapsed;
                    GridView gv = listMedicine.View as GridView;
                    // Index 9 is removed before index 8 so that both removals hit the original
                    // ninth and tenth columns. In the opposite order, the second removal would
                    // take what was originally the eleventh column.
                    gv.Columns.RemoveAt(9);
                    gv.Columns.RemoveAt(8);
                    // ResizeMedicineGrid reads up to Columns[9], so the view needs at least ten
                    // columns left after the two removals.
                    ResizeMedicineGrid(gv);
                }
                else
                {
                    stackPanelPharmacyClaimSelection.Visibility = Visibility.Visible;
                    stackPanelDoctorClaimSelection.Visibility = Visibility.Collapsed;
                    bdrSyncData.Visibility = Visibility.Visible;
                }

                // The draft's insurance id is looked up in _insuranceList.body, its position is
                // selected in the combo box, and the box is then locked. If there is no match,
                // FirstOrDefault gives null and IndexOf returns -1, which clears the selection.
                _isInsuranceCompanyCode = true;
                _insuranceCompanyId = res.insurance_company_id;
                InsuranceComapny insuranceComapny = new InsuranceComapny();
                insuranceComapny.id = Convert.ToInt32(_insuranceCompanyId);
                insuranceComapny.name = res.insurance_name;
                InsuranceComapny resul = _insuranceList.body.Where(x => x.id == Convert.ToInt32(_insuranceCompanyId)).FirstOrDefault();
                int index = _insuranceList.body.IndexOf(resul);
                cmbInsuranceCompany.SelectedIndex = index;
                cmbInsuranceCompany.IsEnabled = false;
                txtClaimDate.Text = res.claim_date;
                sendOTPRes.phone_number = res.user_phone;
                cmbPatientGender.IsEnabled = false;
                _isClinicSearch = true;
                _isIDC10Search = true;
                if (!string.IsNullOrWhiteSpace(res.doctor_name))
                    txtDoctorName.Text = res.doctor_name + "(" + res.doctor_phone + ")";
                _doctorId = res.doctor_id;
                txtClinicName.Text = res.hospital_name;
                _hospitalId = res.hospital_id;                
                totalAmount.Content = "Total Amount : " + Convert.ToString(res.pharmacy_claim_amount);
                if (!string.IsNullOrEmpty(res.doctor_phone_code))
                {                    
                    txtDoctorPhoneCode.Content = "+" + res.doctor_phone_code;
                }
                txtDoctorPhoneNumber.Content = res.doctor_phone_number;
                // The first three characters of phone_list become the code and the rest the
                // number, so "123456789" shows as "+123    456789". A non-empty value shorter than
                // three characters makes Substring throw, which leads to the error notification.
                if (!string.IsNullOrEmpty(res.phone_list))
                {
                    var phoneCode1 = "+" + res.phone_list.Substring(0, 3);
                    var phoneNumber1 = res.phone_list.Substring(3);
                    txtClincPhoneCode.Content = phoneCode1 + "    " + phoneNumber1;
                }
                txtICD10.Text = res.icd10_code;
                txticd10Des.Content = res.icd10_code_description;
                // private_practice must be boolean text such as "True" or "False". Anything else
                // makes Convert.ToBoolean throw into the outer catch.
                if (!string.IsNullOrWhiteSpace(res.private_practice) && Convert.ToBoolean(res.private_practice))
                    cbPrivatePractice.IsChecked = true;

                //Attachments
                documents doc = res.documents;
                // The draft's documents are passed to BindImgaes to restore the attachments.
                BindImgaes(doc);

                //Medicine information
                List<MedicineDetails> Medicines = res.medicine_information;
                List<addMedicineIntoTable> dtItem = new List<addMedicineIntoTable>();

                var i = 1;
                // Each medicine's form, food instruction and frequency are parsed against their
                // enums by name or numeric value and shown with underscores as spaces. One unknown
                // value throws and aborts the rest of the bind.
                foreach (MedicineDetails mi in Medicines)
                {
                    //Formulation name
                    var formName = Enum.Parse(typeof(EnumMedicineFormParams), mi.form).ToString();
                    var formName2 = formName.Replace("_", " ");

                    //food_instruction
                    var instName = Enum.Parse(typeof(EnumMedicineFoodInstructions), mi.food_instruction).ToString();
                    var instName2 = instName.Replace("_", " ");

                    //frequency
                    var frqName = Enum.Parse(typeof(EnumMedicineFrequncy), mi.frequency).ToString();
                    var frqName2 = frqName.Replace("_", " ");

                    addMedicineIntoTable item = new addMedicineIntoTable();
                    item.dosage = mi.dosage;
                    item.drug_id = mi.drug_id;
                    // A duration of "1" becomes "1 day", and "5" becomes "5 days".
                    item.duration = mi.duration + (mi.duration == "1" ? " day" : " days");
                    item.foodInstruction = instName2;
                    item.formulation = formName2;
                    item.frequency = frqName2;
                    // Row ids count from 1 in the order the medicines arrive.
                    item.id = i;
                    item.name = mi.drug_name;
                    item.notes = "";
                    item.price = mi.price;
                    item.quantity = mi.quantity;
                    item.supplyingFrequency = mi.supplying_frequency;
                    // A repetition_cycle of 14 shows "2 weeks", 28 shows "4 weeks" and 30 shows
                    // "30 days". Any other value, including an empty one, shows "One time".
                    var cycle = Convert.ToString(mi.repetition_cycle);
                    if (cycle == "14")
                        item.repetitionCycle = "2 weeks";
                    else if (cycle == "28")
                        item.repetitionCycle = "4 weeks";
                    else if (cycle == "30")
                        item.repetitionCycle = "30 days";
                    else
                        item.repetitionCycle = "One time";

                    dtItem.Add(item);
                    i = i + 1;
                    // After the loop this holds the last medicine's quantity. It is unchanged when
                    // the list is empty.
                    lastTotalQuantityValue = mi.quantity;
                }
                // addMedicineGridDataInfo and listMedicine share the same list instance.
                addMedicineGridDataInfo = dtItem;
                listMedicine.ItemsSource = addMedicineGridDataInfo;

                //if UAP
                if(res.insurance_name.ToLower().Contains("uap"))
                {
                    panelSmartCard1.Visibility = Visibility.Collapsed;
                    panelSmartCard2.Visibility = Visibility.Visible;
                    panelMemberNo.Visibility = Visibility.Collapsed;
                    RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                    RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                }

                // Master Setting 
                if (res.entity_id != res.beneficiary.entity_id)
                {
                    check = false;
                    txtMembershipId.Text = res.beneficiary.entity_id;
                    stackPanelPhone.Visibility = Visibility.Visible;
                    cbPrimaryPhoneNumber.IsChecked = true;
                    cbPrimaryPhoneNumber.IsEnabled = false;
                    txtPatientName.Text = res.beneficiary.beneficiary_name;
                    // Convert.ToDateTime parses with the current culture before the date is
                    // reformatted as year-month-day.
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

                // To Display Back to Search
                try
                {
                    // The flags are converted to strings and passed in a different order from how
                    // they are read here: employee number and entity id come before the policy
                    // holder name. The inner catch lets the rest of the bind continue if this part
                    // fails.
                    string isStr1 = Convert.ToString(res.is_insurance_card);
                    string isStr2 = Convert.ToString(res.is_smart_card);
                    string isStr3 = Convert.ToString(res.is_smart_used);
                    string isStr4 = Convert.ToString(res.beneficiary.policy_holder_name);
                    string isStr5 = Convert.ToString(res.beneficiary.employee_number);
                    string isStr6 = Convert.ToString(res.entity_id);
                    txtSmartCardNumber.IsReadOnly = true;
                    ShowSearchOptionsForEdit(isStr1, isStr2, isStr3, isStr5, isStr6, isStr4);
                }
                catch (Exception)
                {

                }

                // With an employee number present, the employer and card number are filled in. UAP
                // only locks the card field. Other insurers switch to the smart card radio and
                // lock both fields after refilling the patient details.
                if (!string.IsNullOrWhiteSpace(res.beneficiary.employee_number))
                {
                    txtEmployerName.Text = res.beneficiary.policy_holder_name;
                    txtSmartCardNumber.Text = res.beneficiary.employee_number;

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
                // These assignments run after every branch above. The form therefore always ends
                // with the beneficiary's name, date of birth and gender, and with the claim user's
                // phone.
                txtPatientNewMobileNumber.Text = res.user_phone;
                txtPatientName.Text = res.beneficiary.beneficiary_name;
                txtPatientDob.Text = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToString("yyyy-MM-dd"));
                cmbPatientGender.Text = res.beneficiary.gender;                
                // The declaration is shown checked and locked, which satisfies the check in
                // validatePatientInfo for the draft.
                cbMemberConfirmation.Visibility = Visibility.Visible;
                cbMemberConfirmation.IsChecked = true;
                cbMemberConfirmation.IsEnabled = false;

                // if type is doctor then disable all fields
                if (res.type_id == "2")
                {
                    txtDoctorName.IsReadOnly = true;
                    txtClinicName.IsReadOnly = true;
                    txtICD10.IsReadOnly = true;
                    cbPrivatePractice.IsEnabled = false;
                    bdrAddNewMedicine.Visibility = Visibility.Collapsed;
                    type_id = "2";
                }
                else
                {
                    type_id = res.type_id;
                }
                ShowEmployerField();
                // form_step and type_id must be numeric text for Convert.ToInt16. Otherwise the
                // catch shows the error notification.
                checkFormRedirection(Convert.ToInt16(res.form_step), Convert.ToInt16(res.type_id));
            }
            catch (Exception ex)
            {
                notifier.ShowError(_customMsz.somthing_went_wrong, options);
            }
        }

        /// <summary>
        /// Sets fixed widths on the first and tenth columns and adds 20 to each of the others. Each
        /// further call adds another 20 on top.
        /// </summary>
        private void ResizeMedicineGrid(GridView gv)
        {
            gv.Columns[0].Width = 60;
            gv.Columns[1].Width = gv.Columns[1].Width + 20;
            gv.Columns[2].Width = gv.Columns[2].Width + 20;
            gv.Columns[3].Width = gv.Columns[3].Width + 20;
            gv.Columns[8].Width = gv.Columns[8].Width + 20;
            gv.Columns[4].Width = gv.Columns[4].Width + 20;
            gv.Columns[6].Width = gv.Columns[6].Width + 20;
            gv.Columns[5].Width = gv.Columns[5].Width + 20;
            gv.Columns[7].Width = gv.Columns[7].Width + 20;
            gv.Columns[9].Width = 95;

        }
        /// <summary>
        /// Restores the grid opacity and disposes the worker once DoWork returns.
        /// </summary>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        public void bindImg()
        {
            // Sets the prescription and claim form upload icons to 28 by 31.
            imgUploadPrescription.Width = 28;
            imgUploadClaimForm.Width = 28;
            imgUploadPrescription.Height = 31;
            imgUploadClaimForm.Height = 31;
        }
        #endregion    
        /// <summary>
        /// Validate user information and patient information
        /// </summary>
        #region Verify Phone Number

        public async Task<bool> checkUserPhoneNumber()
        {
            // The loader is shown and the grid dimmed for the duration of the check. The failure
            // and exception paths both undo this.
            loader.Visibility = Visibility.Visible;
            mainGrid.Opacity = 0.3;
            var isPhoneNumberValid = true;
            try
            {
                reqVerifyPhoneNumber req = new reqVerifyPhoneNumber();
                req.token = _token;
                // The insurance id comes from the combo box position within _insuranceList.body.
                req.check_phone_existance = "1";
                req.insurance_company_id = Convert.ToString(_insuranceList.body[cmbInsuranceCompany.SelectedIndex].id);
                req.full_phone_number = txtPatientNewMobileNumber.Text;
                // When the primary phone box is checked, the number is verified against
                // _principalId rather than the active _entityId.
                if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                    req.entity_id = _principalId;
                else
                    req.entity_id = _entityId;
                resVerifyPhoneNumber res = await _service.VerifyPhoneNumber(req);
                // Any code other than "200" shows the first server message in a message box and
                // makes the method return false.
                if (res.code != "200")
                {
                    isPhoneNumberValid = false;
                    MessageBox.Show(res.messages[0], "Invaild Phone Number", MessageBoxButton.OK, MessageBoxImage.Error);
                    loader.Visibility = Visibility.Collapsed;
                    mainGrid.Opacity = 1;
                }
                else
                {
                    // On success, SavePatientInformation runs on the dispatcher, and the method
                    // returns true right away.
                    this.Dispatcher.Invoke(async () =>
                    {
                        SavePatientInformation();
                    }, DispatcherPriority.Normal);
                }
            }
            catch (Exception e)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
            return isPhoneNumberValid;
        }
        private void btnProceed_Click(object sender, RoutedEventArgs e)
        {
            // A blank drafted_claim_id means a new claim, which goes through patient validation
            // and then the phone check. An existing draft goes straight to checkImageData.
            try
            {
                if (string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {
                    // validatePatientInfo returns true when it finds an error, so the phone check
                    // runs only when it returns false.
                    if (!validatePatientInfo())
                    {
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
                    //Update function
                    checkImageData();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Checks the name, phone, gender, declaration and status labels in that order and stops at
        /// the first failure. A failing check gets a red border or text and a notification. Each
        /// check that passes resets its styling. Returns true when an error was found.
        /// </summary>
        public bool validatePatientInfo()
        {
            var errorNameAppear = false;

            //Patient's name validation
            if (string.IsNullOrWhiteSpace(txtPatientName.Text))
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Red);
                errorNameAppear = true;
                ErrorExtensions.ShowError(notifier, "Please add the patient's name", options);
                return errorNameAppear;
            }
            else
            {
                bdrPatientName.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }

            //Patient's phone number validation
            if (string.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text) || txtPatientNewMobileNumber.Text.Length != 12)
            {
                bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                errorNameAppear = true;
                if(string.IsNullOrWhiteSpace(txtPatientNewMobileNumber.Text))
                {
                    ErrorExtensions.ShowError(notifier, "Please add the patient's phone number", options);
                }
                else if(txtPatientNewMobileNumber.Text.Length != 12)
                {
                    ErrorExtensions.ShowError(notifier, "Please add the patient's phone number with country code", options);
                }                

                return errorNameAppear;
            }
            else
            {
                bdrPatientNewMobileNumber.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }

            // Gender is required only when the primary phone box is unchecked, because
            // cbPhoneNumberChecked clears and disables the gender box.
            if (!Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked) && cmbPatientGender.SelectedIndex == -1)
            {
                bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Red);
                errorNameAppear = true;
                ErrorExtensions.ShowError(notifier, "Please select the patient's gender", options);
                return errorNameAppear;
            }
            else
            {
                bdrPatientGender.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }

            if (!Convert.ToBoolean(cbMemberConfirmation.IsChecked))
            {
                cbMemberConfirmation.Foreground = new SolidColorBrush(Colors.Red);
                cbMemberConfirmation.FontWeight = FontWeights.SemiBold;
                errorNameAppear = true;
                ErrorExtensions.ShowError(notifier, "Please Accept the Information Declaration", options);
                return errorNameAppear;
            }
            else
            {
                // Restores the declaration text to its normal colour and weight after an earlier
                // failure.
                var bc = new BrushConverter();
                var color = (Brush)bc.ConvertFrom("#6a6e7b");
                cbMemberConfirmation.Foreground = color;
                cbMemberConfirmation.FontWeight = FontWeights.Normal;
            }

            //Check if the status is policy expired
            if (lblStatus.Content == "Policy expired" || lblSmartCardStatus.Content == "Policy expired")
            {
                errorNameAppear = true;
                ErrorExtensions.ShowError(notifier, "Policy Expired. Please call 0700000000", options);
                return errorNameAppear;
            }
            else if (lblStatus.Content == "Insufficient funds" || lblSmartCardStatus.Content == "Insufficient funds")
            {
                errorNameAppear = true;
                ErrorExtensions.ShowError(notifier, "Insufficient funds. Please call 0700000000", options);
                return errorNameAppear;
            }
            return errorNameAppear;
        }
        /// <summary>
        /// Only starts sendOtpAndSavePhoneNumber, which returns to this method at its first await.
        /// </summary>
        public void updateNumberAndProceed()
        {
            try
            {
                sendOtpAndSavePhoneNumber();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Manage and validate patient information
        /// </summary>
        private void cbPhoneNumberChecked(object sender, RoutedEventArgs e)
        {
            // Using the primary phone fills in _principlePhone as read-only, clears and disables
            // gender, disables the member information grid, and shows the explanation message.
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
        /// Reverses cbPhoneNumberChecked: the phone is cleared and editable again, and gender and
        /// member information are re-enabled.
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




        /// <summary>
        /// Private practice dims the clinic panel, locks the clinic name and removes its suggestion
        /// list.
        /// </summary>
        private void cbPrivatepracticeChecked(object sender, RoutedEventArgs e)
        {
            stackPanelClinc.Opacity = 0.3;
            txtClinicName.IsReadOnly = true;
            listBoxClinc.ItemsSource = null;
        }
        /// <summary>
        /// Unchecking restores the clinic panel and name, but suggestions come back only from a new
        /// search.
        /// </summary>
        private void cbPrivatepracticeUnChecked(object sender, RoutedEventArgs e)
        {
            stackPanelClinc.Opacity = 1;
            txtClinicName.IsReadOnly = false;
        }

        /// <summary>
        /// Proceed is enabled only while the declaration is checked.
        /// </summary>
        private void cbMemberConfirmationChecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = true;            
        }

        private void cbMemberConfirmationUnchecked(object sender, RoutedEventArgs e)
        {
            btnProceed.IsEnabled = false;
        }

        /// <summary>
        /// An OTP is sent only when checkPhoneNumber returns false. user_status 1, 3 or 6 shows the
        /// resend success toast. Otherwise a non-blank message is shown as an error, and the auth
        /// error message also reopens the main window. With no message, a generic error box is
        /// shown.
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
            catch (Exception ex)
            {
            }
        }

        #endregion        
    }

}
