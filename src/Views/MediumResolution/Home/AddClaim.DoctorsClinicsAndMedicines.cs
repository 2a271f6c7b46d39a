/*
 * Runs the doctor, clinic and medicine parts of the claim page. Doctor and clinic names are
 * searched on the server once typing goes idle, and matches fill a list. Picking a clinic sets
 * _hospitalId, and adding a new doctor or clinic through its popup sets _doctorId or _hospitalId
 * after client-side checks and a server post. Medicines are edited in a popup whose quantity and
 * price are recomputed on every change; rows live in addMedicineGridDataInfo, and replaced or
 * deleted drug ids go to _removedDrugIds. Claim and prescription images are gathered from five
 * thumbnails each, uploading any that are not already on the server.
 */
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using SelsaVel.Models;
using System.Windows.Threading;
using SelsaVel.Auxiliary;

namespace SelsaVel.Views.MediumResolution.Home
{
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Dispatcher.Invoke runs the search on the page's UI thread, where all of SearchDoctors'
        /// control reads and writes must happen.
        /// </summary>
        private void TASearchDoctors_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                SearchDoctors();

            }));
        }

        /// <summary>
        /// Async void, so nothing awaits it and its errors are swallowed by its own catch.
        /// </summary>
        private async void SearchDoctors()
        {
            try
            {
                // Searches only from three trimmed characters up; shorter text clears the list,
                // hides all three doctor panels and blanks the phone fields.
                if (txtDoctorName.Text.Trim().Length > 2)
                {
                    // A bracket in the text sets labelDoctorVisibility, which decides what an
                    // empty result shows. For "Smith (ENT)" with no hits every panel is hidden;
                    // for "Smith" with no hits borderDoctor and lblDoctor are shown and the phone
                    // fields blanked.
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
                    // After the auth-error box and openMainWindow the method keeps going. If body
                    // is null, the Count check throws and the catch ends the search quietly.
                    if (list.message == _customMsz.authError)
                    {
                        MessageBox.Show(Convert.ToString(list.message), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        _common.openMainWindow();
                    }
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
                    // Bound even when empty, so an empty result also clears the earlier matches.
                    listBoxDoctor.ItemsSource = list.body;
                }
                else
                {
                    // An empty string is an empty sequence of characters, so this binds a list
                    // with no items.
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
        /// _isClinicSearch is raised by listBoxClinc_SelectionChanged just before it writes the
        /// chosen name into txtClinicName. This handler uses up the flag once, so that write does
        /// not start a new search.
        /// </summary>
        private async void txtClinicName_TextChanged(object sender, EventArgs e)
        {
            if (!_isClinicSearch)
            {
                // Hands the edit to TASearchClinic instead of searching here; the search itself
                // runs from TASearchClinic_Idled.
                TASearchClinic.TextChanged();
            }
            else
            {
                _isClinicSearch = false;
            }
        }

        private void TASearchClinic_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                SearchClinic();

            }));

        }

        /// <summary>
        /// Same flow as SearchDoctors, with clinic controls and labelClincVisibility; its auth
        /// check compares against _customMessages.authError.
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
                            // Clinic matches carry code and number in one label, so only
                            // txtClincPhoneCode is cleared.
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
        /// Resets the add-doctor form each time it opens. Country and phone code default to index 1
        /// and the prefix to index 0. A country index that changes raises
        /// cmbCountry_SelectionChanged, which reloads cities. mainGrid drops to 0.3 opacity behind
        /// the popup until cancel or a successful add sets it back to 1.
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
        /// Returns true when there is an error, not when input is valid. It stops at the first
        /// failing check, in this order: country, city, first and last name, prefix, phone code,
        /// phone present, _regex, phone length. Its message goes to doctorError.
        /// </summary>
        public Boolean checkDoctorValidations()
        {
            doctorError.Text = "";
            Boolean isError = false;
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
                txtDoctorFirstName.BorderBrush = new SolidColorBrush(Colors.Red);
                doctorError.Text = "First Name is not valid. ";
                return true;
            }
            else if (!(txtDoctorLastName.Text.Trim().Length > 0))
            {
                txtDoctorLastName.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                doctorError.Text = doctorError.Text + "Last Name is not valid.";
                return true;
            }
            else if (cmbNamePrefix.SelectedIndex < 0)
            {
                cmbNamePrefix.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                doctorError.Text = doctorError.Text + " Name Prefix is not valid.";
                return true;
            }
            else if (cmbAddDoctorPhoneCode.SelectedIndex < 0)
            {
                cmbNamePrefix.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                doctorError.Text = doctorError.Text + "Phone code is not valid.";
                return true;
            }
            else if (!(txtAddDoctorPhoneNumber.Text.Trim().Length > 0))
            {
                doctorError.Text = doctorError.Text + "Phone Number is not valid.";
                txtAddDoctorPhoneNumber.BorderBrush = new SolidColorBrush(Colors.Red);
                isError = true;
                return true;
            }
            else if (_regex.IsMatch(txtAddDoctorPhoneNumber.Text))
            {
                doctorError.Text = doctorError.Text + "Please enter valid phone number.";
                isError = true;
                return true;
            }
            else
            {
                // The phone-code combo's index is used as an index into _countries, so the combo
                // and _countries must list countries in the same order. The number must have
                // exactly digits_phone_number characters.
                if (!(txtAddDoctorPhoneNumber.Text.Trim().Length == _countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number))
                {
                    // One extra leading zero is accepted and stripped in the textbox itself. With
                    // digits_phone_number 9, "0712345678" becomes "712345678" and passes, while
                    // "1712345678" fails.
                    if (txtAddDoctorPhoneNumber.Text.Trim().Length == _countries[cmbAddDoctorPhoneCode.SelectedIndex].digits_phone_number + 1 && txtAddDoctorPhoneNumber.Text.StartsWith("0"))
                    {
                        isError = false;
                        string txt = txtAddDoctorPhoneNumber.Text.Substring(1);
                        txtAddDoctorPhoneNumber.Text = txt;
                    }
                    else
                    {
                        doctorError.Text = doctorError.Text + "Please enter valid phone number.";
                        isError = true;
                        return true;
                    }
                }
                return isError;
            }
        }

        /// <summary>
        /// Posts a new doctor. The caller reads the validation result inverted: false means the
        /// form passed.
        /// </summary>
        private async void btnAddDoctoronDB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // While doctorError still holds "No city found." the click does nothing; that text
                // is cleared when the popup reopens.
                if (doctorError.Text.Contains("No city found."))
                {
                    return;
                }
                if (!checkDoctorValidations())
                {
                    // The typed city must equal a name in doctorCities.body exactly, with case and
                    // spaces counted, because only its id is sent.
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
                    // Remove(0, 1) drops the first character of the stored code, so "+123" is sent
                    // as "123".
                    req.phone_code = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtAddDoctorPhoneNumber.Text;
                    req.city_id = city_id;
                    resAddDoctor res = await _service.AddDoctorService(req, _token);
                    // A body with an id means success. A body without one shows its msg. A null
                    // body is handled only for the auth error; any other null-body reply leaves
                    // the popup open with no new message.
                    if (res.body != null)
                    {
                        if (res.body.id != null)
                        {
                            popupAddDoctor.IsOpen = false;
                            borderDoctor.Visibility = Visibility.Collapsed;
                            mainGrid.Opacity = 1;
                            txtDoctorName.Text = txtDoctorFirstName.Text + " " + txtDoctorLastName.Text;
                            txtDoctorPhoneCode.Content = _countries[cmbAddDoctorPhoneCode.SelectedIndex].phone_country_code;
                            // TrimStart removes every leading zero, not just the one validation
                            // may already have stripped.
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
                        if (res.msz == _customMsz.authError)
                        {
                            doctorError.Text = res.msz;
                            _common.openMainWindow();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                doctorError.Text = ex.Message;
            }
        }

        /// <summary>
        /// Each country change reloads the city list for that country's form.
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
        /// Same reset pattern as the doctor popup, with the hospital country and phone code
        /// defaulting to index 1.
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
        /// Posts a new clinic, with the same inverted validation result and exact city match as the
        /// doctor flow. Here a null body always shows msz, and the auth error also opens the main
        /// window.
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
                            // Code and number are joined by three spaces, the same format
                            // listBoxClinc_SelectionChanged builds from a search hit.
                            txtClincPhoneCode.Content = _countries[cmbAddHospitalPhoneCode.SelectedIndex].phone_country_code + "   " + txtAddClinicPhoneNumber.Text; 
                            _hospitalId = res.body.id;
                        }
                        else
                        {
                            hospitalError.Content = res.body.msg;
                        }
                    }
                    else
                    {
                        hospitalError.Content = res.msz;
                        if (res.msz == _customMsz.authError)
                        {
                            _common.openMainWindow();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                hospitalError.Content = ex.Message;
            }
        }

        /// <summary>
        /// Returns true on error. There is no country check here. Name and city are checked by raw
        /// length, so text made only of spaces counts as filled. The phone checks match the doctor
        /// form, including stripping one extra leading zero from the textbox.
        /// </summary>
        public Boolean validateClinic()
        {
            Boolean isError = false;
            hospitalError.Content = "";
            if (cmbAddHospitalPhoneCode.SelectedIndex < 0)
            {
                hospitalError.Content = hospitalError.Content + "Invalid Phone Code. ";
                return true;
            }
            else if (!(txtAddHospitalClinicName.Text.Length > 0))
            {
                hospitalError.Content = hospitalError.Content + "Invalid Hospital/Clinic Name.";
                return true;
            }
            else if (!(txtClinicCity.Text.Length > 0))
            {
                hospitalError.Content = hospitalError.Content + "Invalid City Name.  ";
                return true;
            }
            else if (!(txtAddClinicPhoneNumber.Text.Trim().Length > 0))
            {
                hospitalError.Content = "Please enter valid phone number. ";
                return true;
            }
            else if (_regex.IsMatch(txtAddClinicPhoneNumber.Text))
            {
                hospitalError.Content = hospitalError.Content + "Please enter valid phone number. ";
                return true;
            }
            else
            {
                if (!(txtAddClinicPhoneNumber.Text.Trim().Length == _countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number))
                {
                    if (txtAddClinicPhoneNumber.Text.Trim().Length == _countries[cmbAddHospitalPhoneCode.SelectedIndex].digits_phone_number + 1 && txtAddClinicPhoneNumber.Text.StartsWith("0"))
                    {
                        isError = false;
                        string txt = txtAddClinicPhoneNumber.Text.Substring(1);
                        txtAddClinicPhoneNumber.Text = txt;
                    }
                    else
                    {
                        hospitalError.Content = hospitalError.Content + "Please enter valid phone number.";
                        return true;
                    }
                }
                return isError;
            }
        }

        /// <summary>
        /// Fills the clinic fields from the first selected search hit and stores its id in
        /// _hospitalId as a string.
        /// </summary>
        private void listBoxClinc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxClinc.SelectedItem != null)
                {
                    resHospitalProgressiveSearch selectClinic = new resHospitalProgressiveSearch();
                    System.Collections.IList items = (System.Collections.IList)listBoxClinc.SelectedItems;

                    selectClinic = items.Cast<resHospitalProgressiveSearch>().First();
                    // Raised before txtClinicName is written, so txtClinic's TextChanged handler
                    // skips one search.
                    _isClinicSearch = true;
                    if (!string.IsNullOrEmpty(selectClinic.phone))
                    {
                        // The stored phone is split after three characters, so "123456789" shows
                        // as "+123   456789". A phone shorter than three characters throws here
                        // and the catch drops the selection silently.
                        string p = selectClinic.phone.Substring(0, 3);
                        string s = selectClinic.phone.Substring(3);
                        txtClincPhoneCode.Content = "+" + p + "   " + s;
                    }
                    else
                    {
                        txtClincPhoneCode.Content = selectClinic.phone;
                    }
                    txtClinicName.Text = selectClinic.text;
                    _hospitalId = Convert.ToString(selectClinic.id);
                    // Clearing the items can raise this event again with no selection; the null
                    // check above makes that call do nothing.
                    listBoxClinc.ItemsSource = "";
                    bdrlistBoxClinc.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Async void, so callers do not wait: _cities is replaced only when the reply arrives. A
        /// type other than "Doctor" or "Hospital" sends the request with no country. A missing
        /// selection (index -1) or a failed call is swallowed and leaves _cities as it was.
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
        /// Checks only the "Doctor" type; any other type returns false. Unlike
        /// checkDoctorValidations, it neither trims nor accepts a leading zero, and it uses the
        /// index passed in.
        /// </summary>
        public Boolean CheckValidations(string type, int selectedIndex)
        {
            doctorError.Text = string.Empty;
            Boolean error = false;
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

        private void cmbFrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // calculateTotalPriceAndDoasage already recomputes the quantity before using it,
                // so the second call only repeats that work.
                calculateTotalPriceAndDoasage();
                calculateQuentity();
            }
            catch (Exception ex)
            {

            }
        }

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

        private void cmbSupplyingfrequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 4 fixes the repetition cycle at index 1 and locks it. Other positive
                // indices default it to 1, index 0 resets it to 0, and both leave it editable.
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
        /// The total is quantity times unit price, made positive and rounded to two places;
        /// quantity 30 at price 2.5 gives 75. An empty price counts as 0. Non-numeric text throws
        /// into the catch and leaves the previous total on screen.
        /// </summary>
        public void calculateTotalPriceAndDoasage()
        {
            try
            {
                int dosageText;

                if (string.IsNullOrWhiteSpace(txtDosage.Text))
                    dosageText = 0;

                else
                    dosageText = Convert.ToInt32(txtDosage.Text);

                float txtPrice;

                if (string.IsNullOrWhiteSpace(txtAddPrice.Text))
                    txtPrice = 0;

                else
                    txtPrice = float.Parse(txtAddPrice.Text);

                // Recomputes the quantity first, so the total never uses a stale
                // txtTotalMedicineQuantity.
                calculateQuentity();

                double TotalPrice = Math.Round(Math.Abs((float.Parse(txtTotalMedicineQuantity.Text)) * txtPrice), 2);

                txtTotalPrice.Text = Convert.ToString(TotalPrice);
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// A null drugId makes btnAddMedicineToTable_Click refuse to save until a medicine is
        /// picked again. Setting the combos to index 0 raises their change handlers, which
        /// recompute the quantity.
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
        /// The quantity to supply: the dosage, times the doses a day of the frequency, times the days of the duration.
        /// </summary>
        public void calculateQuentity()
        {
            try
            {
                // A blank dosage counts as 0. Non-numeric text, a frequency with no matching enum
                // member, or a duration whose first word is not a number throws into the catch and
                // leaves the quantity as it was.
                int dosage = string.IsNullOrWhiteSpace(txtDosage.Text) ? 0 : Convert.ToInt32(txtDosage.Text);
                // Spaces in the selected frequency become underscores to form the enum member
                // name, and the member's numeric value is the number of doses a day.
                int dosesADay = (int)Enum.Parse(typeof(EnumMedicineFrequncy), Convert.ToString(cmbFrequency.SelectedValue).Replace(" ", "_"));
                // The days are the first space-separated word of the duration, so "7 days" gives
                // 7. With dosage 2 and a frequency worth 3 the quantity is 2 × 3 × 7 = 42.
                int days = Convert.ToInt32(Convert.ToString(cmbDuration.SelectedValue).Split()[0]);
                txtTotalMedicineQuantity.Text = Convert.ToString(Math.Abs(dosage * dosesADay * days));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Local id 0 matches no row, because row ids start at 1, so saving appends a new row.
        /// </summary>
        public void btnAddMedicine_Click(object sender, RoutedEventArgs e)
        {
            clearMedicinePopupFields();
            isMedicineLocalId = 0;
            lblMedicineHeader.Content = "Add Medicine";
            lblError.Content = string.Empty;
            stackPanelUpdateMedicineBtn.Visibility = Visibility.Collapsed;
            popupAddMedicine.IsOpen = true;
            txtMedicineName.Focus();
            mainGrid.Opacity = 0.3;
        }

        /// <summary>
        /// Loads the clicked row into the popup and keeps its local id, so saving overwrites that
        /// row instead of adding one.
        /// </summary>
        private void btnEditMedicine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                addMedicineIntoTable item = (addMedicineIntoTable)((Button)sender).DataContext;
                clearMedicinePopupFields();
                isMedicineLocalId = item.id;
                _isMedicineSearch = true;
                txtMedicineName.Text = item.name;
                drugId = item.drug_id;
                txtAddPrice.Text = item.price;
                txtDosage.Text = item.dosage;
                // Each combo assignment can raise its change handler and recompute the quantity.
                // That is why the stored quantity is written back only after all of them.
                cmbFormulation.SelectedValue = item.formulation;
                cmbFrequency.SelectedValue = item.frequency;
                cmbDuration.SelectedValue = item.duration;
                cmbFoodInstructions.SelectedValue = item.foodInstruction;
                cmbSupplyingfrequency.SelectedValue = item.supplyingFrequency;
                cmbRepetitioncycle.SelectedValue = item.repetitionCycle;
                lastTotalQuantityValue = item.quantity;
                txtTotalMedicineQuantity.Text = item.quantity;
                lblMedicineHeader.Content = "Edit Medicine";
                lblError.Content = string.Empty;
                stackPanelUpdateMedicineBtn.Visibility = Visibility.Visible;
                popupAddMedicine.IsOpen = true;
                mainGrid.Opacity = 0.3;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves the popup into the medicine rows, adding or updating by isMedicineLocalId.
        /// </summary>
        private void btnAddMedicineToTable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(drugId))
                {
                    lblError.Content = "Please select a medicine from the list.";
                    return;
                }
                if (addMedicineGridDataInfo == null)
                    addMedicineGridDataInfo = new List<addMedicineIntoTable>();
                addMedicineIntoTable item = addMedicineGridDataInfo.FirstOrDefault(x => x.id == isMedicineLocalId);
                if (item == null)
                {
                    // New ids are Count + 1. This stays unique because deletion renumbers rows to
                    // 1..Count: with rows 1, 2, 3, deleting 2 leaves 1, 2, and the next add gets
                    // 3.
                    item = new addMedicineIntoTable { id = addMedicineGridDataInfo.Count + 1 };
                    addMedicineGridDataInfo.Add(item);
                }
                else if (item.drug_id != drugId)
                {
                    // Editing a row to a different drug records the old drug id in
                    // _removedDrugIds, just as deleting it would.
                    _removedDrugIds.Add(item.drug_id);
                }
                item.drug_id = drugId;
                item.name = txtMedicineName.Text;
                item.formulation = cmbFormulation.Text;
                item.dosage = txtDosage.Text;
                item.frequency = cmbFrequency.Text;
                item.duration = cmbDuration.Text;
                item.foodInstruction = cmbFoodInstructions.Text;
                item.supplyingFrequency = cmbSupplyingfrequency.Text;
                item.repetitionCycle = cmbRepetitioncycle.Text;
                item.quantity = txtTotalMedicineQuantity.Text;
                item.price = txtAddPrice.Text;
                item.notes = "";
                refreshMedicineList();
                closePopup_click(sender, e);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Deletes the clicked row only after the user answers Yes. It records the row's drug id in
        /// _removedDrugIds and renumbers the rest so ids stay 1..Count.
        /// </summary>
        private void btnDeleteMedicine_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                addMedicineIntoTable item = (addMedicineIntoTable)((Button)sender).DataContext;
                if (MessageBox.Show(_customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    addMedicineGridDataInfo.Remove(item);
                    _removedDrugIds.Add(item.drug_id);
                    for (int i = 0; i < addMedicineGridDataInfo.Count; i++)
                        addMedicineGridDataInfo[i].id = i + 1;
                    refreshMedicineList();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the medicines again after a change, with their total amount (price times quantity).
        /// </summary>
        private void refreshMedicineList()
        {
            // Setting the source to null first makes the list rebuild, since the same List
            // instance is assigned back and it raises no change notices of its own.
            listMedicine.ItemsSource = null;
            listMedicine.ItemsSource = addMedicineGridDataInfo;
            double total = 0;
            foreach (addMedicineIntoTable medicine in addMedicineGridDataInfo)
            {
                // A price or quantity that fails to parse counts as 0, so that row adds nothing to
                // the total.
                double.TryParse(medicine.price, out double price);
                double.TryParse(medicine.quantity, out double quantity);
                total += price * quantity;
            }
            totalAmount.Content = "Total Amount : " + total.ToString("0.00");
        }

        private void btnCancelMedicine_Click(object sender, RoutedEventArgs e)
        {
            closePopup_click(sender, e);
        }

        private void closePopup_click(object sender, RoutedEventArgs e)
        {
            popupAddMedicine.IsOpen = false;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Walks the five claim thumbnails in order and skips empty ones, so the returned paths
        /// keep thumbnail order.
        /// </summary>
        public async Task<List<string>> getClaimFormImages() {
            List<string> img = new List<string>();

            try
            {
                if (imgThumbClaimExpression1.Source != null) {
                    string source = Convert.ToString(imgThumbClaimExpression1.Source);
                    // A source containing apiURL is already on the server, so only the part after
                    // apiURL is kept. Any other image is uploaded and the returned path is used
                    // instead.
                    if (source.Contains(apiURL))
                    {
                        string preImg1 = source.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else {
                        // A failed upload throws out of this method, so no list is returned and
                        // later thumbnails are not processed.
                        string img1 = await uploadImages((BitmapImage)imgThumbClaimExpression1.Source, 1);
                        img.Add(img1);
                    }
                }
                if (imgThumbClaimExpression2.Source != null)
                {
                    string source = Convert.ToString(imgThumbClaimExpression2.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg2 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbClaimExpression3.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg3 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbClaimExpression4.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg4 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbClaimExpression5.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg1 = source.Replace(apiURL, string.Empty);
                        img.Add(preImg1);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbClaimExpression5.Source, 1);
                        img.Add(img5);
                    }
                }
            }
            catch (Exception ex) { throw; }

            return img;
        }

        /// <summary>
        /// Sends the image as Base64 with the EnumImageUploadType member name for type as its type,
        /// and returns the server path. A reply with no image is turned into an exception carrying
        /// the server's message. It is shown in an error box and rethrown, so callers also fail.
        /// </summary>
        public async Task<string> uploadImages(BitmapImage bitImg, int type)
        {
            String path = string.Empty;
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
        /// Same rules as getClaimFormImages for the five prescription thumbnails, also uploading
        /// with type 1.
        /// </summary>
        public async Task<List<string>> getPrescriptionImages()
        {
            List<string> img = new List<string>();
            try
            {
                if (imgThumbPresExpression1.Source != null)
                {
                    string source = Convert.ToString(imgThumbPresExpression1.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg1 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbPresExpression2.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg2 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbPresExpression3.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg3 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbPresExpression4.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg4 = source.Replace(apiURL, string.Empty);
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
                    string source = Convert.ToString(imgThumbPresExpression5.Source);
                    if (source.Contains(apiURL))
                    {
                        string preImg5 = source.Replace(apiURL, string.Empty);
                        img.Add(preImg5);
                    }
                    else
                    {
                        string img5 = await uploadImages((BitmapImage)imgThumbPresExpression5.Source, 1);
                        img.Add(img5);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return img;
        }
    }
}
