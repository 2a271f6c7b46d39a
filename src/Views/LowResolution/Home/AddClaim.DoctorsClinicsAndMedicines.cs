/*
 * Runs the doctor, clinic and medicine parts of the claim page and its image uploads. Doctors and
 * clinics are searched on the server once the text passes two characters, and the matches are
 * listed; with no match, a popup validates a new entry, resolves its city by name, registers it
 * and keeps the returned id in _doctorId or _hospitalId. Medicines are edited in a popup and held
 * in addMedicineGridDataInfo, whose row ids equal their 1-based positions; drug ids of removed or
 * replaced rows collect in _removedDrugIds. Thumbnails become server paths, reusing those already
 * on the server and uploading the rest.
 */
using SelsaVel.Models.Home;
using SelsaVel.Models.Accounts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SelsaVel.Auxiliary.Enum;
using ToastNotifications.Messages;
using SelsaVel.Auxiliary;
using System.Collections;
using Microsoft.Win32;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Searches the doctors.
        /// </summary>
        private async void SearchDoctors()
        {
            // Failures from the service call or from reading the response end in the empty catch,
            // leaving the panels as the last completed step set them.
            try
            {
                // The search runs only for more than two characters after trimming, so "ab " takes
                // the else branch, which empties the list, hides all three panels and clears the
                // phone labels.
                if (txtDoctorName.Text.Trim().Length > 2)
                {
                    // A parenthesis in the text sets labelDoctorVisibility, which decides below
                    // whether an empty result offers the add-doctor border or hides everything.
                    if (txtDoctorName.Text.Contains('(') || txtDoctorName.Text.Contains(')')) { labelDoctorVisibility = true; }
                    else { labelDoctorVisibility = false; }
                    reqDoctorHospitalSearchList req = new reqDoctorHospitalSearchList();
                    req.token = _token;
                    req.search = txtDoctorName.Text;
                    resDoctorList list = await _service.SearchProgressiveDoctorService(req);
                    // On the auth error a message is shown and the main window opened; the method
                    // does not return here, so the result handling below still runs.
                    if (list.message == _customMsz.authError)
                    {
                        MessageBox.Show(Convert.ToString(list.message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        _common.openMainWindow();
                    }
                    // With matches, only the results panel is shown; the add-doctor border and its
                    // label stay collapsed.
                    if (list.body.Count > 0)
                    {
                        bdrlistBoxDoctor.Visibility = Visibility.Visible;
                        borderDoctor.Visibility = Visibility.Collapsed;
                        lblDoctor.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // No matches: text containing a parenthesis hides all three panels;
                        // otherwise the add-doctor border and label appear and the phone code and
                        // number labels are cleared.
                        if (labelDoctorVisibility)
                        {
                            borderDoctor.Visibility = Visibility.Collapsed;
                            lblDoctor.Visibility = Visibility.Collapsed;
                            bdrlistBoxDoctor.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            borderDoctor.Visibility = Visibility.Visible;
                            lblDoctor.Visibility = Visibility.Visible;
                            bdrlistBoxDoctor.Visibility = Visibility.Collapsed;
                            txtDoctorPhoneNumber.Content = "";
                            txtDoctorPhoneCode.Content = "";
                        }
                    }
                    // Bound last, so the list always shows the latest results, empty or not.
                    listBoxDoctor.ItemsSource = list.body;
                }
                else
                {
                    // An empty string is an empty sequence of characters, so this empties the list
                    // without setting ItemsSource to null.
                    listBoxDoctor.ItemsSource = "";
                    borderDoctor.Visibility = Visibility.Collapsed;
                    lblDoctor.Visibility = Visibility.Collapsed;
                    bdrlistBoxDoctor.Visibility = Visibility.Collapsed;
                    txtDoctorPhoneNumber.Content = "";
                    txtDoctorPhoneCode.Content = "";
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Handles the TextChanged event of the txtClinicName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void txtClinicName_TextChanged(object sender, EventArgs e)
        {
            // _isClinicSearch is set by listBoxClinc_SelectionChanged just before it writes the
            // chosen name into txtClinicName, so that one change is skipped and the flag reset
            // instead of starting another search; every other change is passed to TASearchClinic.
            if (!_isClinicSearch)
            {
                TASearchClinic.TextChanged();
            }
            else
            {
                _isClinicSearch = false;
            }
        }

        /// <summary>
        /// Handles the Idled event of the TASearchClinic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TASearchClinic_Idled(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs SearchClinic on the page's UI thread, which it needs because
            // it reads and sets controls.
            Dispatcher.Invoke(new Action(() => {
                SearchClinic();
            }));
        }

        /// <summary>
        /// Searches the clinic.
        /// </summary>
        private async void SearchClinic()
        {
            // Same steps as SearchDoctors, using the clinic controls and labelClincVisibility.
            try
            {
                // Text of two characters or fewer after trimming clears the list, hides the three
                // clinic panels and empties the phone label.
                if (txtClinicName.Text.Trim().Length > 2)
                {
                    if (txtClinicName.Text.Contains('(') || txtClinicName.Text.Contains(')')) { labelClincVisibility = true; }
                    else { labelClincVisibility = false; }
                    reqDoctorHospitalSearchList req = new reqDoctorHospitalSearchList();
                    req.token = _token;
                    req.search = txtClinicName.Text;
                    resClinicList res = await _service.SearchProgressiveClinicService(req);
                    // On the auth error the message is shown and the main window opened; the
                    // result is still read afterwards.
                    if (res.message == _customMessages.authError)
                    {
                        MessageBox.Show(Convert.ToString(res.message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        _common.openMainWindow();
                    }
                    if (res.body.Count > 0)
                    {
                        bdrlistBoxClinc.Visibility = Visibility.Visible;
                        borderClinc.Visibility = Visibility.Collapsed;
                        lblClinc.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // No matches: a parenthesis in the text hides all three clinic panels;
                        // otherwise the add-clinic border and label show and the phone label is
                        // cleared.
                        if (labelClincVisibility)
                        {
                            borderClinc.Visibility = Visibility.Collapsed;
                            lblClinc.Visibility = Visibility.Collapsed;
                            bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            borderClinc.Visibility = Visibility.Visible;
                            lblClinc.Visibility = Visibility.Visible;
                            bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                            txtClincPhoneCode.Content = "";
                        }
                    }
                    listBoxClinc.ItemsSource = res.body;
                }
                else
                {
                    listBoxClinc.ItemsSource = "";
                    borderClinc.Visibility = Visibility.Collapsed;
                    lblClinc.Visibility = Visibility.Collapsed;
                    bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                    txtClincPhoneCode.Content = "";
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the Click event of the btnAddDoctor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void btnAddDoctor_Click(object sender, RoutedEventArgs e)
        {
            // Opens the add-doctor popup with a fresh form and dims the main grid to 0.3 until the
            // popup closes; the name prefix starts at its first entry.
            popupAddDoctor.IsOpen = true;
            txtDoctorCity.Text = string.Empty;
            // Changing the country index raises cmbCountry_SelectionChanged, which reloads the
            // cities; if the index was already 1, no event fires and the loaded cities stay.
            cmbCountry.SelectedIndex = 1;
            txtDoctorFirstName.Text = string.Empty;
            txtDoctorLastName.Text = string.Empty;
            cmbNamePrefix.SelectedIndex = 0;
            doctorError.Text = string.Empty;
            txtAddDoctorPhoneNumber.Text = string.Empty;
            cmbAddDoctorPhoneCode.SelectedIndex = 1;
            txtDoctorFirstName.Focus();
            mainGrid.Opacity = 0.3;
        }

        /// <summary>
        /// Checks the doctor validations.
        /// </summary>
        public bool checkDoctorValidations()
        {
            // Returns true when there is an error, not when the form is valid. Checks run in
            // order, and the first failure writes doctorError and returns at once, often marking
            // its field with a red border.
            doctorError.Text = "";
            bool isError = false;
            if (cmbCountry.SelectedIndex < 0)
            {
                doctorError.Text = "Select Country. ";
                return true;
            }
            else if (string.IsNullOrWhiteSpace(txtDoctorCity.Text))
            {
                doctorError.Text = "Select City. ";
                return true;
            }
            else if (!(txtDoctorFirstName.Text.Trim().Length > 0))
            {
                // A first or last name of only spaces counts as empty.
                txtDoctorFirstName.BorderBrush = new SolidColorBrush(Colors.Red);
                doctorError.Text = "First Name is not valid. ";
                return true;
            }
            else if (!(txtDoctorLastName.Text.Trim().Length > 0))
            {
                txtDoctorLastName.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                // Messages after the first are appended with +=, but since each check returns at
                // once, only one message shows.
                doctorError.Text += "Last Name is not valid.";
                return true;
            }
            else if (cmbNamePrefix.SelectedIndex < 0)
            {
                cmbNamePrefix.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                doctorError.Text += " Name Prefix is not valid.";
                return true;
            }
            else if (cmbAddDoctorPhoneCode.SelectedIndex < 0)
            {
                cmbAddDoctorPhoneCode.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                doctorError.Text += "Phone code is not valid.";
                return true;
            }
            else if (!(txtAddDoctorPhoneNumber.Text.Trim().Length > 0))
            {
                doctorError.Text += "Phone Number is not valid.";
                txtAddDoctorPhoneNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                return true;
            }
            else if (_regex.IsMatch(txtAddDoctorPhoneNumber.Text))
            {
                doctorError.Text += "Please enter valid phone number.";
                isError = true;
                return true;
            }
            else
            {
                // The number must have exactly digits_phone_number digits for the country at the
                // phone-code index, so _countries and cmbAddDoctorPhoneCode list countries in the
                // same order. One extra digit is allowed if it is a leading 0, which is removed
                // from the text box: with 10 digits expected, "05551234567" becomes "5551234567"
                // and the check passes.
                if (!(txtAddDoctorPhoneNumber.Text.Trim().Length == _countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number))
                {
                    if (txtAddDoctorPhoneNumber.Text.Trim().Length == _countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number + 1 && txtAddDoctorPhoneNumber.Text.StartsWith("0"))
                    {
                        isError = false;
                        string number = txtAddDoctorPhoneNumber.Text.Substring(1);
                        txtAddDoctorPhoneNumber.Text = number;
                    }
                    else
                    {
                        doctorError.Text += "Please enter valid phone number.";
                        isError = true;
                        return true;
                    }
                }
                return isError;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAddDoctoronDB control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void btnAddDoctoronDB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A "No city found." message in doctorError blocks submission until something
                // replaces that text.
                if (doctorError.Text.Contains("No city found.")) { return; }
                // checkDoctorValidations returns false for valid input, so the request is built
                // only then; it may already have removed a leading 0 from the number.
                if (!checkDoctorValidations())
                {
                    // The city must match a name in doctorCities exactly, including case;
                    // otherwise the city error is shown and nothing is sent.
                    var index = doctorCities.body.FindIndex(x => x.name == txtDoctorCity.Text);
                    if (index < 0) { doctorError.Text = "Select City. "; return; }
                    var city_id = doctorCities.body[index].id;
                    reqAddDoctorOnDB req = new reqAddDoctorOnDB();
                    req.country = _countries[cmbCountry.SelectedIndex].country_code;
                    req.first_name = txtDoctorFirstName.Text;
                    req.last_name = txtDoctorLastName.Text;
                    req.name_prefix = cmbNamePrefix.Text;
                    // The service gets the dialing code without its first character, for example
                    // "+44" becomes "44".
                    req.phone_code = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtAddDoctorPhoneNumber.Text;
                    req.city_id = city_id;
                    resAddDoctor res = await _service.AddDoctorService(req, _token);
                    // Success means a body with an id: the popup closes, the doctor box and phone
                    // labels show the new doctor, and _doctorId keeps its id. A body without an id
                    // shows its msg in the popup.
                    if (res.body != null)
                    {
                        if (res.body.id != null)
                        {
                            popupAddDoctor.IsOpen = false;
                            borderDoctor.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                            txtDoctorName.Text = txtDoctorFirstName.Text + " " + txtDoctorLastName.Text;
                            txtDoctorPhoneCode.Content = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code;
                            // TrimStart removes every leading zero, while validation stripped at
                            // most one.
                            txtDoctorPhoneNumber.Content = txtAddDoctorPhoneNumber.Text.TrimStart('0');
                            _doctorId = res.body.id;
                        }
                        else { doctorError.Text = res.body.msg; }
                    }
                    else
                    {
                        // Without a body, only the auth error is handled: it is shown in the popup
                        // and the main window opened; other messages are not shown.
                        if (res.msz == _customMsz.authError)
                        {
                            doctorError.Text = res.msz;
                            _common.openMainWindow();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbCountry control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbCountry_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Reloads the city list whenever the doctor country changes, including the change made
            // when the popup opens.
            GetCities("Doctor");
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbHospitalCountry control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbHospitalCountry_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            GetCities("Hospital");
        }

        /// <summary>
        /// Handles the Click event of the btnCancelDoctoronDB control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancelDoctoronDB_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling leaves the form as typed; btnAddDoctor_Click clears it on the next open.
            popupAddDoctor.IsOpen = false;
            mainGrid.Opacity = 1;
        }
        /// <summary>
        /// Handles the Click event of the openAddHospitalPopup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void openAddHospitalPopup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the add-clinic popup with an empty form and dims the main grid to 0.3;
            // btnCancelCliniconDB_Click and a successful add restore it to 1.
            popupAddHospital.IsOpen = true;
            hospitalError.Content = string.Empty;
            mainGrid.Opacity = 0.3;
            cmbAddHospitalPhoneCode.SelectedIndex = 1;
            // When the index changes, cmbHospitalCountry_SelectionChanged reloads the cities for
            // that country.
            cmbHospitalCountry.SelectedIndex = 1;
            txtAddHospitalClinicName.Text = string.Empty;
            txtClinicCity.Text = string.Empty;
            txtHospitalAddress.Text = string.Empty;
            txtAddClinicPhoneNumber.Text = string.Empty;
            hospitalError.Content = string.Empty;
        }

        /// <summary>
        /// Handles the Click event of the btnCancelCliniconDB control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancelCliniconDB_Click(object sender, RoutedEventArgs e)
        {
            popupAddHospital.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Handles the Click event of the btnAddCliniconDB control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void btnAddCliniconDB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As in the doctor submit, a "No city found." message blocks submission,
                // validateClinic returns false for valid input, and the city must match a name in
                // clinicCities exactly.
                if (Convert.ToString(hospitalError.Content).Contains("No city found.")) { return; }
                if (!validateClinic())
                {
                    var index = clinicCities.body.FindIndex(x => x.name == txtClinicCity.Text);
                    if (index < 0) { hospitalError.Content = "Invalid City Name.  "; return; }
                    var city_id = clinicCities.body[index].id;
                    reqAddClinicOnDB req = new reqAddClinicOnDB();
                    req.country = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                    req.hospital_name = txtAddHospitalClinicName.Text;
                    req.address = txtHospitalAddress.Text;
                    // The first character of the dialing code is dropped, as for doctors.
                    req.phone_code = _countries[cmbAddHospitalPhoneCode.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtAddClinicPhoneNumber.Text;
                    req.phone_number = txtAddClinicPhoneNumber.Text;
                    req.city_id = city_id;
                    resAddClinic res = await _service.AddClinicService(req, _token);
                    // A body with an id closes the popup, puts the clinic name into txtClinicName,
                    // and shows the code and number separated by three spaces, the same layout as
                    // a clinic picked from the list; _hospitalId keeps the new id.
                    if (res.body != null)
                    {
                        if (res.body.id != null)
                        {
                            popupAddHospital.IsOpen = false;
                            borderClinc.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                            txtClinicName.Text = txtAddHospitalClinicName.Text;
                            txtClincPhoneCode.Content = _countries[cmbAddHospitalPhoneCode.SelectedIndex].phone_country_code + "   " + txtAddClinicPhoneNumber.Text;
                            _hospitalId = res.body.id;
                        }
                        else { hospitalError.Content = res.body.msg; }
                    }
                    else
                    {
                        // Without a body, the service message is always shown in the popup, and on
                        // the auth error the main window is opened as well.
                        hospitalError.Content = res.msz;
                        if (res.msz == _customMsz.authError)
                        {
                            _common.openMainWindow();
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Validates the clinic.
        /// </summary>
        public bool validateClinic()
        {
            // Returns true on error; the first failed check sets hospitalError and returns. The
            // clinic name and city are not trimmed, so text of only spaces counts as filled in for
            // them, while a phone number of only spaces does not.
            bool isError = false;
            hospitalError.Content = "";
            if (cmbAddHospitalPhoneCode.SelectedIndex < 0)
            {
                hospitalError.Content += "Invalid Phone Code. ";
                return true;
            }
            else if (!(txtAddHospitalClinicName.Text.Length > 0))
            {
                hospitalError.Content += "Invalid Hospital/Clinic Name.";
                return true;
            }
            else if (!(txtClinicCity.Text.Length > 0)) { hospitalError.Content += "Invalid City Name.  "; return true; }
            else if (!(txtAddClinicPhoneNumber.Text.Trim().Length > 0)) { hospitalError.Content = "Please enter valid phone number. "; return true; }
            else if (_regex.IsMatch(txtAddClinicPhoneNumber.Text)) { hospitalError.Content += "Please enter valid phone number. "; return true; }
            else
            {
                // Same length rule as the doctor form: exactly digits_phone_number digits for the
                // selected phone-code country, or one more if the first is 0, which is removed
                // from the text box before the request is built.
                if (!(txtAddClinicPhoneNumber.Text.Trim().Length == _countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number))
                {
                    if (txtAddClinicPhoneNumber.Text.Trim().Length == _countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number + 1 && txtAddClinicPhoneNumber.Text.StartsWith("0"))
                    {
                        isError = false;
                        string number = txtAddClinicPhoneNumber.Text.Substring(1);
                        txtAddClinicPhoneNumber.Text = number;
                    }
                    else
                    {
                        hospitalError.Content += "Please enter valid phone number.";
                        return true;
                    }
                }
                return isError;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the listBoxClinc control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void listBoxClinc_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Checking SelectedItem skips the SelectionChanged raised when the list is emptied
                // below.
                if (listBoxClinc.SelectedItem != null)
                {
                    resHospitalProgressiveSearch selectedItem = new resHospitalProgressiveSearch();
                    IList items = listBoxClinc.SelectedItems;
                    // Takes the first selected item as a resHospitalProgressiveSearch; the cast
                    // throws if the list holds anything else.
                    selectedItem = items.Cast<resHospitalProgressiveSearch>().First();
                    // Set before txtClinicName.Text changes, so txtClinicName_TextChanged skips
                    // the search that change would start.
                    _isClinicSearch = true;
                    if (!String.IsNullOrEmpty(selectedItem.phone))
                    {
                        // The first three characters are always taken as the country code:
                        // "9715012345" shows as "+971   5012345".
                        string countryCode = selectedItem.phone.Substring(0, 3);
                        string phoneNumber = selectedItem.phone.Substring(3);
                        txtClincPhoneCode.Content = "+" + countryCode + "   " + phoneNumber;
                    }
                    else
                    {
                        // An empty or null phone is copied as it is, clearing the label.
                        txtClincPhoneCode.Content = selectedItem.phone;
                    }
                    txtClinicName.Text = selectedItem.text;
                    // _hospitalId is kept as a string, the same form the add-clinic path stores.
                    _hospitalId = Convert.ToString(selectedItem.id);
                    // Emptying the source and hiding the results panel leaves only the chosen name
                    // in the text box.
                    listBoxClinc.ItemsSource = "";
                    bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets the cities.
        /// </summary>
        /// <param name="type">The popup the cities are loaded for, "Doctor" or "Hospital".</param>
        public async void GetCities(string type)
        {
            // As an async void method, it is not awaited by the selection handlers, so the cities
            // arrive after they return, and any failure is dropped by the empty catch.
            try
            {
                reqCities req = new reqCities();
                // The type string picks which country box is read: "Doctor" uses cmbCountry,
                // "Hospital" cmbHospitalCountry, and any other value sends the request with no
                // country set.
                if (type == "Doctor")
                    req.SelsaVel_country = _countries[cmbCountry.SelectedIndex].country_code;
                else if (type == "Hospital")
                    req.SelsaVel_country = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                respGetCities res = await _service.GetCitiesBasedOnCountry(req);
                // The response replaces _cities as a whole.
                _cities = res.body;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Checks the validations.
        /// </summary>
        public bool CheckValidations(string type, int selectedIndex)
        {
            // Returns true on error and checks only "Doctor": the number must not match _regex and
            // must have exactly digits_phone_number digits for the country at selectedIndex, with
            // no allowance for a leading 0. doctorError is cleared for every type, and any other
            // type returns false.
            doctorError.Text = string.Empty;
            bool isError = false;
            if (type == "Doctor")
            {
                if (_regex.IsMatch(txtAddDoctorPhoneNumber.Text)) { doctorError.Text = "please enter valid phone number"; return true; }
                else if (txtAddDoctorPhoneNumber.Text.Length == _countries[selectedIndex].digits_phone_number) { return false; }
                else { doctorError.Text = "Please enter valid phone number"; return true; }
            }
            else return isError;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbFrequency control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A frequency change recalculates the total price; the try keeps a failure from
            // escaping the event handler.
            try
            {
                calculateTotalPriceAndDoasage();
                calculateQuentity();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbFormulations control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbFormulations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                calculateQuentity();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Handles the TextChanged event of the txtDosage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void txtDosage_TextChanged(object sender, EventArgs e)
        {
            try
            {
                calculateQuentity();
                calculateTotalPriceAndDoasage();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbDuration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                calculateTotalPriceAndDoasage();
                calculateQuentity();
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Handles the SelectionChanged event of the cmbSupplyingfrequency control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbSupplyingfrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Supplying-frequency index 4 forces the repetition cycle to index 1 and locks it;
                // any other index above 0 picks index 1 but leaves the box editable, and index 0
                // resets it to index 0.
                if (cmbSupplyingfrequency.SelectedIndex == 4)
                {
                    cmbRepetitioncycle.SelectedIndex = 1;
                    cmbRepetitioncycle.IsEnabled = false;
                }
                else
                {
                    if (cmbSupplyingfrequency.SelectedIndex > 0)
                        cmbRepetitioncycle.SelectedIndex = 1;
                    else
                        cmbRepetitioncycle.SelectedIndex = 0;
                    cmbRepetitioncycle.IsEnabled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calculates the total price and doasage.
        /// </summary>
        public void calculateTotalPriceAndDoasage()
        {
            // Empty price or dosage fields count as 0. The total is the quantity in
            // txtTotalMedicineQuantity times the unit price, made positive and rounded to two
            // decimals: quantity "10" at price "2.345" gives 23.45.
            try
            {
                int doasage;
                if (string.IsNullOrWhiteSpace(txtDosage.Text))
                    doasage = 0;
                else
                    doasage = Convert.ToInt32(txtDosage.Text);
                float medicinePrice;
                if (string.IsNullOrWhiteSpace(txtAddPrice.Text))
                    medicinePrice = 0;
                else
                    medicinePrice = float.Parse(txtAddPrice.Text);
                calculateQuentity();
                // An empty quantity makes float.Parse throw, so the total is written only when a
                // quantity is present.
                double totalPrice = Math.Round(Math.Abs(float.Parse(txtTotalMedicineQuantity.Text) * medicinePrice), 2);
                txtTotalPrice.Text = Convert.ToString(totalPrice);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the medicine popup fields.
        /// </summary>
        public void clearMedicinePopupFields()
        {
            // Clearing drugId means the popup cannot be submitted until a medicine is chosen
            // again.
            drugId = null;
            txtTotalPrice.Text = string.Empty;
            txtTotalMedicineQuantity.Text = string.Empty;
            txtAddPrice.Text = string.Empty;
            cmbFrequency.SelectedIndex = 0;
            cmbDuration.SelectedIndex = 0;
            cmbFormulation.SelectedIndex = 0;
            cmbFoodInstructions.SelectedIndex = 0;
            cmbRepetitioncycle.SelectedIndex = 0;
            cmbSupplyingfrequency.SelectedIndex = 0;
            cmbSupplyingfrequency.IsEnabled = true;
            txtMedicineName.Text = string.Empty;
            txtDosage.Text = string.Empty;
        }

        /// <summary>
        /// Calculates the quantity from the dosage, the frequency and the duration.
        /// </summary>
        public void calculateQuentity()
        {
            calculateTotalPriceAndDoasage();
        }

        /// <summary>
        /// Opens the medicine popup to add a medicine.
        /// </summary>
        private void btnAddMedicine_Click(object sender, RoutedEventArgs e)
        {
            // isMedicineLocalId 0 matches no row, since bindMedicineTable numbers rows from 1, so
            // the popup's add creates a new row.
            clearMedicinePopupFields();
            isMedicineLocalId = 0;
            lblError.Content = string.Empty;
            popupAddMedicine.IsOpen = true;
            mainGrid.Opacity = 0.3;
            txtMedicineName.Focus();
        }

        /// <summary>
        /// Opens the medicine popup to edit the medicine of the row.
        /// </summary>
        private void btnEditMedicine_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the row it sits in; that row's id becomes
            // isMedicineLocalId, so the popup's add updates this row instead of adding one.
            addMedicineIntoTable medicine = (addMedicineIntoTable)((Button)sender).DataContext;
            isMedicineLocalId = medicine.id;
            _isMedicineSearch = true;
            txtMedicineName.Text = medicine.name;
            // _medicineName holds the confirmed name; btnAddMedicineToTable_Click rejects the
            // popup if txtMedicineName no longer equals it.
            _medicineName = medicine.name;
            drugId = medicine.drug_id;
            txtAddPrice.Text = medicine.price;
            cmbFormulation.Text = medicine.formulation;
            txtDosage.Text = medicine.dosage;
            cmbFrequency.Text = medicine.frequency;
            cmbDuration.Text = medicine.duration;
            cmbFoodInstructions.Text = medicine.foodInstruction;
            cmbSupplyingfrequency.Text = medicine.supplyingFrequency;
            cmbRepetitioncycle.Text = medicine.repetitionCycle;
            txtTotalMedicineQuantity.Text = medicine.quantity;
            lblError.Content = string.Empty;
            popupAddMedicine.IsOpen = true;
            mainGrid.Opacity = 0.3;
        }

        /// <summary>
        /// Removes the medicine of the row; a saved one is removed from the claim when the medicines are saved.
        /// </summary>
        private void btnRemoveMedicine_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes unless the user answers Yes. The drug id goes to _removedDrugIds,
            // and the rebind renumbers the remaining rows so their ids stay equal to their
            // positions.
            if (MessageBox.Show(_customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                addMedicineIntoTable medicine = (addMedicineIntoTable)((Button)sender).DataContext;
                addMedicineGridDataInfo.Remove(medicine);
                _removedDrugIds.Add(medicine.drug_id);
                bindMedicineTable();
            }
        }

        /// <summary>
        /// Closes the medicine popup.
        /// </summary>
        private void btnCancelMedicine_Click(object sender, RoutedEventArgs e)
        {
            popupAddMedicine.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Adds the medicine of the popup to the table, or updates the one being edited.
        /// </summary>
        private void btnAddMedicineToTable_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order and the first failure is shown in lblError: a medicine chosen
            // from the list whose name is unchanged, then formulation, dosage, frequency, duration
            // and food instruction, then a whole-number quantity above 0.
            if (string.IsNullOrWhiteSpace(drugId) || txtMedicineName.Text != _medicineName)
                lblError.Content = "Please select the medicine from the list.";
            else if (string.IsNullOrWhiteSpace(txtDosage.Text) || cmbFormulation.SelectedIndex < 0 || cmbFrequency.SelectedIndex < 0 || cmbDuration.SelectedIndex < 0 || cmbFoodInstructions.SelectedIndex < 0)
                lblError.Content = "Please fill in the formulation, dosage, frequency, duration and food instruction.";
            else if (!int.TryParse(txtTotalMedicineQuantity.Text, out int quantity) || quantity <= 0)
                lblError.Content = "Please enter the quantity.";
            else
            {
                // Creates the list on first use.
                addMedicineGridDataInfo = addMedicineGridDataInfo ?? new List<addMedicineIntoTable>();
                // isMedicineLocalId picks the row being edited; 0, or an id no row has, adds a new
                // row with empty notes.
                addMedicineIntoTable medicine = addMedicineGridDataInfo.FirstOrDefault(x => x.id == isMedicineLocalId);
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
                // The rebind renumbers the rows and refreshes the total; the popup is then closed
                // through the cancel handler, which also restores the grid's opacity.
                bindMedicineTable();
                btnCancelMedicine_Click(sender, e);
            }
        }

        /// <summary>
        /// Shows the medicines, numbered, and their total amount.
        /// </summary>
        private void bindMedicineTable()
        {
            // Row ids are rewritten to their 1-based positions, so after a removal the rows below
            // move up: removing row 2 of 3 turns the old row 3 into row 2.
            for (int i = 0; i < addMedicineGridDataInfo.Count; i++)
                addMedicineGridDataInfo[i].id = i + 1;
            // Resetting to null before reassigning makes the list rebuild its items, since the
            // same List instance is set again and gives no change notice.
            listMedicine.ItemsSource = null;
            listMedicine.ItemsSource = addMedicineGridDataInfo;
            // The total sums price times quantity, with a blank price counted as 0: rows at 2.50 x
            // 4 and blank x 3 give "Total Amount : 10.00".
            totalAmount.Content = "Total Amount : " + addMedicineGridDataInfo.Sum(x => (string.IsNullOrWhiteSpace(x.price) ? 0 : Convert.ToDouble(x.price)) * Convert.ToDouble(x.quantity)).ToString("0.00");
        }

        /// <summary>
        /// Gets the claim form images.
        /// </summary>
        public async Task<List<string>> getClaimFormImages()
        {
            // The five thumbnails are read in order and empty ones skipped, so the list holds one
            // path per filled slot and positions don't keep slot numbers: slots 1 and 4 filled
            // give two entries.
            List<string> img = new List<string>();
            try
            {
                if (imgThumbClaimExpression1.Source != null)
                {
                    // A source whose text contains apiURL is already on the server, so apiURL is
                    // cut out and the remaining path reused; any other image is uploaded.
                    string path = Convert.ToString(imgThumbClaimExpression1.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg1 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        // Uploads run one after another; the path the server returns takes this
                        // slot's place in the list.
                        string img1 = await uploadImages((BitmapImage)imgThumbClaimExpression1.Source, 1);
                        img.Add(img1);
                    }
                }
                if (imgThumbClaimExpression2.Source != null)
                {
                    string path = Convert.ToString(imgThumbClaimExpression2.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg2 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg2);
                    }
                    else
                    {
                        string img2 = await uploadImages((BitmapImage)imgThumbClaimExpression2.Source, 1);
                        img.Add(img2);
                    }
                }
                if (imgThumbClaimExpression3.Source != null)
                {
                    string path = Convert.ToString(imgThumbClaimExpression3.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg3 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg3);
                    }
                    else
                    {
                        string img3 = await uploadImages((BitmapImage)imgThumbClaimExpression3.Source, 1);
                        img.Add(img3);
                    }
                }
                if (imgThumbClaimExpression4.Source != null)
                {
                    string path = Convert.ToString(imgThumbClaimExpression4.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg4 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg4);
                    }
                    else
                    {
                        string img4 = await uploadImages((BitmapImage)imgThumbClaimExpression4.Source, 1);
                        img.Add(img4);
                    }
                }
                if (imgThumbClaimExpression5.Source != null)
                {
                    string path = Convert.ToString(imgThumbClaimExpression5.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg1 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbClaimExpression5.Source, 1);
                        img.Add(img5);
                    }
                }
            }
            catch (Exception) { throw; }
            // Reached only when every filled slot has produced a path; a failed upload is rethrown
            // before this.
            return img;
        }

        /// <summary>
        /// Uploads the images.
        /// </summary>
        /// <param name="bitImg">The bit img.</param>
        /// <param name="type">The type.</param>
        public async Task<string> uploadImages(BitmapImage bitImg, int type)
        {
            // An upload error is shown in a message box and then rethrown, so a caller such as
            // getClaimFormImages stops at the first failed image.
            string path = string.Empty;
            try
            {
                reqUploadImage req = new reqUploadImage();
                // type becomes the name of the EnumImageUploadType member with that value;
                // Enum.GetName returns null when no member has it.
                req.type = Enum.GetName(typeof(EnumImageUploadType), type);
                req.image = _commonService.ImageToBase64(bitImg);
                respUploadImage resp = await _accountservice.UplaodImage(req, _token);
                // A response without an image path is treated as a failure carrying the server's
                // message.
                path = resp.image ?? throw new Exception(resp.message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
            return path;
        }
        /// <summary>
        /// Gets the prescription images.
        /// </summary>
        public async Task<List<string>> getPrescriptionImages()
        {
            // Same steps as getClaimFormImages for the five prescription thumbnails, each new
            // image also uploaded with type 1.
            List<string> img = new List<string>();
            try
            {
                if (imgThumbPresExpression1.Source != null)
                {
                    string path = Convert.ToString(imgThumbPresExpression1.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg1 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        string img1 = await uploadImages((BitmapImage)imgThumbPresExpression1.Source, 1);
                        img.Add(img1);
                    }
                }
                if (imgThumbPresExpression2.Source != null)
                {
                    string path = Convert.ToString(imgThumbPresExpression2.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg2 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg2);
                    }
                    else
                    {
                        string img2 = await uploadImages((BitmapImage)imgThumbPresExpression2.Source, 1);
                        img.Add(img2);

                    }
                }
                if (imgThumbPresExpression3.Source != null)
                {
                    string path = Convert.ToString(imgThumbPresExpression3.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg3 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg3);
                    }
                    else
                    {
                        string img3 = await uploadImages((BitmapImage)imgThumbPresExpression3.Source, 1);
                        img.Add(img3);
                    }
                }
                if (imgThumbPresExpression4.Source != null)
                {
                    string path = Convert.ToString(imgThumbPresExpression4.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg4 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg4);
                    }
                    else
                    {
                        string img4 = await uploadImages((BitmapImage)imgThumbPresExpression4.Source, 1);
                        img.Add(img4);
                    }
                }
                if (imgThumbPresExpression5.Source != null)
                {
                    string path = Convert.ToString(imgThumbPresExpression5.Source);
                    if (path.Contains(apiURL))
                    {
                        string preImg5 = path.Replace(apiURL, string.Empty);
                        img.Add(preImg5);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbPresExpression5.Source, 1);
                        img.Add(img5);
                    }
                }
            }
            catch (Exception) { throw; }
            // Paths come back in thumbnail order, one for each filled slot.
            return img;
        }
    }
}
