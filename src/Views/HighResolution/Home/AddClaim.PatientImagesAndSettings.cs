/*
 * Manages the identity images attached to a drafted claim on the AddClaim page, and loads the
 * page's settings and insurance lists. Each of the four image slots (imgId to imgId4) is keyed by
 * the name of the hyperlink that opened the chooser, which is kept in imgLabelName between the
 * click and the radio choice. The user can pick a local file, which is then uploaded with the
 * other new slot images, or ask for a mobile notification and later pull the server images back
 * with the "get image" action. Long calls go through one shared backgroundWorker field that dims
 * mainGrid and shows the loader until the worker completes. The remaining helpers save the draft
 * form state to SQLite, toggle the search and employer controls, and size the medicine list
 * columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FontAwesome.WPF;
using SelsaVel.Auxiliary;
using SelsaVel.Models;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using DateTime = System.DateTime;
using Size = System.Windows.Size;
using TextBox = System.Windows.Controls.TextBox;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : System.Windows.Controls.Page
    {
        /// <summary>
        /// Starts a worker that asks the service to push a notification for one image type to the
        /// mobile app for the current drafted claim; type is one of the server field names chosen
        /// in RadioButtonUploadViaMobileApp_Checked.
        /// </summary>
        async void sentNotificationForImage(string type)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                // The shared backgroundWorker field is replaced on every start, so the completion
                // handler disposes whichever worker was started last.
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += SentNotificationForImage_DoWork;
                backgroundWorker.RunWorkerCompleted += SentNotificationForImage_RunWorkerCompleted;
                // The image type travels to DoWork as e.Argument.
                backgroundWorker.RunWorkerAsync(type);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs on the worker thread, so each read of page state goes through the Dispatcher.
        /// </summary>
        private void SentNotificationForImage_DoWork(object sender, DoWorkEventArgs e)
        {
            string type = (string)e.Argument;
            ReqSentNotificationToMobile req = new ReqSentNotificationToMobile();
            ResSentNotificationToMobile res = new ResSentNotificationToMobile();
            try
            {
                // sendOTPRes is page state, so the claim id is read on the UI thread; the request
                // fields are set before the service call below uses them.
                this.Dispatcher.Invoke(() =>
                {
                    req.claim_id = sendOTPRes.drafted_claim_id;
                    req.image_type = type;
                }, DispatcherPriority.Normal);
                // Invoke returns once this async lambda reaches its first await, so the worker can
                // complete and hide the loader before the service reply arrives; the reply is then
                // handled later on the UI thread.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.SentNotificationForImageService(req);
                        if (res.messages[0].ToString() != "Notification sent successfully")
                        {

                        }
                    }
                    catch (Exception)
                    {

                    }
                }), DispatcherPriority.Normal);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Undoes the dimming and loader set by sentNotificationForImage, then disposes the worker
        /// held in the shared field.
        /// </summary>
        private void SentNotificationForImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        /// <summary>
        /// Starts a worker that sends the server paths of newly uploaded slot images, in
        /// reqPatientClaimImageUpload, to the user-image service; getPatientImages builds this
        /// request.
        /// </summary>
        async void uploadImageForViaDesktop(reqPatientClaimImageUpload req)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += UploadPatientImage_DoWork;
                backgroundWorker.RunWorkerCompleted += UploadPatientImage_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync(req);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Copies the four image paths from the passed request into a reqUploadUserImages, together
        /// with the user, entity and insurance company ids of the page.
        /// </summary>
        private void UploadPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {
            reqPatientClaimImageUpload passingReq = (reqPatientClaimImageUpload)e.Argument;
            reqUploadUserImages req = new reqUploadUserImages();
            resUploadUserImages res = new resUploadUserImages();
            try
            {
                // The id fields are read on the UI thread before the request is sent below.
                this.Dispatcher.Invoke(() =>
                {
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                    req.insurance_company_member_card = passingReq.insurance_company_member_card;
                    req.insurance_company_selfie = passingReq.insurance_company_selfie;
                    req.photo_id_number_backend = passingReq.photo_id_number_backend;
                    req.photo_id_number_frontend = passingReq.photo_id_number_frontend;
                }, DispatcherPriority.Normal);
                // As with the notification worker, the upload runs inside an async lambda on the
                // dispatcher, so the worker may finish before this call does.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.UploadUserImage(req);
                        if (res.messages[0].ToString() != "Notification sent successfully")
                        {

                        }
                    }
                    catch (Exception)
                    {

                    }
                }), DispatcherPriority.Normal);
            }
            catch (Exception)
            {

            }
        }
        private void UploadPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        /// <summary>
        /// Fetches the four stored images for the current user and insurance company and shows
        /// them; started by getImages, which also sets up the loader and completion handler.
        /// </summary>
        private void GetPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {
            ReqGetPatientImages req = new ReqGetPatientImages();
            ResGetPatientImages res = new ResGetPatientImages();
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                }, DispatcherPriority.Normal);
                // The service call and all image assignments run on the UI thread because image
                // controls can only be changed there.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.GetPatientImagesService(req);
                        // A null response or body leaves every slot as it is.
                        if (res != null && res.body != null)
                        {
                            // Each slot follows the same rule: an empty server path shows
                            // bitmapDefault with the add icon overlay; a non-empty path loads
                            // apiURL plus that path and clears the overlay.
                            if (string.IsNullOrWhiteSpace(res.body.insurance_company_member_card))
                            {
                                imgId.Source = bitmapDefault;
                                imgMembershipUpload.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                imgId.Source = new BitmapImage(new Uri(apiURL + res.body.insurance_company_member_card)); ;
                                // A null overlay hides the add icon. A slot loaded this way keeps
                                // apiURL in its source, which getPatientImages uses to skip
                                // re-uploading it.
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
                    catch (Exception)
                    {

                    }
                }), DispatcherPriority.Normal);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Restores the page after the fetch worker and disposes the shared worker.
        /// </summary>
        private void GetPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        #region Upload Patient Images
        /// <summary>
        /// Image hyperlink handler; images can only be attached once a drafted claim exists,
        /// because both upload paths rely on sendOTPRes.drafted_claim_id or its draft.
        /// </summary>
        private void UploadPatientImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or whitespace drafted_claim_id shows an error toast and opens no
                // chooser.
                if (!string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id))
                {
                    // The sender must be a Hyperlink; its Name (for example "hyperImgUploadId3")
                    // is the key that picks the target slot in the later handlers.
                    string name = Convert.ToString(((System.Windows.Documents.Hyperlink)sender).Name);
                    SelectUploadPatientImagesOptions(name);
                }
                else
                {
                    notifier.ShowError("Please create the template claim first.", options);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the choice popup for one slot and keeps the slot key in imgLabelName, which is
        /// where both radio handlers read it back.
        /// </summary>
        private void SelectUploadPatientImagesOptions(string name)
        {
            try
            {
                popupImageSelection.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = true;
                mainGrid.Opacity = 0.2;
                // Both radios are reset to unchecked because Checked fires only on a change to
                // checked; without this, picking the same option for the next slot would raise no
                // event.
                RadioButtonViaLocal.IsChecked = false;
                RadioButtonViaMobileApp.IsChecked = false;
                imgLabelName.Content = name;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Lets the user pick an image file, puts it into the slot named by name, and then calls
        /// getPatientImages to upload every new slot image.
        /// </summary>
        private void uploadPatientImages(string name)
        {
            try
            {
                BitmapImage logo = new BitmapImage();
                OpenFileDialog openFiledlg = new OpenFileDialog();
                // The filter lists .jpg first, but the "All Files" option lets any file through to
                // BitmapImage.
                openFiledlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                openFiledlg.RestoreDirectory = true;
                if (openFiledlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = openFiledlg.FileName;
                    // BeginInit, UriSource and EndInit must run in this order for BitmapImage to
                    // load from the file path.
                    logo.BeginInit();
                    logo.UriSource = new Uri(fileName);
                    logo.EndInit();
                    loader.Visibility = Visibility.Visible;
                    // The slot keys map one to one: hyperImgUploadId to imgId, hyperImgUploadId2
                    // to imgId2, and so on up to 4.
                    if (name == "hyperImgUploadId")
                    {
                        imgId.Source = logo;
                        // getPatientImages compares the slot sources, so the new image must be set
                        // on the slot before this call.
                        getPatientImages();
                    }
                    else if (name == "hyperImgUploadId2")
                    {
                        imgId2.Source = logo;
                        getPatientImages();
                    }
                    else if (name == "hyperImgUploadId3")
                    {
                        imgId3.Source = logo;
                        getPatientImages();
                    }
                    else if (name == "hyperImgUploadId4")
                    {
                        imgId4.Source = logo;
                        getPatientImages();
                    }
                    else
                    {
                        // An unknown key places no image and starts no upload, so the loader shown
                        // above is hidden again.
                        loader.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Handles the "via desktop" choice in the popup: closes it and runs the file picker for
        /// the remembered slot.
        /// </summary>
        private void RadioButtonUploadViaDesktop_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                popupImageSelection.IsOpen = false;
                // Reads back the slot key stored by SelectUploadPatientImagesOptions.
                string name = Convert.ToString(imgLabelName.Content);
                uploadPatientImages(name);
                mainGrid.Opacity = 1;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles the "via mobile app" choice: resets the chosen slot to the default image, sends
        /// the notification for that slot, and shows the panel whose button later fetches the
        /// images.
        /// </summary>
        private void RadioButtonUploadViaMobileApp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // subPanelgetImage holds the control that triggers getImage_Click once the phone
                // has sent the picture.
                subPanelgetImage.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = false;
                mainGrid.Opacity = 1;
                string name = Convert.ToString(imgLabelName.Content);
                if (name == "hyperImgUploadId")
                {
                    // Putting back bitmapDefault makes validatePatientImages and getPatientImages
                    // treat the slot as empty until the fetch fills it.
                    imgId.Source = bitmapDefault;
                    // The type strings sent here match the body field names read in
                    // GetPatientImage_DoWork, for example "insurance_company_member_card" for slot
                    // 1.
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
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Closes the chooser popup without changing any slot and restores the grid opacity.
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
        /// Uploads each slot image that is neither a server image nor the placeholder, then sends
        /// the resulting paths in one request through uploadImageForViaDesktop.
        /// </summary>
        public async void getPatientImages()
        {
            reqPatientClaimImageUpload imgReq = new reqPatientClaimImageUpload();
            try
            {
                // Convert.ToString of a BitmapImage gives its source URI as text, which is what
                // the checks below compare.
                string imgIdsource = Convert.ToString(imgId.Source);
                string imgId2source = Convert.ToString(imgId2.Source);
                string imgId3source = Convert.ToString(imgId3.Source);
                string imgId4source = Convert.ToString(imgId4.Source);
                // Per slot: a source containing apiURL came from the server and a source equal to
                // bitmapDefault's text is a placeholder; both give an empty field, and only a
                // local file is uploaded. For example, after picking a file only for slot 2, only
                // insurance_company_selfie gets a value.
                if (!imgIdsource.Contains(apiURL))
                {
                    // This compares text, not references, unlike validatePatientImages, which
                    // compares the Source object itself.
                    if (imgIdsource != Convert.ToString(bitmapDefault))
                    {
                        // Uploads run one after another, each awaited, and the returned string is
                        // stored as that slot's path in the request.
                        string img_1 = await uploadImages((BitmapImage)imgId.Source, 0);
                        imgReq.insurance_company_member_card = img_1;
                    }
                    else
                        imgReq.insurance_company_member_card = string.Empty;

                }
                else
                    imgReq.insurance_company_member_card = string.Empty;

                if (!imgId2source.Contains(apiURL))
                {
                    if (imgId2source != Convert.ToString(bitmapDefault))
                    {
                        string img_2 = await uploadImages((BitmapImage)imgId2.Source, 0);
                        imgReq.insurance_company_selfie = img_2;
                    }
                    else
                        imgReq.insurance_company_selfie = string.Empty;

                }
                else
                    imgReq.insurance_company_selfie = string.Empty;


                if (!imgId3source.Contains(apiURL))
                {
                    if (imgId3source != Convert.ToString(bitmapDefault))
                    {
                        string img_3 = await uploadImages((BitmapImage)imgId3.Source, 0);
                        imgReq.photo_id_number_frontend = img_3;
                    }
                    else
                        imgReq.photo_id_number_frontend = string.Empty;

                }
                else
                    imgReq.photo_id_number_frontend = string.Empty;


                if (!imgId4source.Contains(apiURL))
                {
                    if (imgId4source != Convert.ToString(bitmapDefault))
                    {
                        string img_4 = await uploadImages((BitmapImage)imgId4.Source, 0);
                        imgReq.photo_id_number_backend = img_4;
                    }
                    else
                        imgReq.photo_id_number_backend = string.Empty;

                }
                else
                    imgReq.photo_id_number_backend = string.Empty;

                // The final request goes to the worker-based upload on the UI thread; if any
                // upload above throws, this step is skipped and the loader is collapsed in the
                // catch.
                this.Dispatcher.Invoke(() =>
                {
                    uploadImageForViaDesktop(imgReq);
                }, DispatcherPriority.Normal);
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Button handler that pulls the images the mobile app sent and shows them in the slots.
        /// </summary>
        private void getImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                getImages();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Starts the fetch worker; it passes no argument because GetPatientImage_DoWork reads the
        /// ids from page fields.
        /// </summary>
        private void getImages()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += GetPatientImage_DoWork;
                backgroundWorker.RunWorkerCompleted += GetPatientImage_RunWorkerCompleted;
                // The worker runs with no argument, so e.Argument is null in
                // GetPatientImage_DoWork.
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Validate
        /// <summary>
        /// Returns true when the membership card image is missing; the other three slots are not
        /// checked here.
        /// </summary>
        public bool validatePatientImages()
        {
            bool error = false;
            try
            {
                // The card check applies only when cbPrimaryPhoneNumber is unchecked; a null
                // IsChecked converts to false and so counts as unchecked.
                if (Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked) == false)
                {
                    // This is a reference check, so it holds only while the slot holds the same
                    // bitmapDefault instance assigned elsewhere in the page; an equal but separate
                    // image would pass.
                    if (imgId.Source == bitmapDefault)
                    {
                        brdMemebershipCard.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        notifier.ShowError(_customMessages.error_Add_MembershipCard, options);
                        error = true;
                    }
                    else
                    {
                        var bc = new BrushConverter();
                        // A valid card resets the border from red to the page's green.
                        Brush brush = (Brush)bc.ConvertFrom("#53c392");
                        brdMemebershipCard.BorderBrush = brush;
                    }
                }
            }
            catch (Exception e)
            {
            }
            // When an exception is thrown, error keeps the value it had at that point, false if
            // the card check had not yet run.
            return error;
        }
        #endregion
        #region Add Update Drafted Form State
        /// <summary>
        /// Saves the form state for a drafted claim in the local SQLite store: it updates the
        /// existing row or adds one when none exists.
        /// </summary>
        void AddUpdateFormStatus(int draftedId, int formStatus)
        {
            try
            {
                using (var db = new SQLiteDBContext())
                {
                    // Only the first matching row is looked up; any other rows with the same id
                    // are left unchanged.
                    DraftClaimFormState dstate = db.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).FirstOrDefault();
                    // This new object is used only on the insert path; on update, the row read
                    // above is changed instead.
                    DraftClaimFormState formState = new DraftClaimFormState()
                    {
                        drafted_cliam_Id = draftedId,
                        form_state = formStatus
                    };
                    // Changing dstate.form_state works because the row came from this same
                    // context, which tracks it and saves the change.
                    if (dstate == null)
                        db.DraftClaimFormState.Add(formState);
                    else
                        dstate.form_state = formStatus;
                    // Both the insert and the update are written here before the context is
                    // disposed.
                    db.SaveChanges();
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region Insurance List
        /// <summary>
        /// Loads app settings, chiefly the country list shared by the country and phone-code combo
        /// boxes.
        /// </summary>
        public async void GetSetting()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += GetSettingsWorker_DoWork;
                backgroundWorker.RunWorkerCompleted += GetSettingsWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// This handler is async void, so BackgroundWorker counts it done at the first await; the
        /// completion handler can hide the loader before the settings arrive.
        /// </summary>
        private async void GetSettingsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // After the await, the code does not run on the UI thread, so the UI updates below
                // go through Dispatcher.Invoke.
                respSettings res = await _accountservice.GetSettings();
                var responseObj = res;
                // A null response throws here and is caught below, leaving the combo boxes
                // unchanged.
                this.Dispatcher.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(responseObj.message))
                    {
                        System.Windows.MessageBox.Show(responseObj.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    // The same list instance backs all four combo boxes, so the in-place edits
                    // below show in each of them.
                    _countries = responseObj.list_of_countries;
                    for (int i = 0; i < _countries.Count; i++)
                    {
                        // Turns server values into display values in place: a flag path becomes
                        // apiURL plus the path, and a code such as 91 becomes "+91". Editing the
                        // list again would add the prefixes twice, but each call to GetSetting
                        // fetches a new list.
                        _countries[i].flag = apiURL + _countries[i].flag;
                        _countries[i].phone_country_code = "+" + _countries[i].phone_country_code;
                    }
                    // The combo boxes get the list only after every item has been prefixed.
                    this.cmbCountry.ItemsSource = _countries;
                    this.cmbAddDoctorPhoneCode.ItemsSource = _countries;
                    this.cmbHospitalCountry.ItemsSource = _countries;
                    this.cmbAddHospitalPhoneCode.ItemsSource = _countries;
                }, DispatcherPriority.Normal);
            }
            catch (Exception)
            {
            }
        }
        private void GetSettingsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        /// <summary>
        /// Loads the insurance companies into cmbInsuranceCompany; ShowSearchOptions later indexes
        /// the same list by the combo's selected index.
        /// </summary>
        public void getInsuranceList()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += GetInsuranceWorker_DoWork;
                backgroundWorker.RunWorkerCompleted += GetInsuranceWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// The request holds only the page token; the call itself runs inside the dispatcher lambda
        /// below.
        /// </summary>
        private async void GetInsuranceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqInsuranceList req = new reqInsuranceList();
                req.token = _token;
                // Like the other workers, the service call sits in an async lambda, so the loader
                // can be hidden before the list arrives.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        respInsuranceList res = await _service.GetInsuranceList(req);
                        _insuranceList = res;
                        // The full response is kept in _insuranceList even when body is null; the
                        // combo's items are set only when body is present, so they keep the same
                        // order as body.
                        if (_insuranceList.body != null)
                            this.cmbInsuranceCompany.ItemsSource = _insuranceList.body;
                    }
                    catch (Exception)
                    {
                    }
                }), DispatcherPriority.Normal);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Restores the page after the insurance worker and disposes the shared worker.
        /// </summary>
        private void GetInsuranceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        #endregion
        #region Common Function
        /// <summary>
        /// Registers the wheel handler with handledEventsToo set to true, so wheel events the list
        /// has already handled still reach MyMouseWheelH.
        /// </summary>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listMedicine.AddHandler(MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Passes wheel scrolling over the list to the outer ServerScroll.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            var eargs = (MouseWheelEventArgs)e;
            double v = eargs.Delta;
            double xx = ServerScroll.VerticalOffset;
            // Delta is positive when the wheel turns up, so subtracting it scrolls up; one notch
            // of 120 moves the offset from 300 to 180.
            ServerScroll.ScrollToVerticalOffset(xx - v);
        }
        /// <summary>
        /// Resizes the medicine list columns when the element's height changes; width values come
        /// from the event's new size.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Only a height change triggers the resize; a change in width alone leaves the
                // columns as they are.
                if (e.HeightChanged)
                {
                    GridView gv = listMedicine.View as GridView;
                    // col1 (250) is taken off the width before sharing, which leaves room for the
                    // fixed columns 0 (70) and 11 (100). For a width of 1250 the remaining 1000
                    // gives 100 for /10, about 76.9 for /13, about 90.9 for /11 and 125 for /8.
                    var col1 = 250d;
                    var w = (((GridView)listMedicine.View).Columns[0].Width = 70);
                    // Column indexes are not in order (10 comes before 4, 6 before 5) and column 9
                    // is never set; the list needs at least 12 columns, or the indexing throws and
                    // the catch stops the rest.
                    var w1 = (((GridView)listMedicine.View).Columns[1].Width = (e.NewSize.Width - col1) / 10);
                    var w2 = (((GridView)listMedicine.View).Columns[2].Width = (e.NewSize.Width - col1) / 13);
                    var w3 = (((GridView)listMedicine.View).Columns[3].Width = (e.NewSize.Width - col1) / 10);
                    var w4 = (((GridView)listMedicine.View).Columns[10].Width = (e.NewSize.Width - col1) / 11);
                    var w5 = (((GridView)listMedicine.View).Columns[4].Width = (e.NewSize.Width - col1) / 8);
                    var w6 = (((GridView)listMedicine.View).Columns[6].Width = (e.NewSize.Width - col1) / 10);
                    var w7 = (((GridView)listMedicine.View).Columns[5].Width = (e.NewSize.Width - col1) / 10);
                    var w8 = (((GridView)listMedicine.View).Columns[8].Width = (e.NewSize.Width - col1) / 8);
                    var w9 = (((GridView)listMedicine.View).Columns[7].Width = (e.NewSize.Width - col1) / 13);
                    var w10 = (((GridView)listMedicine.View).Columns[11].Width = 100);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Hides the employer panel and moves the patient search button into its grid column 2.
        /// </summary>
        private void HideEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Hidden;
                Grid.SetColumn(subPanelbtnSearchPatient, 2);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Shows the employer panel as read-only, with a "no" cursor, and moves the search button
        /// to column 3 next to it.
        /// </summary>
        private void ShowEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Visible;
                Grid.SetColumn(subPanelbtnSearchPatient, 3);
                txtEmployerName.IsReadOnly = true;
                txtEmployerName.Cursor = System.Windows.Input.Cursors.No;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Shows the patient search choices for the selected insurance company; each flag counts as
        /// set only when it is exactly "1".
        /// </summary>
        private void ShowSearchOptions(string is_insurance_card, string is_smart_card)
        {
            try
            {
                // The row is shown first and collapsed again at the end when neither flag is set.
                grdRow.Visibility = Visibility.Visible;
                // The name is read by the combo's SelectedIndex from _insuranceList.body, which
                // matches the combo's items; with no selection the index is -1, this throws and
                // the catch skips the rest, leaving grdRow visible.
                string insuranceCompanyName = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;

                // The smart card controls are set first, so the insurance card branch below can
                // still show them even when is_smart_card is not "1".
                if (is_smart_card == "1")//visible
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
                    RadioButtonSmartCardNumber.Visibility = Visibility.Collapsed;
                    stackPanelSmartCard.Visibility = Visibility.Collapsed;
                    stackPanelSmartCardbtn.Visibility = Visibility.Collapsed;
                }
                // With the insurance card flag set, the company name decides between card search
                // and member number search.
                if (is_insurance_card == "1")//visible
                {
                    // The name is lowercased first so the keyword matches in any case; a match
                    // shows the smart card controls relabelled as an LCT card and hides member
                    // number search.
                    if (insuranceCompanyName.ToLower().Contains("liaison"))
                    {
                        RadioButtonSmartCardNumber.Visibility = Visibility.Visible;
                        RadioButtonSmartCardNumber.IsChecked = true;
                        stackPanelSmartCard.Visibility = Visibility.Visible;
                        stackPanelSmartCardbtn.Visibility = Visibility.Visible;
                        RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                        stackPanelMemberNo.Visibility = Visibility.Collapsed;
                        stackPanelMemberNobtn.Visibility = Visibility.Collapsed;
                        SmartCardText.Text = "Search with LCT Card";
                        lblSmartCard.Content = "LCT Card Number";
                    }
                    else
                    {
                        RadioButtonMemberNumber.Visibility = Visibility.Visible;
                        RadioButtonMemberNumber.IsChecked = true;
                        // check is cleared whenever member number search becomes the selected
                        // option.
                        check = false;
                        stackPanelMemberNo.Visibility = Visibility.Visible;
                        stackPanelMemberNobtn.Visibility = Visibility.Visible;
                        MemberNoText.Text = "Search with Member No.";
                    }
                }
                else
                {
                    RadioButtonMemberNumber.Visibility = Visibility.Collapsed;
                    stackPanelMemberNo.Visibility = Visibility.Collapsed;
                    stackPanelMemberNobtn.Visibility = Visibility.Collapsed;
                }
                // With both flags unset, the whole search row is removed from the layout.
                if (is_insurance_card != "1" && is_smart_card != "1")
                {
                    grdRow.Visibility = Visibility.Collapsed;
                    // Height, MaxHeight and MinHeight are all set to zero so row 3 of gridProfile
                    // takes no space.
                    gridProfile.RowDefinitions[3].Height = new GridLength(0.0);
                    gridProfile.RowDefinitions[3].MaxHeight = 0.0;
                    gridProfile.RowDefinitions[3].MinHeight = 0.0;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
