/*
 * Runs the patient-information and ICD-10 steps of the claim page: choosing an insurer and a
 * search mode (member number or smart card), finding a patient, picking a diagnosis code, keeping
 * a medicine line total, viewing an ID image and saving step one of a draft claim. Typed text goes
 * to the TASearch* and assistant objects, whose Idled handlers move onto the UI thread through
 * Dispatcher.Invoke and then run the search. The smart-card search and the save run on a
 * BackgroundWorker held in the shared backgroundWorker field; DoWork reads controls and awaits the
 * service through the dispatcher, and RunWorkerCompleted undims the page. _insuranceList is always
 * read at the insurer combo's SelectedIndex, and the draft id saved in sendOTPRes and draftedId is
 * what checkImageData, showVerification and checkFormRedirection later record or read.
 */
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.SqlLiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ToastNotifications.Messages;
using Message = System.Windows.MessageBox;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Switches the form to member-number search and clears whatever the smart-card path or an
        /// earlier patient left behind, so the next lookup fills the form from empty fields.
        /// </summary>
        private void RadioButtonMemberNumber_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 2);
                this.panelSmartCard1.Visibility = Visibility.Hidden;
                this.panelSmartCard2.Visibility = Visibility.Hidden;
                this.panelMemberNo.Visibility = Visibility.Visible;
                borderSearchPatient.Visibility = Visibility.Hidden;
                txtEmployerName.Text = string.Empty;
                txtSmartCardNumber.Text = string.Empty;
                lblSmartCardStatus.Content = string.Empty;
                lblStatus.Content = string.Empty;
                txtPatientName.Text = string.Empty;
                txtPatientDob.Text = string.Empty;
                txtPatientNewMobileNumber.Text = string.Empty;
                // All four ID images go back to bitmapDefault so that no picture of the previous
                // patient stays on screen.
                imgId.Source = bitmapDefault;
                imgId2.Source = bitmapDefault;
                imgId3.Source = bitmapDefault;
                imgId4.Source = bitmapDefault;
                // One brush is built here and shared by the three benefit labels as they are
                // emptied.
                BrushConverter bc = new BrushConverter();
                Brush brush = (Brush)bc.ConvertFromString("#ffffff");
                lblPatientBenefits1.Text = string.Empty;
                lblPatientBenefits1.Background = brush;
                lblPatientBenefits2.Text = string.Empty;
                lblPatientBenefits2.Background = brush;
                lblPatientBenefits3.Text = string.Empty;
                lblPatientBenefits3.Background = brush;
                // An index of -1 leaves the gender box with no selection.
                cmbPatientGender.SelectedIndex = -1;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Switches to smart-card search and clears the member-number field and the patient fields,
        /// the reverse of RadioButtonMemberNumber_Checked.
        /// </summary>
        private void RadioButtonSmartCardNumber_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                check = true;
                // The insurer is looked up before any panel changes, so with no insurer selected
                // (index -1) this lookup throws and the catch leaves the panels as they were.
                string insuranceName = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                HideEmployerField();

                this.panelSmartCard2.Visibility = Visibility.Visible;
                this.panelMemberNo.Visibility = Visibility.Collapsed;
                borderSearchPatient.Visibility = Visibility.Visible;
                txtMembershipId.Text = string.Empty;
                lblStatus.Content = string.Empty;
                lblSmartCardStatus.Content = string.Empty;
                txtPatientName.Text = string.Empty;
                txtPatientDob.Text = string.Empty;
                txtPatientNewMobileNumber.Text = string.Empty;
                imgId.Source = bitmapDefault;
                imgId2.Source = bitmapDefault;
                imgId3.Source = bitmapDefault;
                imgId4.Source = bitmapDefault;
                BrushConverter bc = new BrushConverter();
                Brush brush = (Brush)bc.ConvertFromString("#ffffff");
                lblPatientBenefits1.Text = string.Empty;
                lblPatientBenefits1.Background = brush;
                lblPatientBenefits2.Text = string.Empty;
                lblPatientBenefits2.Background = brush;
                lblPatientBenefits3.Text = string.Empty;
                lblPatientBenefits3.Background = brush;
                cmbPatientGender.SelectedIndex = -1;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Keeps the id of the chosen insurer and, unless a one-shot flag is set, sets the
        /// search-option images and the profile row for that insurer.
        /// </summary>
        private void cmbInsuranceCompany_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                InsuranceComapny insurance = _insuranceList.body[cmbInsuranceCompany.SelectedIndex];
                // Stored as a string; SearchICD10 sends it with every code search, so diagnosis
                // results follow the insurer chosen here.
                _insuranceCompanyId = Convert.ToString(insurance.id);
                // The flag is cleared as soon as it is read, so only the one selection change it
                // was set for skips the reset below.
                if (_isInsuranceCompanyCode)
                {
                    // a draft being amended shows its own search options
                    _isInsuranceCompanyCode = false;
                    return;
                }
                imgMemberNo.Source = bitmapMemberNo;
                // The smart-card image depends on whether the insurer name, lower-cased, contains
                // the checked word.
                imgSmartCard.Source = insurance.name.ToLower().Contains("liaison") ? bitmapLiasonGroupLogo : bitmapSmartMedicalCard;
                // Row 3 sizes itself to its content but never grows past 300 pixels.
                gridProfile.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Auto);
                gridProfile.RowDefinitions[3].MaxHeight = 300;
                ShowSearchOptions(insurance.is_insurance_card, insurance.is_smart_card);
            }
            catch (Exception ex) { }
        }

        private void MemberNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // only what the user types is searched, not the number the page fills in
            if (txtMembershipId.IsKeyboardFocused)
                TASearchMemberNumber.TextChanged();
        }

        /// <summary>
        /// Moves onto the UI thread because it reads txtMembershipId. It searches only when the
        /// trimmed text is longer than two characters: "AB" does nothing, "ABC" runs the lookup.
        /// </summary>
        private void TASearchMemberNumber_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (txtMembershipId.Text.Trim().Length > 2)
                    btnGetPatientByMemberId_Click();
            }));
        }

        /// <summary>
        /// The button runs the same member-number lookup as the pause after typing, with no length
        /// check.
        /// </summary>
        private void btnPatientSearch_Click(object sender, RoutedEventArgs e)
        {
            btnGetPatientByMemberId_Click();
        }

        /// <summary>
        /// A null selection, as when the list is cleared or refilled, does not start an amendment.
        /// </summary>
        private void listBoxInsuranceData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxInsuranceData.SelectedItem != null)
                AmendClaim();
        }

        private void listBoxPatient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxPatient.SelectedItem != null)
            {
                // the picked patient fills the form the way a member number result does
                popupEmployer.IsOpen = false;
                // The source is copied before the selection because a list can only select an item
                // it holds. Setting SelectedItem then raises
                // listBoxInsuranceData_SelectionChanged, which runs AmendClaim.
                listBoxInsuranceData.ItemsSource = listBoxPatient.ItemsSource;
                listBoxInsuranceData.SelectedItem = listBoxPatient.SelectedItem;
            }
        }

        /// <summary>
        /// On each key event the popup's search box receives the main employer text.
        /// </summary>
        private void patientSearchTextBox2_TextChanged(object sender, KeyEventArgs e)
        {
            txtEmployerName2.Text = txtEmployerName.Text;
        }

        private void patientSearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            assistant.TextChanged();
        }

        /// <summary>
        /// Filters the patient list in place, case-insensitively, on beneficiary name or
        /// policy-holder name. An empty search matches every row. Searching "ann" keeps a row whose
        /// beneficiary is "Joanna".
        /// </summary>
        private void assistant_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                string search = txtEmployerName2.Text.Trim().ToLower();
                listBoxPatient.Items.Filter = x => Convert.ToString(((ListDependantPatient)x).beneficiary_name).ToLower().Contains(search)
                    || Convert.ToString(((ListDependantPatient)x).policy_holder_name).ToLower().Contains(search);
                // The no-data message is shown only when the filter leaves no rows.
                errorLabel.Content = listBoxPatient.Items.IsEmpty ? _customMsz.no_data_found : string.Empty;
            }));
        }

        private void btnClosePopup_Click(object sender, RoutedEventArgs e)
        {
            popupEmployer.IsOpen = false;
        }

        private void txtSmartCardNumber_TextChanged(object sender, KeyEventArgs e)
        {
            try
            {
                // an LCT card is searched by the number typed; other smart cards are looked up first
                if (!txtSmartCardNumber.IsReadOnly && !_insuranceList.body[cmbInsuranceCompany.SelectedIndex].name.ToLower().Contains("liaison"))
                {
                    // The popup's search box starts with the typed number, and the caret goes to
                    // its end so typing continues where it stopped. The search then runs through
                    // txtSearchSmartCard_TextChanged.
                    txtSearchSmartCard.Text = txtSmartCardNumber.Text;
                    popupSmartCard.IsOpen = true;
                    txtSearchSmartCard.Focus();
                    txtSearchSmartCard.CaretIndex = txtSearchSmartCard.Text.Length;
                }
            }
            catch (Exception ex) { }
        }

        private void btnSmartCardClosePopup_Click(object sender, RoutedEventArgs e)
        {
            popupSmartCard.IsOpen = false;
        }

        /// <summary>
        /// Recomputes the line total from quantity and unit price. For a doctor claim (type_id "2")
        /// it also blocks any quantity above lastTotalQuantityValue by disabling the add button.
        /// </summary>
        private void txtTotalMedicineQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(txtTotalMedicineQuantity.Text))
                {
                    if (type_id == "2")
                    {
                        // Both values go through Int16, so a decimal quantity or one above 32767
                        // throws here, and the catch leaves both the total and the button
                        // unchanged.
                        if (Convert.ToInt16(txtTotalMedicineQuantity.Text) > Convert.ToInt16(lastTotalQuantityValue))
                        {
                            lblError.Content = "You cannot increase the quantity for a Doctor Claim";
                            btnAddMedicine.IsEnabled = false;
                        }
                        else
                        {
                            lblError.Content = "";
                            btnAddMedicine.IsEnabled = true;
                        }
                    }

                    // An empty price field counts as zero, so the total shows 0.00 until a price
                    // is entered.
                    float price;
                    if (string.IsNullOrWhiteSpace(txtAddPrice.Text))
                        price = 0;
                    else
                        price = float.Parse(txtAddPrice.Text);

                    // Math.Abs makes the total positive: quantity 3 at 12.5 gives 37.50, and
                    // quantity -2 at 5 gives 10.00.
                    double calculatePrice = Math.Abs(float.Parse(txtTotalMedicineQuantity.Text) * price);
                    txtTotalPrice.Text = Convert.ToString(calculatePrice.ToString("0.00"));
                }
                else
                {
                    txtTotalPrice.Text = "0.00";
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Puts the picked ICD-10 code into the search box and its description into the label, then
        /// empties the suggestion list.
        /// </summary>
        private void listBoxICD10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxICD10.SelectedItem != null)
                {
                    SelsaVel.Models.Home.resICD10ProgressiveSearch body = new SelsaVel.Models.Home.resICD10ProgressiveSearch();
                    System.Collections.IList items = (System.Collections.IList)listBoxICD10.SelectedItems;
                    // With several items selected, only the first one is used.
                    body = items.Cast<SelsaVel.Models.Home.resICD10ProgressiveSearch>().First();
                    string shortName = body.code_description;
                    string finalcode = Convert.ToString(shortName.Clone());
                    // Set before txtICD10.Text changes, so the TextChanged that follows skips one
                    // search instead of searching for the text just filled in.
                    _isIDC10Search = true;
                    txticd10Des.Content = finalcode;
                    txtICD10.Text = body.code + "   " + body.code_description;
                    // An empty string is a source with no items, so the list empties. The
                    // selection change this causes arrives with a null item and is ignored by the
                    // check above.
                    listBoxICD10.ItemsSource = "";
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// _isIDC10Search covers exactly one change: that change is skipped and the flag is
        /// cleared, so the next keystroke searches again.
        /// </summary>
        private void txtICD10_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_isIDC10Search)
                TASearchICD10.TextChanged();
            else
                _isIDC10Search = false;
        }

        private void TASearchICD10_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                SearchICD10();
            }));
        }

        /// <summary>
        /// Asks the service for the first ten ICD-10 matches (offset 0, limit 10) for the trimmed
        /// text and the current insurer. Text of two characters or fewer empties the list instead.
        /// </summary>
        private async void SearchICD10()
        {
            try
            {
                if (txtICD10.Text.Trim().Length > 2)
                {
                    reqIDC10List reqIDC10List = new reqIDC10List();
                    reqIDC10List.token = _token;
                    reqIDC10List.code = txtICD10.Text.Trim();
                    reqIDC10List.insurance_company_id = _insuranceCompanyId;
                    reqIDC10List.offset = 0;
                    reqIDC10List.limit = 10;
                    resIDC10List res = await _service.SearchICD10Service(reqIDC10List);
                    // An authentication error shows the message and opens the main window.
                    if (res.message == _customMessages.authError)
                    {
                        notifier.ShowError(res.message, options);
                        _common.openMainWindow();
                    }
                    listBoxICD10.ItemsSource = res.body;
                }
                else
                    listBoxICD10.ItemsSource = "";
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Copies the employee number of the chosen smart-card row into txtSmartCardNumber and
        /// closes the popup.
        /// </summary>
        private void listBoxSmartCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxSmartCard.SelectedItem != null)
                {
                    List<GetPatientDataByMemberShipId> knowncustomers = (List<GetPatientDataByMemberShipId>)listBoxSmartCard.ItemsSource;
                    System.Collections.IList items = (System.Collections.IList)listBoxSmartCard.SelectedItems;
                    GetPatientDataByMemberShipId body = new GetPatientDataByMemberShipId();
                    body = items.Cast<SelsaVel.Models.Home.GetPatientDataByMemberShipId>().First();
                    // "No record found" is the placeholder row that
                    // searchPatientSmartCardWorker_DoWork adds for an empty result, so picking it
                    // changes nothing.
                    if (body.employee_number != "No record found")
                    {
                        txtSmartCardNumber.Text = Convert.ToString(body.employee_number);
                        listBoxSmartCard.ItemsSource = "";
                        popupSmartCard.IsOpen = false;
                        // Puts the caret at the end of the filled-in number with no text selected.
                        txtSmartCardNumber.SelectionStart = txtSmartCardNumber.Text.Length;
                        txtSmartCardNumber.SelectionLength = 0;
                    }
                }
            }
            catch (Exception ex) { }
        }

        private void txtSearchSmartCard_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TASearchSmartCard.TextChanged();
            }
            catch (Exception ex) { }
        }

        private void TASearchSmartCard_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                SearchSmartCardNumber();
            }));
        }

        /// <summary>
        /// Starts a smart-card search once the popup text is longer than two characters; shorter
        /// text just empties the list.
        /// </summary>
        private void SearchSmartCardNumber()
        {
            try
            {
                if (txtSearchSmartCard.Text.Trim().Length > 2)
                {
                    listBoxSmartCard.ItemsSource = null;
                    try
                    {
                        listBoxSmartCard.ItemsSource = null;
                        if (!string.IsNullOrWhiteSpace(txtSearchSmartCard.Text))
                        {
                            // Without a chosen insurer there is nothing to search under, so only a
                            // warning is shown.
                            if (cmbInsuranceCompany.SelectedIndex == -1)
                                System.Windows.MessageBox.Show(_customMsz.select_insurance_company, "Invalid insurance Company", MessageBoxButton.OK, MessageBoxImage.Warning);
                            else
                            {
                                // The page is dimmed and the search button disabled until
                                // searchPatientSmartCardWorker_RunWorkerCompleted undoes both.
                                mainGrid.Opacity = 0.3;
                                loader.Visibility = Visibility.Visible;
                                btnSearchPatient.IsEnabled = false;
                                // A new worker replaces the one in the shared field each time,
                                // with the smart-card handlers attached.
                                backgroundWorker = new System.ComponentModel.BackgroundWorker();
                                backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(searchPatientSmartCardWorker_ProgressChanged);
                                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(searchPatientSmartCardWorker_DoWork);
                                backgroundWorker.WorkerReportsProgress = true;
                                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(searchPatientSmartCardWorker_RunWorkerCompleted);
                                backgroundWorker.RunWorkerAsync();
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(_customMsz.enter_patient_name_mobile_number_membership, "Invalid request", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                }
                else
                {
                    listBoxSmartCard.ItemsSource = null;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Runs on the worker thread. Every control read and the service call go through the
        /// dispatcher, and the thread waits until the results are in the list.
        /// </summary>
        private void searchPatientSmartCardWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            reqGetPatientDataByMemberShipId req = new SelsaVel.Models.Home.reqGetPatientDataByMemberShipId();
            SelsaVel.Models.Home.resGetPatientDataByMemberShipId resp = new SelsaVel.Models.Home.resGetPatientDataByMemberShipId();
            try
            {
                // Controls belong to the UI thread, so the request is built inside Invoke, which
                // returns only after the lambda has run.
                Dispatcher.Invoke(new Action(() =>
                {
                    req.token = _token;
                    req.search = txtSearchSmartCard.Text;
                    req.for_policy_holder = "1";
                    req.is_search_by_smartcard = "1";
                    string cname = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                    // Insurers whose lower-cased name contains the checked word get an empty
                    // provider name; the rest get the employer text, URL-encoded.
                    if (cname.ToLower().Contains("uap"))
                    {
                        req.smartcard_provider_name = "";
                    }
                    else
                    {
                        req.smartcard_provider_name = System.Net.WebUtility.UrlEncode(txtEmployerName.Text);
                    }
                }), System.Windows.Threading.DispatcherPriority.Input);

                // Invoke returns the Task of the async lambda, and Wait blocks this worker thread
                // until the service call and the list update finish. Without it the worker would
                // complete at once and RunWorkerCompleted would hide the loader before results
                // arrived.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
                    resp = await _service.GetPatientDataBySmartCard(req);
                    listBoxSmartCard.ItemsSource = resp.body;
                    // An empty result is replaced by one placeholder row so the user sees that
                    // nothing matched; listBoxSmartCard_SelectionChanged refuses to pick that row.
                    if (resp != null && resp.body != null && resp.body.Count == 0)
                    {
                        List<GetPatientDataByMemberShipId> datafile = new List<GetPatientDataByMemberShipId>();
                        SelsaVel.Models.Home.GetPatientDataByMemberShipId dataset = new SelsaVel.Models.Home.GetPatientDataByMemberShipId();
                        dataset.employee_number = "No record found";
                        datafile.Add(dataset);
                        listBoxSmartCard.ItemsSource = datafile;
                    }
                }), System.Windows.Threading.DispatcherPriority.Input).Wait();
            }
            catch (Exception ex)
            {
                // Any failure in building the request or in the call is reported as no data found.
                notifier.ShowError(_customMsz.no_data_found, options);
            }
        }

        private void searchPatientSmartCardWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs after DoWork has returned, which includes the awaited call because of the Wait
        /// there. It undoes the dimming and disposes of the worker held in the field.
        /// </summary>
        private void searchPatientSmartCardWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnSearchPatient.IsEnabled = true;
            mainGrid.Opacity = 1.0;
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Each click enlarges the Scale transform by 0.25 on both axes.
        /// </summary>
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Scale.ScaleX += .25;
                Scale.ScaleY += .25;


                ScaleTransform zoomed = (System.Windows.Media.ScaleTransform)imgFullImage.RenderTransform;
            }
            catch (Exception ex) { }
        }

        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shrinking stops at 0.25: from 1.0 the steps are 0.75, 0.5, 0.25, and then
                // nothing happens. Quarters are exact in binary, so the comparison does not drift.
                if (Scale.ScaleX > .25)
                {
                    Scale.ScaleX -= .25;
                    Scale.ScaleY -= .25;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Adds the angle step and wraps to 0 only when the sum is exactly 360.0; with a step of 90
        /// the angles go 90, 180, 270, 0.
        /// </summary>
        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Rotator.Angle += angle;
                if (Rotator.Angle == 360.0) { Rotator.Angle = 0.0; }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Each wheel event changes the zoom by 0.2 either way, whatever the size of Delta; unlike
        /// the zoom-out button, there is no lower limit here.
        /// </summary>
        private void image_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                // Depends on the image's RenderTransform being a TransformGroup with the
                // ScaleTransform at index 1 and the TranslateTransform at index 2; another layout
                // makes the cast throw, and the catch skips the change.
                ScaleTransform transform = (ScaleTransform)transformGroup.Children[1];

                double zoom = e.Delta > 0 ? .2 : -.2;
                transform.ScaleX += zoom;
                transform.ScaleY += zoom;
            }
            catch (Exception ex) { }
        }

        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Capturing the mouse keeps move events coming while the pointer is outside the
                // image, until image_MouseLeftButtonUp releases it.
                imgFullImage.CaptureMouse();
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                TranslateTransform transform = (TranslateTransform)transformGroup.Children[2];
                // Keeps the press point in border coordinates and the current offset, which
                // image_MouseMove uses to work out the drag.
                start = e.GetPosition(border);
                origin = new Point(transform.X, transform.Y);
            }
            catch (Exception ex) { }
        }

        private void image_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (imgFullImage.IsMouseCaptured)
                {
                    TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    TranslateTransform transform = (TranslateTransform)transformGroup.Children[2];
                    // The new offset is origin plus (current minus start): a press at (100,50)
                    // moved to (130,40) gives v = (-30,10), so X grows by 30 and Y shrinks by 10.
                    Vector v = start - e.GetPosition(border);
                    transform.X = origin.X - v.X;
                    transform.Y = origin.Y - v.Y;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Releasing capture ends the drag, since image_MouseMove acts only while the image holds
        /// the capture.
        /// </summary>
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgFullImage.ReleaseMouseCapture();
        }

        /// <summary>
        /// Dims the page, disables Proceed and runs the step-one save on a new worker, replacing
        /// the one in the shared backgroundWorker field.
        /// </summary>
        public async void SavePatientInformation()
        {
            try
            {
                bool status = false;

                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                btnProceed.IsEnabled = false;

                backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SavePatientInformation_DoWork);
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(SavePatientInformation_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Runs on the worker thread: it builds the patient-info request from the controls on the
        /// UI thread, then awaits the save there and waits for it to finish before returning.
        /// </summary>
        private void SavePatientInformation_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool status = false;
            try
            {
                reqAddClaimAtPatientInfo req = new SelsaVel.Models.Home.reqAddClaimAtPatientInfo();

                Dispatcher.Invoke(new Action(() =>
                {
                    var cmpName = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

                    // With the primary-phone box checked, the claim is made for the principal and
                    // beneficiary found in the search; otherwise _entityId fills both.
                    if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                    {
                        req.entity_id = _principalId;
                        req.beneficiary_id = _benificiaryId;
                    }
                    else
                    {
                        req.entity_id = _entityId;
                        req.beneficiary_id = _entityId;
                    }
                    req.claim_date = DateTime.Now;
                    req.dob = txtPatientDob.Text;
                    req.full_phone_number = txtPatientNewMobileNumber.Text;
                    req.gender = cmbPatientGender.Text;
                    req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
                    req.os_type = "3";
                    req.patient_name = txtPatientName.Text;
                    req.phone_id = _commonService.GetMACAddress();
                    req.user_id = _entityId;
                    req.form_step = "1";

                    // The employee number is sent only for insurers whose lower-cased name
                    // contains the checked word.
                    if (cmpName.ToLower().Contains("liaison"))
                    {
                        req.employee_number = txtSmartCardNumber.Text;
                    }

                    // Tells the service which search found the patient: "0" for member number, "1"
                    // for smart card.
                    if (Convert.ToBoolean(RadioButtonMemberNumber.IsChecked))
                    {
                        req.is_search_by_smartcard = "0";
                    }
                    else
                        req.is_search_by_smartcard = "1";
                }), System.Windows.Threading.DispatcherPriority.Input);

                // As in the smart-card worker, Wait keeps this thread blocked until the awaited
                // save and the UI updates are done, so SavePatientInformation_RunWorkerCompleted
                // re-enables Proceed only afterwards.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    try
                    {
                        var res = await _service.AddPharmacyClaimApiServiceAtPatientInfo(req);
                        // A non-blank drafted_claim_id means success. The id goes into sendOTPRes
                        // for the later status writes and into draftedId for checkFormRedirection;
                        // an id that is not numeric throws at Convert.ToInt32 and ends in the
                        // something-went-wrong message.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(res.drafted_claim_id)))
                        {
                            sendOTPRes.drafted_claim_id = res.drafted_claim_id;
                            var _id = Convert.ToString(res.drafted_claim_id);
                            draftedId = Convert.ToInt32(_id);
                            _userId = res.user_id;
                            if (!string.IsNullOrEmpty(_id))
                            {
                                // Once a draft exists, the insurer, the search mode and the
                                // patient identity fields are locked so they cannot change under
                                // that draft.
                                cmbInsuranceCompany.IsReadOnly = true;
                                RadioButtonMemberNumber.IsEnabled = false;
                                RadioButtonSmartCardNumber.IsEnabled = false;
                                stackPanelMemberNo.IsEnabled = false;
                                stackPanelSmartCard.IsEnabled = false;
                                txtMembershipId.IsReadOnly = true;
                                txtPatientNewMobileNumber.IsReadOnly = true;
                                cbPrimaryPhoneNumber.IsEnabled = false;
                                subPanelbtnSearchPatient.Visibility = Visibility.Collapsed;
                                // Decides the next step from the patient images and records it
                                // against the new draft.
                                checkImageData();
                            }
                        }
                        else
                        {
                            // On failure only the first message from the service is shown; an
                            // authentication error also opens the main window.
                            Message.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            if (res.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                }), System.Windows.Threading.DispatcherPriority.Input).Wait();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Undoes the dimming from SavePatientInformation whatever the save result was.
        /// </summary>
        private void SavePatientInformation_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnProceed.IsEnabled = true;
            mainGrid.Opacity = 1.0;
        }

        /// <summary>
        /// Picks which step panel to show for the current draft. The last state saved in SQLite for
        /// draftedId wins over form_status. The int parameter type_id hides the string field of the
        /// same name inside this method.
        /// </summary>
        private void checkFormRedirection(int form_status, int type_id)
        {
            int filter_form_status = 0;
            try
            {
                using (SQLiteDBContext _context = new SQLiteDBContext())
                {
                    // When no row exists, state is null, reading form_state throws, and
                    // filter_form_status stays 0, so the form_status argument is used.
                    var state = _context.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).LastOrDefault();
                    filter_form_status = state.form_state;
                }
            }
            catch (Exception ex) { }

            try
            {
                if (filter_form_status == 0)
                    filter_form_status = form_status;

                // 1 patientinfo, 2 verify info, 21 medical Info, 3 upload prescription
                if (filter_form_status == 1 && type_id == 2)
                {
                    // Doctor claims (type_id 2) skip verification: state 1 goes to the medical
                    // step and state 2 goes to upload. With no stored state, form_status 2 and
                    // type_id 2, the result is 3 and the upload panel opens.
                    filter_form_status = 21;
                }

                if (filter_form_status == 2 && type_id == 2)
                {
                    filter_form_status = 3;
                }

                // C# rejects duplicate case labels, so FormStatus.picture_missing cannot equal 1,
                // 2, 3 or 21. It leads to the medical step, the same as 21, and any other value
                // falls to upload.
                switch (filter_form_status)
                {
                    case 1: // Profile
                        showProfile();
                        btnProceed.IsEnabled = true;
                        break;
                    case (int)FormStatus.picture_missing:
                    case 21:
                        showMedical();
                        break;
                    case 2: // verification
                        showVerification();
                        break;
                    case 3: // document upload
                        showUploadPrescription(type_id);
                        break;
                    default:
                        showUploadPrescription(type_id);
                        break;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Shows the patient-info panel as read-only: the search controls are disabled or hidden,
        /// member confirmation is ticked, and getImages loads the pictures.
        /// </summary>
        private void showProfile()
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelPatientInfo.Visibility = Visibility.Visible;
                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
                lblPatientInformation.Foreground = Brushes.Orange;
                btnSearchPatient.Visibility = Visibility.Hidden;
                cmbInsuranceCompany.IsEnabled = false;
                RadioButtonMemberNumber.IsEnabled = false;
                cbMemberConfirmation.IsEnabled = false;
                cbMemberConfirmation.IsChecked = true;
                cbMemberConfirmation.FontWeight = FontWeights.Normal;
                RadioButtonSmartCardNumber.IsEnabled = false;
                txtMembershipId.IsReadOnly = true;
                txtPatientNewMobileNumber.IsReadOnly = true;
                subPanelbtnSearchPatient.Visibility = Visibility.Hidden;
                cmbPatientGender.IsEnabled = false;
                txtPatientName.IsReadOnly = true;
                btnProceed.IsEnabled = true;
                getImages();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Shows the medical-info panel; the search-mode radio buttons are hidden here rather than
        /// only disabled as in showProfile.
        /// </summary>
        private void showMedical()
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelPatientInfo.Visibility = Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = Visibility.Visible;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
                lblMedicalInfo.Foreground = Brushes.Orange;
                btnSearchPatient.Visibility = Visibility.Hidden;
                cmbInsuranceCompany.IsEnabled = false;
                RadioButtonMemberNumber.Visibility = Visibility.Hidden;
                RadioButtonSmartCardNumber.Visibility = Visibility.Hidden;
                txtMembershipId.IsReadOnly = true;
                txtPatientNewMobileNumber.IsReadOnly = true;
                subPanelbtnSearchPatient.Visibility = Visibility.Hidden;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Shows the verification panel with only the send-OTP part visible; the phone, OTP entry,
        /// resend and verify parts wait for later actions.
        /// </summary>
        private void showVerification()
        {
            //Otp screen
            try
            {
                stackPanelPatientInfo.Visibility = Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                stackPanelVerifyPatientInfo.Visibility = Visibility.Visible;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
                stackPanelVerifyPatientInfoPharmacyClaimsSelection.Visibility = Visibility.Visible;
                lblVerifyPatientInfo.Foreground = Brushes.Orange;
                SubPanelSendOTP.Visibility = Visibility.Visible;
                SubPanelPhoneNumber.Visibility = Visibility.Hidden;
                SubPanelOTPCell.Visibility = Visibility.Hidden;
                SubPanelResndOTP.Visibility = Visibility.Hidden;
                SubPanelVerifyOTP.Visibility = Visibility.Hidden;
                // Records for the draft id in sendOTPRes that sending the OTP has not started yet.
                AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.send_otp_not_initiated);
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Shows the upload step, with the instructions and selection panels that match the claim
        /// type.
        /// </summary>
        private void showUploadPrescription(int type_id)
        {
            try
            {
                stackPanelPatientInfo.Visibility = Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
                // Type 2 (doctor claim) shows the doctor-claim instructions in place of the
                // document upload panel.
                if (type_id == 2)
                {
                    stackPaneluploadDocuments.Visibility = Visibility.Hidden;
                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Visible;
                    stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Hidden;
                    stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Visible;
                }
                else
                {
                    stackPaneluploadDocuments.Visibility = Visibility.Visible;
                    stackPanelDoctorClaimInstructions.Visibility = Visibility.Hidden;
                    stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Visible;
                    stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Hidden;
                }

                lblUploadPrescriptionInfo.Foreground = Brushes.Orange;
            }
            catch (Exception ex) { }
        }

        private void getUserImages()
        {
        }

        /// <summary>
        /// Runs right after a successful save. Missing patient images send the user to the medical
        /// step and record picture_missing, which checkFormRedirection maps back to that same step
        /// when the draft is reopened.
        /// </summary>
        private void checkImageData()
        {
            try
            {
                if (!validatePatientImages())
                {
                    stackPanelMedicalInfo.Visibility = Visibility.Visible;
                    stackPanelPatientInfo.Visibility = Visibility.Hidden;
                    stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                    stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;

                    // The string field type_id decides the claim type here, "2" meaning a doctor
                    // claim.
                    if (type_id == "2")
                    {
                        stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Hidden;
                        stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Visible;
                        stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Hidden;
                    }
                    // The medical panel replaces the patient panel in the same scroll viewer, so
                    // it is scrolled to the top to show its beginning.
                    ServerScroll.ScrollToTop();
                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.picture_missing);
                }
                else
                {
                    // With all images present, the draft's state is recorded as submitted and no
                    // panel changes.
                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.submitted);
                }
            }
            catch (Exception ex) { }
        }
    }
}
