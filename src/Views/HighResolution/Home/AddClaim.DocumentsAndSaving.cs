/*
 * Manages the documents and saving part of the add-claim page: five prescription image slots, five
 * claim-form image slots, a four-box OTP entry, two city search boxes, draft and submit of the
 * claim, and the refresh of local medicine rows. Images reach a slot either from the server
 * through BindImgaes, with apiURL put in front of the path, or from a local file through
 * AddDocumentImage. Removing a server image queues its path in requestDeletedImg, and DeleteImage
 * sends those paths when a draft is saved. Saving runs on a BackgroundWorker kept in the shared
 * backgroundWorker field; its DoWork reaches controls only through Dispatcher.Invoke and waits on
 * each dispatched task, so both image lists exist before the upload. The try blocks here discard
 * any exception, so a failure stops a handler partway and leaves the screen as it was at that
 * point.
 */
using System.Linq;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// AddClaim.xaml により生成された InitializeComponent のための部分クラス定義を行います。
    /// </summary>
    public partial class AddClaim : System.Windows.Controls.Page
    {
        /// <summary>
        /// Called when delete uploaded images of insurance claim expression.
        /// </summary>

        // Cancel Pres Image
        public void CancelPresImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Removing an image frees a slot, so any earlier upload error such as the
                // five-image limit no longer applies and is cleared first.
                lbluploadPreErrorMessage.Content = "";

                var answer = System.Windows.MessageBox.Show(this._customMsz.delete_confirmation, "Delete Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (answer == System.Windows.MessageBoxResult.Yes)
                {
                    // The Tag of the pressed cancel button, 1 to 5, picks the slot; any other tag
                    // matches no case and nothing is cleared. If the sender is not a Button, the
                    // cast gives null, and the exception it raises is caught here.
                    int tag = System.Convert.ToInt32((sender as System.Windows.Controls.Button).Tag);

                    switch (tag)
                    {
                        case 1:
                            string imgSource = System.Convert.ToString(imgThumbPresExpression1.Source);
                            // Only images bound by BindImgaes have sources built as apiURL + path,
                            // so only they contain apiURL. Removing apiURL gives the server path
                            // back, and it is queued for DeleteImage. For example, a source of
                            // apiURL + "p/1.jpg" queues "p/1.jpg". A file picked locally is not
                            // queued, and a null Source becomes an empty string through
                            // Convert.ToString and is skipped too.
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            // A null Source is what marks the slot as free for AddDocumentImage,
                            // and the slot's cancel button stays hidden until the slot is filled
                            // again.
                            imgThumbPresExpression1.Source = null;
                            btnPress1.Visibility = System.Windows.Visibility.Collapsed;
                            break;

                        // Cases 2 to 5 repeat the same three steps, each with its own thumbnail
                        // and cancel button.
                        case 2:
                            imgSource = System.Convert.ToString(imgThumbPresExpression2.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbPresExpression2.Source = null;
                            btnPress2.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 3:
                            imgSource = System.Convert.ToString(imgThumbPresExpression3.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbPresExpression3.Source = null;
                            btnPress3.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 4:
                            imgSource = System.Convert.ToString(imgThumbPresExpression4.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbPresExpression4.Source = null;
                            btnPress4.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 5:
                            imgSource = System.Convert.ToString(imgThumbPresExpression5.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbPresExpression5.Source = null;
                            btnPress5.Visibility = System.Windows.Visibility.Collapsed;
                            break;

                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        // Cancel Claim Image
        public void CancelClaimImage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Works like CancelPresImage_Click but on the claim-form slots; here only the steps
            // after the user answers Yes are inside the try.
            lbluploadclaimErrorMessage.Content = "";
            var answer = System.Windows.MessageBox.Show(this._customMsz.delete_confirmation, "Delete Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            if (answer == System.Windows.MessageBoxResult.Yes)
            {
                try
                {
                    // Tag 1 to 5 selects the claim slot; other values clear nothing.
                    int tag = System.Convert.ToInt32((sender as System.Windows.Controls.Button).Tag);
                    switch (tag)
                    {
                        case 1:
                            string imgSource = System.Convert.ToString(imgThumbClaimExpression1.Source);
                            // Same rule as for prescriptions: only a source that holds apiURL came
                            // from the server, and its path is queued for deletion when the draft
                            // is saved.
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            // Clearing Source frees this slot for the next file picked with
                            // imgUploadClaimForm_Click.
                            imgThumbClaimExpression1.Source = null;
                            cancelTCEImg1.Visibility = System.Windows.Visibility.Collapsed;
                            break;

                        case 2:
                            imgSource = System.Convert.ToString(imgThumbClaimExpression2.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbClaimExpression2.Source = null;
                            cancelTCEImg2.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 3:
                            imgSource = System.Convert.ToString(imgThumbClaimExpression3.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbClaimExpression3.Source = null;
                            cancelTCEImg3.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 4:
                            imgSource = System.Convert.ToString(imgThumbClaimExpression4.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbClaimExpression4.Source = null;
                            cancelTCEImg4.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 5:
                            imgSource = System.Convert.ToString(imgThumbClaimExpression5.Source);
                            if (imgSource.Contains(apiURL))
                            {
                                string deleteImageId = imgSource.Replace(apiURL, string.Empty);
                                requestDeletedImg.Add(deleteImageId);
                            }
                            imgThumbClaimExpression5.Source = null;
                            cancelTCEImg5.Visibility = System.Windows.Visibility.Collapsed;
                            break;

                    }
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Called when delete images.
        /// </summary>

        public void DeleteImage(string imgPath)
        {
            try
            {
                // The count is read once before the loop. Each queued path becomes one delete
                // request tied to the current draftedId.
                int count = System.Linq.Enumerable.Count<string>(requestDeletedImg);
                for (int i = 0; i < count; i++)
                {


                    SelsaVel.Models.Home.reqdeleteClaimImage req = new SelsaVel.Models.Home.reqdeleteClaimImage();

                    req.claim_id = System.Convert.ToString(this.draftedId);
                    req.image_path = System.Convert.ToString(requestDeletedImg[i]);

                    // Blank entries are skipped, so an empty path never reaches the service.
                    if (!string.IsNullOrWhiteSpace(req.image_path))
                    {
                        // The request is started but not awaited. The loop moves straight on to
                        // the next path, and this catch never sees the outcome or errors of the
                        // call.
                        var task = this._service.DeleteClaimImageServices(req, this._token);
                    }
                }

            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when delete data from screen.
        /// </summary>


        public void clearFormData()
        {
            // Puts the patient fields back to empty and the combo boxes back to their first item.
            // Image slots and OTP boxes are not touched here.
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
        /// Called when we bind prescription and insurance claim expression images.
        /// </summary>
        public void BindImgaes(SelsaVel.Models.Home.documents imageList)
        {
            try
            {
                // Both lists are read and counted before anything is bound. If either one is null,
                // the exception is raised here and no slot is filled.
                System.Collections.Generic.List<string> prescription = imageList.prescription;
                int presLength = prescription.Count;

                System.Collections.Generic.List<string> claim = imageList.claim;
                int claimLength = claim.Count;

                if (presLength > 0)
                {
                    // Slots are filled in list order, and the switch covers only j from 0 to 4.
                    // For example, seven paths fill slots 1 to 5 and the last two are not shown.
                    for (int j = 0; j < presLength; j++)
                    {
                        switch (j)
                        {
                            case 0:
                                btnPress1.Visibility = System.Windows.Visibility.Visible;
                                // The apiURL prefix is what the cancel handlers check to tell a
                                // server image from a local file and to recover its path.
                                imgThumbPresExpression1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + prescription[j]));
                                break;
                            case 1:
                                btnPress2.Visibility = System.Windows.Visibility.Visible;
                                imgThumbPresExpression2.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + prescription[j]));
                                break;
                            case 2:
                                btnPress3.Visibility = System.Windows.Visibility.Visible;
                                imgThumbPresExpression3.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + prescription[j]));
                                break;
                            case 3:
                                btnPress4.Visibility = System.Windows.Visibility.Visible;
                                imgThumbPresExpression4.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + prescription[j]));
                                break;
                            case 4:
                                btnPress5.Visibility = System.Windows.Visibility.Visible;
                                imgThumbPresExpression5.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + prescription[j]));
                                break;
                        }
                    }
                }

                if (claimLength > 0)
                {
                    // Claim paths follow the same rule: they fill the five claim slots in order,
                    // and any entry past the fifth is left out.
                    for (int j = 0; j < claimLength; j++)
                    {
                        switch (j)
                        {
                            case 0:
                                cancelTCEImg1.Visibility = System.Windows.Visibility.Visible;
                                imgThumbClaimExpression1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + claim[j]));
                                break;
                            case 1:
                                cancelTCEImg2.Visibility = System.Windows.Visibility.Visible;
                                imgThumbClaimExpression2.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + claim[j]));
                                break;
                            case 2:
                                cancelTCEImg3.Visibility = System.Windows.Visibility.Visible;
                                imgThumbClaimExpression3.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + claim[j]));
                                break;
                            case 3:
                                cancelTCEImg4.Visibility = System.Windows.Visibility.Visible;
                                imgThumbClaimExpression4.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + claim[j]));
                                break;
                            case 4:
                                cancelTCEImg5.Visibility = System.Windows.Visibility.Visible;
                                imgThumbClaimExpression5.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(apiURL + claim[j]));
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when OTP has been written.
        /// </summary>
        
        // OTP 4
        private void txtOtp4_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Clearing the last box sends focus back to box 3. Any other content sends it on
                // to the verify button.
                if (txtOtp4.Text.Trim().Length == 0)
                    txtOtp3.Focus();
                else
                {
                    btnVerifyOTP.Focus();
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        // OTP 1

        private void txtOtp1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Box 1 moves on only when it holds exactly one character. When it is emptied,
                // focus jumps to box 4 only if box 4 holds one character. Trim makes a box with
                // only spaces count as empty, and two or more characters leave focus where it is.
                if (txtOtp1.Text.Trim().Length == 1)
                    txtOtp2.Focus();
                else if (txtOtp1.Text.Trim().Length == 0)
                {
                    if (txtOtp4.Text.Trim().Length == 1)
                        txtOtp4.Focus();
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        // OTP 2
        private void txtOtp2_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Box 2 moves forward to box 3 on one character and back to box 1 when emptied.
                if (txtOtp2.Text.Trim().Length == 1)
                    txtOtp3.Focus();
                else if (txtOtp2.Text.Trim().Length == 0)
                    txtOtp1.Focus();
            }
            catch (System.Exception ex)
            {

            }
        }

        //   OTP 3 

        private void txtOtp3_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Box 3 moves forward to box 4 on one character and back to box 2 when emptied.
                if (txtOtp3.Text.Trim().Length == 1)
                    txtOtp4.Focus();
                else if (txtOtp3.Text.Trim().Length == 0)
                    txtOtp2.Focus();
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when search txtDoctorCity.
        /// </summary>
        private async void txtDoctorCity_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // listBoxDoctorCity_SelectionChanged sets this flag just before it writes the
                // chosen city name. That write raises this event, which skips the search once and
                // resets the flag, so the next edit by the user searches again.
                if (!this._isDoctorCitySearch)
                {
                    // The search is not started here. The change is passed to TASearchDoctorCity,
                    // and the lookup itself runs from TASearchDoctorCity_Idled.
                    this.TASearchDoctorCity.TextChanged();
                }
                else
                {
                    this._isDoctorCitySearch = false;
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        private void TASearchDoctorCity_Idled(object sender, System.EventArgs e)
        {
            // searchDoctorCity reads and writes controls, so it is run on the UI thread. Because
            // it is async void, Invoke returns at its first await and does not wait for the
            // results.
            this.Dispatcher.Invoke(() =>
            {
                searchDoctorCity();
            });
        }

        private async void searchDoctorCity()
        {
            try
            {
                doctorError.Text = string.Empty;
                // A country must be chosen first, because the city lookup needs that country's
                // code and id.
                if (cmbCountry.SelectedIndex > -1)
                {
                    // At least three non-space characters are needed. For example, "Ro" sends no
                    // request and empties the list, while "Rom" searches. The text is sent as
                    // typed, without trimming.
                    if (txtDoctorCity.Text.Trim().Length > 2)
                    {
                        // _countries is indexed with the combo box's SelectedIndex, so both must
                        // list the countries in the same order.
                        string country_code = this._countries[cmbCountry.SelectedIndex].country_code;
                        string country_id = System.Convert.ToString(this._countries[cmbCountry.SelectedIndex].id);
                        this.doctorCities = await this._accountservice.GetSearchCities(txtDoctorCity.Text, country_code, country_id);

                        // The list is bound before the null check. A null body therefore leaves an
                        // empty list together with the "No city found." text.
                        listBoxDoctorCity.ItemsSource = this.doctorCities.body;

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
                    // With no country chosen, the user only sees a message box, and the typed text
                    // stays as it is.
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, _customMsz.select_country, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when selection change firectly from search txtDoctorCity.
        /// </summary>
        private void listBoxDoctorCity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing ItemsSource below drops the selection, which can raise this event again
                // with nothing selected. This check ignores that second call.
                if (listBoxDoctorCity.SelectedItem != null)
                {
                    // The items are the Cities objects bound from the search result body, and only
                    // the first selected one is used.
                    SelsaVel.Models.Accounts.Cities city = (SelsaVel.Models.Accounts.Cities)listBoxDoctorCity.SelectedItems[0];
                    // The flag is set before the text is written, so the TextChanged handler does
                    // not start a new search for the name just picked.
                    this._isDoctorCitySearch = true;
                    txtDoctorCity.Text = System.Convert.ToString(city.name);
                    // An empty string used as ItemsSource is an empty sequence of characters, so
                    // the suggestion list shows nothing.
                    listBoxDoctorCity.ItemsSource = "";
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when search txtClinicCity.
        /// </summary>
        private async void txtClinicCity_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Same one-shot suppression as for the doctor city, using _isClinicCitySearch,
                // which listBoxClinicCity_SelectionChanged sets.
                if (!this._isClinicCitySearch)
                {
                    this.TASearchClinicCity.TextChanged();
                }
                else
                {
                    this._isClinicCitySearch = false;
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        private void TASearchClinicCity_Idled(object sender, System.EventArgs e)
        {
            // Runs SearchClinicCity on the UI thread. Invoke returns at that method's first await.
            this.Dispatcher.Invoke(() =>
            {
                SearchClinicCity();
            });
        }
        private async void SearchClinicCity()
        {
            // The error is cleared before each search and outside the try. A later successful
            // result does not touch it, so this reset is what removes an old "No city found.".
            hospitalError.Content = string.Empty;
            try
            {
                // The hospital country combo indexes the same _countries list as the doctor search
                // does.
                if (cmbHospitalCountry.SelectedIndex > -1)
                {
                    // Same three-character minimum as the doctor city search; shorter text empties
                    // the suggestion list.
                    if (txtClinicCity.Text.Trim().Length > 2)
                    {
                        string country_code = this._countries[cmbHospitalCountry.SelectedIndex].country_code;
                        string country_id = System.Convert.ToString(this._countries[cmbHospitalCountry.SelectedIndex].id);
                        this.clinicCities = await this._accountservice.GetSearchCities(txtClinicCity.Text, country_code, country_id);
                        listBoxClinicCity.ItemsSource = this.clinicCities.body;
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
                    // With no hospital country chosen, the error goes to the label and the text is
                    // wiped. Wiping it raises txtClinicCity_TextChanged again, which passes the
                    // empty text to TASearchClinicCity.
                    hospitalError.Content = "Please select country";
                    txtClinicCity.Text = "";

                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Called when selection change firectly from search txtClinicCity.
        /// </summary>
        private void listBoxClinicCity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxClinicCity.SelectedItem != null)
                {
                    // The first selected Cities item supplies the name written into txtClinicCity.
                    SelsaVel.Models.Accounts.Cities city = (SelsaVel.Models.Accounts.Cities)listBoxClinicCity.SelectedItems[0];
                    // Set before the text change so that this write does not start another search.
                    this._isClinicCitySearch = true;
                    txtClinicCity.Text = System.Convert.ToString(city.name);
                    // Hides the suggestions; the null check above ignores the selection change
                    // this can raise.
                    listBoxClinicCity.ItemsSource = "";
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Called when a prescription or claim form image is chosen: it takes the first of the five free places.
        /// </summary>
        private void imgUploadPrescription_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both arrays list the five slots in order, and each cancel button sits at the same
            // index as its thumbnail. AddDocumentImage relies on this pairing.
            AddDocumentImage(new[] { imgThumbPresExpression1, imgThumbPresExpression2, imgThumbPresExpression3, imgThumbPresExpression4, imgThumbPresExpression5 },
                new[] { btnPress1, btnPress2, btnPress3, btnPress4, btnPress5 }, lbluploadPreErrorMessage);
        }

        private void imgUploadClaimForm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Claim-form slots and their cancel buttons, paired by index in the same way as the
            // prescription slots.
            AddDocumentImage(new[] { imgThumbClaimExpression1, imgThumbClaimExpression2, imgThumbClaimExpression3, imgThumbClaimExpression4, imgThumbClaimExpression5 },
                new[] { cancelTCEImg1, cancelTCEImg2, cancelTCEImg3, cancelTCEImg4, cancelTCEImg5 }, lbluploadclaimErrorMessage);
        }

        private void AddDocumentImage(System.Windows.Controls.Image[] thumbs, System.Windows.Controls.Button[] cancelButtons, System.Windows.Controls.Label errorMessage)
        {
            try
            {
                errorMessage.Content = "";
                // Picks the first slot with no image. For example, if slots 1 and 3 are filled and
                // slot 2 was cleared, index 1 (slot 2) is used. The result is -1 when all five
                // slots hold an image.
                int free = System.Array.FindIndex(thumbs, x => x.Source == null);
                if (free < 0)
                {
                    // The limit is checked before the dialog opens, so a full set of slots never
                    // shows the file picker.
                    errorMessage.Content = "You can upload 5 images at the most.";
                    return;
                }
                Microsoft.Win32.OpenFileDialog openFiledlg = new Microsoft.Win32.OpenFileDialog();
                openFiledlg.Filter = "Image files (*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png|All Files (*.*)|*.*";
                if (openFiledlg.ShowDialog() == true)
                {
                    // The source is a local file URI with no apiURL in it, so cancelling this
                    // image never queues a server delete.
                    thumbs[free].Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(openFiledlg.FileName));
                    // Showing the button at the same index lets the user remove exactly this
                    // image.
                    cancelButtons[free].Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private void saveClaimLocally_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Type 1 saves the claim as a draft.
            saveClaim(1);
        }

        private void saveClaimOnLive_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Type 2 submits the claim; saveClaim treats any value other than 1 as a submit.
            saveClaim(2);
        }

        /// <summary>
        /// Called when the local medicine list is brought up to date from the live database.
        /// </summary>
        private async void sync_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The page is dimmed and the loader shown before the await. Both are restored after
            // the try/catch, so they come back whether the sync succeeds or throws.
            mainGrid.Opacity = 0.3;
            loader.Visibility = System.Windows.Visibility.Visible;
            try
            {
                // The sync call is given the session token and the logged-in user's id.
                SelsaVel.Models.Database.resMedicineList list = await this._dbServices.SyncDrugsList(this._token, this._resUserData.id);
                // A blank message means success. An auth error sends the user back through
                // openMainWindow, and any other message shows nothing.
                if (string.IsNullOrWhiteSpace(list.message))
                {
                    ToastNotifications.Messages.SuccessExtensions.ShowSuccess(notifier, "Medicine list updated", options);
                }
                else if (list.message == _customMessages.authError)
                {
                    this._common.openMainWindow();
                }
            }
            catch (System.Exception ex)
            {
            }
            // Reached on every path, including after a caught exception.
            loader.Visibility = System.Windows.Visibility.Collapsed;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Called when submit or save claim from (claimReceivedDetails or pendingBankAccountRegistration or incompleteBankAccountRegistrations).
        /// </summary>
        public async void saveClaim(int type)
        {
            SelsaVel.Models.Home.reqClaimUploadPrescription req = new SelsaVel.Models.Home.reqClaimUploadPrescription();
            try
            {
                // Both branches dim the page, disable their own button and start a new worker in
                // the shared backgroundWorker field. The matching RunWorkerCompleted handler then
                // undoes the dimming and re-enables the button. updatePriceOnLocalDb writes the
                // same field, so it holds whichever worker was started last.
                if (type == 1) // drafted
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = System.Windows.Visibility.Visible;
                    btnSaveClaimDraft.IsEnabled = false;

                    this.backgroundWorker = new System.ComponentModel.BackgroundWorker();

                    this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.draftClaimWorker_ProgressChanged);
                    this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.draftClaimWorker_DoWork);
                    this.backgroundWorker.WorkerReportsProgress = true;
                    this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.draftClaimWorker_RunWorkerCompleted);

                    // RunWorkerAsync returns at once, so saveClaim ends before the upload does.
                    this.backgroundWorker.RunWorkerAsync();
                }
                else // submit
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = System.Windows.Visibility.Visible;
                    saveClaimOnLive.IsEnabled = false;

                    this.backgroundWorker = new System.ComponentModel.BackgroundWorker();

                    this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.saveClaimWorker_ProgressChanged);
                    this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.saveClaimWorker_DoWork);
                    this.backgroundWorker.WorkerReportsProgress = true;
                    this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.saveClaimWorker_RunWorkerCompleted);

                    this.backgroundWorker.RunWorkerAsync();
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private void saveClaimWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // DoWork runs on the worker thread. These locals are filled through calls that run
                // on the UI thread.
                SelsaVel.Models.Home.reqClaimUploadPrescription req = new SelsaVel.Models.Home.reqClaimUploadPrescription();
                SelsaVel.Models.Home.resClaimUploadPrescription res = new SelsaVel.Models.Home.resClaimUploadPrescription();
                // Invoke with a plain lambda is synchronous: draftedId and type_id are read on the
                // UI thread while the worker waits.
                base.Dispatcher.Invoke(() =>
                {
                    req.claim_id = System.Convert.ToString(this.draftedId);
                    req.submit_type = 2; //not drafted
                    req.type_id = type_id;
                }, System.Windows.Threading.DispatcherPriority.Input);

                // With a Func<Task>, Invoke returns the async lambda's task at its first await,
                // and Wait blocks the worker until the list is ready. The UI thread stays free to
                // finish the lambda. This order sets claim_arr before prescription_arr, and both
                // before the check below.
                base.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.claim_arr = await this.getClaimFormImages();
                }), System.Windows.Threading.DispatcherPriority.Input).Wait();

                base.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.prescription_arr = await this.getPrescriptionImages();

                }), System.Windows.Threading.DispatcherPriority.Input).Wait();


                base.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                {
                    // Both lists need at least one image unless type_id is "2". For example,
                    // type_id "1" with three claim images and no prescription shows the toast and
                    // uploads nothing, while type_id "2" with no images still uploads.
                    if ((req.claim_arr.Count == 0 || req.prescription_arr.Count == 0) && type_id != "2")
                    {
                        ToastNotifications.Messages.InformationExtensions.ShowInformation(notifier, "Please upload documents.", options);
                    }
                    else
                    {
                        // The upload is awaited inside the UI-thread lambda. The outer Wait keeps
                        // the worker until the response has been handled, so RunWorkerCompleted
                        // runs only after that.
                        res = await this._service.uploadPrescriptionApiService(req, this._token);

                        if (res != null)
                        {
                            // A non-blank final_claim_id marks success. The form goes back to its
                            // first panel, the fields are cleared, and ViewClaim opens with mode 1
                            // and that id.
                            if (!string.IsNullOrWhiteSpace(res.final_claim_id))
                            {
                                stackPanelPatientInfo.Visibility = System.Windows.Visibility.Visible;
                                stackPanelMedicalInfo.Visibility = System.Windows.Visibility.Collapsed;
                                stackPanelVerifyPatientInfo.Visibility = System.Windows.Visibility.Collapsed;
                                stackPanelUploadPrescriptionInfo.Visibility = System.Windows.Visibility.Collapsed;
                                clearFormData();

                                // The toast has its own try, so a failure to show it does not stop
                                // the navigation.
                                try
                                {
                                    ToastNotifications.Messages.SuccessExtensions.ShowSuccess(notifier, "Claim Sent to Insurance Successfully", options);
                                }
                                catch (System.Exception ex)
                                { }
                                base.NavigationService.Navigate(new SelsaVel.Views.HighResolution.Home.ViewClaim(this._token, this._resUserData, 1, res.final_claim_id));
                            }
                            else
                            {
                                // Otherwise the first server message is shown. An empty messages
                                // list throws, and that exception comes out through Wait into the
                                // outer catch.
                                System.Windows.MessageBox.Show(System.Convert.ToString(res.messages[0]), "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            // A null response gets the generic error message.
                            System.Windows.MessageBox.Show(this._customMsz.somthing_went_wrong, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Input).Wait();
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// This function is called for showing progress bar.
        /// </summary>
        private void saveClaimWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// This function is called when the process completed.
        /// </summary>
        private void saveClaimWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork returns, which is after the response was handled,
            // because every dispatched task was waited on.
            loader.Visibility = System.Windows.Visibility.Collapsed;
            saveClaimOnLive.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        private async void draftClaimWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Queued server deletions are sent first. DeleteImage is synchronous and only
                // starts its requests, so this Invoke returns once they are started.
                base.Dispatcher.Invoke(new System.Action(async () =>
                {
                    DeleteImage("");
                }), System.Windows.Threading.DispatcherPriority.Input);

                SelsaVel.Models.Home.resClaimUploadPrescription res = new SelsaVel.Models.Home.resClaimUploadPrescription();
                SelsaVel.Models.Home.reqClaimUploadPrescription req = new SelsaVel.Models.Home.reqClaimUploadPrescription();

                base.Dispatcher.Invoke(() =>
                {
                    // No type_id is set for a draft, and the document check used on submit is not
                    // applied.
                    req.claim_id = System.Convert.ToString(draftedId);
                    req.submit_type = 1; //drafted

                }, System.Windows.Threading.DispatcherPriority.Input);

                // Same dispatch-and-wait pattern as on submit: claim_arr is ready before
                // prescription_arr is gathered.
                base.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.claim_arr = await this.getClaimFormImages();
                }), System.Windows.Threading.DispatcherPriority.Input).Wait();

                base.Dispatcher.Invoke(new System.Func<System.Threading.Tasks.Task>(async () =>
                {
                    req.prescription_arr = await this.getPrescriptionImages();
                }), System.Windows.Threading.DispatcherPriority.Input).Wait();



                // Unlike submit, the upload call is made from the worker thread. Result blocks
                // that thread, not the UI thread, until the response arrives.
                var uploadClaim = this._service.uploadPrescriptionApiService(req, this._token).Result;

                res = uploadClaim;

                base.Dispatcher.Invoke(() =>
                {
                    if (res != null)
                    {
                        // A non-blank drafted_claim_id marks a saved draft; otherwise the first
                        // message is shown below.
                        if (!string.IsNullOrWhiteSpace(res.drafted_claim_id))
                        {
                            stackPanelPatientInfo.Visibility = System.Windows.Visibility.Visible;
                            stackPanelMedicalInfo.Visibility = System.Windows.Visibility.Collapsed;
                            stackPanelVerifyPatientInfo.Visibility = System.Windows.Visibility.Collapsed;
                            stackPanelUploadPrescriptionInfo.Visibility = System.Windows.Visibility.Collapsed;
                            clearFormData();
                            // The loader is shown before the navigation and hidden after it.
                            // draftClaimWorker_RunWorkerCompleted hides it again as well.
                            mainGrid.Opacity = 0.3;
                            loader.Visibility = System.Windows.Visibility.Visible;
                            try
                            {
                                ToastNotifications.Messages.SuccessExtensions.ShowSuccess(notifier, "Insurance Claim saved to template successfully", options);
                            }
                            catch (System.Exception ex)
                            {
                            }
                            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                            }), System.Windows.Threading.DispatcherPriority.Input);
                            // ViewClaim opens with mode 2 and req.claim_id, which holds draftedId
                            // as text.
                            base.NavigationService.Navigate(new SelsaVel.Views.HighResolution.Home.ViewClaim(this._token, this._resUserData, 2, req.claim_id));
                            mainGrid.Opacity = 1;
                            loader.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(System.Convert.ToString(res.messages[0]), "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            // After the message, an auth error returns the user to the main window
                            // through openMainWindow.
                            if (res.messages[0] == _customMessages.authError)
                            {
                                this._common.openMainWindow();
                            }
                        }
                    }
                    else
                    {

                        // A null response gets the generic error message.
                        System.Windows.MessageBox.Show(this._customMsz.somthing_went_wrong, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }

                }, System.Windows.Threading.DispatcherPriority.Input);
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// This function is called for showing progress bar.
        /// </summary>
        private void draftClaimWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// This function is called when the process completed.
        /// </summary>
        private void draftClaimWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork. Every Invoke in DoWork is synchronous or waited on, so this
            // happens after the result has been handled.
            loader.Visibility = System.Windows.Visibility.Collapsed;
            btnSaveClaimDraft.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// This process used for update data on local db(Sqlite DB).
        /// </summary>
        public async System.Threading.Tasks.Task updatePriceOnLocalDb()
        {
            // Uses the same backgroundWorker field as saveClaim, so the field is replaced by this
            // worker.
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.updateDataIntoLocalDB_ProgressChanged);
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.updateDataIntoLocalDB_DoWork);
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.updateDataIntoLocalDB_RunWorkerCompleted);
            // There is no await in this method, so its Task completes as soon as the worker has
            // started, not when the rows are written.
            this.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// This function is called for excute the process.
        /// </summary>
        private async void updateDataIntoLocalDB_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // getMedicineListDataFromDataBase contains no await, so it runs to the end on the
            // worker thread before returning. Its returned task is not observed.
            this.getMedicineListDataFromDataBase();
        }

        /// <summary>
        /// This function is called for showing progress bar.
        /// </summary>
        private void updateDataIntoLocalDB_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// This function is called when the process completed.
        /// </summary>
        private void updateDataIntoLocalDB_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// This function is called for add medicine in local DB.
        /// </summary>
        public async System.Threading.Tasks.Task getMedicineListDataFromDataBase()
        {
            System.Collections.Generic.List<SelsaVel.Models.Database.addMeedicineList> lstData = new System.Collections.Generic.List<SelsaVel.Models.Database.addMeedicineList>();
            // The batch is taken from _updatesForMedList, and the field is set to null before any
            // write, so each batch is applied once. A call made while the field is null fails in
            // foreach, and the catch ends it without changes.
            lstData = this._updatesForMedList;
            this._updatesForMedList = null;
            using (SelsaVel.SqlLiteDB.SQLiteDBContext db = new SelsaVel.SqlLiteDB.SQLiteDBContext())
            {
                try
                {
                    // Each incoming drug replaces the local rows for the same drug and insurance
                    // company.
                    foreach (SelsaVel.Models.Database.addMeedicineList _drugs in lstData)
                    {
                        //check record exists or not. If it exists remove it, then insert into the table Drugs

                        int records = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).ToList().Count();
                        // All matching rows are removed, then one row is inserted. For example,
                        // two matches make the loop run twice, each pass removing the first row
                        // still found, and the single insert leaves exactly one row.
                        if (records > 0)
                        {
                            for (int i = 0; i < records; i++)
                            {
                                var _localDrug = db.Drugs.Where(drg => drg.drug_id == _drugs.drug_id && drg.insurance_company_id == _drugs.insurance_company_id).FirstOrDefault();
                                db.Drugs.Remove(_localDrug);
                                // Saving after each removal commits it before the next query looks
                                // for a matching row.
                                db.SaveChanges();
                            }

                        }

                        // user_id comes from the logged-in user, not from the incoming data.
                        var item = new SelsaVel.SqlLiteDB.Drugs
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

                        // Each drug is saved on its own, so drugs already processed stay saved if
                        // a later one fails and the catch ends the loop.
                        db.Drugs.Add(item);
                        db.SaveChanges();
                    }
                }
                catch (System.Exception ex)
                {

                }
            }
        }
    }
}
