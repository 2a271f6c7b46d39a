/*
 * Code-behind for one step-by-step claim form. It switches between patient search by member number
 * and by smart card, runs throttled lookups of patients, smart cards and ICD10 codes, prices
 * medicine lines, and pans, zooms and rotates a full-size image. It saves the first step of a
 * claim and decides which panel to show next. Typing handlers hand off to typing assistants (the
 * TA* fields and assistant), and their Idled handlers run the search on the UI thread through
 * Dispatcher.Invoke. The smart card search and the save reuse the same backgroundWorker field.
 * Control values are read on the UI thread before any service call, and the insurance company's
 * index in _insuranceList.body is shared by every request.
 */
#region Using Directives

using SelsaVel.Auxiliary.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using SelsaVel.Models.Home;

#endregion

namespace SelsaVel.Views.MediumResolution.Home {
  /// <summary>
  /// Interaction logic for AddClaim.xaml
  /// </summary>
  public partial class AddClaim : Page {

    #region RadioButton Selectors

    /// <summary>
    /// Switches to member number search. It moves the search button into grid column 2, hides both
    /// smart card panels and clears every field a previous search may have filled, including the
    /// smart card and employer text, the four ID images and the benefit labels. Any exception is
    /// swallowed, and the steps after the failing one are then skipped.
    /// </summary>
    private void RadioButtonMemberNumber_Checked(object sender,RoutedEventArgs e) {
      try {
        subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty,2);
        panelSmartCard1.Visibility = Visibility.Hidden;
        panelSmartCard2.Visibility = Visibility.Hidden;
        panelMemberNo.Visibility = Visibility.Visible;
        borderSearchPatient.Visibility = Visibility.Hidden;
        txtEmployerName.Text = String.Empty;
        txtSmartCardNumber.Text = String.Empty;
        lblSmartCardStatus.Content = string.Empty;
        lblStatus.Content = String.Empty;
        txtPatientName.Text = String.Empty;
        txtPatientDob.Text = String.Empty;
        txtPatientNewMobileNumber.Text = String.Empty;
        imgId.Source = bitmapDefault;
        imgId2.Source = bitmapDefault;
        imgId3.Source = bitmapDefault;
        imgId4.Source = bitmapDefault;

        // "#ffffff" parses to a white brush, so the benefit labels lose any colour a previous
        // result gave them.
        BrushConverter bc = new BrushConverter();
        var brush3 = (Brush)bc.ConvertFromString("#ffffff");
        lblPatientBenefits1.Text = String.Empty;
        lblPatientBenefits1.Background = (Brush)brush3;
        lblPatientBenefits2.Text = String.Empty;
        lblPatientBenefits2.Background = (Brush)brush3;
        lblPatientBenefits3.Text = String.Empty;
        lblPatientBenefits3.Background = (Brush)brush3;
        // SelectedIndex -1 leaves the gender box with no selection.
        cmbPatientGender.SelectedIndex = -1;
      }
      catch(Exception ex) {
      }
    }
    /// <summary>
    /// Switches to smart card search and clears the member number and patient fields. The company
    /// lookup comes first: with no company selected, SelectedIndex is -1, indexing body with it
    /// throws, and the catch skips every reset below.
    /// </summary>
    private void RadioButtonSmartCardNumber_Checked(object sender,RoutedEventArgs e) {
      try {
        check = true;
        var name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

        HideEmployerField();
       panelSmartCard2.Visibility = Visibility.Visible;

        panelMemberNo.Visibility = Visibility.Hidden;
        borderSearchPatient.Visibility = Visibility.Visible;
        txtMembershipId.Text = String.Empty;
        lblStatus.Content = String.Empty;
        lblSmartCardStatus.Content = string.Empty;
        txtPatientName.Text = String.Empty;
        txtPatientDob.Text = String.Empty;
        txtPatientNewMobileNumber.Text = String.Empty;
        imgId.Source = bitmapDefault;
        imgId2.Source = bitmapDefault;
        imgId3.Source = bitmapDefault;
        imgId4.Source = bitmapDefault;

        BrushConverter bc = new BrushConverter();
        var brush3 = (Brush)bc.ConvertFromString("#ffffff");
        lblPatientBenefits1.Text = String.Empty;
        lblPatientBenefits1.Background = (Brush)brush3;
        lblPatientBenefits2.Text = String.Empty;
        lblPatientBenefits2.Background = (Brush)brush3;
        lblPatientBenefits3.Text = String.Empty;
        lblPatientBenefits3.Background = (Brush)brush3;
        cmbPatientGender.SelectedIndex = -1;
      }
      catch(Exception ex) {
      }
    }
    #endregion

    #region Patient Search
    /// <summary>
    /// Caches the chosen company's id as a string for later ICD10 requests. A set
    /// _isInsuranceCompanyCode flag is consumed here: the first selection change after it is set
    /// returns early, so the search options are left as they are. Otherwise the handler picks the
    /// search images and calls ShowSearchOptions with the company's two card flags.
    /// </summary>
    private void cmbInsuranceCompany_SelectedIndexChanged(object sender,SelectionChangedEventArgs e) {
      try {
        InsuranceComapny insurance = _insuranceList.body[cmbInsuranceCompany.SelectedIndex];
        _insuranceCompanyId = Convert.ToString(insurance.id);
        if(_isInsuranceCompanyCode) {
          // a draft being amended shows its own search options
          _isInsuranceCompanyCode = false;
          return;
        }
        imgMemberNo.Source = bitmapMemberNo;
        // The name is compared case-insensitively. For example, a name such as "Liaison Group"
        // lowercases to contain "liaison" and gets the group logo, and every other name gets the
        // generic smart card image.
        imgSmartCard.Source = insurance.name.ToLower().Contains("liaison") ? bitmapLiasonGroupLogo : bitmapSmartMedicalCard;
        // With GridUnitType.Auto the number 0 is ignored: row 3 sizes to its content, and
        // MaxHeight stops it growing past 300.
        gridProfile.RowDefinitions[3].Height = new GridLength(0,GridUnitType.Auto);
        gridProfile.RowDefinitions[3].MaxHeight = 300;
        ShowSearchOptions(insurance.is_insurance_card,insurance.is_smart_card);
      }
      catch(Exception ex) {
      }
    }
    private void MemberNo_TextChanged(object sender,TextChangedEventArgs e) {
      // only what the user types is searched, not the number the page fills in
      if(txtMembershipId.IsKeyboardFocused) TASearchMemberNumber.TextChanged();
    }
    /// <summary>
    /// Searches only once the trimmed text has at least 3 characters. For example, "AB1" searches
    /// and "AB " does not. The search handler gets null event args, so it must not read them.
    /// </summary>
    private void TASearchMemberNumber_Idled(object sender,EventArgs e) {
      Dispatcher.Invoke(new Action(() => {
        if(txtMembershipId.Text.Trim().Length > 2) cmbInsuranceCompany_SelectionChanged(sender,null);
      }));
    }
    /// <summary>
    /// The button runs the same search as the idle typing path, but without the 3-character
    /// minimum.
    /// </summary>
    private void btnPatientSearch_Click(object sender,RoutedEventArgs e) {
      cmbInsuranceCompany_SelectionChanged(sender,null);
    }
    private void txtSmartCardNumber_TextChanged(object sender,KeyEventArgs e) {
      try {
        // an LCT card is searched by the number typed; other smart cards are looked up first
        if(!txtSmartCardNumber.IsReadOnly && !_insuranceList.body[cmbInsuranceCompany.SelectedIndex].name.ToLower().Contains("liaison")) {
          // The typed text is copied into the popup's search box, which takes focus with the caret
          // at the end. Later keystrokes land there, and its TextChanged starts the smart card
          // search.
          txtSearchSmartCard.Text = txtSmartCardNumber.Text;
          popupSmartCard.IsOpen = true;
          txtSearchSmartCard.Focus();
          txtSearchSmartCard.CaretIndex = txtSearchSmartCard.Text.Length;
        }
      }
      catch(Exception ex) {
      }
    }
    private void btnSmartCardClosePopup_Click(object sender,RoutedEventArgs e) {
      popupSmartCard.IsOpen = false;
    }
    private void listBoxPatient_SelectionChanged(object sender,SelectionChangedEventArgs e) {
      if(listBoxPatient.SelectedItem != null) {
        // the picked patient fills the form the way a member number result does
        popupEmployer.IsOpen = false;
        // The source is shared before the item is selected, so the selected object is one of
        // listBoxInsuranceData's items when it is assigned.
        listBoxInsuranceData.ItemsSource = listBoxPatient.ItemsSource;
        listBoxInsuranceData.SelectedItem = listBoxPatient.SelectedItem;
      }
    }
    private void patientSearchTextBox2_TextChanged(object sender,KeyEventArgs e) {
      // The copy in txtEmployerName2 is the text assistant_Idled filters by.
      txtEmployerName2.Text = txtEmployerName.Text;
    }
    private void patientSearchTextBox_TextChanged(object sender,TextChangedEventArgs e) {
      assistant.TextChanged();
    }
    /// <summary>
    /// Filters the patient list on the UI thread. A row stays if its beneficiary or policy holder
    /// name contains the search text, ignoring case.
    /// </summary>
    private void assistant_Idled(object sender,EventArgs e) {
      Dispatcher.Invoke(new Action(() => {
        string search = txtEmployerName2.Text.Trim().ToLower();
        // Convert.ToString turns a null name into "", so the filter does not throw on it. An empty
        // search matches every row, because every string contains "". Each item must be a
        // ListDependantPatient, or the cast throws.
        listBoxPatient.Items.Filter = x => Convert.ToString(((ListDependantPatient)x).beneficiary_name).ToLower().Contains(search)
          || Convert.ToString(((ListDependantPatient)x).policy_holder_name).ToLower().Contains(search);
        // Items.IsEmpty reflects the filtered view, so the message appears when no row matches,
        // even if the source has rows.
        errorLabel.Content = listBoxPatient.Items.IsEmpty ? _customMsz.no_data_found : string.Empty;
      }));
    }
    private void btnClosePopup_Click(object sender,RoutedEventArgs e) {
      popupEmployer.IsOpen = false;
    }
    #endregion

    /// <summary>
    /// Recomputes the line total as |quantity × price| with two decimals. For example, quantity "3"
    /// and price "12.5" give "37.50". An empty price counts as 0, and an empty quantity shows
    /// "0.00". Text that does not parse as a number makes the parse throw, and the catch then
    /// leaves the previous total in place.
    /// </summary>
    private void txtTotalMedicineQuantity_TextChanged(object sender,TextChangedEventArgs e) {
      try {
        if(!string.IsNullOrWhiteSpace(txtTotalMedicineQuantity.Text)) {
          // For type "2", a quantity above lastTotalQuantityValue disables the add button. Both
          // values go through Int16, so anything above 32767 throws and the steps below are
          // skipped.
          if(type_id == "2") {
            if(Convert.ToInt16(txtTotalMedicineQuantity.Text) > Convert.ToInt16(lastTotalQuantityValue)) {
              lblError.Content = "You cannot increase the quantity for a Doctor Claim";
              btnAddMedicine.IsEnabled = false;
            } else {
              lblError.Content = "";
              btnAddMedicine.IsEnabled = true;
            }
          }

          float price;
          if(string.IsNullOrWhiteSpace(txtAddPrice.Text)) price = 0;
          else price = float.Parse(txtAddPrice.Text);
          // Math.Abs makes a negative quantity still give a positive total. For example, "-2" at
          // price 5 shows "10.00".
          double sum = Math.Abs((float.Parse(txtTotalMedicineQuantity.Text) * price));
          txtTotalPrice.Text = Convert.ToString(sum.ToString("0.00"));
        }
        else {
          txtTotalPrice.Text = "0.00";
        }
      }
      catch(Exception ex) {
      }
    }


    #region ICD10

    /// <summary>
    /// Takes the first selected ICD10 entry. Its description goes to txticd10Des, and "code + three
    /// spaces + description" goes to txtICD10.
    /// </summary>
    private void listBoxICD10_SelectionChanged(object sender,SelectionChangedEventArgs e) {
      try {
        if(listBoxICD10.SelectedItem != null) {
          var medicine = new resICD10ProgressiveSearch();
          var items = listBoxICD10.SelectedItems;
          medicine = items.Cast<resICD10ProgressiveSearch>().First();
          string text = medicine.code_description;
          string code = Convert.ToString(text.Clone());
          // The flag is set before the text box is written, so the TextChanged this write causes
          // does not start another search.
          _isIDC10Search = true;
          txticd10Des.Content = code;
          txtICD10.Text = medicine.code + "   " + medicine.code_description;
          // An empty string is an empty sequence of characters, so this clears the list. The
          // SelectionChanged this raises finds no selected item and does nothing.
          listBoxICD10.ItemsSource = "";
        }
      }
      catch(Exception ex) {
      }
    }
    private void txtICD10_TextChanged(object sender,TextChangedEventArgs e) {
      try {
        // The flag suppresses exactly one change and is reset here, so the next keystroke searches
        // again.
        if(!_isIDC10Search) TASearchICD10.TextChanged();
        else _isIDC10Search = false;
      }
      catch(Exception ex) {
      }
    }
    private void TASearchICD10_Idled(object sender,EventArgs e) {
      Dispatcher.Invoke(new Action(() => SearchICD10()));
    }
    /// <summary>
    /// Sends the untrimmed text to the ICD10 search, together with the token and the cached company
    /// id, once the trimmed text has at least 3 characters. Shorter text clears the list. The
    /// method is async void, so its own try/catch is the only handler for failures of the service
    /// call.
    /// </summary>
    private async void SearchICD10() {
      try {
        if(txtICD10.Text.Trim().Length > 2) {
          var req = new reqIDC10List();
          req.token = _token;
          req.code = txtICD10.Text;
          req.insurance_company_id = _insuranceCompanyId;
          resIDC10List res = await _service.SearchICD10Service(req);
          // On the auth error message the user is sent back to the main window, and the response
          // body is still assigned below.
          if(res.message == _customMsz.authError) {
            MessageBox.Show(Convert.ToString(res.message),"Error",MessageBoxButton.OK,MessageBoxImage.Error);
            _common.openMainWindow();
          }
          listBoxICD10.ItemsSource = res.body;
        }
        else {
          listBoxICD10.ItemsSource = "";
        }
      }
      catch(Exception ex) {
      }
    }

    #endregion

    #region SmartCard
    /// <summary>
    /// Fills the smart card number from the first selected result, then clears and closes the popup
    /// with the caret at the end.
    /// </summary>
    private void listBoxSmartCard_SelectionChanged(object sender,SelectionChangedEventArgs e) {
      try {
        if(listBoxSmartCard.SelectedItem != null) {
          var data = (List<SelsaVel.Models.Home.GetPatientDataByMemberShipId>) listBoxSmartCard.ItemsSource;

          var memberships = listBoxSmartCard.SelectedItems;
          var membershipsInfo = memberships.Cast<SelsaVel.Models.Home.GetPatientDataByMemberShipId>().First();
          // "No record found" marks the placeholder row that the search inserts for an empty
          // result, so picking it changes nothing.
          if(membershipsInfo.employee_number != "No record found") {
            txtSmartCardNumber.Text = Convert.ToString(membershipsInfo.employee_number);
            listBoxSmartCard.ItemsSource = "";
            popupSmartCard.IsOpen = false;
            txtSmartCardNumber.SelectionStart = txtSmartCardNumber.Text.Length;
            txtSmartCardNumber.SelectionLength = 0;
          }
        }

      }
      catch(Exception ex) {
      }
    }
    private void txtSearchSmartCard_TextChanged(object sender,TextChangedEventArgs e) {
      try { TASearchSmartCard.TextChanged(); } catch(Exception ex) { }
    }
    private void TASearchSmartCard_Idled(object sender,EventArgs e) {
      Dispatcher.Invoke(new Action(() => SearchSmartCardNumber()));
    }
    /// <summary>
    /// Runs the smart card search once the trimmed popup text has at least 3 characters. With no
    /// company selected it only warns. Otherwise it dims the page, shows the loader, disables the
    /// search button and starts a new worker.
    /// </summary>
    private void SearchSmartCardNumber() {
      try {
        if(txtSearchSmartCard.Text.Trim().Length > 2) {
          listBoxSmartCard.ItemsSource = null;
          try {
            listBoxSmartCard.ItemsSource = null;
            if(!String.IsNullOrWhiteSpace(txtSearchSmartCard.Text)) {
              if(cmbInsuranceCompany.SelectedIndex == -1) MessageBox.Show(_customMsz.select_insurance_company,"Invalid insurance Company",MessageBoxButton.OK,MessageBoxImage.Warning);
              else {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                btnSearchPatient.IsEnabled = false;
                // The backgroundWorker field is replaced here and in SavePatientInformation, and
                // RunWorkerCompleted disposes whichever worker the field then holds.
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(searchPatientSmartCardWorker_ProgressChanged);
                backgroundWorker.DoWork += new DoWorkEventHandler(searchPatientSmartCardWorker_DoWork);
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(searchPatientSmartCardWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
              }
            } else {
              MessageBox.Show(_customMsz.enter_patient_name_mobile_number_membership,"Invalid request",MessageBoxButton.OK,MessageBoxImage.Warning);
            }
          } catch(Exception ex) {
          }
        }
        else {
          listBoxSmartCard.ItemsSource = null;
        }
      }
      catch(Exception ex) {
      }
    }
    /// <summary>
    /// Runs on the worker thread, so the control values are read inside Dispatcher.Invoke, which
    /// blocks until the request has been filled on the UI thread.
    /// </summary>
    private void searchPatientSmartCardWorker_DoWork(object sender,DoWorkEventArgs e) {
      var req = new SelsaVel.Models.Home.reqGetPatientDataByMemberShipId();
      var resp = new SelsaVel.Models.Home.resGetPatientDataByMemberShipId();
      try {
        Dispatcher.Invoke(new Action(() => {
          req.token = _token;
          req.search = txtSearchSmartCard.Text;
          req.for_policy_holder = "1";
          req.is_search_by_smartcard = "1";
          var name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

          // Companies whose name contains "uap" (ignoring case) send an empty provider name. Other
          // companies send the employer name URL-encoded, so spaces become "+".
          if(name.ToLower().Contains("uap")) {
            req.smartcard_provider_name = "";
          }
          else {
            req.smartcard_provider_name = System.Net.WebUtility.UrlEncode(txtEmployerName.Text);
          }
        }),System.Windows.Threading.DispatcherPriority.Normal);

        // The service call and the list update also run on the UI thread, because they set
        // listBoxSmartCard directly.
        Dispatcher.Invoke(new Action(async () => {

          try {
          req.insurance_company_id = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].id;
          resp = await _service.GetPatientDataBySmartCard(req);
          listBoxSmartCard.ItemsSource = resp.body;
          // An empty result is replaced by one placeholder row, so the list shows "No record
          // found" instead of nothing. A null response makes the first assignment throw, and the
          // catch shows the no-data toast instead.
          if(resp != null && resp.body != null && resp.body.Count == 0) {
            List<SelsaVel.Models.Home.GetPatientDataByMemberShipId> datafile = new List<SelsaVel.Models.Home.GetPatientDataByMemberShipId>();
            SelsaVel.Models.Home.GetPatientDataByMemberShipId dataset = new SelsaVel.Models.Home.GetPatientDataByMemberShipId();
            dataset.employee_number = "No record found";
            datafile.Add(dataset);
            listBoxSmartCard.ItemsSource = datafile;
          }
          }
          catch(Exception ex) {
            notifier.ShowError(_customMsz.no_data_found,options);
          }
        }),System.Windows.Threading.DispatcherPriority.Normal);
      }
      catch(Exception ex) {
        notifier.ShowError(_customMsz.no_data_found,options);
      }
    }

    private void searchPatientSmartCardWorker_ProgressChanged(object sender,ProgressChangedEventArgs e) {

    }
    /// <summary>
    /// Restores the page dimmed by SearchSmartCardNumber and disposes the worker.
    /// </summary>
    private void searchPatientSmartCardWorker_RunWorkerCompleted(object sender,RunWorkerCompletedEventArgs e) {
      loader.Visibility = Visibility.Hidden;
      btnSearchPatient.IsEnabled = true;
      mainGrid.Opacity = 1;
      backgroundWorker.Dispose();
    }
    #endregion

    #region Image Scale & Rotate
    private void ZoomInButton_Click(object sender,RoutedEventArgs e) {
      try {
        // Zoom in has no upper limit and adds 0.25 per click.
        Scale.ScaleX += 0.25;
        Scale.ScaleY += 0.25;
        var ssss = (ScaleTransform) imgFullImage.RenderTransform;
      }
      catch(Exception ex) {
      }
    }
    private void ZoomOutButton_Click(object sender,RoutedEventArgs e) {
      try {
        // Shrinks only while ScaleX is above 0.25. From 1.0 the clicks give 0.75, 0.5 and 0.25,
        // and then stop.
        if(Scale.ScaleX > 0.25) {
          Scale.ScaleX -= 0.25;
          Scale.ScaleY -= 0.25;
        }
      }
      catch(Exception ex) {
      }
    }
    private void RotateButton_Click(object sender,RoutedEventArgs e) {
      try {
        // Resets only when the angle equals exactly 360. With angle 90 the sequence is 90, 180,
        // 270, then 0.
        Rotator.Angle += angle;
        if(Rotator.Angle == 360) Rotator.Angle = 0;
      }
      catch(Exception ex) {
      }
    }
    private void image_MouseWheel(object sender,MouseWheelEventArgs e) {
      try {
        // Relies on RenderTransform being a TransformGroup with a ScaleTransform at index 1 and a
        // TranslateTransform at index 2. Any other layout makes a cast throw, and the event is
        // then ignored.
        TransformGroup transformGroup = (TransformGroup) imgFullImage.RenderTransform;
        ScaleTransform transform = (ScaleTransform) transformGroup.Children[1];
        // Each wheel notch changes the scale by ±0.2. Unlike the zoom-out button, there is no
        // lower bound here.
        double zoom = e.Delta > 0 ? .2 : -.2;
        transform.ScaleX += zoom;
        transform.ScaleY += zoom;
      }
      catch(Exception ex) {
      }
    }
    private void image_MouseLeftButtonDown(object sender,MouseButtonEventArgs e) {
      try {
        // Capturing the mouse keeps MouseMove arriving while the pointer is outside the image. The
        // start point, relative to border, and the current translation are the anchors for the
        // drag.
        imgFullImage.CaptureMouse();
        TransformGroup transformGroup = (TransformGroup) imgFullImage.RenderTransform;
        TranslateTransform transform = (TranslateTransform) transformGroup.Children[2];
        start = e.GetPosition(border);
        origin = new Point(transform.X,transform.Y);
      }
      catch(Exception ex) {
      }
    }
    private void image_MouseMove(object sender,MouseEventArgs e) {
      try {
        if(imgFullImage.IsMouseCaptured) {
          TransformGroup transformGroup = (TransformGroup) imgFullImage.RenderTransform;
          TranslateTransform transform = (TranslateTransform) transformGroup.Children[2];
          // The image follows the pointer. For example, start (100,100) and current (130,90) give
          // v = (-30,10), which moves X by +30 and Y by -10 from the origin.
          Vector v = start - e.GetPosition(border);
          transform.X = origin.X - v.X;
          transform.Y = origin.Y - v.Y;
        }
      }
      catch(Exception ex) {
      }
    }
    private void image_MouseLeftButtonUp(object sender,MouseButtonEventArgs e) {
      // Releasing the capture ends the drag, because MouseMove only pans while the image holds the
      // capture.
      imgFullImage.ReleaseMouseCapture();
    }
    #endregion

    /// <summary>
    /// Starts saving the patient step. It dims the page, shows the loader and disables Proceed
    /// until SavePatientInformation_RunWorkerCompleted restores them.
    /// </summary>
    public async void SavePatientInformation() {
      try {
        bool status = false;
        mainGrid.Opacity = 0.3;
        loader.Visibility = Visibility.Visible;
        btnProceed.IsEnabled = false;
        backgroundWorker = new BackgroundWorker();
        backgroundWorker.DoWork += new DoWorkEventHandler(SavePatientInformation_DoWork);
        backgroundWorker.WorkerReportsProgress = true;
        backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SavePatientInformation_RunWorkerCompleted);
        backgroundWorker.RunWorkerAsync();
      } catch(Exception ex) {
      }
    }
    private void SavePatientInformation_DoWork(object sender,DoWorkEventArgs e) {
      bool status = false;
      try {
        var req = new SelsaVel.Models.Home.reqAddClaimAtPatientInfo();
        // The request is filled from the controls on the UI thread before any network call.
        Dispatcher.Invoke(new Action(() => {
          var name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
          // A ticked primary phone box sends the principal and beneficiary ids. Otherwise
          // _entityId is sent as both.
          if(Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked)) {
            req.entity_id = _principalId;
            req.beneficiary_id = _benificiaryId;
          } else {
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
          // The employee number is sent only for companies whose name contains "liaison".
          // is_search_by_smartcard is "0" only when member number search is checked.
          if(name.ToLower().Contains("liaison")) {
            req.employee_number = txtSmartCardNumber.Text;
          }
          if(Convert.ToBoolean(RadioButtonMemberNumber.IsChecked)) {
            req.is_search_by_smartcard = "0";
          }
          else req.is_search_by_smartcard = "1";
        }),System.Windows.Threading.DispatcherPriority.Normal);
        // InvokeAsync returns an operation whose Task yields the inner Task of the async lambda.
        // Unwrap().Wait() blocks the worker until the response has been handled, so
        // RunWorkerCompleted restores the page only afterwards.
        Dispatcher.InvokeAsync(new Func<System.Threading.Tasks.Task>(async () => {
          try {
            var res = await _service.AddPharmacyClaimApiServiceAtPatientInfo(req);
            // A non-blank drafted_claim_id means success. The id is stored for later status
            // writes, and Convert.ToInt32 throws on a non-numeric id, which leads to the generic
            // error message. On success the company, search mode, member and phone fields are
            // locked before checkImageData picks the next panel.
            if(!String.IsNullOrWhiteSpace(Convert.ToString(res.drafted_claim_id))) {
              sendOTPRes.drafted_claim_id = res.drafted_claim_id;

              var _id = Convert.ToString(res.drafted_claim_id);
              draftedId = Convert.ToInt32(_id);
              _userId = res.user_id;
              if(!string.IsNullOrEmpty(_id)) {
                cmbInsuranceCompany.IsReadOnly = true;
                RadioButtonMemberNumber.IsEnabled = false;
                RadioButtonSmartCardNumber.IsEnabled = false;
                stackPanelMemberNo.IsEnabled = false;
                stackPanelSmartCard.IsEnabled = false;
                txtMembershipId.IsReadOnly = true;
                txtPatientNewMobileNumber.IsReadOnly = true;
                cbPrimaryPhoneNumber.IsEnabled = false;
                subPanelbtnSearchPatient.Visibility = Visibility.Collapsed;
                checkImageData();
              }
            }
            else {
              // On failure the first server message is shown. An empty messages list throws and
              // leads to the generic error instead. The auth error message returns the user to the
              // main window.
              MessageBox.Show(Convert.ToString(res.messages[0]),"Error",MessageBoxButton.OK,MessageBoxImage.Error);
              if(res.messages[0] == _customMessages.authError) {
                _common.openMainWindow();
              }
            }
          }
          catch(Exception ex) {
            MessageBox.Show(_customMsz.somthing_went_wrong,"Error",MessageBoxButton.OK,MessageBoxImage.Error);
          }
        }),System.Windows.Threading.DispatcherPriority.Normal).Task.Unwrap().Wait();
      } catch(Exception ex) {

      }
    }
    private void SavePatientInformation_RunWorkerCompleted(object sender,RunWorkerCompletedEventArgs e) {
      loader.Visibility = Visibility.Hidden;
      btnProceed.IsEnabled = true;
      mainGrid.Opacity = 1;
    }

    /// <summary>
    /// Picks the panel for a drafted claim. The last saved SQLite state for draftedId wins. A
    /// missing row makes q null, the read throws, and form_status is used. For doctor claims
    /// (type_id 2), step 1 becomes 21 (medical) and step 2 becomes 3 (upload). For example, no row,
    /// status 2 and type 2 give showUploadPrescription(2).
    /// </summary>
    private void checkFormRedirection(int form_status,int type_id) {
      int dbFormCount = 0;
      try {
        using(var db = new SqlLiteDB.SQLiteDBContext()) {
          var q = db.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).LastOrDefault();
          dbFormCount = q.form_state;
        }
      } catch(Exception ex) {
      }
      try {
        if(dbFormCount == 0) dbFormCount = form_status;

        if(dbFormCount == 1 && type_id == 2) {
          dbFormCount = 21;
        }
        if(dbFormCount == 2 && type_id == 2) {
          dbFormCount = 3;
        }
        switch(dbFormCount) {
          case 1:
            showProfile();//patient info
            btnProceed.IsEnabled = true;
            break;
          // Case labels must differ, so picture_missing is none of 1, 2, 3 or 21. It shares the
          // medical panel with 21, and any unlisted value falls to the upload panel.
          case (int)FormStatus.picture_missing:
          case 21:
            showMedical();//medical info
            break;
          case 2:
            showVerification();//verification
            break;
          case 3:
            showUploadPrescription(type_id);//uploadprescription
            break;
          default:
            showUploadPrescription(type_id);//uploadprescription
            break;
        }
      } catch(Exception ex) {
      }
    }
    /// <summary>
    /// Shows the patient info panel in read-only form. The search controls are disabled, the member
    /// confirmation is ticked, and the name and gender are locked, while Proceed stays enabled. The
    /// images are then loaded by getImages.
    /// </summary>
    private void showProfile() {
      try {
        stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelPatientInfo.Visibility = Visibility.Visible;
        stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
        stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;
        lblPatientInformation.Foreground = Brushes.Orange;
        
        btnSearchPatient.Visibility = Visibility.Collapsed;
        cmbInsuranceCompany.IsEnabled = false;
        RadioButtonMemberNumber.IsEnabled = false;
        cbMemberConfirmation.IsEnabled = false;
        cbMemberConfirmation.IsChecked = true;
        cbMemberConfirmation.FontWeight = FontWeights.Normal;
        RadioButtonSmartCardNumber.IsEnabled = false;
        txtMembershipId.IsReadOnly = true;
        txtPatientNewMobileNumber.IsReadOnly = true;
        subPanelbtnSearchPatient.Visibility = Visibility.Collapsed; 
        cmbPatientGender.IsEnabled = false;
       txtPatientName.IsReadOnly = true;
        btnProceed.IsEnabled = true;
        getImages();
      }
      catch(Exception ex) {
      }
    }
    /// <summary>
    /// Shows the medical panel. The search mode radio buttons are hidden here, not merely disabled.
    /// </summary>
    private void showMedical() {
      try {
        stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelMedicalInfo.Visibility = Visibility.Visible;
        stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;
        lblMedicalInfo.Foreground = Brushes.Orange;

        btnSearchPatient.Visibility = Visibility.Collapsed;
        cmbInsuranceCompany.IsEnabled = false;
        RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
        RadioButtonSmartCardNumber.Visibility = Visibility.Collapsed;
        txtMembershipId.IsReadOnly = true;
        txtPatientNewMobileNumber.IsReadOnly = true;
        subPanelbtnSearchPatient.Visibility = Visibility.Collapsed;
      }
      catch(Exception ex) {
      }
    }
    /// <summary>
    /// Shows the verification panel with only the Send OTP sub-panel visible. It records the
    /// send_otp_not_initiated state against the drafted claim id held in sendOTPRes.
    /// </summary>
    private void showVerification() {
      try {
        stackPanelPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
        stackPanelVerifyPatientInfo.Visibility = Visibility.Visible;
        stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;
        stackPanelVerifyPatientInfoPharmacyClaimsSelection.Visibility = Visibility.Visible;
        lblVerifyPatientInfo.Foreground = Brushes.Orange;

        SubPanelSendOTP.Visibility = Visibility.Visible;
        SubPanelPhoneNumber.Visibility = Visibility.Collapsed;
        SubPanelOTPCell.Visibility = Visibility.Collapsed;
        SubPanelResndOTP.Visibility = Visibility.Collapsed;
        SubPanelVerifyOTP.Visibility = Visibility.Collapsed; 
        AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id),(int)FormStatus.send_otp_not_initiated);
      }
      catch(Exception ex) {
      }
    }
    /// <summary>
    /// Doctor claims (type 2) get the instructions and doctor selection panels instead of the
    /// document upload panels, and every other type gets the reverse.
    /// </summary>
    private void showUploadPrescription(int type_id) {
      try {
        stackPanelPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelMedicalInfo.Visibility = Visibility.Collapsed;
        stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
        stackPanelUploadPrescriptionInfo.Visibility = Visibility.Visible;
        if(type_id == 2) {
          stackPaneluploadDocuments.Visibility = Visibility.Collapsed;
          stackPanelDoctorClaimInstructions.Visibility = Visibility.Visible;
          stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Collapsed;
          stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Visible;
        }
        else {
          stackPaneluploadDocuments.Visibility = Visibility.Visible;
          stackPanelDoctorClaimInstructions.Visibility = Visibility.Collapsed;
          stackPanelUploadDocumentsPharmacyClaimSelection.Visibility = Visibility.Visible;
          stackPanelUploadDocumentsDoctorClaimSelection.Visibility = Visibility.Collapsed;
        }
        lblUploadPrescriptionInfo.Foreground = Brushes.Orange;
      }
      catch(Exception ex) {
      }
    }

    private void getUserImages() {

    }
    /// <summary>
    /// Runs after a successful save. Patient images that fail validatePatientImages open the
    /// medical panel, scrolled to the top, with the selection panel for the claim type given by the
    /// string field type_id, and record picture_missing. Otherwise the claim's state is recorded as
    /// submitted.
    /// </summary>
    private void checkImageData() {
      try {
        if(!validatePatientImages()) {
          stackPanelMedicalInfo.Visibility = Visibility.Visible;
          stackPanelPatientInfo.Visibility = Visibility.Collapsed;
          stackPanelVerifyPatientInfo.Visibility = Visibility.Collapsed;
          stackPanelUploadPrescriptionInfo.Visibility = Visibility.Collapsed;
          if(type_id == "2") {
            stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Collapsed;
            stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Visible;
          }
          else {
            stackPanelMedicalInfoPharmacyClaimSelection.Visibility = Visibility.Visible;
            stackPanelMedicalInfoDoctorClaimSelection.Visibility = Visibility.Collapsed;
          }

          ServerScroll.ScrollToTop();
          AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id),(int)FormStatus.picture_missing);
        } else {
          AddUpdateFormStatus(Convert.ToInt32(sendOTPRes.drafted_claim_id),(int)FormStatus.submitted);
        }
      } catch(Exception ex) {
      }
    }
  }
}
