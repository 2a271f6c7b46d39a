/*
 * Code-behind for the claim page: two five-slot groups of document thumbnails (prescription and
 * claim form), the one-digit-per-box code fields, city search for the doctor and clinic addresses,
 * saving the claim as a draft or submitting it, and a local SQLite copy of the medicine list. Both
 * remove handlers add the server path of any deleted remote image to requestDeletedImg. The draft
 * save passes those paths to DeleteImage before it uploads the current images. Saves run on a
 * BackgroundWorker and return to the UI thread through Dispatcher calls to read controls and show
 * results. The _isDoctorCitySearch and _isClinicCitySearch flags stop the search from running
 * again when a picked city is written back into its text box.
 */
namespace SelsaVel.Views.MediumResolution.Home
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Imaging;
    using System.Windows.Navigation;
    using SelsaVel.Models.Accounts;
    using SelsaVel.Models.Database;
    using SelsaVel.Models.Home;
    using SelsaVel.SqlLiteDB;
    using Microsoft.Win32;
    using ToastNotifications.Core;
    using ToastNotifications.Lifetime;
    using ToastNotifications.Messages;
    using ToastNotifications.Position;

    public partial class AddClaim : Page
    {
        /********************************* Prescription Img Delete functionality *********************************/

        public void CancelPresImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the old error first, so a "You can add up to 5 images." message goes away
                // once the user starts to free a slot.
                lbluploadPreErrorMessage.Content = "";

                MessageBoxResult result;

                // Nothing changes unless the user picks Yes. On No the thumbnail and its remove
                // button stay as they were.
                result = MessageBox.Show(this._customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)
                {
                    // Each remove button's Tag holds its slot number, 1 to 5. Convert.ToInt32
                    // turns a null Tag into 0, and 0 or any other value outside 1–5 matches no
                    // case, so nothing is removed.
                    int tagVal = Convert.ToInt32(((Button)sender).Tag);
                    // All five cases do the same steps on their own thumbnail and button: record
                    // the server path if the image came from the server, clear the source, and
                    // hide the button.
                    switch (tagVal)
                    {
                        case 1:
                            // Convert.ToString returns string.Empty for a null source, so an empty
                            // slot fails the apiURL test below and is only cleared.
                            var img1 = Convert.ToString(imgThumbPresExpression1.Source);
                            if (img1.Contains(apiURL))
                            {
                                // Images loaded by BindImgaes carry apiURL followed by a relative
                                // path P. Removing the prefix leaves P, which is the path the
                                // delete request sends. Images picked from the local disk lack the
                                // prefix and are never queued.
                                var data = img1.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            // A null Source is what marks the slot as free for addDocumentImage.
                            // Without this line the slot could never be reused.
                            imgThumbPresExpression1.Source = null;
                            // Hidden keeps the button's layout space, so the thumbnails do not
                            // shift when one is removed.
                            btnPress1.Visibility = Visibility.Hidden;
                            break;
                        case 2:
                            var img2 = Convert.ToString(imgThumbPresExpression2.Source);
                            if (img2.Contains(apiURL))
                            {
                                var data = img2.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbPresExpression2.Source = null;
                            btnPress2.Visibility = Visibility.Hidden;
                            break;
                        case 3:
                            var img3 = Convert.ToString(imgThumbPresExpression3.Source);
                            if (img3.Contains(apiURL))
                            {
                                var data = img3.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbPresExpression3.Source = null;
                            btnPress3.Visibility = Visibility.Hidden;
                            break;
                        case 4:
                            var img4 = Convert.ToString(imgThumbPresExpression4.Source);
                            if (img4.Contains(apiURL))
                            {
                                var data = img4.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbPresExpression4.Source = null;
                            btnPress4.Visibility = Visibility.Hidden;
                            break;
                        case 5:
                            var img5 = Convert.ToString(imgThumbPresExpression5.Source);
                            if (img5.Contains(apiURL))
                            {
                                var data = img5.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbPresExpression5.Source = null;
                            btnPress5.Visibility = Visibility.Hidden;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /********************************* claim form Img Delete functionality *********************************/

        public void CancelClaimImage_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the prescription handler, this one clears the label and shows the dialog
            // outside the try block.
            lbluploadclaimErrorMessage.Content = "";
            MessageBoxResult result;


            result = MessageBox.Show(this._customMsz.delete_confirmation, "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                try
                {
                    // Uses the same Tag-to-slot mapping as the prescription handler: 1–5 select a
                    // slot and any other value does nothing.
                    int tagVal = Convert.ToInt32(((Button)sender).Tag);
                    switch (tagVal)
                    {
                        case 1:
                            var thumb1 = Convert.ToString(imgThumbClaimExpression1.Source);
                            // Queues the path into the same requestDeletedImg list the
                            // prescription handler uses. DeleteImage later sends all queued paths
                            // from both groups without telling them apart.
                            if (thumb1.Contains(apiURL))
                            {
                                var data = thumb1.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            // Clearing Source frees this slot for the next claim-form upload.
                            imgThumbClaimExpression1.Source = null;
                            cancelTCEImg1.Visibility = Visibility.Hidden;
                            break;
                        case 2:
                            var thumb2 = Convert.ToString(imgThumbClaimExpression2.Source);
                            if (thumb2.Contains(apiURL))
                            {
                                var data = thumb2.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbClaimExpression2.Source = null;
                            cancelTCEImg2.Visibility = Visibility.Hidden;
                            break;
                        case 3:
                            var thumb3 = Convert.ToString(imgThumbClaimExpression3.Source);
                            if (thumb3.Contains(apiURL))
                            {
                                var data = thumb3.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbClaimExpression3.Source = null;
                            cancelTCEImg3.Visibility = Visibility.Hidden;
                            break;
                        case 4:
                            var thumb4 = Convert.ToString(imgThumbClaimExpression4.Source);
                            if (thumb4.Contains(apiURL))
                            {
                                var data = thumb4.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbClaimExpression4.Source = null;
                            cancelTCEImg4.Visibility = Visibility.Hidden;
                            break;
                        case 5:
                            var thumb5 = Convert.ToString(imgThumbClaimExpression5.Source);
                            if (thumb5.Contains(apiURL))
                            {
                                var data = thumb5.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(data);
                            }
                            imgThumbClaimExpression5.Source = null;
                            cancelTCEImg5.Visibility = Visibility.Hidden;
                            break;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /************************************ Add prescription and claim form images *************************************/

        private void imgUploadPrescription_Click(object sender, RoutedEventArgs e)
        {
            // The thumbnail and button arrays are paired by position: the button at index i
            // removes the image at index i. Changing the order of one array without the other
            // would show the wrong remove button.
            addDocumentImage(new[] { imgThumbPresExpression1, imgThumbPresExpression2, imgThumbPresExpression3, imgThumbPresExpression4, imgThumbPresExpression5 },
                new[] { btnPress1, btnPress2, btnPress3, btnPress4, btnPress5 }, lbluploadPreErrorMessage);
        }

        private void imgUploadClaimForm_Click(object sender, RoutedEventArgs e)
        {
            // Gives the claim-form slots the same first-free-slot behaviour as the prescription
            // group, with its own error label.
            addDocumentImage(new[] { imgThumbClaimExpression1, imgThumbClaimExpression2, imgThumbClaimExpression3, imgThumbClaimExpression4, imgThumbClaimExpression5 },
                new[] { cancelTCEImg1, cancelTCEImg2, cancelTCEImg3, cancelTCEImg4, cancelTCEImg5 }, lbluploadclaimErrorMessage);
        }

        /// <summary>
        /// Puts an image chosen from the computer into the first free thumbnail and shows its remove button.
        /// </summary>
        private void addDocumentImage(Image[] thumbs, Button[] cancelButtons, Label errorMessage)
        {
            try
            {
                errorMessage.Content = "";
                // Finds the first slot with no image. Example: slots 1–3 are filled and slot 2 is
                // removed, so FindIndex returns 1 and the next picked image fills slot 2 before
                // slot 4.
                int free = Array.FindIndex(thumbs, x => x.Source == null);
                // A result of -1 means all five slots hold images. The method shows the limit
                // message and never opens the file picker.
                if (free == -1)
                {
                    errorMessage.Content = "You can add up to 5 images.";
                    return;
                }
                // An image with a null UriSource is treated as "nothing chosen", and the free slot
                // and its button stay as they were.
                BitmapImage image = _commonService.uploadImageFromLocal();
                if (image.UriSource != null)
                {
                    thumbs[free].Source = image;
                    // Showing the button here lets the user remove the image they just added.
                    cancelButtons[free].Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /************************************** Deleted image mathod ***************************************/

        public void DeleteImage(string imgPath)
        {
            try
            {
                // The count is read once before the loop, and each queued path becomes its own
                // request.
                int requestDeletedImgCount = requestDeletedImg.Count();
                for (int i = 0; i < requestDeletedImgCount; i++)
                {
                    reqdeleteClaimImage req = new reqdeleteClaimImage();
                    // Every request uses draftedId as the claim id, so paths queued while editing
                    // one claim are sent against that claim.
                    req.claim_id = Convert.ToString(draftedId);
                    req.image_path = Convert.ToString(requestDeletedImg[i]);
                    // Blank entries are skipped and send no request.
                    if (!string.IsNullOrWhiteSpace(req.image_path))
                    {
                        // The returned value is not read, and this method leaves requestDeletedImg
                        // unchanged.
                        var res = _service.DeleteClaimImageServices(req, _token);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /**************************************** Clear Form Data ************************************************/

        public void clearFormData()
        {
            cmbInsuranceCompany.SelectedItem = 0;
            // Only the patient text fields and the four combo boxes are reset to their first
            // entry. Thumbnails, city fields and requestDeletedImg keep their current values.
            txtPatientName.Text = string.Empty;
            txtPatientDob.Text = string.Empty;
            txtAddDoctorPhoneNumber.Text = string.Empty;
            cmbPatientGender.SelectedIndex = 0;
            cmbNamePrefix.SelectedIndex = 0;
            cmbInsuranceCompany.SelectedIndex = 0;
            cmbHospitalCountry.SelectedIndex = 0;
        }

        /*************************************** Bind prev Images ************************************************/

        public void BindImgaes(documents imageList)
        {
            try
            {
                // Both lists hold paths relative to apiURL. A null list throws at .Count, and the
                // catch below ends the method.
                var pres = imageList.prescription;
                var presCount = pres.Count;
                var claim = imageList.claim;
                var claimCount = claim.Count;
                if (presCount > 0)
                {
                    // The list index i fills slot i+1. The switch has cases 0–4 only, so with
                    // seven paths the first five are shown and the rest are ignored. Slots past
                    // the list's count keep whatever they held before.
                    for (int i = 0; i < presCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                btnPress1.Visibility = Visibility.Visible;
                                // Prefixes apiURL to build an absolute Uri. The remove handlers
                                // strip this same prefix to get back the path. An invalid Uri
                                // throws, which stops filling the remaining slots.
                                imgThumbPresExpression1.Source = new BitmapImage(new Uri(apiURL + pres[i]));
                                break;
                            case 1:
                                btnPress2.Visibility = Visibility.Visible;
                                imgThumbPresExpression2.Source = new BitmapImage(new Uri(apiURL + pres[i]));
                                break;
                            case 2:
                                btnPress3.Visibility = Visibility.Visible;
                                imgThumbPresExpression3.Source = new BitmapImage(new Uri(apiURL + pres[i]));
                                break;
                            case 3:
                                btnPress4.Visibility = Visibility.Visible;
                                imgThumbPresExpression4.Source = new BitmapImage(new Uri(apiURL + pres[i]));
                                break;
                            case 4:
                                btnPress5.Visibility = Visibility.Visible;
                                imgThumbPresExpression5.Source = new BitmapImage(new Uri(apiURL + pres[i]));
                                break;
                        }
                    }
                }

                // The claim-form list fills the second group the same way, one slot per index up
                // to five.
                if (claimCount > 0)
                {
                    for (int i = 0; i < claimCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                cancelTCEImg1.Visibility = Visibility.Visible;
                                imgThumbClaimExpression1.Source = new BitmapImage(new Uri(apiURL + claim[i]));
                                break;

                            case 1:
                                cancelTCEImg2.Visibility = Visibility.Visible;
                                imgThumbClaimExpression2.Source = new BitmapImage(new Uri(apiURL + claim[i]));
                                break;

                            case 2:
                                cancelTCEImg3.Visibility = Visibility.Visible;
                                imgThumbClaimExpression3.Source = new BitmapImage(new Uri(apiURL + claim[i]));
                                break;

                            case 3:
                                cancelTCEImg4.Visibility = Visibility.Visible;
                                imgThumbClaimExpression4.Source = new BitmapImage(new Uri(apiURL + claim[i]));
                                break;

                            case 4:
                                cancelTCEImg5.Visibility = Visibility.Visible;
                                imgThumbClaimExpression5.Source = new BitmapImage(new Uri(apiURL + claim[i]));
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Deleting the last digit moves focus back to the third box. Any other text moves focus to
        /// the verify button.
        /// </summary>
        private void txtOtp4_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Trim makes a box that holds only a space count as empty.
                if (txtOtp4.Text.Trim().Length == 0)
                    txtOtp3.Focus();
                else
                {
                    btnVerifyOTP.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void txtOtp1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // One character moves focus forward. When the first box is emptied, focus jumps to
                // the fourth box only if that box still holds a digit.
                if (txtOtp1.Text.Trim().Length == 1)
                    txtOtp2.Focus();
                else if (txtOtp1.Text.Trim().Length == 0)
                {
                    if (txtOtp4.Text.Trim().Length == 1)
                        txtOtp4.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void txtOtp2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Moves forward on one character and back to the first box when emptied. Other
                // lengths leave focus where it is.
                if (txtOtp2.Text.Trim().Length == 1)
                    txtOtp3.Focus();
                else if (txtOtp2.Text.Trim().Length == 0)
                    txtOtp1.Focus();
            }
            catch (Exception ex)
            {
            }
        }
        private void txtOtp3_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Uses the same forward and back rule as the second box, here between the second
                // and fourth boxes.
                if (txtOtp3.Text.Trim().Length == 1)
                    txtOtp4.Focus();
                else if (txtOtp3.Text.Trim().Length == 0)
                    txtOtp2.Focus();
            }
            catch (Exception ex)
            {
            }
        }
        private async void txtDoctorCity_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // listBoxDoctorCity_SelectionChanged sets the flag just before it writes the
                // picked name. The flag skips that one programmatic change and is then reset, so
                // the user's next edit starts a search again.
                if (_isDoctorCitySearch == false)
                {
                    TASearchDoctorCity.TextChanged();
                }
                else
                {
                    _isDoctorCitySearch = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void TASearchDoctorCity_Idled(object sender, EventArgs e)
        {
            // Runs the search through the Dispatcher because it reads the text box and combo box
            // and writes the list and error text.
            Dispatcher.Invoke((Action)(() =>
            {
                searchDoctorCity();
            }));
        }
        private async void searchDoctorCity()
        {
            try
            {
                doctorError.Text = string.Empty;
                // A country is required because its code and id are sent with the search.
                // SelectedIndex is also used as the index into _countries, so the combo box items
                // must be in the same order as _countries.
                if (cmbCountry.SelectedIndex > -1)
                {
                    // At least three non-space characters are needed. For example "ab" sends no
                    // request and empties the suggestions, while "abc" sends one.
                    if (txtDoctorCity.Text.Trim().Length > 2)
                    {
                        string country_code = _countries[cmbCountry.SelectedIndex].country_code;
                        string country_id = Convert.ToString(_countries[cmbCountry.SelectedIndex].id);
                        // Sends the untrimmed text, even though the length check above used the
                        // trimmed text.
                        doctorCities = await _accountservice.GetSearchCities(txtDoctorCity.Text, country_code, country_id);
                        listBoxDoctorCity.ItemsSource = doctorCities.body;
                        // A null body means no match. The list is bound to null, which shows
                        // nothing, and a message appears under the field.
                        if (doctorCities.body == null)
                        {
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
                    // Without a country selected, the user gets a modal error and no search runs.
                    MessageBox.Show(Application.Current.MainWindow, this._customMsz.select_country, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void listBoxDoctorCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing ItemsSource below can raise this event again with no selection. This
                // null check makes that second call do nothing.
                if (listBoxDoctorCity.SelectedItem != null)
                {
                    Cities cit = (Cities)listBoxDoctorCity.SelectedItems[0];
                    // Set before Text changes, so txtDoctorCity_TextChanged does not search again
                    // for the name just picked.
                    _isDoctorCitySearch = true;
                    txtDoctorCity.Text = Convert.ToString(cit.name);
                    listBoxDoctorCity.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void txtClinicCity_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same one-shot suppression as the doctor field, using _isClinicCitySearch.
                if (_isClinicCitySearch == false)
                {
                    TASearchClinicCity.TextChanged();
                }
                else
                {
                    _isClinicCitySearch = false;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void TASearchClinicCity_Idled(object sender, EventArgs e)
        {
            // Runs SearchClinicCity through the Dispatcher because it touches clinic controls.
            Dispatcher.Invoke((Action)(() =>
            {
                SearchClinicCity();
            }));
        }
        private async void SearchClinicCity()
        {
            // The error label is cleared before the try block. Unlike the doctor search, a
            // successful result does not clear it again afterwards.
            hospitalError.Content = string.Empty;
            try
            {
                // Uses the hospital country combo box as the index into _countries, so that box
                // must be in the same order as _countries.
                if (cmbHospitalCountry.SelectedIndex > -1)
                {
                    if (txtClinicCity.Text.Trim().Length > 2)
                    {
                        string country_code = _countries[cmbHospitalCountry.SelectedIndex].country_code;
                        string country_id = Convert.ToString(_countries[cmbHospitalCountry.SelectedIndex].id);
                        clinicCities = await _accountservice.GetSearchCities(txtClinicCity.Text, country_code, country_id);
                        listBoxClinicCity.ItemsSource = clinicCities.body;
                        if (clinicCities.body == null)
                        {
                            hospitalError.Content = "No city found.";
                        }
                    }
                    else
                        listBoxClinicCity.ItemsSource = "";
                }
                else
                {
                    // Without a country, this search shows the error inline and empties the typed
                    // city, where the doctor search shows a dialog instead.
                    hospitalError.Content = "Please select country";
                    txtClinicCity.Text = "";
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void listBoxClinicCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxClinicCity.SelectedItem != null)
                {
                    Cities cit = (Cities)listBoxClinicCity.SelectedItems[0];
                    // Set before writing the name, so the programmatic text change does not search
                    // again.
                    _isClinicCitySearch = true;
                    txtClinicCity.Text = Convert.ToString(cit.name);
                    listBoxClinicCity.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /************************************ Save as template or submit the claim ***************************************/

        private void saveClaimLocally_Click(object sender, RoutedEventArgs e)
        {
            // Type 1 saves a draft.
            saveClaim(1);
        }

        private void saveClaimOnLive_Click(object sender, RoutedEventArgs e)
        {
            // Type 2 submits the claim to the insurer.
            saveClaim(2);
        }

        public async void saveClaim(int type)
        {
            reqClaimUploadPrescription req = new reqClaimUploadPrescription();

            try
            {
                // Any type other than 1 goes down the submit path. Both paths dim the grid, show
                // the loader and disable their own button. Their RunWorkerCompleted handlers undo
                // those changes.
                if (type == 1)
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    btnSaveClaimDraft.IsEnabled = false;

                    // Each save creates a new worker and stores it in the shared backgroundWorker
                    // field, replacing the reference held by any earlier worker.
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.draftClaimWorker_ProgressChanged);
                    backgroundWorker.DoWork += new DoWorkEventHandler(this.draftClaimWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.draftClaimWorker_RunWorkerCompleted);
                    backgroundWorker.RunWorkerAsync();
                }
                else
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    saveClaimOnLive.IsEnabled = false;

                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.saveClaimWorker_ProgressChanged);
                    backgroundWorker.DoWork += new DoWorkEventHandler(this.saveClaimWorker_DoWork);
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.saveClaimWorker_RunWorkerCompleted);
                    backgroundWorker.RunWorkerAsync();
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each step that reads controls or page fields goes through
        /// Dispatcher.Invoke.
        /// </summary>
        private void saveClaimWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqClaimUploadPrescription req = new reqClaimUploadPrescription();
                resClaimUploadPrescription res = new resClaimUploadPrescription();

                // draftedId and type_id are read on the UI thread and copied into the request.
                Dispatcher.Invoke((Action)(() =>
                {
                    req.claim_id = Convert.ToString(draftedId);
                    req.submit_type = 2;
                    req.type_id = type_id;
                }), System.Windows.Threading.DispatcherPriority.Background);
                // With a Func<Task>, Invoke returns the lambda's task. Wait() blocks the worker
                // until the claim-form list is assigned, before the prescription list is
                // requested.
                Dispatcher.Invoke((Func<Task>)(async () =>
                {
                    req.claim_arr = await getClaimFormImages();
                }), System.Windows.Threading.DispatcherPriority.Background).Wait();
                Dispatcher.Invoke((Func<Task>)(async () =>
                {
                    req.prescription_arr = await getPrescriptionImages();
                }), System.Windows.Threading.DispatcherPriority.Background).Wait();
                // With an async Action, Invoke returns once the lambda reaches its first await.
                // The upload and its result handling then finish on the UI thread, after DoWork
                // has returned and RunWorkerCompleted has run.
                Dispatcher.Invoke((Action)(async () =>
                {
                    // Both image groups must be non-empty unless type_id is "2". For example, with
                    // claim-form images but no prescription and type_id "1", only the info toast
                    // appears and nothing is uploaded.
                    if ((req.claim_arr.Count == 0 || req.prescription_arr.Count == 0) && type_id != "2")
                    {
                        notifier.ShowInformation("Please upload documents.", options);
                    }
                    else
                    {
                        res = await _service.uploadPrescriptionApiService(req, _token);
                        if (res != null)
                        {
                            // A non-blank final_claim_id counts as success: the page goes back to
                            // the patient-info panel, the form is cleared, and it opens ViewClaim
                            // in mode 1 for that id.
                            if (!string.IsNullOrWhiteSpace(res.final_claim_id))
                            {
                                stackPanelPatientInfo.Visibility = Visibility.Visible;
                                stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                                stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                                stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
                                clearFormData();
                                try
                                {
                                    // Wrapped in its own try so a failing toast cannot stop the
                                    // navigation that follows.
                                    notifier.ShowSuccess("Claim Sent to Insurance Successfully", options);
                                }
                                catch (Exception ex) { }
                                NavigationService.Navigate(new ViewClaim(_token, _resUserData, 1, res.final_claim_id));
                            }
                            else
                            {
                                // When no id comes back, the server's first message is shown. This
                                // throws if messages is empty.
                                MessageBox.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            MessageBox.Show(this._customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
            }
        }

        private void saveClaimWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Restores the page after the submit worker ends. The submit button is enabled again here
        /// and nowhere else in this file.
        /// </summary>
        private void saveClaimWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            saveClaimOnLive.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        private async void draftClaimWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Sends the deletions queued by the remove handlers for draftedId before the
                // current images are uploaded. The submit path in this file does not call
                // DeleteImage.
                Dispatcher.Invoke((Action)(async () =>
                {
                    DeleteImage("");
                }), System.Windows.Threading.DispatcherPriority.Background);
                resClaimUploadPrescription res = new resClaimUploadPrescription();
                reqClaimUploadPrescription req = new reqClaimUploadPrescription();

                Dispatcher.Invoke((Action)(() =>
                {
                    req.claim_id = Convert.ToString(draftedId);
                    // submit_type 1 marks the upload as a draft and reuses draftedId as its claim
                    // id.
                    req.submit_type = 1;
                }), System.Windows.Threading.DispatcherPriority.Background);
                // Because this handler is async void, the worker treats its work as finished at
                // the first await that does not complete at once. The rest of the method then runs
                // after draftClaimWorker_RunWorkerCompleted.
                await Dispatcher.Invoke((Func<Task>)(async () =>
                {
                    req.claim_arr = await getClaimFormImages();
                }), System.Windows.Threading.DispatcherPriority.Background);
                await Dispatcher.Invoke((Func<Task>)(async () =>
                {
                    req.prescription_arr = await getPrescriptionImages();
                }), System.Windows.Threading.DispatcherPriority.Background);
                // The upload call is awaited outside any Dispatcher call. The result is then
                // handled on the UI thread below.
                var response = await _service.uploadPrescriptionApiService(req, _token);
                res = response;

                Dispatcher.Invoke((Action)(() =>
                {
                    if (res != null)
                    {
                        // A non-blank drafted_claim_id means the draft was saved.
                        if (!string.IsNullOrWhiteSpace(res.drafted_claim_id))
                        {
                            stackPanelPatientInfo.Visibility = Visibility.Visible;
                            stackPanelMedicalInfo.Visibility = Visibility.Hidden;
                            stackPanelVerifyPatientInfo.Visibility = Visibility.Hidden;
                            stackPanelUploadPrescriptionInfo.Visibility = Visibility.Hidden;
                            clearFormData();
                            mainGrid.Opacity = 0.3;
                            loader.Visibility = Visibility.Visible;
                            try
                            {
                                notifier.ShowSuccess("Insurance Claim saved to template successfully", options);
                            }
                            catch (Exception ex) { }
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() => {
                            }), System.Windows.Threading.DispatcherPriority.Background);
                            // Opens ViewClaim in mode 2 using req.claim_id (the draftedId value)
                            // rather than the drafted_claim_id returned by the server.
                            NavigationService.Navigate(new ViewClaim(_token, _resUserData, 2, req.claim_id));
                            mainGrid.Opacity = 1;
                            loader.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            MessageBox.Show(Convert.ToString(res.messages[0]), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            // When the first message equals the auth error text, the main window
                            // is opened after the error dialog closes.
                            if(res.messages[0] == _customMessages.authError)
                            {
                                _common.openMainWindow();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(this._customMsz.somthing_went_wrong, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
            }
        }

        private void draftClaimWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Restores the page and enables the draft button again after the draft worker ends.
        /// </summary>
        private void draftClaimWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnSaveClaimDraft.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Starts a worker that copies _updatesForMedList into SQLite. No await is reached, so the
        /// returned task completes once the worker has started.
        /// </summary>
        public async Task updatePriceOnLocalDb()
        {
            this.backgroundWorker = new BackgroundWorker();
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.updateDataIntoLocalDB_ProgressChanged);
            backgroundWorker.DoWork += new DoWorkEventHandler(this.updateDataIntoLocalDB_DoWork);
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.updateDataIntoLocalDB_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }
		
		
        private async void updateDataIntoLocalDB_DoWork(object sender, DoWorkEventArgs e)
        {
            // The task is not awaited. getMedicineListDataFromDataBase contains no await, so it
            // still runs to the end on the worker thread before this handler returns.
            getMedicineListDataFromDataBase();
        }

        private void updateDataIntoLocalDB_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void updateDataIntoLocalDB_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
		
	    public async Task getMedicineListDataFromDataBase()
        {
            List<addMeedicineList> lstData = new List<addMeedicineList>();
            // Takes the pending list and sets the field to null, so each batch is applied once. A
            // null list makes foreach throw inside the try, and nothing is written.
            lstData = _updatesForMedList;
            _updatesForMedList = null;
            using (var db = new SQLiteDBContext())
            {
                try
                {
                    foreach (addMeedicineList _drugs in lstData)
                    {
                        // Counts local rows that share both drug_id and insurance_company_id.
                        // Together these two values identify a drug entry here.
                        int drugs = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).ToList().Count();

                        if (drugs > 0)
                        {
                            int t = 0;
                            // Removes the matching rows one at a time, saving after each. With two
                            // duplicates the loop runs twice and no matching row is left.
                            while (t < drugs)
                            {
                                Drugs _localDrug = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).FirstOrDefault();
                                db.Drugs.Remove(_localDrug);
                                db.SaveChanges();
                                t++;
                            }
                        }
                        // Inserts a fresh row from the incoming data with the current user's id,
                        // so each pair ends with exactly one row. Since each drug is saved on its
                        // own, an exception partway leaves the earlier drugs already updated.
                        Drugs drgs = new Drugs()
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
                        db.Drugs.Add(drgs);
                        db.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /************************************ Sync the local medicine list ***************************************/

        private async void sync_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                // Asks the database service to sync the drug list for this user while the page is
                // dimmed.
                resMedicineList res = await _dbServices.SyncDrugsList(_token, _resUserData.id);
                // A blank message means success and shows a toast. The auth error reopens the main
                // window. Any other message shows nothing.
                if (string.IsNullOrWhiteSpace(res.message))
                {
                    notifier.ShowSuccess("Medicine list updated", options);
                }
                else if (res.message == _customMessages.authError)
                {
                    _common.openMainWindow();
                }
            }
            catch (Exception ex)
            {
            }
            // Runs after the try/catch, so the loader is hidden and the grid restored even when
            // the sync throws.
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
        }
    }
}
