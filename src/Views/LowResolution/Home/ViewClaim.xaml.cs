/*
 * Shows one submitted or template claim read-only: it loads the claim once from the claim service
 * and fills labels, a medicine list, and up to five prescription and five claim photos. The
 * constructor records the token, profile, claim type and id, sets the header and the edit and
 * delete buttons, then calls getData, whose background worker passes the request and every UI
 * update to the dispatcher. A claim type of 2 marks a template claim: it sends the draft flag,
 * keeps extra list columns and enables edit and delete, while other types drop two columns.
 * Thumbnails open in a popup viewer whose scale, rotation and translation are driven by buttons,
 * the mouse wheel and drag handlers that share the start and origin fields. Edit, delete and back
 * navigation reuse the token and profile held by the page, and the _formStep saved during loading
 * is passed on when editing.
 */
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Messages;

namespace SelsaVel.Views.LowResolution.Home
{
    public partial class ViewClaim : Page
    {
        /// <summary>
        /// Mouse position, in border coordinates, where a drag on the full-size image began; set on
        /// left-button down and read on every captured move.
        /// </summary>
        private Point start;
        /// <summary>
        /// Translation the image had when the drag began, so each move is applied relative to it
        /// rather than accumulated.
        /// </summary>
        private Point origin;
        private RespGetUserProfile _userProfileData = new RespGetUserProfile();
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Base address put in front of every relative avatar and document path returned by the
        /// service; read when the page is constructed, so a missing apiEndPoint setting makes
        /// ToString throw and the page cannot be created.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private ClaimService _service = new ClaimService();
        private string _token = string.Empty;
        /// <summary>
        /// 2 means a template claim throughout the page; any other value is treated as a claim
        /// already sent.
        /// </summary>
        private int _claimType = 0;
        private string _claimId = string.Empty;
        /// <summary>
        /// Form step reported by the loaded claim; stays "0" until loading succeeds and is handed
        /// to AddClaim when editing.
        /// </summary>
        private string _formStep = "0";
        private Notifier notifier = NotificationService.notifier();
        /// <summary>
        /// Shared by every toast this page shows, so success and error notices look alike and pause
        /// the same way on hover.
        /// </summary>
        private MessageOptions options = new MessageOptions { FontSize = 24, FreezeOnMouseEnter = true, UnfreezeOnMouseLeave = true };
        /// <summary>
        /// Degrees added per rotate click.
        /// </summary>
        private double angle = 90;

        /// <summary>
        /// Shows the loader but loads nothing, since no token or claim id is set and getData is not
        /// called.
        /// </summary>
        public ViewClaim()
        {
            InitializeComponent();
            loader.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Stores the caller's session token, profile and claim identity before anything reads
        /// them; getData is started last so the worker sees these fields already set.
        /// </summary>
        public ViewClaim(string token, RespGetUserProfile res, int claimType, string claimId)
        {
            InitializeComponent();
            _token = token;
            _userProfileData = res;
            _claimType = claimType;
            _claimId = claimId;
            // Template claims (type 2) get edit and delete buttons; the header text is the same in
            // both branches. Delete may be hidden again later, once the loaded claim's type_id is
            // known.
            if (claimType == 2)
            {
                btnEdit.Visibility = Visibility.Visible;
                btnDelete.Visibility = Visibility.Visible;
                lblHeader.Content = "E-Claim " + Convert.ToString(_claimId);
                lblClaimType.Content = "Status: Template Claim";
            }
            else
            {
                btnEdit.Visibility = Visibility.Collapsed;
                btnDelete.Visibility = Visibility.Collapsed;
                lblHeader.Content = "E-Claim " + Convert.ToString(_claimId);
                lblClaimType.Content = "Status: Sent to Insurance";
            }
            getData();
        }

        /// <summary>
        /// Resizes the medicine list columns only when the page height changes, even though the new
        /// widths are based on the new width. Screens wider than 1500 pixels get proportional
        /// widths, smaller screens fixed widths. Any exception is swallowed, leaving the columns
        /// set before it in place.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.HeightChanged)
                {
                    GridView gridView = listMedicine.View as GridView;
                    double screenWidth = SystemParameters.PrimaryScreenWidth;
                    if (_claimType != 2)
                    {
                        if (screenWidth > 1500)
                        {
                            // Proportional columns split the width left after taking off 180; for
                            // example, a new width of 1580 leaves 1400, giving column 1 a width of
                            // 200 and column 2 about 233.
                            double width = e.NewSize.Width - 180;
                            gridView.Columns[0].Width = 100;
                            gridView.Columns[1].Width = width / 7;
                            gridView.Columns[2].Width = width / 6;
                            gridView.Columns[3].Width = width / 7;
                            gridView.Columns[4].Width = width / 6;
                            gridView.Columns[6].Width = width / 8;
                            gridView.Columns[5].Width = width / 8;
                            gridView.Columns[7].Width = 100;
                        }
                        else
                        {
                            gridView.Columns[0].Width = 50;
                            gridView.Columns[1].Width = 150;
                            gridView.Columns[2].Width = 80;
                            gridView.Columns[3].Width = 110;
                            gridView.Columns[4].Width = 170;
                            gridView.Columns[6].Width = 115;
                            gridView.Columns[5].Width = 125;
                            gridView.Columns[7].Width = 90;
                            gridView.Columns[8].Width = 100;
                        }
                    }
                    else
                    {
                        // Template claims carry more columns, so the same 180-pixel deduction is
                        // spread over smaller fractions; with 1400 left, column 7 gets 175 and
                        // column 2 gets 140.
                        if (screenWidth > 1500)
                        {
                            double width = e.NewSize.Width - 180;
                            gridView.Columns[7].Width = width / 8;
                            gridView.Columns[8].Width = width / 9;
                            gridView.Columns[0].Width = 100;
                            gridView.Columns[1].Width = width / 9;
                            gridView.Columns[2].Width = width / 10;
                            gridView.Columns[3].Width = width / 9;
                            gridView.Columns[4].Width = width / 8;
                            gridView.Columns[6].Width = width / 10;
                            gridView.Columns[5].Width = width / 10;
                            gridView.Columns[9].Width = 100;
                        }
                        else
                        {
                            gridView.Columns[0].Width = 50;
                            gridView.Columns[1].Width = 100;
                            gridView.Columns[2].Width = 70;
                            gridView.Columns[3].Width = 100;
                            gridView.Columns[4].Width = 115;
                            gridView.Columns[6].Width = 100;
                            gridView.Columns[5].Width = 85;
                            gridView.Columns[7].Width = 90;
                            gridView.Columns[8].Width = 90;
                            gridView.Columns[9].Width = 90;
                            gridView.Columns[10].Width = 90;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns to the claim list for the same claim type, updating the window's menu caption
        /// first. The cast expects the hosting window to be a HomeWindow; if it is not, the
        /// exception is caught and only the loader state is reset.
        /// </summary>
        private void backtoClaimList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "My Claims";
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                // An empty Invoke at Input priority waits until higher-priority dispatcher work,
                // including rendering, has run, so the loader and dimmed grid are painted before
                // the synchronous navigation.
                Application.Current.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Input);
                NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Builds a fresh worker on each call, so handlers are never attached twice to one
        /// instance, then starts it; RunWorkerCompleted restores the grid opacity.
        /// </summary>
        public void getData()
        {
            try
            {
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.ProgressChanged += GetClaimDataWorker_ProgressChanged;
                backgroundWorker.DoWork += GetClaimDataWorker_DoWork;
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += GetClaimDataWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread but touches no UI directly: the request is filled inside one
        /// Dispatcher.Invoke, and the service call plus every UI update run inside a second one.
        /// Because that second lambda is async, Invoke returns at its first await, so this method
        /// and RunWorkerCompleted can finish before the claim data is shown.
        /// </summary>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();
                // Reads page fields on the UI thread; is_draft_claim is set only for template
                // claims and left at its default otherwise.
                Dispatcher.Invoke(new Action(() =>
                {
                    req.token = _token;
                    req.id = _claimId;
                    if (_claimType == 2)
                    {
                        req.is_draft_claim = "1";
                    }
                }));
                Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                        // An empty or missing id in the response is treated as a failed lookup and
                        // reported with a message box instead of filling the page.
                        if (!string.IsNullOrWhiteSpace(res.id))
                        {
                            _formStep = res.form_step;
                            // For template claims, delete is hidden when the loaded claim's
                            // type_id is "2" and shown otherwise, overriding the constructor's
                            // setting.
                            if (_claimType == 2)
                            {
                                if (res.type_id == "2")
                                    btnDelete.Visibility = Visibility.Collapsed;
                                else
                                    btnDelete.Visibility = Visibility.Visible;
                            }

                            // When the claim's entity_id differs from the beneficiary's, name,
                            // gender and avatar come from the beneficiary object and the phone
                            // caption changes; otherwise the user_* fields are used. The avatar is
                            // replaced only when a path is present, so the image already there
                            // stays otherwise.
                            if (res.entity_id != res.beneficiary.entity_id)
                            {
                                lblPhoneNumber.Content = "Principal Mobile Number";
                                lblGender.Content = !string.IsNullOrWhiteSpace(res.beneficiary.gender) ? res.beneficiary.gender : "N/A";
                                lblNameOfPatient.Content = !string.IsNullOrWhiteSpace(res.beneficiary.beneficiary_name) ? res.beneficiary.beneficiary_name : "N/A";
                                if (!string.IsNullOrWhiteSpace(res.beneficiary.avatar))
                                    imgProfile.ImageSource = new BitmapImage(new Uri(apiURL + res.beneficiary.avatar));
                            }
                            else
                            {
                                lblGender.Content = !string.IsNullOrWhiteSpace(res.user_gender) ? res.user_gender : "N/A";
                                lblNameOfPatient.Content = !string.IsNullOrWhiteSpace(res.user_name) ? res.user_name : "N/A";
                                if (!string.IsNullOrWhiteSpace(res.user_avatar))
                                    imgProfile.ImageSource = new BitmapImage(new Uri(apiURL + res.user_avatar));
                            }

                            // Picks the card caption and number from the insurer name, compared
                            // case-insensitively, with a null name treated as empty. When
                            // is_smart_used is "1", employee_number is always shown; otherwise
                            // either of two name matches shows employee_number, and every other
                            // insurer shows entity_id under the member caption.
                            if (res.is_smart_used == "1")
                            {
                                if ((res.insurance_name ?? string.Empty).ToLower().Contains("liaison"))
                                {
                                    lblName.Content = "LCT Card Number";
                                    lblcardNumber.Content = res.beneficiary.employee_number;
                                }
                                else
                                {
                                    lblName.Content = "Smart Card Number";
                                    lblcardNumber.Content = res.beneficiary.employee_number;
                                }
                            }
                            else
                            {
                                if ((res.insurance_name ?? string.Empty).ToLower().Contains("liaison"))
                                {
                                    lblName.Content = "LCT Card Number";
                                    lblcardNumber.Content = res.beneficiary.employee_number;
                                }
                                else if ((res.insurance_name ?? string.Empty).ToLower().Contains("kenya airways"))
                                {
                                    lblName.Content = "Smart Card Number";
                                    lblcardNumber.Content = res.beneficiary.employee_number;
                                }
                                else
                                {
                                    lblName.Content = "Member Number";
                                    lblcardNumber.Content = res.beneficiary.entity_id;
                                }
                            }

                            lblEmployerName.Text = !string.IsNullOrWhiteSpace(res.beneficiary.policy_holder_name) ? res.beneficiary.policy_holder_name : "NA";
                            // Removes any plus signs and puts exactly one in front, so "12345" and
                            // "+12345" both display as "+12345"; blank values show "N/A". The
                            // clinic and doctor numbers below follow the same rule.
                            lblMobileNumber.Content = !string.IsNullOrWhiteSpace(res.user_phone) ? "+" + res.user_phone.Replace("+", "") : "N/A";
                            lblClinicName.Content = !string.IsNullOrWhiteSpace(res.hospital_name) ? res.hospital_name : "Private Practice";
                            lblClinicPhoneNumber.Content = !string.IsNullOrWhiteSpace(res.phone_list) ? "+" + res.phone_list.Replace("+", "") : "N/A";
                            lblDoctorName.Content = !string.IsNullOrWhiteSpace(res.doctor_name) ? res.doctor_name : "N/A";
                            lblDoctorPhoneNumber.Content = !string.IsNullOrWhiteSpace(res.doctor_phone) ? "+" + res.doctor_phone.Replace("+", "") : "N/A";
                            // The amount is appended as received, with no formatting.
                            lblGrandtotal.Content = "Grand total : " + res.pharmacy_claim_amount;
                            lblInsuranceName.Content = !string.IsNullOrWhiteSpace(res.insurance_name) ? res.insurance_name : "N/A";
                            if (!string.IsNullOrWhiteSpace(res.insurance_avatar))
                                imgInsurance.Source = new BitmapImage(new Uri(apiURL + res.insurance_avatar));

                            // Non-template claims drop two columns; index 8 is removed before 7 so
                            // that index 7 still refers to the original column when it goes.
                            // update_size then works against this smaller column set.
                            if (_claimType != 2)
                            {
                                GridView gridView = listMedicine.View as GridView;
                                gridView.Columns.RemoveAt(8);
                                gridView.Columns.RemoveAt(7);
                            }

                            // Rewrites each medicine row in place, turning codes into display text
                            // before binding. A null medicine list throws here, and the catch
                            // abandons the rest, leaving the list and photos unbound.
                            List<MedicineDetails> lst = res.medicine_information;
                            for (int i = 0; i < lst.Count; i++)
                            {
                                lst[i].index = i + 1;
                                // Numeric codes become enum member names with underscores replaced
                                // by spaces. A code not defined in the enum gives a null name, so
                                // Replace throws and the outer catch stops processing; a
                                // non-numeric code fails the same way in Convert.ToInt32.
                                lst[i].form = System.Enum.GetName(typeof(EnumMedicineFormParams), Convert.ToInt32(lst[i].form)).Replace("_", " ");
                                // A food instruction code of 0 shows "NA" and skips the enum
                                // lookup.
                                if (Convert.ToInt32(lst[i].food_instruction) == 0)
                                {
                                    lst[i].food_instruction = "NA";
                                }
                                else
                                {
                                    lst[i].food_instruction = System.Enum.GetName(typeof(EnumMedicineFoodInstructions), Convert.ToInt32(lst[i].food_instruction)).Replace("_", " ");
                                }
                                lst[i].frequency = System.Enum.GetName(typeof(EnumMedicineFrequncy), Convert.ToInt32(lst[i].frequency)).Replace("_", " ");

                                // Maps the repetition cycle: 14 gives "2 weeks", 28 gives "4
                                // weeks", 30 gives "30 days", and any other value, including null,
                                // gives "One time".
                                string repCycle = Convert.ToString(lst[i].repetition_cycle);
                                if (repCycle == "14")
                                    lst[i].repetition_cycle = "2 weeks";
                                else if (repCycle == "28")
                                    lst[i].repetition_cycle = "4 weeks";
                                else if (repCycle == "30")
                                    lst[i].repetition_cycle = "30 days";
                                else
                                    lst[i].repetition_cycle = "One time";

                                // A blank supplying frequency is shown as "0".
                                if (string.IsNullOrWhiteSpace(lst[i].supplying_frequency))
                                {
                                    lst[i].supplying_frequency = "0";
                                }
                            }
                            listMedicine.ItemsSource = lst;
                            // Photos are bound after the list, so a failure in the medicine loop
                            // also leaves them unset.
                            BindImages(res.documents, res.type_id);

                            // Date of birth comes from the same person chosen above.
                            // ToLongDateString follows the current culture; in formats that start
                            // with a weekday and a comma, everything through the first comma is
                            // dropped, keeping the rest with its leading space. With no comma,
                            // IndexOf gives -1, and Remove(0, 0) keeps the string whole.
                            string dateOfBirth;
                            if (res.entity_id != res.beneficiary.entity_id)
                                dateOfBirth = Convert.ToDateTime(res.beneficiary.date_of_birth).ToLongDateString();
                            else
                                dateOfBirth = Convert.ToDateTime(res.user_date_birth).ToLongDateString();
                            int indexOfDay = dateOfBirth.IndexOf(",");
                            lblDateofBirth.Content = dateOfBirth.Remove(0, indexOfDay + 1);
                        }
                        else
                        {
                            MessageBox.Show("Invalid Request", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
            catch (Exception)
            {
            }
        }

        private void GetClaimDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Restores full opacity; the loader's visibility is not changed here.
        /// </summary>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Shows up to five prescription and five claim photos in fixed slots, each loaded from
        /// apiURL plus the relative path. When both lists are empty, the section captions are
        /// hidden and one of two "not added" labels is shown, chosen by whether type_id is "2". A
        /// null document set or list throws and is swallowed, leaving the slots as they were.
        /// </summary>
        public void BindImages(documents imageList, string type_id)
        {
            try
            {
                List<string> prescriptions = imageList.prescription;
                int prescriptionCount = prescriptions.Count;
                List<string> claims = imageList.claim;
                int claimCount = claims.Count;

                if (prescriptionCount == 0 && claimCount == 0)
                {
                    lblPresphoto.Visibility = Visibility.Collapsed;
                    lblClaimPhotos.Visibility = Visibility.Collapsed;
                    if (type_id == "2")
                    {
                        lblPhotosnotaddeddyet.Visibility = Visibility.Collapsed;
                        lblPhotosnotaddeddyetDoctorClaim.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        lblPhotosnotaddeddyet.Visibility = Visibility.Visible;
                        lblPhotosnotaddeddyetDoctorClaim.Visibility = Visibility.Collapsed;
                    }
                }

                // Indices 5 and above fall outside the switch and are ignored. Slot 0 is made
                // visible only for a non-blank path, while later slots are shown unconditionally;
                // the image source is set in every case.
                for (int i = 0; i < prescriptionCount; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (!string.IsNullOrWhiteSpace(prescriptions[i]))
                                stackimgPres1.Visibility = Visibility.Visible;
                            imgPres1.Source = new BitmapImage(new Uri(apiURL + prescriptions[i]));
                            break;
                        case 1:
                            stackimgPres2.Visibility = Visibility.Visible;
                            imgPres2.Source = new BitmapImage(new Uri(apiURL + prescriptions[i]));
                            break;
                        case 2:
                            stackimgPres3.Visibility = Visibility.Visible;
                            imgPres3.Source = new BitmapImage(new Uri(apiURL + prescriptions[i]));
                            break;
                        case 3:
                            stackimgPres4.Visibility = Visibility.Visible;
                            imgPres4.Source = new BitmapImage(new Uri(apiURL + prescriptions[i]));
                            break;
                        case 4:
                            stackimgPres5.Visibility = Visibility.Visible;
                            imgPres5.Source = new BitmapImage(new Uri(apiURL + prescriptions[i]));
                            break;
                    }
                }

                // Claim photos follow the same five-slot rule as prescriptions.
                for (int i = 0; i < claimCount; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (!string.IsNullOrWhiteSpace(claims[i]))
                                stackimgClaim1.Visibility = Visibility.Visible;
                            imgClaim1.Source = new BitmapImage(new Uri(apiURL + claims[i]));
                            break;
                        case 1:
                            stackimgClaim2.Visibility = Visibility.Visible;
                            imgClaim2.Source = new BitmapImage(new Uri(apiURL + claims[i]));
                            break;
                        case 2:
                            stackimgClaim3.Visibility = Visibility.Visible;
                            imgClaim3.Source = new BitmapImage(new Uri(apiURL + claims[i]));
                            break;
                        case 3:
                            stackimgClaim4.Visibility = Visibility.Visible;
                            imgClaim4.Source = new BitmapImage(new Uri(apiURL + claims[i]));
                            break;
                        case 4:
                            stackimgClaim5.Visibility = Visibility.Visible;
                            imgClaim5.Source = new BitmapImage(new Uri(apiURL + claims[i]));
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the edit model for this claim and opens AddClaim with it, the profile and the form
        /// step saved during loading; if loading has not finished, the step is still "0".
        /// Convert.ToInt32 throws on a non-numeric claim id, and the catch then only hides the
        /// loader.
        /// </summary>
        private async void editClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "Create Claim";
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                Application.Current.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Input);
                resEditClaims res = await _service.EditClaimService(Convert.ToInt32(_claimId), _token);
                NavigationService.Navigate(new AddClaim(_token, res, _userProfileData, _formStep, Convert.ToInt32(_claimId)));
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Deletes the template claim after a Yes/No confirmation shown over the dimmed page. A
        /// response code of 200 shows a success toast and returns to the claim list; any other code
        /// shows the server's messages as an error toast. Toast failures are caught separately, so
        /// navigation and the loader reset still happen.
        /// </summary>
        private async void deleteClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                Application.Current.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Input);
                MessageBoxResult messageBoxResult = MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    // The result is dynamic, so code and messages are resolved at run time; a
                    // missing member throws into the outer catch.
                    dynamic res = await _service.DeleteDraftedClaimService(Convert.ToInt32(_claimId), _token);
                    if (res.code == 200)
                    {
                        try
                        {
                            notifier.ShowSuccess("Template Claim Deleted Successfully", options);
                        }
                        catch (Exception)
                        {
                        }
                        NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
                        loader.Visibility = Visibility.Collapsed;
                        mainGrid.Opacity = 1;
                    }
                    else
                    {
                        try
                        {
                            string msz = Convert.ToString(res.messages);
                            notifier.ShowError(msz, options);
                        }
                        catch (Exception)
                        {
                        }
                        loader.Visibility = Visibility.Collapsed;
                        mainGrid.Opacity = 1;
                    }
                }
                else
                {
                    loader.Visibility = Visibility.Collapsed;
                    mainGrid.Opacity = 1;
                }
            }
            catch (Exception)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Copies the clicked thumbnail into the full-size image by matching the hyperlink's Name;
        /// an unknown name leaves the previous image in place.
        /// </summary>
        private void showImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string name = Convert.ToString((sender as Hyperlink).Name);
                if (name == "hyperimgPres1")
                    imgFullImage.Source = imgPres1.Source;
                else if (name == "hyperimgPres2")
                    imgFullImage.Source = imgPres2.Source;
                else if (name == "hyperimgPres3")
                    imgFullImage.Source = imgPres3.Source;
                else if (name == "hyperimgPres4")
                    imgFullImage.Source = imgPres4.Source;
                else if (name == "hyperimgPres5")
                    imgFullImage.Source = imgPres5.Source;
                else if (name == "hyperimgClaim1")
                    imgFullImage.Source = imgClaim1.Source;
                else if (name == "hyperimgClaim2")
                    imgFullImage.Source = imgClaim2.Source;
                else if (name == "hyperimgClaim3")
                    imgFullImage.Source = imgClaim3.Source;
                else if (name == "hyperimgClaim4")
                    imgFullImage.Source = imgClaim4.Source;
                else if (name == "hyperimgClaim5")
                    imgFullImage.Source = imgClaim5.Source;

                // The popup opens only when the source string contains apiURL, meaning a slot that
                // was actually loaded; an empty slot, whose null source converts to an empty
                // string, closes it instead. Opening resets zoom to 1, rotation to 0 and
                // translation to zero, so each image starts unscaled and unmoved.
                string source = Convert.ToString(imgFullImage.Source);
                if (source.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;
                    // Expects the XAML transform group to hold a ScaleTransform at index 1 and a
                    // TranslateTransform at index 2; any other order makes these casts throw.
                    TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[1];
                    TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[2];
                    scaleTransform.ScaleX = 1;
                    scaleTransform.ScaleY = 1;
                    Rotator.Angle = 0;
                    translateTransform.X = 0;
                    translateTransform.Y = 0;
                    return;
                }
                popupShowImage.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each click grows both axes by 0.25, with no upper limit.
        /// </summary>
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Scale.ScaleX += 0.25;
                Scale.ScaleY += 0.25;
            }
            catch (Exception)
            {
            }
        }

        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shrinks only while ScaleX is above 0.25, so from 1 the steps are 0.75, 0.5 and
                // 0.25, after which further clicks do nothing.
                if (Scale.ScaleX > 0.25)
                {
                    Scale.ScaleX -= 0.25;
                    Scale.ScaleY -= 0.25;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds 90 degrees and wraps exactly 360 back to 0, so the angle cycles through 0, 90, 180
        /// and 270.
        /// </summary>
        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Rotator.Angle += angle;
                if (Rotator.Angle == 360)
                    Rotator.Angle = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wheel up adds 0.2 and wheel down subtracts 0.2 on both axes, however far the wheel
        /// moved; unlike the zoom-out button, no lower bound is applied.
        /// </summary>
        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[1];
                double zoom = e.Delta > 0 ? 0.2 : -0.2;
                scaleTransform.ScaleX += zoom;
                scaleTransform.ScaleY += zoom;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts a drag: capturing the mouse keeps move events arriving even when the pointer
        /// leaves the image, and the start point and current translation are stored for
        /// image_MouseMove.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                imgFullImage.CaptureMouse();
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[2];
                start = e.GetPosition(border);
                origin = new Point(translateTransform.X, translateTransform.Y);
            }
            catch (Exception)
            {
            }
        }

        private void image_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (imgFullImage.IsMouseCaptured)
                {
                    TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[2];
                    // The image follows the pointer by the distance moved since the press:
                    // starting at (100,100) with origin (0,0), a pointer at (130,90) gives offset
                    // (-30,10) and translation (30,-10).
                    Vector offset = start - e.GetPosition(border);
                    translateTransform.X = origin.X - offset.X;
                    translateTransform.Y = origin.Y - offset.Y;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ends the drag; once capture is released, image_MouseMove stops translating.
        /// </summary>
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgFullImage.ReleaseMouseCapture();
        }

        private void imgButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupShowImage.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Registers the wheel handler with handledEventsToo set, so the outer scroll viewer still
        /// receives wheel events that the list's own scrolling has already handled.
        /// </summary>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listMedicine.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }

        /// <summary>
        /// Scrolls the outer viewer against the wheel delta: one upward notch of 120 moves the
        /// offset up by 120. The cast expects only wheel events to be routed here.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs args = (MouseWheelEventArgs)e;
            double delta = args.Delta;
            double offset = scrollViwer.VerticalOffset;
            scrollViwer.ScrollToVerticalOffset(offset - delta);
        }
    }
}
