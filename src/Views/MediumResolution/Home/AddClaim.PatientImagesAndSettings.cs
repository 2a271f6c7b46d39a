/*
 * Manages the patient ID images and the lookup data on the claim page. The four image slots (imgId
 * to imgId4) map to the hyperlinks hyperImgUploadId to hyperImgUploadId4 and to the server fields
 * insurance_company_member_card, insurance_company_selfie, photo_id_number_frontend and
 * photo_id_number_backend. An image comes either from a local file, which is uploaded and recorded
 * for the user, or from a notification sent to the mobile app, which is fetched later with
 * getImages. Each long-running call uses the same pattern: dim mainGrid, show the loader, and
 * start a new worker held in the shared backgroundWorker field. The matching completed handler
 * restores the screen and disposes whatever worker that field holds at that moment.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using FontAwesome.WPF;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using DataRow = System.Data.DataRow;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Starts a worker that asks the server to notify the mobile app to capture the image of
        /// the given type, passed through as the worker argument.
        /// </summary>
        async void sentNotificationForImage(string type)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                // The worker is kept in the shared field so the completed handler can dispose it;
                // starting another operation first replaces the reference.
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(SentNotificationForImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.SentNotificationForImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(type);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread, so the request is filled and the service is called through the
        /// Dispatcher rather than directly.
        /// </summary>
        private void SentNotificationForImage_DoWork(object sender, DoWorkEventArgs e)
        {
            string type = (string)e.Argument;
            ReqSentNotificationToMobile req = new ReqSentNotificationToMobile();
            ResSentNotificationToMobile res = new ResSentNotificationToMobile();
            try
            {

                // The claim id comes from the drafted claim created earlier;
                // UploadPatientImage_Click only opens the upload choices once that id is
                // non-blank.
                Dispatcher.Invoke(new Action(() =>
                {
                    req.claim_id = sendOTPRes.drafted_claim_id;
                    req.image_type = type;
                }), System.Windows.Threading.DispatcherPriority.Background);

                // Invoke returns the Task produced by the async lambda, and Wait blocks this
                // worker thread until the service call finishes. The UI thread stays free to run
                // the continuation, and the loader stays up until the call completes.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    res = await _service.SentNotificationForImageService(req);
                    if (res.messages[0].ToString() != "Notification sent successfully")
                    {
                    }
                }), System.Windows.Threading.DispatcherPriority.Background).Wait();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Undoes the dimming and loader from sentNotificationForImage and releases the worker.
        /// </summary>
        private void SentNotificationForImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Starts a worker that records the uploaded image paths for the current user, entity and
        /// insurance company; getPatientImages calls it once any local images have been uploaded.
        /// </summary>
        async void uploadImageForViaDesktop(reqPatientClaimImageUpload req)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(UploadPatientImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.UploadPatientImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(req);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The argument holds one path per slot; an empty string stands for a slot that was not
        /// uploaded this time.
        /// </summary>
        private void UploadPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {
            reqPatientClaimImageUpload res = (reqPatientClaimImageUpload)e.Argument;
            reqUploadUserImages req = new reqUploadUserImages();

            resUploadUserImages _res = new resUploadUserImages();
            try
            {

                // Ids are read from page fields on the UI thread, and the four image paths are
                // copied from the argument unchanged.
                Dispatcher.Invoke(new Action(() =>
                {
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                    req.insurance_company_member_card = res.insurance_company_member_card;
                    req.insurance_company_selfie = res.insurance_company_selfie;
                    req.photo_id_number_backend = res.photo_id_number_backend;
                    req.photo_id_number_frontend = res.photo_id_number_frontend;
                }), System.Windows.Threading.DispatcherPriority.Background);

                // As in the notification worker, Wait keeps this worker alive until
                // UploadUserImage completes, so the loader covers the whole save.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    _res = await _service.UploadUserImage(req);
                    if (_res.messages[0].ToString() != "Notification sent successfully")
                    {
                    }
                }), System.Windows.Threading.DispatcherPriority.Background).Wait();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Ends the wait that started in uploadPatientImages, which leaves the loader visible when
        /// it hands off to getPatientImages.
        /// </summary>
        private void UploadPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Fetches the stored images for the user, entity and insurance company and fills the four
        /// slots; it is started by getImages.
        /// </summary>
        private void GetPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {
            ReqGetPatientImages req = new ReqGetPatientImages();
            ResGetPatientImages res = new ResGetPatientImages();
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                }), System.Windows.Threading.DispatcherPriority.Background);


                // The whole result handling runs on the UI thread because it sets Image sources
                // directly.
                Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.GetPatientImagesService(req);
                        // A null response or body leaves every slot as it was.
                        if (res != null && res.body != null)
                        {
                            // Each slot follows the same rule: a blank server path shows the
                            // default bitmap plus the add icon, while a present path loads apiURL
                            // + path and removes the add-icon overlay. getPatientImages relies on
                            // this, because a source containing apiURL is treated as already
                            // uploaded.
                            if (string.IsNullOrWhiteSpace(res.body.insurance_company_member_card))
                            {
                                imgId.Source = bitmapDefault;
                                imgMembershipUpload.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId.Source = new BitmapImage(new Uri(apiURL + res.body.insurance_company_member_card));
                                imgMembershipUpload.Source = null;
                            }

                            if (string.IsNullOrWhiteSpace(res.body.insurance_company_selfie))
                            {
                                imgId2.Source = bitmapDefault;
                                imgMembershipUpload2.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId2.Source = new BitmapImage(new Uri(apiURL + res.body.insurance_company_selfie));
                                imgMembershipUpload2.Source = null;
                            }

                            if (string.IsNullOrWhiteSpace(res.body.photo_id_number_frontend))
                            {
                                imgId3.Source = bitmapDefault;
                                imgMembershipUpload3.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId3.Source = new BitmapImage(new Uri(apiURL + res.body.photo_id_number_frontend));
                                imgMembershipUpload3.Source = null;
                            }

                            if (string.IsNullOrWhiteSpace(res.body.photo_id_number_backend))
                            {
                                imgId4.Source = bitmapDefault;
                                imgMembershipUpload4.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId4.Source = new BitmapImage(new Uri(apiURL + res.body.photo_id_number_backend));
                                imgMembershipUpload4.Source = null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);                
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Restores the screen after getImages and disposes the current worker.
        /// </summary>
        private void GetPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            backgroundWorker.Dispose();
        }


        #region Private Methods
        /// <summary>
        /// Entry point for each slot's upload hyperlink. It refuses to continue until a drafted
        /// claim id exists, because both upload routes need it.
        /// </summary>
        private void UploadPatientImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {
                    // The hyperlink's Name (for example hyperImgUploadId3) identifies the slot and
                    // is passed along through the popup.
                    string name = Convert.ToString(((Hyperlink)sender).Name);
                    SelectUploadPatientImagesOptions(name);
                }
                else
                {
                    notifier.ShowError("Please create the template claim first.", options);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the popup that lets the user choose between uploading from this computer and using
        /// the mobile app.
        /// </summary>
        private void SelectUploadPatientImagesOptions(string name)
        {
            try
            {
                popupImageSelection.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = true;
                mainGrid.Opacity = 0.2;

                // Both radio buttons are cleared so that picking either one raises Checked again,
                // even if it was chosen last time.
                RadioButtonViaLocal.IsChecked = false;
                RadioButtonViaMobileApp.IsChecked = false;
                // The slot name is parked in the label so the radio handlers can read it back
                // after the popup closes.
                imgLabelName.Content = name;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Lets the user pick a file, shows it in the chosen slot, then starts getPatientImages to
        /// upload it.
        /// </summary>
        private void uploadPatientImages(string name)
        {
            try
            {
                BitmapImage bi3 = new BitmapImage();
                var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                // Only the first filter limits the list to .jpg files; the second filter lets any
                // file be picked.
                openFileDialog.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var selectedFileName = openFileDialog.FileName;
                    // The image is created from the file's URI, so its source string is a local
                    // path rather than one containing apiURL. getPatientImages uses that
                    // difference to decide the slot needs uploading.
                    bi3.BeginInit();
                    bi3.UriSource = new Uri(selectedFileName);
                    bi3.EndInit();
                    loader.Visibility = Visibility.Visible;

                    // For a known slot the method returns with the loader still visible; the
                    // upload worker's completed handler hides it later.
                    if (name == "hyperImgUploadId")
                    {
                        imgId.Source = bi3;
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId2")
                    {
                        imgId2.Source = bi3;
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId3")
                    {
                        imgId3.Source = bi3;
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId4")
                    {
                        imgId4.Source = bi3;
                        getPatientImages();
                        return;
                    }

                    // Reached only when the name matches no slot, so nothing was started and the
                    // loader is hidden here.
                    loader.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                loader.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Desktop choice: closes the popup and runs the file-picker flow for the slot saved in
        /// imgLabelName.
        /// </summary>
        private void RadioButtonUploadViaDesktop_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                popupImageSelection.IsOpen = false;
                string name = Convert.ToString(imgLabelName.Content);
                uploadPatientImages(name);
                mainGrid.Opacity = 1;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Mobile choice: resets the slot to the default bitmap and sends a notification naming the
        /// server field for that slot. The panel with the get-image button is shown so the result
        /// can be fetched afterwards.
        /// </summary>
        private void RadioButtonUploadViaMobileApp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                subPanelgetImage.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = false;
                mainGrid.Opacity = 1;
                string name = Convert.ToString(imgLabelName.Content);
                // The slot-to-field mapping here must stay in line with GetPatientImage_DoWork and
                // getPatientImages.
                if (name == "hyperImgUploadId")
                {
                    imgId.Source = bitmapDefault;
                    sentNotificationForImage("insurance_company_member_card");
                }
                else if (name == "hyperImgUploadId2")
                {
                    imgId2.Source = bitmapDefault;
                    sentNotificationForImage("insurance_company_selfie");
                }
                else if (name == "hyperImgUploadId3")
                {
                    imgId3.Source = bitmapDefault;
                    sentNotificationForImage("photo_id_number_frontend");
                }
                else if (name == "hyperImgUploadId4")
                {
                    imgId4.Source = bitmapDefault;
                    sentNotificationForImage("photo_id_number_backend");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Closes the choice popup without uploading and undoes the dimming.
        /// </summary>
        private void btnCancelImageUploading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupImageSelection.IsOpen = false;
                mainGrid.Opacity = 1;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uploads every slot that holds a new local image, then saves all four paths for the user.
        /// Slots already showing a server image or the default bitmap send an empty string.
        /// </summary>
        public async void getPatientImages()
        {
            reqPatientClaimImageUpload imgReq = new reqPatientClaimImageUpload();
            try
            {

                // Convert.ToString on an ImageSource gives its URI text, which is what the apiURL
                // and default checks compare against.
                string imgIdsource = Convert.ToString(imgId.Source);
                string imgId2source = Convert.ToString(imgId2.Source);
                string imgId3source = Convert.ToString(imgId3.Source);
                string imgId4source = Convert.ToString(imgId4.Source);

                // For example, a slot loaded from apiURL + a stored path contains apiURL and is
                // skipped; a slot loaded from a local .jpg is not skipped, so uploadImages runs on
                // it and the returned string becomes the path.
                if (!imgIdsource.Contains(apiURL) && imgIdsource != Convert.ToString(bitmapDefault))
                {
                    // Uploads are awaited one after another in slot order, so the request only
                    // goes out after all of them have returned.
                    string img1 = await this.uploadImages((BitmapImage)imgId.Source, 0);
                    imgReq.insurance_company_member_card = img1;
                }
                else
                    imgReq.insurance_company_member_card = string.Empty;


                if (!imgId2source.Contains(apiURL) && imgId2source != Convert.ToString(bitmapDefault))
                {
                    string img2 = await this.uploadImages((BitmapImage)imgId2.Source, 0);
                    imgReq.insurance_company_selfie = img2;
                }
                else
                    imgReq.insurance_company_selfie = string.Empty;


                if (!imgId3source.Contains(apiURL) && imgId3source != Convert.ToString(bitmapDefault))
                {
                    string img3 = await this.uploadImages((BitmapImage)imgId3.Source, 0);
                    imgReq.photo_id_number_frontend = img3;
                }
                else
                    imgReq.photo_id_number_frontend = string.Empty;


                if (!imgId4source.Contains(apiURL) && imgId4source != Convert.ToString(bitmapDefault))
                {
                    string img4 = await this.uploadImages((BitmapImage)imgId4.Source, 0);
                    imgReq.photo_id_number_backend = img4;
                }
                else
                    imgReq.photo_id_number_backend = string.Empty;

                // Starting the record worker through the Dispatcher keeps its UI changes on the UI
                // thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    uploadImageForViaDesktop(imgReq);
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                // On failure the loader is collapsed, because no worker will be there to hide it.
                loader.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handler for the get-image button; it fetches images that may have been captured on the
        /// mobile app.
        /// </summary>
        private void getImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                getImages();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same dim, show, worker pattern, with GetPatientImage_DoWork doing the fetch and no
        /// argument.
        /// </summary>
        private void getImages()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(GetPatientImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.GetPatientImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Returns true when validation fails, meaning the membership card is missing. The check
        /// only applies when cbPrimaryPhoneNumber is unchecked.
        /// </summary>
        public bool validatePatientImages()
        {
            bool result = false;
            try
            {
                // A null IsChecked converts to false, so the card is then required.
                if (!Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                {
                    // A reference comparison with the shared default bitmap, which is what empty
                    // slots are given elsewhere in this class.
                    if (imgId.Source == bitmapDefault)
                    {
                        brdMemebershipCard.BorderBrush = new SolidColorBrush(Colors.Red);
                        notifier.ShowError(_customMessages.error_Add_MembershipCard, options);
                        result = true;
                    }
                    else
                    {
                        // When a card is present the red error border is replaced by the fixed
                        // colour parsed from the hex string.
                        BrushConverter bc = new BrushConverter();
                        Brush brdColor = (Brush)bc.ConvertFromString("#53c392");
                        brdMemebershipCard.BorderBrush = brdColor;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// Inserts or updates the saved form state for a drafted claim in the local SQLite store.
        /// </summary>
        private void AddUpdateFormStatus(int draftedId, int formStatus)
        {
            try
            {
                using (var context = new SQLiteDBContext())
                {
                    // If several rows share the id, only the first is updated.
                    var existingContact = context.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).FirstOrDefault();
                    var newContact = new DraftClaimFormState
                    {
                        drafted_cliam_Id = draftedId,
                        form_state = formStatus,
                    };
                    // newContact is always built but only added when no row exists yet; otherwise
                    // the existing row is changed and tracked.
                    if (existingContact == null)
                    {
                        context.DraftClaimFormState.Add(newContact);
                    }
                    else
                    {
                        existingContact.form_state = formStatus;
                    }
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a worker that loads the settings, including the country list used by four combo
        /// boxes.
        /// </summary>
        public async void GetSetting()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(GetSettingsWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.GetSettingsWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// GetSettings is awaited on the worker; the resulting updates are then pushed to the UI
        /// thread.
        /// </summary>
        private async void GetSettingsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                    respSettings Response = await _accountservice.GetSettings();
                    var responseObj = Response;
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Checks if the error message is there or not
                        if (!string.IsNullOrEmpty(responseObj.message))
                        {
                            // Any non-empty message from the server is shown to the user, and
                            // processing of the country list continues after it.
                            MessageBox.Show(responseObj.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        // Each country is changed in place before binding. For example, a flag
                        // path gets apiURL added in front, and a phone code of 44 becomes +44.
                        _countries = responseObj.list_of_countries;
                        for (int i = 0; i < _countries.Count; i++)
                        {
                            _countries[i].flag = apiURL + _countries[i].flag;
                            _countries[i].phone_country_code = "+" + _countries[i].phone_country_code;
                        }
                        // The same list object backs all four combo boxes, so they show identical
                        // entries and share the change above.
                        cmbCountry.ItemsSource = _countries;
                        cmbAddDoctorPhoneCode.ItemsSource = _countries;
                        cmbHospitalCountry.ItemsSource = _countries;
                        cmbAddHospitalPhoneCode.ItemsSource = _countries;
                    }), System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Restores the screen after GetSetting and disposes the current worker.
        /// </summary>
        private void GetSettingsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Gets the list of all insurance companies
        /// </summary>
        public void getInsuranceList()
        {
            try
            {
                // Same dim, show, worker pattern; GetInsuranceWorker_DoWork fetches the list using
                // the page token.
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(GetInsuranceWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.GetInsuranceWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }

        private void GetInsuranceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqInsuranceList req = new reqInsuranceList();
                req.token = _token;
                // Wait keeps the worker alive until the list arrives. This call uses Normal
                // priority where the others use Background.
                Dispatcher.Invoke(new Func<System.Threading.Tasks.Task>(async () =>
                {
                    respInsuranceList res = await _service.GetInsuranceList(req);
                    // The response is kept in _insuranceList because ShowSearchOptions later
                    // indexes its body by the combo's SelectedIndex.
                    _insuranceList = res;
                    // A response without a body leaves the combo's items unchanged.
                    if (_insuranceList.body != null)
                        cmbInsuranceCompany.ItemsSource = _insuranceList.body;
                }), System.Windows.Threading.DispatcherPriority.Normal).Wait();
            }
            catch (Exception ex)
            {
            }
        }

        private void GetInsuranceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            backgroundWorker.Dispose();
        }
        #endregion

        #region UI Methods
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true also delivers wheel events the ListView has already handled, so the
            // outer scroller still moves.
            this.listMedicine.AddHandler(ListView.MouseWheelEvent, new RoutedEventHandler(this.MyMouseWheelH), true);
        }

        /// <summary>
        /// Forwards wheel movement over the medicine list to ServerScroll.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs eargs = (MouseWheelEventArgs)e;
            double movementInWheel = eargs.Delta;
            double scrollChange = this.ServerScroll.VerticalOffset;
            // Subtracting Delta scrolls in the wheel's direction. For example, an offset of 300
            // with a Delta of 120 (wheel up) becomes 180.
            this.ServerScroll.ScrollToVerticalOffset(scrollChange - movementInWheel);
        }

        /// <summary>
        /// Resizes the medicine list columns in proportion to the new width; it requires at least
        /// 12 columns.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The widths are only recomputed when the height changed, even though they are
                // derived from the width.
                if (e.HeightChanged)
                {
                    GridView view = this.listMedicine.View as GridView;
                    // A 250-unit margin is removed first. For example, 1250 gives 1000, so column
                    // 1 becomes 100, column 2 about 71.4, and column 4 125. Columns 0 and 11 stay
                    // fixed at 60 and 95, and column 9 is not changed.
                    double width = e.NewSize.Width - 250;
                    view.Columns[0].Width = 60;
                    view.Columns[1].Width = width / 10;
                    view.Columns[2].Width = width / 14;
                    view.Columns[3].Width = width / 10;
                    view.Columns[10].Width = width / 11;
                    view.Columns[4].Width = width / 8;
                    view.Columns[6].Width = width / 10;
                    view.Columns[5].Width = width / 12;
                    view.Columns[8].Width = width / 10;
                    view.Columns[7].Width = width / 13;
                    view.Columns[11].Width = 95;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hides the smart card panel and moves the search button into column 2 to fill the space.
        /// </summary>
        private void HideEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Hidden;
                subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 2);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Shows the smart card panel and puts the search button back in column 3. The employer
        /// name is shown read-only with a no-entry cursor.
        /// </summary>
        private void ShowEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Visible;
                subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 3);
                txtEmployerName.IsReadOnly = true;
                txtEmployerName.Cursor = Cursors.No;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the patient search options allowed by the selected insurer's flags, where "1"
        /// enables each option.
        /// </summary>
        private void ShowSearchOptions(string is_insurance_card, string is_smart_card)
        {
            try
            {
                grdRow.Visibility = Visibility.Visible;
                // SelectedIndex must point into _insuranceList.body. That holds because the combo
                // is bound to this same list in GetInsuranceWorker_DoWork.
                string insurance_company = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
                if (is_smart_card == "1")
                {
                    RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                    RadioButtonSmartCardNumber.IsChecked = true;
                    stackPanelSmartCard.Visibility = Visibility.Visible;
                    stackPanelSmartCardbtn.Visibility = Visibility.Visible;
                    SmartCardText.Text = "Search with Smart card";
                    lblSmartCard.Content = "Smart Card Number";
                }
                else
                {
                    RadioButtonSmartCardNumber.Visibility = Visibility.Hidden;
                    stackPanelSmartCard.Visibility = Visibility.Hidden;
                    stackPanelSmartCardbtn.Visibility = Visibility.Hidden;
                }

                if (is_insurance_card == "1")
                {
                    // For an insurer whose name contains "liaison" (any case), the insurance card
                    // search reuses the smart card controls relabelled as LCT card, and the member
                    // number option is hidden.
                    if (insurance_company.ToLower().Contains("liaison"))
                    {
                        RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                        RadioButtonSmartCardNumber.IsChecked = true;
                        stackPanelSmartCard.Visibility = Visibility.Visible;
                        stackPanelSmartCardbtn.Visibility = Visibility.Visible;

                        RadioButtonMemberNumber.Visibility = Visibility.Hidden;
                        stackPanelMemberNo.Visibility = Visibility.Hidden;
                        stackPanelMemberNobtn.Visibility = Visibility.Hidden;

                        SmartCardText.Text = "Search with LCT Card";
                        lblSmartCard.Content = "LCT Card Number";
                    }
                    else
                    {
                        RadioButtonMemberNumber.Visibility = Visibility.Visible;
                        RadioButtonMemberNumber.IsChecked = true;
                        check = false;
                        stackPanelMemberNo.Visibility = Visibility.Visible;
                        stackPanelMemberNobtn.Visibility = Visibility.Visible;
                        MemberNoText.Text = "Search with Member No.";
                    }
                }
                else
                {
                    RadioButtonMemberNumber.Visibility = Visibility.Hidden;
                    stackPanelMemberNo.Visibility = Visibility.Hidden;
                    stackPanelMemberNobtn.Visibility = Visibility.Hidden;
                }

                // With neither option enabled, the row is hidden and row 3 of gridProfile is
                // collapsed to zero height so it takes no space.
                if(is_insurance_card != "1" && is_smart_card != "1")
                {
                    grdRow.Visibility = Visibility.Hidden;
                    gridProfile.RowDefinitions[3].Height = new GridLength(0);
                    gridProfile.RowDefinitions[3].MaxHeight = 0;
                    gridProfile.RowDefinitions[3].MinHeight = 0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

    }
}
