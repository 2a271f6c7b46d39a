/*
 * Handles the doctor, clinic and medicine parts of the AddClaim page, and collects its image
 * attachments for submission. The Idled handlers of TASearchDoctors and TASearchClinic run
 * SearchDoctors and SearchClinic. Matches fill a list box; when nothing matches, an add prompt
 * appears that leads to a popup. The popup form is validated, posted to the service, and the
 * returned id is kept in _doctorId or _hospitalId. Country combos load cities through GetCities,
 * and the add handlers turn the typed city name into a city id. Medicine combos and text boxes
 * recompute quantity and total price on each change. getClaimFormImages and getPrescriptionImages
 * return server paths for five thumbnails each, uploading any image not yet on the server.
 */
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static SelsaVel.Models.Home.Globals;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Runs SearchDoctors through Dispatcher.Invoke, so its control reads and writes happen on
        /// the thread that owns the page, whichever thread raises Idled.
        /// </summary>
        private void TASearchDoctors_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() => { SearchDoctors(); }));
        }

        /// <summary>
        /// Searches only once the trimmed text has three or more characters. For example, "ab "
        /// trims to "ab" and takes the clearing branch, while "abc" sends a request. It is async
        /// void, so callers cannot await it, and the empty catch swallows any failure, leaving the
        /// list and prompts as they were.
        /// </summary>
        private async void SearchDoctors()
        {
            try
            {
                if (txtDoctorName.Text.Trim().Length > 2)
                {
                    // The parenthesis flag matters only when the search returns nothing: it then
                    // decides whether the add-doctor prompt stays hidden.
                    if (txtDoctorName.Text.Contains('(') || txtDoctorName.Text.Contains(')'))
                    {
                        labelDoctorVisibility = true;
                    }
                    else
                    {
                        labelDoctorVisibility = false;
                    }
                    reqDoctorHospitalSearchList req = new reqDoctorHospitalSearchList();
                    req.token = _token;
                    req.search = txtDoctorName.Text;
                    resDoctorList list = await _service.SearchProgressiveDoctorService(req);
                    // The method does not return after the auth error message and openMainWindow,
                    // so the result checks below still run on the same response.
                    if (list.message == _customMsz.authError)
                    {
                        MessageBox.Show(Convert.ToString(list.message),"Error",MessageBoxButton.OK,MessageBoxImage.Error);
                        _common.openMainWindow();
                    }
                    // Matches show the result list and hide the add-doctor prompt. With no
                    // matches, the prompt is shown only for a query without a parenthesis, and the
                    // displayed phone code and number are then cleared.
                    if (list.body.Count > 0)
                    {
                        bdrlistBoxDoctor.Visibility = Visibility.Visible;
                        borderDoctor.Visibility = Visibility.Collapsed;
                        lblDoctor.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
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

                    // The body is bound even when empty, so the items of the previous search are
                    // always replaced.
                    listBoxDoctor.ItemsSource = list.body;
                }
                else
                {
                    // An empty string is an empty sequence of characters, so binding it leaves the
                    // list with no items.
                    listBoxDoctor.ItemsSource = "";
                    borderDoctor.Visibility = Visibility.Collapsed;
                    lblDoctor.Visibility = Visibility.Collapsed;
                    bdrlistBoxDoctor.Visibility = Visibility.Collapsed;
                    txtDoctorPhoneNumber.Content = "";
                    txtDoctorPhoneCode.Content = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// listBoxClinc_SelectionChanged sets _isClinicSearch just before writing the chosen
        /// clinic's name into txtClinicName. The flag makes this handler skip that one text change,
        /// so picking a result does not start a new search, and it is cleared here for the next
        /// typed change. Any other change goes to TASearchClinic, whose Idled event leads to
        /// SearchClinic.
        /// </summary>
        private async void txtClinicName_TextChanged(object sender, EventArgs e)
        {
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
        /// Runs SearchClinic on the page's dispatcher thread, like the doctor handler above.
        /// </summary>
        private void TASearchClinic_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() => { SearchClinic(); }));
        }

        /// <summary>
        /// Follows the same steps as SearchDoctors for clinics: three or more trimmed characters
        /// send a request, and with no matches the add-clinic prompt shows unless the query
        /// contains a parenthesis. txtClincPhoneCode holds code and number together in one label,
        /// so clearing it clears both.
        /// </summary>
        private async void SearchClinic()
        {
            try
            {
                if (txtClinicName.Text.Trim().Length > 2)
                {
                    if (txtClinicName.Text.Contains('(') || txtClinicName.Text.Contains(')'))
                    {
                        labelClincVisibility = true;
                    }
                    else
                    {
                        labelClincVisibility = false;
                    }
                    reqDoctorHospitalSearchList req = new reqDoctorHospitalSearchList();
                    req.token = _token;
                    req.search = txtClinicName.Text;
                    resClinicList res = await _service.SearchProgressiveClinicService(req);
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Resets the add-doctor form and dims the page to 0.3 opacity while the popup is open;
        /// cancel and a successful save restore opacity 1. Setting cmbCountry.SelectedIndex raises
        /// cmbCountry_SelectionChanged when the index actually changes, which reloads cities. Both
        /// combos start at index 1, and their indexes are used directly as positions in _countries.
        /// </summary>
        public void btnAddDoctor_Click(object sender, RoutedEventArgs e)
        {
            popupAddDoctor.IsOpen = true;
            txtDoctorCity.Text = string.Empty;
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
        /// Returns true when a check fails and false when every check passes, so callers go ahead
        /// only on false. Checks run in a fixed order and stop at the first failure, whose message
        /// goes into doctorError. Red borders set here are not reset by this method. The final step
        /// may rewrite the phone box, so calling this method can change the form's contents.
        /// </summary>
        public bool checkDoctorValidations()
        {
            doctorError.Text = "";
            bool isValid = false;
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
            else if (txtDoctorFirstName.Text.Trim().Length <= 0)
            {
                txtDoctorFirstName.BorderBrush = new SolidColorBrush(Colors.Red);
                doctorError.Text = "First Name is not valid. ";
                return true;
            }
            else if (txtDoctorLastName.Text.Trim().Length <= 0)
            {
                txtDoctorLastName.BorderBrush = new SolidColorBrush(Colors.Red);
                isValid = true;
                doctorError.Text += "Last Name is not valid.";
                return true;
            }
            else if (cmbNamePrefix.SelectedIndex < 0)
            {
                cmbNamePrefix.BorderBrush = new SolidColorBrush(Colors.Red);
                isValid = true;
                doctorError.Text += " Name Prefix is not valid.";
                return true;
            }
            else if (cmbAddDoctorPhoneCode.SelectedIndex < 0)
            {
                cmbNamePrefix.BorderBrush = new SolidColorBrush(Colors.Red);
                isValid = true;
                doctorError.Text += "Phone code is not valid.";
                return true;
            }
            else if (txtAddDoctorPhoneNumber.Text.Trim().Length <= 0)
            {
                doctorError.Text += "Phone Number is not valid.";
                txtAddDoctorPhoneNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                isValid = true;
                return true;
            }
            else if (_regex.IsMatch(txtAddDoctorPhoneNumber.Text))
            {
                doctorError.Text = doctorError.Text + "Please enter valid phone number.";
                isValid = true;
                return true;
            }
            else
            {
                // The phone-code combo's index selects the _countries entry whose
                // digits_phone_number is expected, so the combo items must follow _countries
                // order. The trimmed number must have exactly that many characters.
                if (txtAddDoctorPhoneNumber.Text.Trim().Length != _countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number)
                {
                    // A number one character too long is accepted if it starts with "0", and the
                    // zero is removed from the box. With 10 digits expected, "01234567890" becomes
                    // "1234567890" and validation passes; "11234567890" fails.
                    if (txtAddDoctorPhoneNumber.Text.Trim().Length == (_countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number + 1) && txtAddDoctorPhoneNumber.Text.StartsWith("0"))
                    {
                        isValid = false;
                        string gh = txtAddDoctorPhoneNumber.Text.Substring(1);
                        txtAddDoctorPhoneNumber.Text = gh;
                    }
                    else
                    {
                        doctorError.Text += "Please enter valid phone number.";
                        isValid = true;
                        return true;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Posts a new doctor once checkDoctorValidations returns false. While doctorError shows
        /// "No city found.", the click does nothing and shows no further message.
        /// </summary>
        private async void btnAddDoctoronDB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (doctorError.Text.Contains("No city found."))
                {
                    return;
                }
                if (!checkDoctorValidations())
                {
                    // The typed city must match a name in doctorCities.body exactly, case
                    // included; otherwise the save stops with "Select City. ".
                    int index = doctorCities.body.FindIndex(x => x.name == txtDoctorCity.Text);
                    if (index < 0)
                    {
                        doctorError.Text = "Select City. ";
                        return;
                    }
                    int city_id = doctorCities.body[index].id;
                    reqAddDoctorOnDB req = new reqAddDoctorOnDB();
                    req.country = _countries[cmbCountry.SelectedIndex].country_code;
                    req.first_name = txtDoctorFirstName.Text;
                    req.last_name = txtDoctorLastName.Text;
                    req.name_prefix = cmbNamePrefix.Text;
                    // Remove(0, 1) drops the first character of phone_country_code, so a code such
                    // as "+44" is sent as "44". The display after a successful save keeps the full
                    // code.
                    req.phone_code = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtAddDoctorPhoneNumber.Text;
                    req.city_id = city_id;

                    resAddDoctor res = await _service.AddDoctorService(req, _token);
                    // A body with an id means the doctor was created. The popup closes, the page's
                    // doctor name and phone fields are filled from the form, and the id is kept in
                    // _doctorId.
                    if (res.body != null)
                    {
                        if (res.body.id != null)
                        {
                            popupAddDoctor.IsOpen = false;
                            borderDoctor.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                            txtDoctorName.Text = txtDoctorFirstName.Text + " " + txtDoctorLastName.Text;
                            txtDoctorPhoneCode.Content = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code;
                            // TrimStart removes every leading zero for display; validation has
                            // already removed at most one.
                            txtDoctorPhoneNumber.Content = txtAddDoctorPhoneNumber.Text.TrimStart('0');
                            _doctorId = res.body.id;
                        }
                        else
                        {
                            doctorError.Text = res.body.msg;
                        }
                    }
                    else
                    {
                        // With no body, only an auth error is reported; any other failure leaves
                        // doctorError as it was.
                        if (res.msz == _customMsz.authError)
                        {
                            doctorError.Text = res.msz;
                            _common.openMainWindow();
                        }
                    }
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each country change in the add-doctor popup reloads cities; GetCities stores them in
        /// _cities.
        /// </summary>
        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetCities("Doctor");
        }

        private void cmbHospitalCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetCities("Hospital");
        }

        private void btnCancelDoctoronDB_Click(object sender, RoutedEventArgs e)
        {
            popupAddDoctor.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// hospitalError is written through Content, unlike doctorError, which uses Text. Setting
        /// cmbHospitalCountry.SelectedIndex raises cmbHospitalCountry_SelectionChanged and a city
        /// reload when the index actually changes.
        /// </summary>
        private void openAddHospitalPopup_Click(object sender, RoutedEventArgs e)
        {
            popupAddHospital.IsOpen = true;
            hospitalError.Content = string.Empty;
            mainGrid.Opacity = 0.3;
            cmbAddHospitalPhoneCode.SelectedIndex = 1;
            cmbHospitalCountry.SelectedIndex = 1;
            txtAddHospitalClinicName.Text = string.Empty;
            txtClinicCity.Text = string.Empty;
            txtHospitalAddress.Text = string.Empty;
            txtAddClinicPhoneNumber.Text = string.Empty;
            hospitalError.Content = string.Empty;
        }

        private void btnCancelCliniconDB_Click(object sender, RoutedEventArgs e)
        {
            popupAddHospital.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Posts a new clinic once validateClinic returns false. While hospitalError shows "No city
        /// found.", the click does nothing.
        /// </summary>
        private async void btnAddCliniconDB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Convert.ToString(hospitalError.Content).Contains("No city found."))
                {
                    return;
                }
                if (!validateClinic())
                {
                    // The typed city must match a name in clinicCities.body exactly; otherwise the
                    // save stops with "Invalid City Name.".
                    int index = clinicCities.body.FindIndex(x => x.name == txtClinicCity.Text);
                    if (index < 0)
                    {
                        hospitalError.Content = "Invalid City Name.  ";
                        return;
                    }
                    int city_id = clinicCities.body[index].id;
                    reqAddClinicOnDB req = new reqAddClinicOnDB();
                    req.country = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                    req.hospital_name = txtAddHospitalClinicName.Text;
                    req.address = txtHospitalAddress.Text;
                    // Drops the first character of the phone code, as in the doctor save.
                    req.phone_code = _countries[cmbAddHospitalPhoneCode.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtAddClinicPhoneNumber.Text;
                    req.phone_number = txtAddClinicPhoneNumber.Text;
                    req.city_id = city_id;

                    resAddClinic res = await _service.AddClinicService(req, _token);
                    if (res.body != null)
                    {
                        if (res.body.id != null)
                        {
                            popupAddHospital.IsOpen = false;
                            borderClinc.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                            txtClinicName.Text = txtAddHospitalClinicName.Text;
                            // Puts code and number in one label separated by three spaces. This is
                            // the same format listBoxClinc_SelectionChanged builds for a chosen
                            // search result.
                            txtClincPhoneCode.Content = _countries[cmbAddHospitalPhoneCode.SelectedIndex].phone_country_code + "   "+txtAddClinicPhoneNumber.Text;
                            
                            _hospitalId = res.body.id;
                        }
                        else
                        {
                            hospitalError.Content = res.body.msg;
                        }
                    }
                    else
                    {
                        // With no body, the service's msz is shown in every case, and an auth
                        // error also returns to the main window.
                        hospitalError.Content = res.msz;
                        if (res.msz == _customMsz.authError)
                        {
                            _common.openMainWindow();
                        }
                    }
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true at the first failing check and false when all pass, writing the message
        /// into hospitalError. As in checkDoctorValidations, a number one character longer than the
        /// country's digits_phone_number that starts with "0" is shortened in place. With 9 digits
        /// expected, "0123456789" becomes "123456789".
        /// </summary>
        public bool validateClinic()
        {
            bool isValid = false;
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
            else if (!(txtClinicCity.Text.Length > 0))
            {
                hospitalError.Content += "Invalid City Name.  ";
                return true;
            }
            else if (!(txtAddClinicPhoneNumber.Text.Trim().Length > 0))
            {
                hospitalError.Content = "Please enter valid phone number. ";
                return true;
            }
            else if (_regex.IsMatch(txtAddClinicPhoneNumber.Text))
            {
                hospitalError.Content += "Please enter valid phone number. ";
                return true;

            }
            else
            {
                // The phone-code combo's index is used directly as a position in _countries.
                if (txtAddClinicPhoneNumber.Text.Trim().Length != _countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number)
                {
                    if (txtAddClinicPhoneNumber.Text.Trim().Length == (_countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number + 1) && txtAddClinicPhoneNumber.Text.StartsWith("0"))
                    {
                        isValid = false;
                        string yu = txtAddClinicPhoneNumber.Text.Substring(1);
                        txtAddClinicPhoneNumber.Text = yu;
                    }
                    else
                    {
                        hospitalError.Content += "Please enter valid phone number.";
                        return true;
                    }
                }
                return isValid;
            }
        }

        /// <summary>
        /// Copies the chosen search result into the clinic fields and closes the result list.
        /// </summary>
        private void listBoxClinc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing ItemsSource at the end of this handler drops the selection and raises
                // this event again with no selected item; this check ignores that second call.
                if (listBoxClinc.SelectedItem != null)
                {
                    resHospitalProgressiveSearch searchClinic = new resHospitalProgressiveSearch();
                    System.Collections.IList items = (System.Collections.IList)listBoxClinc.SelectedItems;
                    // Only the first selected item is used.
                    searchClinic = items.Cast<resHospitalProgressiveSearch>().First();
                    // Set before txtClinicName.Text is written, so txtClinicName_TextChanged skips
                    // the search that write would otherwise start.
                    _isClinicSearch = true;
                    if (!String.IsNullOrEmpty(searchClinic.phone))
                    {

                        // The first three characters are taken as the country code and the rest as
                        // the number. For example, "123456789" shows as "+123   456789". A phone
                        // shorter than three characters makes Substring throw, and the empty catch
                        // then skips the rest of this handler.
                        string code = searchClinic.phone.Substring(0, 3);
                        string number = searchClinic.phone.Substring(3);
                        txtClincPhoneCode.Content = "+" + code + "   " + number;
                    }
                    else
                    {
                        txtClincPhoneCode.Content = searchClinic.phone;
                    }
                    txtClinicName.Text = searchClinic.text;
                    // The id is stored as a string, the same form the add-clinic save puts into
                    // _hospitalId.
                    _hospitalId = Convert.ToString(searchClinic.id);
                    listBoxClinc.ItemsSource = "";
                    bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches cities for the country chosen in the doctor ("Doctor") or add-clinic
        /// ("Hospital") popup and stores them in _cities. Any other type leaves SelsaVel_country
        /// unset in the request. Being async void, it cannot be awaited, so _cities can still hold
        /// the previous list right after a selection change. A failed call, or a country combo with
        /// no selection (index -1), ends in the empty catch and leaves _cities unchanged.
        /// </summary>
        public async void GetCities(string type)
        {
            try
            {
                reqCities req = new reqCities();
                if (type == "Doctor")
                    req.SelsaVel_country = _countries[cmbCountry.SelectedIndex].country_code;
                else if (type == "Hospital")
                    req.SelsaVel_country = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                respGetCities res = await _service.GetCitiesBasedOnCountry(req);
                _cities = res.body;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Checks only the "Doctor" phone number and returns false for any other type. True means
        /// invalid. The untrimmed text length must equal digits_phone_number of the _countries
        /// entry at selectedIndex, with no allowance for a leading zero.
        /// </summary>
        public bool CheckValidations(string type, int selectedIndex)
        {
            doctorError.Text = string.Empty;
            bool error = false;
            if (type == "Doctor")
            {
                if (_regex.IsMatch(txtAddDoctorPhoneNumber.Text))
                {
                    doctorError.Text = "please enter valid phone number";
                    return true;
                }
                else if (txtAddDoctorPhoneNumber.Text.Length == _countries[selectedIndex].digits_phone_number)
                {
                    return false;
                }
                else
                {
                    doctorError.Text = "Please enter valid phone number";
                    return true;
                }

            }
            return error;
        }

        /// <summary>
        /// calculateTotalPriceAndDoasage runs calculateQuentity itself before reading the quantity,
        /// so the total uses the updated quantity. The empty catch leaves fields unchanged when
        /// parsing fails.
        /// </summary>
        private void cmbFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                calculateTotalPriceAndDoasage();
                calculateQuentity();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// A formulation change recomputes only the quantity; txtTotalPrice is not recomputed by
        /// this handler.
        /// </summary>
        private void cmbFormulations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                calculateQuentity();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Any exception from non-numeric input is swallowed, so the previous quantity and total
        /// stay on screen.
        /// </summary>
        private void txtDosage_TextChanged(object sender, EventArgs e)
        {
            try
            {
                calculateQuentity();
                calculateTotalPriceAndDoasage();
            }
            catch (Exception ex)
            {
            }
        }

        private void cmbDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                calculateTotalPriceAndDoasage();
                calculateQuentity();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Index 4 forces the repetition cycle to index 1 and locks it. Any other positive index
        /// sets 1 and leaves it editable. Index 0, or no selection, sets 0 and leaves it editable.
        /// </summary>
        private void cmbSupplyingfrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Total is the absolute value of quantity times price, rounded to two decimals, where
        /// quantity is read from txtTotalMedicineQuantity after calculateQuentity runs. For
        /// example, 30 × 1.25 gives "37.5", and an empty price counts as 0, giving "0". Parsing
        /// follows the current culture. A dosage that is not a whole number, an unparsable price or
        /// an empty quantity throws, and the catch leaves txtTotalPrice unchanged.
        /// </summary>
        public void calculateTotalPriceAndDoasage()
        {
            try
            {
                int Dosage;
                if (String.IsNullOrWhiteSpace(txtDosage.Text))
                    Dosage = 0;
                else
                    Dosage = Convert.ToInt32(txtDosage.Text);
                float price;
                if (String.IsNullOrWhiteSpace(txtAddPrice.Text))
                    price = 0;
                else
                    price = float.Parse(txtAddPrice.Text);

                calculateQuentity();

                double calc = Math.Round(Math.Abs(((float.Parse(txtTotalMedicineQuantity.Text) * (price)))), 2);
                txtTotalPrice.Text = Convert.ToString(calc);

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns the medicine popup to its starting state. drugId is cleared, texts are emptied,
        /// every combo goes to its first item, and cmbSupplyingfrequency is enabled again.
        /// </summary>
        public void clearMedicinePopupFields()
        {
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
        /// Builds the list of image paths for the five claim-form thumbnails in slot order,
        /// skipping empty slots. If only slots 1 and 3 hold images, the list has two entries.
        /// Uploads run one at a time.
        /// </summary>
        public async Task<List<string>> getClaimFormImages()
        {
            List<string> img = new List<string>();
            try
            {
                if (imgThumbClaimExpression1.Source != null)
                {
                    string uri = Convert.ToString(imgThumbClaimExpression1.Source);
                    // A source whose string form contains apiURL is already on the server;
                    // removing apiURL leaves the relative path that is stored. For example, apiURL
                    // followed by "images/a.png" gives "images/a.png".
                    if (uri.Contains(apiURL))
                    {
                        string preImg1 = uri.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        // Any other source is uploaded as type 1. The cast throws if the source is
                        // not a BitmapImage.
                        string img1 = await uploadImages((BitmapImage)imgThumbClaimExpression1.Source, 1);
                        img.Add(img1);
                    }
                }
                if (imgThumbClaimExpression2.Source != null)
                {
                    string uri = Convert.ToString(imgThumbClaimExpression2.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg2 = uri.Replace(apiURL, string.Empty);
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
                    string uri = Convert.ToString(imgThumbClaimExpression3.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg3 = uri.Replace(apiURL, string.Empty);
                        img.Add(preImg3);
                    }else
                    {
                        string img3 = await uploadImages((BitmapImage)imgThumbClaimExpression3.Source, 1);
                            img.Add(img3);
                    }
                }
                if (imgThumbClaimExpression4.Source != null)
                {
                    string uri = Convert.ToString(imgThumbClaimExpression4.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg4 = uri.Replace(apiURL, string.Empty);
                        img.Add(preImg4);
                    }else
                    {
                        string img4 = await uploadImages((BitmapImage)imgThumbClaimExpression4.Source, 1);
                            img.Add(img4);
                    }
                }
                if (imgThumbClaimExpression5.Source != null)
                {
                    string uri = Convert.ToString(imgThumbClaimExpression5.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg1 = uri.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbClaimExpression5.Source, 1);
                        img.Add(img5);
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception, including an upload failure already shown by uploadImages,
                // reaches the caller, and the list built so far is discarded.
                throw;
            }
            return img;
        }


        /// <summary>
        /// Posts one image as base64 and returns the path the service gives back. Enum.GetName
        /// turns type into the EnumImageUploadType member name, or null when no member has that
        /// value. A response without an image raises an exception carrying resp.message. Every
        /// failure is shown in a message box and then rethrown, so the calling collector stops.
        /// </summary>
        public async Task<string> uploadImages(BitmapImage bitImg, int type)
        {
            string path = string.Empty;
            try
            {
                reqUploadImage req = new reqUploadImage();
                req.type = Enum.GetName(typeof(EnumImageUploadType), type);
                req.image = _commonService.ImageToBase64(bitImg);
                respUploadImage resp = await _accountservice.UplaodImage(req, _token);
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
        /// Does the same as getClaimFormImages for the five prescription thumbnails: slot order is
        /// kept, empty slots are skipped, server paths are stripped of apiURL, and other images are
        /// uploaded one at a time as type 1.
        /// </summary>
        public async Task<List<string>> getPrescriptionImages()
        {
            List<string> img = new List<string>();
            try
            {
                if (imgThumbPresExpression1.Source != null)
                {
                    string uri = Convert.ToString(imgThumbPresExpression1.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg1 = uri.Replace(apiURL, string.Empty);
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
                    string uri = Convert.ToString(imgThumbPresExpression2.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg2 = uri.Replace(apiURL, string.Empty);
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
                    string uri = Convert.ToString(imgThumbPresExpression3.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg3 = uri.Replace(apiURL, string.Empty);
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
                    string uri = Convert.ToString(imgThumbPresExpression4.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg4 = uri.Replace(apiURL, string.Empty);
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
                    string uri = Convert.ToString(imgThumbPresExpression5.Source);
                    if (uri.Contains(apiURL))
                    {
                        string preImg5 = uri.Replace(apiURL, string.Empty);
                        img.Add(preImg5);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbPresExpression5.Source, 1);
                        img.Add(img5);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures reach the caller, and the partly built list is discarded.
                throw;
            }
            return img;
        }
    }
}
