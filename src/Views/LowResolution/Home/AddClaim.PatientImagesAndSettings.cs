/*
 * Manages the claim page's patient images and its lookup data. Four image slots (member card,
 * selfie, photo ID front and back) can be filled from a local file or requested through the mobile
 * app, then uploaded to or fetched from the service. Settings and insurer lists fill the page's
 * combo boxes. Every remote call follows one pattern: a starter method dims mainGrid, shows
 * loader, puts a new BackgroundWorker in the shared backgroundWorker field and runs it, and the
 * completion handler hides the loader, restores opacity and disposes whatever worker that field
 * then holds. Work handlers reach controls only through Dispatcher.Invoke. Comparing a slot's
 * source with bitmapDefault and apiURL tells placeholder, server-held and newly picked images
 * apart.
 */
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.SqlLiteDB;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading.Tasks;
using ToastNotifications.Messages;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for AddClaim.xaml
    /// </summary>
    public partial class AddClaim : Page
    {
        /// <summary>
        /// Starts the worker that asks the service to send a notification for one image slot. type
        /// is the slot key chosen in RadioButtonUploadViaMobileApp_Checked, and it travels to the
        /// work handler as the worker argument.
        /// </summary>
        private async void sentNotificationForImage(string type)
        {
            try
            {
                // The page is dimmed and the loader shown here, and
                // SentNotificationForImage_RunWorkerCompleted undoes both when the worker
                // finishes.
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(SentNotificationForImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SentNotificationForImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(type);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs off the UI thread and builds the notification request from the drafted claim id and
        /// the slot key.
        /// </summary>
        private void SentNotificationForImage_DoWork(object sender, DoWorkEventArgs e)
        {
            string type = (string)e.Argument;
            var req = new ReqSentNotificationToMobile();
            var res = new ResSentNotificationToMobile();
            try
            {
                // sendOTPRes belongs to the page, so it is read inside a dispatcher call rather
                // than from the worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    req.claim_id = sendOTPRes.drafted_claim_id;
                    req.image_type = type;
                }), DispatcherPriority.Input);

                // The service call runs on the dispatcher, and Wait blocks the worker until the
                // Task returned by Invoke completes.
                this.Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    res = await _service.SentNotificationForImageService(req);
                    if (res.messages[0].ToString() != "Notification sent successfully")
                    {
                    }

                }), DispatcherPriority.Input).Wait();
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Runs on the UI thread after DoWork returns. It disposes the worker held in the shared
        /// field, which is the most recently started one.
        /// </summary>
        private void SentNotificationForImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }

        /// <summary>
        /// Starts the upload of the image paths collected by getPatientImages. req holds one string
        /// per slot and reaches UploadPatientImage_DoWork as the worker argument.
        /// </summary>
        private async void uploadImageForViaDesktop(reqPatientClaimImageUpload req)
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(UploadPatientImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UploadPatientImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync(req);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Merges the page's user, entity and insurer ids with the four slot values into one upload
        /// request. A slot that getPatientImages left unchanged arrives here as an empty string.
        /// </summary>
        private void UploadPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {

            reqPatientClaimImageUpload argument = (reqPatientClaimImageUpload)e.Argument;
            var req = new reqUploadUserImages();
            var res = new resUploadUserImages();
            try
            {
                // _userId, _entityId and _insuranceCompanyId are page fields, so they are copied
                // on the UI thread. _insuranceCompanyId is set when an insurer is picked in the
                // combo box.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                    req.insurance_company_member_card = argument.insurance_company_member_card;
                    req.insurance_company_selfie = argument.insurance_company_selfie;
                    req.photo_id_number_backend = argument.photo_id_number_backend;
                    req.photo_id_number_frontend = argument.photo_id_number_frontend;

                }), DispatcherPriority.Input);

                // Sends the request on the dispatcher and waits for it to finish, which keeps the
                // loader visible until the upload returns.
                this.Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    res = await _service.UploadUserImage(req);
                    if (res.messages[0].ToString() != "Notification sent successfully")
                    {
                    }

                }), DispatcherPriority.Input).Wait();
            }
            catch (Exception ex)
            {
            }

        }
        private void UploadPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        /// <summary>
        /// Fetches the patient's stored images and shows them in the four slots. It is started by
        /// getImages with no argument.
        /// </summary>
        private void GetPatientImage_DoWork(object sender, DoWorkEventArgs e)
        {
            var req = new ReqGetPatientImages();
            var res = new ResGetPatientImages();
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The three ids come from page fields and are copied on the UI thread before
                    // the service call.
                    req.user_id = _userId;
                    req.entity_id = _entityId;
                    req.insurance_company_id = _insuranceCompanyId;
                }), DispatcherPriority.Input);

                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        // Each slot is handled the same way: an empty path shows bitmapDefault
                        // plus the add icon overlay, and a path is loaded from apiURL plus that
                        // path with the overlay cleared. A null response or body leaves every slot
                        // as it was.
                        res = await _service.GetPatientImagesService(req);

                        if (res != null && res.body != null)
                        {
                            if (string.IsNullOrWhiteSpace(res.body.insurance_company_member_card))
                            {
                                imgId.Source = bitmapDefault;
                                imgMembershipUpload.Source = bitmapAddIconDefault;
                            }
                            else
                            {
                                // Prefixing apiURL marks the image as server-held, so
                                // getPatientImages will skip this slot on the next upload.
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

                }), DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same teardown as the other completion handlers: hide the loader, restore opacity,
        /// dispose the shared worker.
        /// </summary>
        private void GetPatientImage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        /// <summary>
        /// Image slots are hyperlinks whose Name identifies the slot. A drafted claim id must
        /// already exist, because uploads and mobile notifications are tied to it.
        /// </summary>
        private void UploadPatientImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((!string.IsNullOrWhiteSpace(sendOTPRes.drafted_claim_id)))
                {
                    // The hyperlink's Name, for example hyperImgUploadId3, is passed through the
                    // popup so the chosen upload route knows which slot to fill.
                    string imgLabelName = Convert.ToString((sender as Hyperlink).Name);
                    SelectUploadPatientImagesOptions(imgLabelName);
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
        /// Opens the source-choice popup and stores the slot name in imgLabelName, which both
        /// radio-button handlers read back.
        /// </summary>
        private void SelectUploadPatientImagesOptions(string name)
        {
            try
            {
                popupImageSelection.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = true;
                mainGrid.Opacity = 0.2;
                // Both radio buttons are unchecked on every open because Checked only fires on a
                // change. A button left checked from the last time would not react when picked
                // again.
                RadioButtonViaLocal.IsChecked = false;
                RadioButtonViaMobileApp.IsChecked = false;
                imgLabelName.Content = name;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Lets the user pick a local file for the slot named by name, shows it, and uploads right
        /// away. A cancelled dialog changes nothing.
        /// </summary>
        private void uploadPatientImages(string name)
        {
            try
            {
                var bitmap = new BitmapImage();
                System.Windows.Forms.OpenFileDialog open_dialog = new System.Windows.Forms.OpenFileDialog();
                open_dialog.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                open_dialog.RestoreDirectory = true;
                if (open_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var FileName = open_dialog.FileName;
                    // The bitmap's UriSource is a local file path, so its string form holds
                    // neither apiURL nor the placeholder's value. getPatientImages treats that as
                    // a new image to upload.
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(FileName);
                    bitmap.EndInit();
                    // On a matched slot the method returns with the loader still visible. The
                    // upload worker started through getPatientImages hides it when it completes.
                    loader.Visibility = Visibility.Visible;
                    if (name == "hyperImgUploadId")
                    {
                        imgId.Source = bitmap;
                        // getPatientImages uploads every slot holding a newly picked image, not
                        // just this one.
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId2")
                    {
                        imgId2.Source = bitmap;
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId3")
                    {
                        imgId3.Source = bitmap;
                        getPatientImages();
                        return;
                    }
                    else if (name == "hyperImgUploadId4")
                    {
                        imgId4.Source = bitmap;
                        getPatientImages();
                        return;
                    }
                    // Reached only when name matches none of the four slots, so nothing was
                    // uploaded and the loader is hidden here.
                    loader.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading the file or starting the upload also hides the loader.
                loader.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The user chose to upload from this computer. The popup closes before the file dialog
        /// opens.
        /// </summary>
        private void RadioButtonUploadViaDesktop_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                popupImageSelection.IsOpen = false;
                string labelName = Convert.ToString(imgLabelName.Content);
                uploadPatientImages(labelName);
                mainGrid.Opacity = 1;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The user chose to capture the image on the mobile app. The slot is reset to the
        /// placeholder and a notification naming the slot's key is sent. subPanelgetImage is made
        /// visible so the user can later pull the result with getImage_Click.
        /// </summary>
        private void RadioButtonUploadViaMobileApp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                subPanelgetImage.Visibility = Visibility.Visible;
                popupImageSelection.IsOpen = false;
                mainGrid.Opacity = 1;
                string labelName = Convert.ToString(imgLabelName.Content);

                // Slot name to image_type key: hyperImgUploadId maps to
                // insurance_company_member_card, 2 to insurance_company_selfie, 3 to
                // photo_id_number_frontend and 4 to photo_id_number_backend. The same order is
                // used in GetPatientImage_DoWork and getPatientImages.
                if (labelName == "hyperImgUploadId")
                {
                    imgId.Source = bitmapDefault;
                    sentNotificationForImage("insurance_company_member_card");
                }
                else if (labelName == "hyperImgUploadId2")
                {
                    imgId2.Source = bitmapDefault;
                    sentNotificationForImage("insurance_company_selfie");
                }
                else if (labelName == "hyperImgUploadId3")
                {
                    imgId3.Source = bitmapDefault;
                    sentNotificationForImage("photo_id_number_frontend");
                }
                else if (labelName == "hyperImgUploadId4")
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
        /// Closes the popup without choosing a source and restores the page opacity lowered when
        /// the popup opened.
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
        /// Collects what to upload for the four slots and starts the upload worker. Each slot's
        /// Source is converted to its URI string.
        /// </summary>
        public async void getPatientImages()
        {
            var imgReq = new reqPatientClaimImageUpload();
            try
            {
                string imgIdsource = Convert.ToString(imgId.Source);
                string imgId2source = Convert.ToString(imgId2.Source);
                string imgId3source = Convert.ToString(imgId3.Source);
                string imgId4source = Convert.ToString(imgId4.Source);

                // A slot is uploaded only when its source is neither server-held (contains apiURL)
                // nor the placeholder. For example, a picked file yields a file URI, so it is
                // uploaded through uploadImages, while a slot showing apiURL plus a path is sent
                // as an empty string.
                if (!imgIdsource.Contains(apiURL) && imgIdsource != Convert.ToString(bitmapDefault))
                {
                    // The slots are uploaded one after another, each awaited before the next, and
                    // the second argument is 0 for every slot.
                    var img1 = await uploadImages((BitmapImage)imgId.Source, 0);
                    imgReq.insurance_company_member_card = img1;
                }
                else imgReq.insurance_company_member_card = string.Empty;
                if (!imgId2source.Contains(apiURL) && imgId2source != Convert.ToString(bitmapDefault))
                {
                    var img2 = await uploadImages((BitmapImage)imgId2.Source, 0);
                    imgReq.insurance_company_selfie = img2;
                }
                else imgReq.insurance_company_selfie = string.Empty;

                if (!imgId3source.Contains(apiURL) && imgId3source != Convert.ToString(bitmapDefault))
                {
                    var img3 = await uploadImages((BitmapImage)imgId3.Source, 0);
                    imgReq.photo_id_number_frontend = img3;
                }
                else imgReq.photo_id_number_frontend = string.Empty;

                if (!imgId4source.Contains(apiURL) && imgId4source != Convert.ToString(bitmapDefault))
                {
                    var img4 = await uploadImages((BitmapImage)imgId4.Source, 0);
                    imgReq.photo_id_number_backend = img4;
                }
                else imgReq.photo_id_number_backend = string.Empty;

                // The upload worker is started through the dispatcher once all four slot values
                // are known.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    uploadImageForViaDesktop(imgReq);
                }), DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                // A failure in any slot upload skips the final request entirely and hides the
                // loader left visible by uploadPatientImages.
                loader.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pulls the images the mobile app has uploaded for this patient and refreshes the slots.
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
        /// Starts GetPatientImage_DoWork with the usual dimming, loader and shared-worker setup.
        /// </summary>
        private void getImages()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(GetPatientImage_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetPatientImage_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns true when validation fails. The membership card image is required only while
        /// cbPrimaryPhoneNumber is unchecked or null, since Convert.ToBoolean maps null to false.
        /// </summary>
        public bool validatePatientImages()
        {
            bool translogicerror = false;

            try
            {
                if (!Convert.ToBoolean(cbPrimaryPhoneNumber.IsChecked))
                {
                    // Reference comparison: the slot fails only while it still holds the
                    // bitmapDefault instance itself. Any image loaded from disk or from the server
                    // passes.
                    if (imgId.Source == bitmapDefault)
                    {
                        brdMemebershipCard.BorderBrush = new SolidColorBrush(Colors.Red);
                        notifier.ShowError(_customMessages.error_Add_MembershipCard, options);
                        translogicerror = true;
                        // On failure the border turns red and an error toast shows. On success the
                        // border is reset to the fixed color below.
                        return translogicerror;
                    }
                    else
                    {
                        var bc = new BrushConverter();
                        System.Windows.Media.Brush brush = (System.Windows.Media.Brush)bc.ConvertFromString("#53c392");
                        brdMemebershipCard.BorderBrush = brush;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return translogicerror;
        }
        /// <summary>
        /// Saves the form state for a drafted claim in the local SQLite store, updating the
        /// existing row for draftedId or adding one if none exists.
        /// </summary>
        private void AddUpdateFormStatus(int draftedId, int formStatus)
        {
            try
            {
                using (var db = new SQLiteDBContext())
                {
                    // FirstOrDefault takes the first row for the draft, so if several rows share
                    // an id only that one is updated.
                    var formStatusObj = db.DraftClaimFormState.Where(x => x.drafted_cliam_Id == draftedId).FirstOrDefault();
                    // The new entity is built every time but only added when no row exists.
                    // Otherwise the tracked row's form_state is changed and SaveChanges writes it.
                    var newFormStatus = new DraftClaimFormState
                    {
                        drafted_cliam_Id = draftedId,
                        form_state = formStatus
                    };

                    if (formStatusObj == null)
                    {
                        db.DraftClaimFormState.Add(newFormStatus);
                    }
                    else
                    {
                        formStatusObj.form_state = formStatus;
                    }
                    db.SaveChanges();
                }

            }
            catch (Exception ex)
            {
            }

        }


        #region GetSettings
        /// <summary>
        /// Loads the settings data (countries and an optional message) with the shared-worker
        /// pattern.
        /// </summary>
        public async void GetSetting()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(GetSettingsWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetSettingsWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The settings call is made on the worker thread, and its result is applied to controls
        /// inside a dispatcher call.
        /// </summary>
        private async void GetSettingsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                respSettings response = await _accountservice.GetSettings();
                respSettings responseObj = response;
                this.Dispatcher.Invoke(DispatcherPriority.Input, new Action(() =>
                {
                    // A non-empty message from the service is shown in a modal box before the
                    // countries are bound.
                    if (!string.IsNullOrEmpty(responseObj.message))
                    {
                        MessageBox.Show(responseObj.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    _countries = responseObj.list_of_countries;
                    // Each country is changed in place before binding: flag gets apiURL as a
                    // prefix and the phone code gets a leading plus, so 44 becomes +44. All four
                    // combo boxes share this one list.
                    for (int i = 0; i < _countries.Count; i++)
                    {
                        _countries[i].flag = apiURL + _countries[i].flag;
                        _countries[i].phone_country_code = "+" + _countries[i].phone_country_code;
                    }
                    cmbCountry.ItemsSource = _countries;
                    cmbAddDoctorPhoneCode.ItemsSource = _countries;
                    cmbHospitalCountry.ItemsSource = _countries;
                    cmbAddHospitalPhoneCode.ItemsSource = _countries;
                }));
            }
            catch (Exception ex)
            {

            }
        }
        private void GetSettingsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }
        #endregion

        /// <summary>
        /// Loads the insurer list with the shared-worker pattern. _insuranceList is the list the
        /// insurer combo box is bound to.
        /// </summary>
        public void getInsuranceList()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(GetInsuranceWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetInsuranceWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }


        private async void GetInsuranceWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var req = new reqInsuranceList();
                req.token = _token;
                // The call runs on the dispatcher at Normal priority and the worker waits for it.
                // _insuranceList is stored even when body is null, but the combo box is bound only
                // when body is present.
                this.Dispatcher.Invoke(new Func<Task>(async () =>
                {
                    respInsuranceList responseObj = await _service.GetInsuranceList(req);
                    _insuranceList = responseObj;
                    if (_insuranceList.body != null)
                        cmbInsuranceCompany.ItemsSource = _insuranceList.body;
                }), DispatcherPriority.Normal).Wait();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Hides the loader, restores opacity and disposes the shared worker once the insurer list
        /// request returns.
        /// </summary>
        private void GetInsuranceWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            backgroundWorker.Dispose();
        }

        #region Scrollbar Hover
        /// <summary>
        /// Registers the wheel handler with handledEventsToo set to true. listMedicine would
        /// otherwise consume wheel events, and the outer scroll viewer would not move.
        /// </summary>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listMedicine.AddHandler(MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Scrolls ServerScroll by the wheel delta. One notch up, with delta 120, at offset 300
        /// moves to 180, and a downward notch with delta -120 moves to 420.
        /// </summary>
        void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            var e2 = (MouseWheelEventArgs)e;
            double winDelta = e2.Delta;
            double x = ServerScroll.VerticalOffset;
            ServerScroll.ScrollToVerticalOffset(x - winDelta);
        }
        #endregion

        /// <summary>
        /// Runs only when the height changes and then gives all twelve GridView columns, indexes 0
        /// to 11, fixed widths. The set order does not matter because each index is set once.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.HeightChanged)
                {
                    var gridview = listMedicine.View as GridView;
                    var colw = e.NewSize.Width - 250;
                    gridview.Columns[0].Width = 40;
                    gridview.Columns[1].Width = 90;
                    gridview.Columns[2].Width = 65;
                    gridview.Columns[3].Width = 100;
                    gridview.Columns[10].Width = 85;
                    gridview.Columns[4].Width = 100;
                    gridview.Columns[6].Width = 110;
                    gridview.Columns[5].Width = 80;
                    gridview.Columns[8].Width = 95;
                    gridview.Columns[7].Width = 70;
                    gridview.Columns[11].Width = 100;
                    gridview.Columns[9].Width = 90;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hides the smart card panel and moves the search button into grid column 2 to take its
        /// place.
        /// </summary>
        private void HideEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Collapsed;
                subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 2);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows the smart card panel, pushes the search button to column 3, and makes the employer
        /// name read-only with a blocked cursor.
        /// </summary>
        private void ShowEmployerField()
        {
            try
            {
                panelSmartCard1.Visibility = Visibility.Visible;
                subPanelbtnSearchPatient.SetValue(Grid.ColumnProperty, 3);
                txtEmployerName.IsReadOnly = true;
                txtEmployerName.Cursor = System.Windows.Input.Cursors.No;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Builds the search options for the selected insurer from two flags, where "1" means
        /// enabled. The smart card flag is applied first, and the insurance card flag can then
        /// change the same controls.
        /// </summary>
        private void ShowSearchOptions(string is_insurance_card, string is_smart_card)
        {
            try
            {
                grdRow.Visibility = Visibility.Visible;
                // Index lookup relies on cmbInsuranceCompany being bound to _insuranceList.body,
                // so the selected index points to the same insurer.
                string selected_Insurance_Name = _insuranceList.body[cmbInsuranceCompany.SelectedIndex].name;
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
                    RadioButtonSmartCardNumber.Visibility = Visibility.Collapsed;
                    stackPanelSmartCard.Visibility = Visibility.Collapsed;
                    stackPanelSmartCardbtn.Visibility = Visibility.Collapsed;
                }
                if (is_insurance_card == "1")
                {
                    // For an insurer whose name contains this substring, matched
                    // case-insensitively, an insurance card is searched through the smart-card
                    // controls relabelled for an LCT card. The member number controls are then
                    // hidden even if the smart card flag was off.
                    if (selected_Insurance_Name.ToLower().Contains("liaison"))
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

                // With neither flag set, the search row and grid row 3 are collapsed to zero
                // height. cmbInsuranceCompany_SelectedIndexChanged restores that row before each
                // call.
                if (is_insurance_card != "1" && is_smart_card != "1")
                {
                    grdRow.Visibility = Visibility.Collapsed;

                    gridProfile.RowDefinitions[3].Height = new GridLength(0);
                    gridProfile.RowDefinitions[3].MaxHeight = 0;
                    gridProfile.RowDefinitions[3].MinHeight = 0;

                }

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Records the picked insurer's id for later requests and rebuilds the search options.
        /// </summary>
        private void cmbInsuranceCompany_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // the draft being amended sets its own insurer
                if (_isInsuranceCompanyCode)
                {
                    // The flag is one-shot: it is cleared here, so only the next selection change
                    // is ignored and later ones are processed.
                    _isInsuranceCompanyCode = false;
                    return;
                }
                // SelectedIndex is -1 when nothing is selected, for example after the items are
                // replaced, and then nothing changes.
                if (cmbInsuranceCompany.SelectedIndex > -1)
                {
                    InsuranceComapny insurance = _insuranceList.body[cmbInsuranceCompany.SelectedIndex];
                    _insuranceCompanyId = Convert.ToString(insurance.id);
                    // Row 3 is reopened (auto height, at most 300) before ShowSearchOptions, which
                    // may collapse it again when the insurer has neither card flag.
                    gridProfile.RowDefinitions[3].Height = GridLength.Auto;
                    gridProfile.RowDefinitions[3].MaxHeight = 300;
                    ShowSearchOptions(insurance.is_insurance_card, insurance.is_smart_card);
                }
            }
            catch (Exception ex) { }
        }
    }
}
