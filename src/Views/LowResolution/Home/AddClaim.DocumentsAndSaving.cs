/*
 * Manages the document and submission side of a claim-entry page. It keeps five prescription and
 * five claim-form image slots, filled either from server paths prefixed with apiURL or from local
 * files the user picks. Removing a server image records its relative path in requestDeletedImg,
 * and the draft save later sends one delete request per recorded path. It also drives the doctor
 * and clinic city lookups through an idle-typing helper, moves focus across four OTP boxes, and
 * saves the claim as a draft (submit_type 1) or a live submission (submit_type 2) on a
 * BackgroundWorker that uses Dispatcher.Invoke for every step touching controls or building image
 * lists. The drug section syncs the medicine list from the service and writes pending drug updates
 * from _updatesForMedList into a local SQLite database through Entity Framework Core, replacing
 * rows keyed by drug and insurance company.
 */
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Database;
using SelsaVel.Models.Home;
using SelsaVel.SqlLiteDB;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ToastNotifications.Messages;
using System.ComponentModel;
using System.Net.NetworkInformation;
using ToastNotifications.Position;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// AddClaim.xaml will add claim
    /// </summary>
    /// <summary>
    /// This page will help user to create insurance calim
    /// </summary>
    public partial class AddClaim : Page
    {
        #region remove file from imagepreview
        /// <summary>
        /// Cancel select image while add presctiption
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CancelPresImage_Click(object sender, RoutedEventArgs e)
        {
            // Everything from the confirmation box onward sits in this try, so a bad button Tag or
            // an image error ends the handler quietly.
            try
            {
                // Clears any earlier upload message, such as the five-image limit notice from
                // addDocumentImage, before asking for confirmation.
                lbluploadPreErrorMessage.Content = "";
                // Only a Yes answer removes the image; No or closing the box leaves the slot and
                // its button unchanged.
                var msgboxeResult = MessageBox.Show(_customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgboxeResult == MessageBoxResult.Yes)
                {
                    //add image id on array to delete it
                    int _tagValue = Convert.ToInt32((sender as Button).Tag);
                    // The clicked button's Tag picks the slot, 1 to 5; any other number matches no
                    // case and does nothing, and a Tag that does not convert to an int throws into
                    // the catch.
                    switch (_tagValue)
                    {
                        case 1:
                            // Converting the Source to a string gives its URI text; for images set
                            // by BindImgaes that text is apiURL followed by the server's relative
                            // path.
                            string pImage01 = Convert.ToString(imgThumbPresExpression1.Source);
                            // Only images that came from the server contain apiURL. A file picked
                            // from disk has a local path instead, so it is just cleared and never
                            // queued for deletion.
                            if (pImage01.Contains(apiURL))
                            {
                                // Removing the apiURL prefix leaves the relative path the server
                                // knows; for example apiURL followed by "docs/p1.jpg" yields the
                                // queued entry "docs/p1.jpg".
                                string pTag1 = pImage01.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(pTag1);
                            }
                            // A null Source marks the slot as free, and addDocumentImage fills the
                            // first null slot next, so a removed middle slot is reused before
                            // later ones.
                            imgThumbPresExpression1.Source = null;
                            // The remove button is hidden so an empty slot cannot be removed
                            // again.
                            btnPress1.Visibility = Visibility.Hidden;
                            break;
                        // Slots 2 to 5 repeat the same steps against their own thumbnail and
                        // remove button.
                        case 2:
                            string pImage02 = Convert.ToString(imgThumbPresExpression2.Source);
                            if (pImage02.Contains(apiURL))
                            {
                                string pTag2 = pImage02.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(pTag2);
                            }
                            imgThumbPresExpression2.Source = null;
                            btnPress2.Visibility = Visibility.Hidden;
                            break;
                        case 3:
                            string pImage03 = Convert.ToString(imgThumbPresExpression3.Source);
                            if (pImage03.Contains(apiURL))
                            {
                                string pTag3 = pImage03.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(pTag3);
                            }
                            imgThumbPresExpression3.Source = null;
                            btnPress3.Visibility = Visibility.Hidden;
                            break;
                        case 4:
                            string pImage04 = Convert.ToString(imgThumbPresExpression4.Source);
                            if (pImage04.Contains(apiURL))
                            {
                                string pTag4 = pImage04.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(pTag4);
                            }
                            imgThumbPresExpression4.Source = null;
                            btnPress4.Visibility = Visibility.Hidden;
                            break;
                        case 5:
                            string pImage05 = Convert.ToString(imgThumbPresExpression5.Source);
                            if (pImage05.Contains(apiURL))
                            {
                                string pTag5 = pImage05.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(pTag5);
                            }
                            imgThumbPresExpression5.Source = null;
                            btnPress5.Visibility = Visibility.Hidden;
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Cancel select image while adding Claim
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CancelClaimImage_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as CancelPresImage_Click, but over the claim-form slots and the
            // cancelTCEImg buttons; both handlers feed the same requestDeletedImg list.
            lbluploadclaimErrorMessage.Content = "";
            // Here the try starts only after a Yes answer, so the confirmation box and label reset
            // run outside it.
            var msgboxeResult = MessageBox.Show(_customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (msgboxeResult == MessageBoxResult.Yes)
            {
                try
                {
                    int _tagValue = Convert.ToInt32((sender as Button).Tag);
                    // The Tag again maps 1 to 5 onto the five claim-form slots; other values leave
                    // everything as it is.
                    switch (_tagValue)
                    {
                        case 1:
                            string cImage01 = Convert.ToString(imgThumbClaimExpression1.Source);
                            // Only server images, whose URI text contains apiURL, have their
                            // relative path queued for deletion; local files are only cleared.
                            if (cImage01.Contains(apiURL))
                            {
                                string cTag1 = cImage01.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(cTag1);
                            }
                            // Clearing the Source frees the slot for the next upload into the
                            // claim-form group.
                            imgThumbClaimExpression1.Source = null;
                            cancelTCEImg1.Visibility = Visibility.Hidden;
                            break;
                        case 2:
                            string cImage02 = Convert.ToString(imgThumbClaimExpression2.Source);
                            if (cImage02.Contains(apiURL))
                            {
                                string cTag2 = cImage02.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(cTag2);
                            }
                            imgThumbClaimExpression2.Source = null;
                            cancelTCEImg2.Visibility = Visibility.Hidden;
                            break;
                        case 3:
                            string cImage03 = Convert.ToString(imgThumbClaimExpression3.Source);
                            if (cImage03.Contains(apiURL))
                            {
                                string cTag3 = cImage03.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(cTag3);
                            }
                            imgThumbClaimExpression3.Source = null;
                            cancelTCEImg3.Visibility = Visibility.Hidden;
                            break;
                        case 4:
                            string cImage04 = Convert.ToString(imgThumbClaimExpression4.Source);
                            if (cImage04.Contains(apiURL))
                            {
                                string cTag4 = cImage04.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(cTag4);
                            }
                            imgThumbClaimExpression4.Source = null;
                            cancelTCEImg4.Visibility = Visibility.Hidden;
                            break;
                        case 5:
                            string cImage05 = Convert.ToString(imgThumbClaimExpression5.Source);
                            if (cImage05.Contains(apiURL))
                            {
                                string cTag5 = cImage05.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(cTag5);
                            }
                            imgThumbClaimExpression5.Source = null;
                            cancelTCEImg5.Visibility = Visibility.Hidden;
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// will delete selected image from server
        /// </summary>
        /// <param name="imgPath"></param>
        public void DeleteImage(string imgPath)
        {
            // Walks every path queued by the two remove handlers and sends one delete request per
            // path, all tied to the current draftedId.
            try
            {
                // The count is read once, before the loop, so the loop runs exactly that many
                // times.
                int itemsCount = requestDeletedImg.Count();
                for (int i = 0; i < itemsCount; i++)
                {
                    // A new request object per path; claim_id is draftedId as text and image_path
                    // is the queued relative path.
                    reqdeleteClaimImage _delImg = new reqdeleteClaimImage();
                    _delImg.claim_id = Convert.ToString(draftedId);
                    _delImg.image_path = Convert.ToString(requestDeletedImg[i]);

                    // Blank or whitespace entries are skipped without a request.
                    if (!string.IsNullOrWhiteSpace(_delImg.image_path))
                    {
                        // The returned Task is held in a local and not awaited, so the loop issues
                        // the next request straight away without reading any result.
                        Task<object> delImg = _service.DeleteClaimImageServices(_delImg, _token);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear form data after drafting or sending request
        /// </summary>
        public void clearFormData()
        {
            // Resets the patient name, birth date and doctor phone text and puts the gender,
            // prefix, insurance company and hospital country combo boxes back on their first
            // entry; image slots and city boxes are not touched here.
            cmbInsuranceCompany.SelectedItem = 0;
            txtPatientName.Text = string.Empty;
            txtPatientDob.Text = string.Empty;
            txtAddDoctorPhoneNumber.Text = string.Empty;
            cmbPatientGender.SelectedIndex = 0;
            cmbNamePrefix.SelectedIndex = 0;
            cmbInsuranceCompany.SelectedIndex = 0;
            cmbHospitalCountry.SelectedIndex = 0;
        }

        /// <summary>
        /// Bind Images to user control on edit an add
        /// </summary>
        /// <param name="imageList"></param>
        public void BindImgaes(documents imageList)
        {
            // Any exception, such as a null list or a path that does not form a valid URI, ends
            // binding at that point, leaving slots already bound as they are.
            try
            {
                // Each list holds server-relative paths; every entry is shown by prefixing apiURL,
                // which is what lets the remove handlers later recognise it as a server image.
                List<string> presList = imageList.prescription;
                // A null prescription list throws here, so neither group is bound.
                int presCount = presList.Count;

                List<string> claimList = imageList.claim;
                int claimCount = claimList.Count;

                //Bind Prescription list on list
                if (presCount > 0)
                {
                    for (int i = 0; i < presCount; i++)
                    {
                        // List position 0 to 4 goes into slot 1 to 5; positions 5 and up match no
                        // case, so with seven prescriptions the sixth and seventh are not shown.
                        switch (i)
                        {
                            // Each case first shows the slot's remove button, then loads the
                            // thumbnail from apiURL plus the stored path.
                            case 0:
                                btnPress1.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbPresExpression1.Source = new BitmapImage(new Uri(apiURL + presList[i]));
                                break;
                            case 1:
                                btnPress2.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbPresExpression2.Source = new BitmapImage(new Uri(apiURL + presList[i]));
                                break;
                            case 2:
                                btnPress3.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbPresExpression3.Source = new BitmapImage(new Uri(apiURL + presList[i]));
                                break;
                            case 3:
                                btnPress4.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbPresExpression4.Source = new BitmapImage(new Uri(apiURL + presList[i]));
                                break;
                            case 4:
                                btnPress5.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbPresExpression5.Source = new BitmapImage(new Uri(apiURL + presList[i]));
                                break;
                        }
                    }
                }

                //Bind claim list on list
                if (claimCount > 0)
                {
                    for (int i = 0; i < claimCount; i++)
                    {
                        // Claim-form paths map the same way, position 0 to 4 onto slots 1 to 5,
                        // with anything past the fifth left out.
                        switch (i)
                        {
                            case 0:
                                // The claim-form remove button is made visible alongside its
                                // thumbnail so the user can delete this server image.
                                cancelTCEImg1.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbClaimExpression1.Source = new BitmapImage(new Uri(apiURL + claimList[i]));
                                break;
                            case 1:
                                cancelTCEImg2.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbClaimExpression2.Source = new BitmapImage(new Uri(apiURL + claimList[i]));
                                break;
                            case 2:
                                cancelTCEImg3.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbClaimExpression3.Source = new BitmapImage(new Uri(apiURL + claimList[i]));
                                break;
                            case 3:
                                cancelTCEImg4.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbClaimExpression4.Source = new BitmapImage(new Uri(apiURL + claimList[i]));
                                break;
                            case 4:
                                cancelTCEImg5.Visibility = Visibility.Visible;
                                // add image before starting window
                                imgThumbClaimExpression5.Source = new BitmapImage(new Uri(apiURL + claimList[i]));
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// add a prescription image
        /// </summary>
        private void imgUploadPrescription_Click(object sender, RoutedEventArgs e)
        {
            // Passes the five prescription thumbnails and their remove buttons as parallel arrays;
            // position i of one belongs with position i of the other.
            addDocumentImage(new[] { imgThumbPresExpression1, imgThumbPresExpression2, imgThumbPresExpression3, imgThumbPresExpression4, imgThumbPresExpression5 },
                new[] { btnPress1, btnPress2, btnPress3, btnPress4, btnPress5 }, lbluploadPreErrorMessage);
        }

        /// <summary>
        /// add a claim form image
        /// </summary>
        private void imgUploadClaimForm_Click(object sender, RoutedEventArgs e)
        {
            // Same call for the claim-form group, with its own thumbnails, remove buttons and
            // error label.
            addDocumentImage(new[] { imgThumbClaimExpression1, imgThumbClaimExpression2, imgThumbClaimExpression3, imgThumbClaimExpression4, imgThumbClaimExpression5 },
                new[] { cancelTCEImg1, cancelTCEImg2, cancelTCEImg3, cancelTCEImg4, cancelTCEImg5 }, lbluploadclaimErrorMessage);
        }

        /// <summary>
        /// puts the chosen image file in the first empty place of the five, with its remove button
        /// </summary>
        private void addDocumentImage(Image[] images, Button[] removeButtons, Label errorMessage)
        {
            try
            {
                // Clears any earlier limit message before checking for room.
                errorMessage.Content = "";
                // Picks the first slot whose Source is null; for example with slots 1, 2 and 4
                // filled the new image goes into slot 3.
                int index = Array.FindIndex(images, x => x.Source == null);
                // When all five slots are filled, FindIndex returns -1, the limit message is shown
                // and no file dialog opens.
                if (index < 0)
                {
                    errorMessage.Content = "You can upload 5 images at the most.";
                    return;
                }
                // A Windows Forms file dialog is used from this WPF page.
                System.Windows.Forms.OpenFileDialog open_dialog = new System.Windows.Forms.OpenFileDialog();
                // The filter lists JPEG files first and all files second, so the user can still
                // choose any file type.
                open_dialog.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                open_dialog.RestoreDirectory = true;
                // Cancelling the dialog leaves the slot empty and its button hidden.
                if (open_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The local file path becomes the Source URI; it does not contain apiURL, so
                    // removing it later queues nothing for server deletion.
                    images[index].Source = new BitmapImage(new Uri(open_dialog.FileName));
                    // The remove button at the same index is shown so this slot can be emptied
                    // again.
                    removeButtons[index].Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region OTP varification hendler
        // on user enter otp methode
        private void txtOtp4_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fourth OTP box: clearing it moves focus back to the third box, and any text moves
            // focus on to the verify button.
            try
            {
                //set focus to next textbox
                if (txtOtp4.Text.Trim().Length == 0)
                    txtOtp3.Focus();
                else
                    btnVerifyOTP.Focus();
            }
            catch (Exception)
            {
            }
        }

        // on user enter otp methode
        private void txtOtp1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // First OTP box: one character moves focus forward, and clearing it moves focus to the
            // fourth box only when that box already holds a character.
            try
            {
                //set focus to next textbox
                if (txtOtp1.Text.Trim().Length == 1)
                {
                    // Moves to the second box once a single non-space character has been typed.
                    txtOtp2.Focus();

                }
                //set focus to previous textbox if key is backspaced
                else if (txtOtp1.Text.Trim().Length == 0)
                {
                    // Focus goes to the fourth box only when it is filled; otherwise focus stays
                    // where it is.
                    if (txtOtp4.Text.Trim().Length == 1)
                        txtOtp4.Focus();
                }
            }
            catch (Exception)
            {
            }
        }

        // on user enter otp methode
        private void txtOtp2_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Second box: one character moves focus to the third box, while clearing it goes back
            // to the first.
            try
            {
                //set focus to next textbox
                if (txtOtp2.Text.Trim().Length == 1)
                    txtOtp3.Focus();
                //set focus to previous textbox if key is backspaced
                else if (txtOtp2.Text.Trim().Length == 0)
                    txtOtp1.Focus();
            }
            catch (Exception)
            {
            }
        }

        // on user enter otp methode
        private void txtOtp3_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Third box: one character moves focus to the fourth box, while clearing it goes back
            // to the second.
            try
            {
                //set focus to next textbox
                if (txtOtp3.Text.Trim().Length == 1)
                    txtOtp4.Focus();
                //set focus to previous textbox if key is backspaced
                else if (txtOtp3.Text.Trim().Length == 0)
                    txtOtp2.Focus();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Search and select Doctors city

        /// <summary>
        /// On Text changed action
        /// will wait until the user stops typing
        /// and then perform the city search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void txtDoctorCity_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is set by listBoxDoctorCity_SelectionChanged just before it writes the
                // chosen city into the box, so the change caused by that write is swallowed here
                // instead of starting a new search.
                if (!_isDoctorCitySearch)
                {
                    // Each keystroke goes to TASearchDoctorCity rather than searching directly;
                    // TASearchDoctorCity_Idled below runs the search.
                    TASearchDoctorCity.TextChanged();
                }
                else
                {
                    // Consumes the flag so the next user keystroke searches normally again.
                    _isDoctorCitySearch = false;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// This methode will call after user stop typing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TASearchDoctorCity_Idled(object sender, EventArgs e)
        {
            // Dispatcher.Invoke puts the search on the UI thread because it reads and writes
            // controls; since searchDoctorCity is async void, Invoke returns once it reaches its
            // first await.
            Dispatcher.Invoke(() =>
            {
                searchDoctorCity();
            });
        }

        /// <summary>
        /// This method will call after user stop typing
        /// on search doctor city action, this will set list values
        /// </summary>
        private async void searchDoctorCity()
        {
            try
            {
                //clear error label content
                doctorError.Text = string.Empty;

                // A country must be chosen first, and its index is used directly into _countries,
                // so the combo box items must stay in the same order as that list.
                if (cmbCountry.SelectedIndex > -1)
                {
                    // Searches only with more than two trimmed characters, so "Ab" empties the
                    // suggestion list and "Abc" queries the service.
                    if (txtDoctorCity.Text.Trim().Length > 2)
                    {
                        // Both the country code and the country id of the chosen entry are sent
                        // with the typed text, which is passed untrimmed.
                        string country_code = _countries[cmbCountry.SelectedIndex].country_code;
                        string country_id = Convert.ToString(_countries[cmbCountry.SelectedIndex].id);
                        doctorCities = await _accountservice.GetSearchCities(txtDoctorCity.Text, country_code, country_id);
                        // The list box shows the returned body directly, and its items are later
                        // cast to Cities when one is picked.
                        listBoxDoctorCity.ItemsSource = doctorCities.body;

                        // A null body means no matches: the list is empty and the error text says
                        // so.
                        if (doctorCities.body == null)
                        {
                            //display no resut found message
                            doctorError.Text = "No city found.";
                        }
                        else
                        {
                            doctorError.Text = "";
                        }
                    }
                    else
                        listBoxDoctorCity.ItemsSource = "";
                }
                else
                {
                    // Without a country an error box owned by the main window is shown; the clinic
                    // search instead writes its message into a label.
                    MessageBox.Show(App.Current.MainWindow, _customMsz.select_country, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// on select item from list box below doctor, will and set doctor list in textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxDoctorCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The null check lets calls with no selected item pass through without doing
                // anything.
                if (listBoxDoctorCity.SelectedItem != null)
                {
                    // Items come from doctorCities.body, so the selected item is cast to Cities to
                    // read its name.
                    Cities cities = (Cities)listBoxDoctorCity.SelectedItems[0];
                    // The flag must be set before Text changes, because setting Text raises
                    // TextChanged at once and the handler has to see the flag to skip a search.
                    _isDoctorCitySearch = true;
                    txtDoctorCity.Text = Convert.ToString(cities.name);

                    //set blank value in source list
                    listBoxDoctorCity.ItemsSource = "";
                }
            }
            catch (Exception)
            {
            }

        }

        #endregion

        #region Search and select clinic city

        /// <summary>
        /// On Text changed action
        /// will wait until the user stops typing
        /// and then perform the city search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void txtClinicCity_TextChanged(object sender, EventArgs e)
        {
            // Same flag handshake as the doctor city box: a text change caused by picking a
            // suggestion is skipped once, and real typing goes to TASearchClinicCity.
            try
            {
                if (!_isClinicCitySearch)
                {
                    // Real typing is handed to TASearchClinicCity; TASearchClinicCity_Idled below
                    // runs the search.
                    TASearchClinicCity.TextChanged();
                }
                else
                {
                    // Clears the flag so the next keystroke searches normally.
                    _isClinicCitySearch = false;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This methode will call after user stop typing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TASearchClinicCity_Idled(object sender, EventArgs e)
        {
            // Runs the clinic search on the UI thread, since it reads the country combo and writes
            // the list box and label.
            Dispatcher.Invoke(() =>
            {
                SearchClinicCity();
            });
        }

        /// <summary>
        /// This Method Search Clinic City's based on text provided in city fields
        ///  cmbHospitalCountry
        /// </summary>
        private async void SearchClinicCity()
        {
            //clear error label content
            hospitalError.Content = string.Empty;

            // The error label is cleared before this try, so every search starts without an old
            // message.
            try
            {
                // The hospital country combo indexes the same _countries list, so its items must
                // follow that list's order.
                if (cmbHospitalCountry.SelectedIndex > -1)
                {
                    // More than two trimmed characters are needed before the service is called;
                    // shorter text empties the suggestion list.
                    if (txtClinicCity.Text.Trim().Length > 2)
                    {
                        // The chosen hospital country's code and id go with the typed text to
                        // GetSearchCities.
                        string country_code = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                        string country_id = Convert.ToString(_countries[cmbHospitalCountry.SelectedIndex].id);
                        clinicCities = await _accountservice.GetSearchCities(txtClinicCity.Text, country_code, country_id);
                        // The returned body becomes the suggestion list, whose items are cast to
                        // Cities on selection.
                        listBoxClinicCity.ItemsSource = clinicCities.body;

                        // A null body shows "No city found."; with results the label stays as
                        // cleared at the top.
                        if (clinicCities.body == null)
                        {
                            //display no resut found message
                            hospitalError.Content = "No city found.";
                        }
                    }
                    else
                        listBoxClinicCity.ItemsSource = "";

                }
                else
                {
                    // Without a hospital country the message goes into the label instead of a
                    // message box.
                    hospitalError.Content = "Please select country";
                    // The typed city text is cleared as well.
                    txtClinicCity.Text = "";
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// on select item from list box below clinic, will set selected city in textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxClinicCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxClinicCity.SelectedItem != null)
                {
                    // Reads the picked Cities item to copy its name into the box.
                    Cities cities = (Cities)listBoxClinicCity.SelectedItems[0];
                    // Set before the Text change so txtClinicCity_TextChanged skips the search
                    // this write would otherwise start.
                    _isClinicCitySearch = true;
                    txtClinicCity.Text = Convert.ToString(cities.name);

                    // An empty string works as an empty item source, because a string enumerates
                    // its characters and this one has none, so the suggestions disappear.
                    listBoxClinicCity.ItemsSource = "";
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Save CLaim
        /// <summary>
        /// save the claim as a template
        /// </summary>
        private void saveClaimLocally_Click(object sender, RoutedEventArgs e)
        {
            // Type 1 runs the draft worker.
            saveClaim(1);
        }

        /// <summary>
        /// submit the claim to the insurance
        /// </summary>
        private void saveClaimOnLive_Click(object sender, RoutedEventArgs e)
        {
            // Type 2 runs the live-submission worker.
            saveClaim(2);
        }

        /// <summary>
        /// This methode will save claims as draft or on live
        /// </summary>
        /// <param name="type">1 = draft, 2 = submit on live</param>
        public async void saveClaim(int type)
        {
            reqClaimUploadPrescription req = new reqClaimUploadPrescription();
            try
            {
                // Both branches dim the grid, show the loader and disable only their own button,
                // then start a new BackgroundWorker whose DoWork differs; the disabled button
                // stops a second run of the same kind.
                if (type == 1)
                {
                    //set form opacity and disable buttons
                    mainGrid.Opacity = 0.3;
                    // The loader stays visible until the matching RunWorkerCompleted handler hides
                    // it.
                    loader.Visibility = Visibility.Visible;
                    btnSaveClaimDraft.IsEnabled = false;

                    // Intailize the background worker class
                    backgroundWorker = new BackgroundWorker();
                    // Attach the Work, Progress, Task Complete handlers
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(draftClaimWorker_ProgressChanged);
                    // DoWork runs on a thread-pool thread, which is why the worker methods go
                    // through Dispatcher.Invoke for every control and for the image lists.
                    backgroundWorker.DoWork += new DoWorkEventHandler(draftClaimWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    // BackgroundWorker raises RunWorkerCompleted on the thread that called
                    // RunWorkerAsync, here the UI thread, so the completion handler can touch
                    // controls directly.
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(draftClaimWorker_RunWorkerCompleted);
                    // Start the Asynchronous process.
                    backgroundWorker.RunWorkerAsync();
                }
                else
                {
                    //set form opacity and disable buttons
                    mainGrid.Opacity = 0.3;
                    // The live branch disables saveClaimOnLive, which
                    // saveClaimWorker_RunWorkerCompleted enables again.
                    loader.Visibility = Visibility.Visible;
                    saveClaimOnLive.IsEnabled = false;

                    // Intailize the background worker class
                    backgroundWorker = new BackgroundWorker();
                    // Attach the Work, Progress, Task Complete handlers
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(saveClaimWorker_ProgressChanged);
                    backgroundWorker.DoWork += new DoWorkEventHandler(saveClaimWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(saveClaimWorker_RunWorkerCompleted);
                    // Start the Asynchronous process.
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Worker method for save claim
        /// this methode will save record on life mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveClaimWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The request is built here on the worker thread and filled through the Invoke
                // calls below.
                reqClaimUploadPrescription req = new reqClaimUploadPrescription();
                resClaimUploadPrescription res = new resClaimUploadPrescription();

                //prepara request req.claim_id = _draftedId
                //submit_type = 2, for live
                Dispatcher.Invoke(() =>
                {
                    // claim_id is draftedId as text, and submit_type 2 marks a live submission
                    // where the draft path sends 1; type_id is also copied for the document check
                    // below.
                    req.claim_id = Convert.ToString(draftedId);
                    req.submit_type = 2;
                    req.type_id = type_id;
                }, System.Windows.Threading.DispatcherPriority.Normal);

                //assign claim images
                Dispatcher.Invoke(async () =>
                {
                    // Invoke with an async lambda returns that lambda's Task, and Wait blocks the
                    // worker thread until the claim-form image list is built; the UI thread stays
                    // free to run the lambda's continuation.
                    req.claim_arr = await getClaimFormImages();
                }, System.Windows.Threading.DispatcherPriority.Normal).Wait();

                // Assign preS images
                Dispatcher.Invoke(async () =>
                {
                    // Same pattern for the prescription images, so both lists are set before the
                    // request is checked.
                    req.prescription_arr = await getPrescriptionImages();
                }, System.Windows.Threading.DispatcherPriority.Normal).Wait();

                Dispatcher.Invoke(async () =>
                {
                    // Both image groups must have at least one entry unless type_id is "2"; with
                    // type_id "1", one claim image and no prescription only a notice is shown,
                    // while type_id "2" is sent even with none.
                    if ((req.claim_arr.Count == 0 || req.prescription_arr.Count == 0) && type_id != "2")
                    {
                        notifier.ShowInformation("Please upload documents.", options);
                    }
                    else
                    {
                        // The upload call is awaited on the UI thread inside this lambda.
                        res = await _service.uploadPrescriptionApiService(req, _token);
                        if (res != null)
                        {
                            // A non-blank final_claim_id is taken as success; otherwise the
                            // server's first message is shown.
                            if (!string.IsNullOrWhiteSpace(res.final_claim_id))
                            {
                                #region Clear all values
                                // Returns the page to its first panel, the patient info, and hides
                                // the other three before clearing the form.
                                stackPanelPatientInfo.Visibility = Visibility.Visible;
                                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;

                                //Clear The value of Text Boxes
                                clearFormData();
                                #endregion
                                //set toast message and navigate to previous page
                                try
                                {
                                    // The toast has its own catch so a failing notification does
                                    // not stop the navigation that follows.
                                    notifier.ShowSuccess("Claim Sent to Insurance Successfully", options);
                                }
                                catch (Exception)
                                {
                                }

                                // Moves to ViewClaim with the token, user data, the value 1 and
                                // the final claim id; the draft path passes 2 and its own claim
                                // id.
                                this.NavigationService.Navigate(new ViewClaim(_token, _resUserData, 1, res.final_claim_id));
                            }
                            else
                            {
                                // Only the first message of the response is shown.
                                MessageBox.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            // A null response shows the generic error text.
                            MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ProgressChanged for saveClaimWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveClaimWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// on async method task completed methode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveClaimWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //disable loader and enable buttons
            loader.Visibility = Visibility.Hidden;
            // Re-enables the live button and restores full opacity, undoing what saveClaim set for
            // type 2.
            saveClaimOnLive.IsEnabled = true;
            mainGrid.Opacity = 1;
        }
        #endregion

        #region Draft Claim
        // Worker method that saves the claim as a draft.
        private void draftClaimWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Steps run in order: queued image deletions, request fields, both image lists, the
            // blocking upload, then the UI update.
            try
            {
                // delete images marked for removal.
                Dispatcher.Invoke(async () =>
                {
                    // DeleteImage runs on the UI thread first, so delete requests for removed
                    // server images go out before the new image lists are sent.
                    DeleteImage("");
                }, System.Windows.Threading.DispatcherPriority.Normal);

                resClaimUploadPrescription res = new resClaimUploadPrescription();
                reqClaimUploadPrescription req = new reqClaimUploadPrescription();

                //prepara request req.claim_id = _draftedId
                //submit_type = 1, for draft
                Dispatcher.Invoke(() =>
                {
                    // submit_type 1 marks a draft, keyed by the same draftedId as the live path.
                    req.claim_id = Convert.ToString(draftedId);
                    req.submit_type = 1;
                }, System.Windows.Threading.DispatcherPriority.Normal);

                //assign claim images
                Dispatcher.Invoke(async () =>
                {
                    // Wait blocks the worker thread until the claim-form list is built on the UI
                    // thread.
                    req.claim_arr = await getClaimFormImages();
                }, System.Windows.Threading.DispatcherPriority.Normal).Wait();

                // Assign preS images
                Dispatcher.Invoke(async () =>
                {
                    // Prescription images are gathered the same way; unlike the live path, no
                    // minimum count is checked before sending.
                    req.prescription_arr = await getPrescriptionImages();
                }, System.Windows.Threading.DispatcherPriority.Normal).Wait();

                //call service
                res = _service.uploadPrescriptionApiService(req, _token).GetAwaiter().GetResult();

                //operation success clear values
                Dispatcher.Invoke(() =>
                {
                    // The result is handled on the UI thread; a non-blank drafted_claim_id counts
                    // as success for a draft.
                    if (res != null)
                    {
                        if (!string.IsNullOrWhiteSpace(res.drafted_claim_id))
                        {
                            #region Clear all values
                            // Shows the patient info panel again and hides the rest before the
                            // form is cleared.
                            stackPanelPatientInfo.Visibility = Visibility.Visible;
                            stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                            stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;

                            //Clear The value of Text Boxes
                            clearFormData();
                            #endregion
                            //set toast message and navigate to previous page
                            // form opacity
                            mainGrid.Opacity = 0.3;
                            // show loader
                            loader.Visibility = Visibility.Visible;
                            // A failing toast is ignored so the navigation below still happens.
                            try
                            {

                                //message alert messege
                                notifier.ShowSuccess("Insurance Claim saved to template successfully", options);

                            }
                            catch (Exception)
                            {
                            }
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                            }, System.Windows.Threading.DispatcherPriority.Normal);

                            //get to clime view page
                            this.NavigationService.Navigate(new ViewClaim(_token, _resUserData, 2, req.claim_id));

                            // Restores opacity and hides the loader after navigating, which the
                            // completion handler also does.
                            mainGrid.Opacity = 1;
                            loader.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // Shows the server's first message; when it equals
                            // _customMessages.authError, control passes to _common.openMainWindow.
                            MessageBox.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            if (res.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    else
                    {
                        // A null response shows the generic error text.
                        MessageBox.Show(_customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ProgressChanged for draftClaimWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void draftClaimWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// on async method task completed methode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void draftClaimWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //disable loader and enable buttons
            loader.Visibility = Visibility.Hidden;
            // Re-enables the draft button and restores the grid, undoing the type 1 branch of
            // saveClaim.
            btnSaveClaimDraft.IsEnabled = true;
            mainGrid.Opacity = 1;
        }
        #endregion

        #region update drugs price
        /// <summary>
        /// refresh the local medicine list from the server
        /// </summary>
        private async void sync_Click(object sender, RoutedEventArgs e)
        {
            // Dims the page and shows the loader before the sync call.
            mainGrid.Opacity = 0.3;
            loader.Visibility = Visibility.Visible;
            try
            {
                // Asks the service to sync the drug list for this token and user id; a blank
                // message is taken as success.
                resMedicineList list = await _dbServices.SyncDrugsList(_token, _resUserData.id);
                if (string.IsNullOrWhiteSpace(list.message))
                {
                    // Success shows a toast; any other message apart from authError shows nothing.
                    notifier.ShowSuccess("Medicine list updated", options);
                }
                else if (list.message == _customMessages.authError)
                {
                    // An authError message passes control to _common.openMainWindow.
                    _common.openMainWindow();
                }
            }
            catch (Exception)
            {
            }
            // Reached after the try whether the sync succeeded, failed or threw, so the loader is
            // always hidden and the page restored.
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Starts a worker that writes pending drug updates into SQLite and returns once it is
        /// started, not when the write ends; it replaces the same backgroundWorker field the save
        /// paths use.
        /// </summary>
        public async Task updatePriceOnLocalDb()
        {
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(updateDataIntoLocalDB_ProgressChanged);
            backgroundWorker.DoWork += new DoWorkEventHandler(updateDataIntoLocalDB_DoWork);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(updateDataIntoLocalDB_RunWorkerCompleted);
            // The progress and completion handlers wired above have empty bodies, so nothing on
            // the page changes when this work finishes.
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Worker method that updates drug data in the local database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void updateDataIntoLocalDB_DoWork(object sender, DoWorkEventArgs e)
        {
            // getMedicineListDataFromDataBase contains no await, so it runs to completion on the
            // worker thread inside this call.
            getMedicineListDataFromDataBase();
        }

        /// <summary>
        /// ProgressChanged for the local database update worker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void updateDataIntoLocalDB_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// WHEN worder event is completed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void updateDataIntoLocalDB_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Updatig Data into local database,
        /// this methode will save the pending drug updates to local database
        /// </summary>
        /// <returns></returns>
        public async Task getMedicineListDataFromDataBase()
        {
            // Takes the pending batch from _updatesForMedList and sets the field to null, so the
            // same batch is not written twice.
            List<addMeedicineList> lstData = new List<addMeedicineList>();
            lstData = _updatesForMedList;
            // If the field is already null when this runs, the foreach below throws inside the try
            // and nothing is written.
            _updatesForMedList = null;
            // A new SQLite context per call, disposed when the using block ends.
            using (var db = new SQLiteDBContext())
            {
                try
                {

                    // Each update replaces whatever rows exist for its drug_id and
                    // insurance_company_id pair.
                    foreach (var _drugs in lstData)
                    {
                        //save object to local db
                        int matchingCount = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).ToList().Count();
                        if (matchingCount > 0)
                        {
                            // Deletes one matching row per pass, querying again each time, so
                            // every duplicate goes; three rows for one drug and company take three
                            // passes.
                            for (int i = 0; i < matchingCount; i++)
                            {
                                Drugs _localDrug = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).FirstOrDefault();
                                db.Drugs.Remove(_localDrug);
                                db.SaveChanges();
                            }
                        }

                        // The replacement row copies the update's fields and stamps user_id with
                        // the current user's id.
                        Drugs _drugObjExist = new Drugs
                        {
                            drug_id = _drugs.drug_id,
                            name = _drugs.name,
                            brand_name = _drugs.brand_name,
                            pharmacy_price = _drugs.pharmacy_price,
                            insurance_company_id = _drugs.insurance_company_id,
                            insurance_company_name = _drugs.insurance_company_name,
                            user_id = _resUserData.id,
                            local_agent = _drugs.local_agent,
                            manufacturer_company = _drugs.manufacturer_company,
                            dosage_units = _drugs.dosage_units,
                            quantity_measuring = _drugs.quantity_measuring
                        };
                        // If a batch holds the same pair twice, the second entry removes the row
                        // the first added, leaving one row per pair.
                        db.Drugs.Add(_drugObjExist);
                        // Saving per drug means an exception partway keeps the drugs already saved
                        // and skips the rest of the batch.
                        db.SaveChanges();
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion

    }
}
