/*
 * Drives the first steps of the AddClaim page: choosing member-number or smart-card lookup,
 * picking a smart card from a popup search, searching ICD-10 codes as the user types, computing a
 * medicine line total, panning and zooming a full-size image, saving the patient step of a claim
 * and opening the right form step for a drafted claim. Typed searches call TextChanged on
 * TASearchICD10 or TASearchSmartCard, and their Idled handlers run the actual search on the UI
 * thread. Network work runs in a BackgroundWorker whose DoWork reads controls and calls the
 * service through Dispatcher.Invoke, then waits on the returned task, so RunWorkerCompleted
 * restores the loader only after the call has finished. Saving the patient step yields draftedId
 * and sendOTPRes.drafted_claim_id, which checkImageData and the form-status calls use afterwards;
 * the backgroundWorker field holds whichever worker was started last.
 */
using SelsaVel.Models;
using SelsaVel.Models.Home;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.SqlLiteDB;
using SelsaVel.Views.HighResolution.Home;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        #region Methods

        #region Search Patient

        /// <summary>
        /// Switches the search area to member-number lookup and wipes every patient field the
        /// smart-card path may have filled, so no smart-card result is carried into a member-number
        /// search.
        /// </summary>
        private void RadioButtonMemberNumber_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Moves the search button's panel into grid column 2, next to the member-number
                // panel that is made visible below.
                subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 2);
                panelSmartCard1.Visibility = Visibility.Hidden;
                panelSmartCard2.Visibility = Visibility.Hidden;
                panelMemberNo.Visibility = Visibility.Visible;
                borderSearchPatient.Visibility = Visibility.Hidden;
                txtEmployerName.Text = string.Empty;
                txtSmartCardNumber.Text = string.Empty;
                lblSmartCardStatus.Content = string.Empty;
                lblStatus.Content = string.Empty;
                txtPatientName.Text = string.Empty;
                txtPatientDob.Text = string.Empty;
                txtPatientNewMobileNumber.Text = string.Empty;

                // Resets all four ID image slots to the shared default bitmap.
                imgId.Source = bitmapDefault;
                imgId2.Source = bitmapDefault;
                imgId3.Source = bitmapDefault;
                imgId4.Source = bitmapDefault;

                // Benefit labels may have been tinted by an earlier result; they are reset to
                // white (#ffffff) with no text.
                BrushConverter bc = new BrushConverter();
                Brush brush2 = (Brush)bc.ConvertFromString("#ffffff");

                lblPatientBenefits1.Text = string.Empty;
                lblPatientBenefits1.Background = brush2;

                lblPatientBenefits2.Text = string.Empty;
                lblPatientBenefits2.Background = brush2;

                // SelectedIndex -1 leaves the gender combo with no selection.
                cmbPatientGender.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Switches to smart-card lookup and clears the same patient fields as the member-number
        /// handler, plus the typed membership id.
        /// </summary>
        private void RadioButtonSmartCardNumber_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                check = true;
                // Indexing _insuranceList.body with SelectedIndex needs a company to be selected;
                // with -1 the lookup throws and the catch skips the whole reset below.
                string name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

                HideEmployerField();

                // Only panelSmartCard2 is shown here; panelSmartCard1 keeps whatever visibility it
                // already had.
                panelSmartCard2.Visibility = Visibility.Visible;
                panelMemberNo.Visibility = Visibility.Hidden;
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
                Brush brush3 = (Brush)bc.ConvertFromString("#ffffff");

                lblPatientBenefits1.Text = string.Empty;
                lblPatientBenefits1.Background = brush3;

                lblPatientBenefits2.Text = string.Empty;
                lblPatientBenefits2.Background = brush3;

                cmbPatientGender.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
            }
        }

        #endregion Search Patient

        #region Add Medicine

        /// <summary>
        /// Recomputes the line total each time the quantity text changes, and for type_id "2"
        /// blocks raising the quantity above lastTotalQuantityValue.
        /// </summary>
        private void txtTotalMedicineQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty or whitespace quantity shows a total of 0.00 instead of parsing.
                if (!string.IsNullOrWhiteSpace(txtTotalMedicineQuantity.Text))
                {
                    // type_id "2" is the case the error text calls a Doctor Claim: the quantity
                    // may only stay the same or go down.
                    if (type_id == "2")
                    {
                        // Convert.ToInt16 throws on non-numeric or out-of-range text; the catch
                        // then leaves the error label, button and total exactly as they were.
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

                    // A blank price counts as 0, so the total shows 0.00 until a price is typed.
                    float price = string.IsNullOrWhiteSpace(txtAddPrice.Text) ? 0f : float.Parse(txtAddPrice.Text);
                    // Math.Abs keeps the total non-negative: quantity 3 at price 12.5 gives 37.50,
                    // and quantity -3 also gives 37.50.
                    double totalPrice = Math.Abs(float.Parse(txtTotalMedicineQuantity.Text) * price);
                    txtTotalPrice.Text = Convert.ToString(totalPrice.ToString("0.00"));
                }
                else
                {
                    txtTotalPrice.Text = "0.00";
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion Add Medicine

        #region ICD10

        /// <summary>
        /// Copies the chosen ICD-10 suggestion into the search box and description label, then
        /// empties the suggestion list.
        /// </summary>
        private void listBoxICD10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxICD10.SelectedItem != null)
                {
                    resICD10ProgressiveSearch reson = new resICD10ProgressiveSearch();
                    var x = listBoxICD10.SelectedItems;
                    // Only the first selected item is used if several are selected.
                    reson = x.Cast<resICD10ProgressiveSearch>().First();
                    string txtCopy = reson.code_description;
                    string txtCopy1 = Convert.ToString(txtCopy.Clone());
                    // Set before txtICD10.Text is assigned so txtICD10_TextChanged sees the flag
                    // and does not start a new search for the text just filled in.
                    _isIDC10Search = true;
                    txticd10Des.Content = txtCopy1;
                    // The box shows the code and its description separated by three spaces.
                    txtICD10.Text = reson.code + "   " + reson.code_description;
                    // An empty string used as ItemsSource has no items, so the suggestion list
                    // shows nothing.
                    listBoxICD10.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Typed text goes to TASearchICD10, whose Idled handler runs the search; a change made by
        /// listBoxICD10_SelectionChanged is skipped once and the flag is cleared for the next
        /// keystroke.
        /// </summary>
        private void txtICD10_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_isIDC10Search)
                TASearchICD10.TextChanged();
            else
                _isIDC10Search = false;
        }

        /// <summary>
        /// Dispatcher.Invoke runs SearchICD10 on the UI thread, which it needs because it reads
        /// txtICD10 and sets listBoxICD10.
        /// </summary>
        private void TASearchICD10_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SearchICD10();
            });
        }

        /// <summary>
        /// Asks the service for ICD-10 matches of the typed text for the current insurance company
        /// and shows them in listBoxICD10.
        /// </summary>
        private async void SearchICD10()
        {
            try
            {
                // Needs at least three non-space characters; "A0" clears the list, "A09" searches,
                // while the untrimmed text is what gets sent.
                if (txtICD10.Text.Trim().Length > 2)
                {
                    reqIDC10List req = new reqIDC10List();
                    req.token = _token;
                    req.code = txtICD10.Text;
                    req.insurance_company_id = _insuranceCompanyId;
                    // Offset 0 with limit 10 asks for the first ten matches only.
                    req.offset = 0;
                    req.limit = 10;
                    resIDC10List res = await _service.SearchICD10Service(req);
                    // An authentication error message shows a box and reopens the main window
                    // through _common.openMainWindow.
                    if (res.message == _customMsz.authError)
                    {
                        MessageBox.Show(Convert.ToString(res.message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        _common.openMainWindow();
                    }
                    listBoxICD10.ItemsSource = res.body;
                }
                else
                {
                    listBoxICD10.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion ICD10

        #region Search SmartCard

        /// <summary>
        /// Copies the chosen smart card's employee_number into txtSmartCardNumber and closes the
        /// search popup.
        /// </summary>
        private void listBoxSmartCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxSmartCard.SelectedItem != null)
                {
                    List<GetPatientDataByMemberShipId> dataSmart = (List<GetPatientDataByMemberShipId>)listBoxSmartCard.ItemsSource;

                    var x = listBoxSmartCard.SelectedItems;
                    GetPatientDataByMemberShipId reson = x.Cast<GetPatientDataByMemberShipId>().First();
                    // The "No record found" placeholder added by
                    // searchPatientSmartCardWorker_DoWork can be selected but is ignored, so the
                    // popup stays open.
                    if (reson.employee_number != "No record found")
                    {
                        txtSmartCardNumber.Text = Convert.ToString(reson.employee_number);
                        listBoxSmartCard.ItemsSource = "";
                        popupSmartCard.IsOpen = false;
                        // Puts the caret after the last character with nothing selected.
                        txtSmartCardNumber.SelectionStart = txtSmartCardNumber.Text.Length;
                        txtSmartCardNumber.SelectionLength = 0;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each edit in the popup's search box goes to TASearchSmartCard; the search itself runs
        /// from its Idled handler.
        /// </summary>
        private void txtSearchSmartCard_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TASearchSmartCard.TextChanged();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Marshals to the UI thread because SearchSmartCardNumber reads text boxes and the company
        /// combo.
        /// </summary>
        private void TASearchSmartCard_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SearchSmartCardNumber();
            });
        }

        /// <summary>
        /// Validates the popup text and company, then starts a BackgroundWorker that looks up smart
        /// cards and fills listBoxSmartCard.
        /// </summary>
        private void SearchSmartCardNumber()
        {
            try
            {
                // As with ICD-10, fewer than three non-space characters just clears the result
                // list.
                if (txtSearchSmartCard.Text.Trim().Length > 2)
                {
                    listBoxSmartCard.ItemsSource = null;

                    try
                    {
                        listBoxSmartCard.ItemsSource = null;
                        if (!string.IsNullOrWhiteSpace(txtSearchSmartCard.Text))
                        {
                            // Without a selected company there is no insurance id for the request,
                            // so a warning is shown and no search starts.
                            if (cmbInsuranceCompany.SelectedIndex == -1)
                                System.Windows.MessageBox.Show(_customMsz.select_insurance_company, "Invalid insurance Company", MessageBoxButton.OK, MessageBoxImage.Warning);
                            else
                            {
                                // Dims the page, shows the loader and disables the search button;
                                // searchPatientSmartCardWorker_RunWorkerCompleted undoes all
                                // three.
                                mainGrid.Opacity = 0.3;
                                loader.Visibility = Visibility.Visible;
                                btnSearchPatient.IsEnabled = false;

                                // A new worker is created per search and stored in the shared
                                // backgroundWorker field, which the completed handler disposes.
                                backgroundWorker = new BackgroundWorker();
                                backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(searchPatientSmartCardWorker_ProgressChanged);
                                backgroundWorker.DoWork += new DoWorkEventHandler(searchPatientSmartCardWorker_DoWork);
                                backgroundWorker.WorkerReportsProgress = true;
                                backgroundWorker.RunWorkerCompleted += searchPatientSmartCardWorker_RunWorkerCompleted;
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on the worker thread, so every control read and the service call are sent to the UI
        /// thread with Dispatcher.Invoke.
        /// </summary>
        private void searchPatientSmartCardWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            reqGetPatientDataByMemberShipId req = new reqGetPatientDataByMemberShipId();
            resGetPatientDataByMemberShipId resp = new resGetPatientDataByMemberShipId();
            try
            {
                // First pass builds the request from the controls at Send priority, the highest
                // dispatcher priority.
                Dispatcher.Invoke(new Action(() =>
                {
                    req.token = _token;
                    req.search = txtSearchSmartCard.Text;
                    // Both flags are sent as the strings "1".
                    req.for_policy_holder = "1";
                    req.is_search_by_smartcard = "1";
                    string name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                    // For a company whose name contains the tested text the provider name is sent
                    // empty; otherwise the employer name is URL-encoded.
                    if (name.ToLower().Contains("uap"))
                    {
                        req.smartcard_provider_name = "";
                    }
                    else
                    {
                        req.smartcard_provider_name = WebUtility.UrlEncode(txtEmployerName.Text);
                    }
                }), System.Windows.Threading.DispatcherPriority.Send);
                // Dispatcher.Invoke returns the Task of the async lambda; Wait blocks the worker
                // until the call and list update finish, so the loader is not hidden early.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
                    resp = await _service.GetPatientDataBySmartCard(req);
                    // The list is filled from the response before the empty check below.
                    listBoxSmartCard.ItemsSource = resp.body;
                    // An empty result is replaced by a single "No record found" row so the popup
                    // shows that nothing matched.
                    if (resp != null && resp.body != null && resp.body.Count == 0)
                    {
                        List<GetPatientDataByMemberShipId> datafile = new List<GetPatientDataByMemberShipId>();
                        GetPatientDataByMemberShipId dataset = new GetPatientDataByMemberShipId();
                        dataset.employee_number = "No record found";
                        datafile.Add(dataset);
                        listBoxSmartCard.ItemsSource = datafile;
                    }
                }), System.Windows.Threading.DispatcherPriority.Send).Wait();
            }
            catch (Exception ex)
            {
                // Any exception, including one raised inside the awaited call and surfaced through
                // Wait, shows the no-data toast.
                notifier.ShowError(_customMsz.no_data_found, options);
            }
        }

        private void searchPatientSmartCardWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Restores the page dimmed by SearchSmartCardNumber and releases the worker.
        /// </summary>
        private void searchPatientSmartCardWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnSearchPatient.IsEnabled = true;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Opens the smart-card search popup seeded with what the user typed in the card number
        /// box.
        /// </summary>
        private void txtSmartCardNumber_TextChanged(object sender, KeyEventArgs e)
        {
            try
            {
                // an LCT card is searched by the number typed; other smart cards are looked up first
                if (!txtSmartCardNumber.IsReadOnly && !_insuranceList.body[cmbInsuranceCompany.SelectedIndex].name.ToLower().Contains("liaison"))
                {
                    // Setting this text raises txtSearchSmartCard_TextChanged, which starts the
                    // idle-delayed search.
                    txtSearchSmartCard.Text = txtSmartCardNumber.Text;
                    popupSmartCard.IsOpen = true;
                    txtSearchSmartCard.Focus();
                    // Caret goes to the end so further typing continues the seeded text.
                    txtSearchSmartCard.CaretIndex = txtSearchSmartCard.Text.Length;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnSmartCardClosePopup_Click(object sender, RoutedEventArgs e)
        {
            popupSmartCard.IsOpen = false;
        }

        #endregion Search SmartCard

        #region Image Processor

        #region Image Zoom

        /// <summary>
        /// Enlarges the full-size image by 0.25 on both axes per click through the shared Scale
        /// transform, with no upper limit.
        /// </summary>
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Scale.ScaleX += 0.25;
                Scale.ScaleY += 0.25;
                var value = imgFullImage.RenderTransform as ScaleTransform;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shrinks by 0.25 only while ScaleX is above 0.25: starting at 1 the steps are 0.75, 0.5,
        /// 0.25, then further clicks do nothing.
        /// </summary>
        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Scale.ScaleX > 0.25)
                {
                    Scale.ScaleX -= 0.25;
                    Scale.ScaleY -= 0.25;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds the angle field to the rotation; the reset to 0 fires only on an exact 360, so a
        /// step of 90 cycles 90, 180, 270, 0.
        /// </summary>
        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Rotator.Angle += angle;
                if (Rotator.Angle == 360)
                    Rotator.Angle = 0;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Wheel zoom expects RenderTransform to be a TransformGroup whose child at index 1 is a
        /// ScaleTransform; any other layout throws and is swallowed.
        /// </summary>
        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                var transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                var transform = (ScaleTransform)transformGroup.Children[1];

                // Each wheel notch up adds 0.2 to the scale, down subtracts 0.2, whatever the
                // Delta size.
                double zoom = e.Delta > 0 ? .2 : -.2;
                transform.ScaleX += zoom;
                transform.ScaleY += zoom;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a drag: captures the mouse and remembers the pointer position relative to border
        /// and the current translate offset.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                imgFullImage.CaptureMouse();
                var transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                // The pan offset is the TranslateTransform at index 2 of the same group.
                var transform = (TranslateTransform)transformGroup.Children[2];
                start = e.GetPosition(border);
                origin = new Point(transform.X, transform.Y);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves the image by how far the pointer has travelled since the press, relative to
        /// border.
        /// </summary>
        private void image_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (imgFullImage.IsMouseCaptured)
                {
                    var transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    var transform = (TranslateTransform)transformGroup.Children[2];
                    // v is start minus current, so subtracting it adds the movement: start
                    // (100,50), origin (10,0), pointer (130,40) gives v (-30,10) and offset
                    // (40,-10).
                    var v = start - e.GetPosition(border);
                    transform.X = origin.X - v.X;
                    transform.Y = origin.Y - v.Y;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Releasing capture ends the drag, since image_MouseMove acts only while the image holds
        /// the capture.
        /// </summary>
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgFullImage.ReleaseMouseCapture();
        }

        #endregion Image Zoom

        #endregion Image Processor

        #region Patient Info

        /// <summary>
        /// Dims the page, disables Proceed and saves the patient step on a BackgroundWorker;
        /// SavePatientInformation_RunWorkerCompleted restores the page.
        /// </summary>
        public async void SavePatientInformation()
        {
            try
            {
                bool status = false;
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                btnProceed.IsEnabled = false;

                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(SavePatientInformation_DoWork);
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += SavePatientInformation_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the patient step to the service and, on success, locks the patient search inputs
        /// and checks the patient images.
        /// </summary>
        private void SavePatientInformation_DoWork(object sender, DoWorkEventArgs e)
        {
            bool status = false;
            try
            {
                reqAddClaimAtPatientInfo req = new reqAddClaimAtPatientInfo();
                Dispatcher.Invoke(new Action(() =>
                {
                    string name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                    // When the primary phone box is ticked the principal and beneficiary ids are
                    // sent; otherwise _entityId is used for both fields.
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
                    req.claim_date = System.DateTime.Now;
                    req.dob = txtPatientDob.Text;
                    req.full_phone_number = txtPatientNewMobileNumber.Text;
                    req.gender = cmbPatientGender.Text;
                    req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
                    // Fixed values for this screen: os_type "3" and form_step "1".
                    req.os_type = "3";
                    req.patient_name = txtPatientName.Text;
                    // phone_id carries the value returned by _commonService.GetMACAddress.
                    req.phone_id = _commonService.GetMACAddress();
                    req.user_id = _entityId;
                    req.form_step = "1";
                    // employee_number is sent only for a company whose name contains the tested
                    // text, using the smart card number box.
                    if (name.ToLower().Contains("liaison"))
                    {
                        req.employee_number = txtSmartCardNumber.Text;
                    }
                    // is_search_by_smartcard is "0" when the member-number radio is checked and
                    // "1" otherwise, including when neither is checked.
                    if (Convert.ToBoolean(RadioButtonMemberNumber.IsChecked))
                    {
                        req.is_search_by_smartcard = "0";
                    }
                    else
                        req.is_search_by_smartcard = "1";
                }), System.Windows.Threading.DispatcherPriority.Send);
                // As in the smart-card search, Wait keeps the worker running until the save and UI
                // updates end, so RunWorkerCompleted runs afterwards.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    try
                    {
                        ResAddClaimAtPatientInfo res = await _service.AddPharmacyClaimApiServiceAtPatientInfo(req);
                        // A non-blank drafted_claim_id marks success; it is kept in sendOTPRes for
                        // the later form-status calls and parsed into draftedId.
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(res.drafted_claim_id)))
                        {
                            sendOTPRes.drafted_claim_id = res.drafted_claim_id;
                            string _id = Convert.ToString(res.drafted_claim_id);
                            // Convert.ToInt32 throws on a non-numeric id, which lands in the inner
                            // catch and shows the generic error.
                            draftedId = Convert.ToInt32(_id);
                            _userId = res.user_id;
                            if (!string.IsNullOrEmpty(_id))
                            {
                                // Once a draft exists the company, search mode, membership id and
                                // phone choice are locked so they cannot change under that draft.
                                cmbInsuranceCompany.IsReadOnly = true;
                                RadioButtonMemberNumber.IsEnabled = false;
                                RadioButtonSmartCardNumber.IsEnabled = false;
                                stackPanelMemberNo.IsEnabled = false;
                                stackPanelSmartCard.IsEnabled = false;
                                txtMembershipId.IsReadOnly = true;
                                txtPatientNewMobileNumber.IsReadOnly = true;
                                cbPrimaryPhoneNumber.IsEnabled = false;
                                subPanelbtnSearchPatient.Visibility = Visibility.Hidden;
                                // checkImageData decides whether the flow stops at the medical
                                // step for missing pictures.
                                checkImageData();
                            }
                        }
                        else
                        {
                            // Only the first message is shown; an empty messages list throws and
                            // shows the generic error instead.
                            System.Windows.MessageBox.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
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
                }), System.Windows.Threading.DispatcherPriority.Send).Wait();
            }
            catch (Exception ex)
            {
            }
        }

        private void SavePatientInformation_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnProceed.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        #endregion Patient Info

        #endregion Methods

        /// <summary>
        /// Picks which claim step to show for draftedId, preferring the last state saved in the
        /// SQLite DraftClaimFormState table over the form_status argument.
        /// </summary>
        private void checkFormRedirection(int form_status, int type_id)
        {
            int form_state = 0;
            try
            {
                using (SQLiteDBContext dbContext = new SQLiteDBContext())
                {
                    // With no row for this draft, lastDataAdded is null, reading form_state
                    // throws, and form_state stays 0.
                    var lastDataAdded = dbContext.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).LastOrDefault();
                    form_state = lastDataAdded.form_state;
                }
            }
            catch (Exception ex)
            {
            }
            try
            {
                // 0 means nothing was read, so the caller's form_status is used.
                if (form_state == 0)
                    form_state = form_status;
                // Here type_id is the int parameter, not the string field; for 2 step 1 becomes 21
                // and step 2 becomes 3, so stored none, form_status 2, type_id 2 opens the upload
                // step.
                if (form_state == 1 && type_id == 2)
                {
                    form_state = 21;
                }
                if (form_state == 2 && type_id == 2)
                {
                    form_state = 3;
                }
                // C# requires distinct case labels, so (int)FormStatus.picture_missing differs
                // from 1, 2, 3 and 21.
                switch (form_state)
                {
                    case 1:
                        showProfile();
                        btnProceed.IsEnabled = true;
                        break;

                    case (int)FormStatus.picture_missing:
                    case 21:
                        showMedical();
                        break;

                    case 2:
                        showVerification();
                        break;

                    case 3:
                        showUploadPrescription(type_id);
                        break;

                    // Any state not listed, such as a later step, also opens the upload step.
                    default:
                        showUploadPrescription(type_id);
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the patient-info step with its inputs locked and the member confirmation ticked,
        /// then loads the images through getImages.
        /// </summary>
        private void showProfile()
        {
            try
            {
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelPatientInfo.Visibility = Visibility.Visible;
                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;

                // The current step's label is coloured orange; each show method does this for its
                // own label.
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the medical step and hides the search controls and both search-mode radio buttons.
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the verification step with only the send-OTP panel visible, and records
        /// send_otp_not_initiated for the draft.
        /// </summary>
        private void showVerification()
        {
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
                // The draft id comes from sendOTPRes, which SavePatientInformation_DoWork fills
                // after a successful save.
                AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.send_otp_not_initiated);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the upload step; type_id 2 swaps the document upload and pharmacy panels for the
        /// doctor-claim instructions and selection.
        /// </summary>
        private void showUploadPrescription(int type_id)
        {
            try
            {
                stackPanelPatientInfo.Visibility = Visibility.Hidden;
                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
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
            catch (Exception ex)
            {
            }
        }

        private void getUserImages()
        {
        }

        /// <summary>
        /// After saving the patient step, returns the user to the medical step if
        /// validatePatientImages fails, otherwise records the draft as submitted.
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
                    // Unlike showUploadPrescription, this test uses the string type_id field, "2"
                    // giving the doctor-claim selection panel.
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
                    // Scrolls to the top so the now visible medical step starts in view.
                    ServerScroll.ScrollToTop();
                    // picture_missing is one of the states checkFormRedirection routes to the
                    // medical step when it is the stored state.
                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.picture_missing);
                }
                else
                {
                    AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id), (int)FormStatus.submitted);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
