/*
 * Displays one e-claim read-only. The constructor stores the token, profile, claim type and id,
 * sets the header and buttons, then calls getData. getData starts a BackgroundWorker whose DoWork
 * moves onto the UI dispatcher, calls ClaimService.GetClaimData, and fills the labels, the
 * medicine GridView and up to five prescription and five claim thumbnails. Claim type 2 is shown
 * as a template claim: it keeps edit and delete, sends is_draft_claim and keeps two grid columns
 * that other types remove. Edit opens AddClaim with the saved form step, delete returns to
 * ClaimList, and a popup viewer zooms, rotates and drags a chosen image through transforms on
 * imgFullImage.
 */
using FontAwesome.WPF;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
// Medium and High have no claim list of their own: they show the Low one.
using ClaimList = SelsaVel.Views.LowResolution.Home.ClaimList;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Messages;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for ViewClaim.xaml
    /// </summary>
    /// 
    public partial class ViewClaim : Page
    {
        /// <summary>
        /// RespGetUserProfile type object
        /// </summary>
        private RespGetUserProfile _userProfileData = new RespGetUserProfile();

        /// <summary>
        /// Instance of Background worker class
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// To get api url
        /// </summary>
        string apiURL = System.Configuration.ConfigurationManager.AppSettings["apiEndPoint"].ToString();

        /// <summary>
        /// claim service instance
        /// </summary>
        ClaimService _service = new ClaimService();

        /// <summary>
        /// Pointer position, relative to border, recorded when a drag on the full image starts;
        /// image_MouseMove subtracts the current position from it to get the drag vector.
        /// </summary>
        private System.Windows.Point start;
        /// <summary>
        /// Translate offsets of the full image at the moment the drag started; each move sets the
        /// offsets to this point minus the drag vector.
        /// </summary>
        private System.Windows.Point origin;
        private System.Windows.Point OriginalPoints;

        /// <summary>
        /// token
        /// </summary>
        string _token = string.Empty;

        /// <summary>
        /// Claim Type
        /// </summary>
        int _claimType = 0;

        /// <summary>
        /// Claim ID
        /// </summary>
        string _claimId = string.Empty;

        /// <summary>
        /// form step
        /// </summary>
        string _formStep = "0";

        /// <summary>
        /// Default profile image
        /// </summary>
        System.Windows.Media.Imaging.BitmapImage bitmapDefaultprofile = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/SelsaVel;component/images/ic_profile_placeholder.png"));
        System.Windows.Media.Imaging.BitmapImage bitmapDefaultInsurance = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/SelsaVel;component/images/ic_thumbnail_placeholder.png"));

        /// <summary>
        /// Toast notifier
        /// </summary>
        Notifier notifier = NotificationService.notifier();

        /// <summary>
        /// Toast Notification Message options
        /// </summary>
        MessageOptions options = new MessageOptions()
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true
        };

        /// <summary>
        /// Parameterless constructor only builds the XAML and shows the loader; no token or claim
        /// id is set and getData is not called, so no claim data is loaded.
        /// </summary>
        public ViewClaim()
        {
            InitializeComponent();
            loader.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Stores the session values that every later call reads, then sets up the header and
        /// buttons. It calls getData last, so the fetch sees _claimId and _claimType. Example:
        /// claimType 2 with claimId "15" gives the header "E-Claim 15", a template status line, and
        /// visible edit and delete buttons.
        /// </summary>
        public ViewClaim(string token, RespGetUserProfile res, int claimType, string claimId)
        {
            InitializeComponent();
            _token = token;
            _userProfileData = res;
            _claimType = claimType;
            _claimId = claimId;
            // Only type 2 offers edit and delete here; getData may hide delete again once the
            // fetched type_id is known.
            if (claimType == 2)
            {
                btnEdit.Visibility = Visibility.Visible;
                btnDelete.Visibility = Visibility.Visible;
                lblHeader.Content = "E-Claim " + Convert.ToString(_claimId);
                lblClaimType.Content = "Status: Template Claim";
            }
            else
            {
                btnEdit.Visibility = Visibility.Hidden;
                btnDelete.Visibility = Visibility.Hidden;
                lblHeader.Content = "E-Claim " + Convert.ToString(_claimId);
                lblClaimType.Content = "Status: Sent to Insurance";
            }
            // Must stay after the field assignments above, because the worker builds its request
            // from _token, _claimId and _claimType.
            getData();
        }

        /// <summary>
        /// Resizes the medicine grid columns when the page height changes; width-only changes are
        /// ignored, though the widths use the new width. Fixed columns get 70 or 100 pixels and the
        /// rest split the new width minus 180 (screens wider than 1500) or minus 280. Template
        /// claims set columns 0 to 10 and other claims 0 to 8, since getData removes two columns
        /// for non-template claims.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            // Any failure, such as an index beyond the grid's current column count, is caught
            // silently, leaving columns not yet set at their old widths.
            try
            {
                if (e.HeightChanged)
                {
                    if (_claimType != 2)
                    {

                        // The layout branch is chosen by the primary screen width, while the
                        // column widths follow the page's own new size.
                        GridView gridView = listMedicine.View as GridView;
                        double sw = SystemParameters.PrimaryScreenWidth;
                        double sh = SystemParameters.PrimaryScreenHeight;
                        if (sw > 1500)
                        {
                            // Example: a screen wider than 1500 and a new width of 1,580 leave
                            // 1,400 to share, so column 1 gets 200, column 2 gets 140 and column 3
                            // gets 175.
                            var tempGridWidth = (e.NewSize.Width - 180);
                            gridView.Columns[0].Width = 70;
                            gridView.Columns[1].Width = tempGridWidth / 7;
                            gridView.Columns[2].Width = tempGridWidth / 10;
                            gridView.Columns[3].Width = tempGridWidth / 8;
                            gridView.Columns[4].Width = tempGridWidth / 7;
                            gridView.Columns[6].Width = tempGridWidth / 8;
                            gridView.Columns[5].Width = tempGridWidth / 8;
                            gridView.Columns[7].Width = tempGridWidth / 8;
                            gridView.Columns[8].Width = 100;
                        }
                        else
                        {
                            //plane layout
                            var tempGridWidth = (e.NewSize.Width - 280);
                            // Example: a new width of 1,280 leaves 1,000 to share, so columns 1 to
                            // 3 get 100 each, column 4 about 111, and columns 5 and 6 get 125.
                            gridView.Columns[0].Width = 100;
                            gridView.Columns[1].Width = tempGridWidth / 10;
                            gridView.Columns[2].Width = tempGridWidth / 10;
                            gridView.Columns[3].Width = tempGridWidth / 10;
                            gridView.Columns[4].Width = tempGridWidth / 9;
                            gridView.Columns[6].Width = tempGridWidth / 8;
                            gridView.Columns[5].Width = tempGridWidth / 8;
                            gridView.Columns[7].Width = 100;
                        }

                    }
                    else
                    {
                        GridView gridView = listMedicine.View as GridView;
                        double sw = SystemParameters.PrimaryScreenWidth;
                        double sh = SystemParameters.PrimaryScreenHeight;
                        if (sw > 1500)
                        {
                            // The template layout spreads the shared width over more columns with
                            // larger divisors; with 1,400 to share, column 1 gets about 156 and
                            // column 2 about 117.
                            var tempGridWidth = (e.NewSize.Width - 180);
                            gridView.Columns[7].Width = tempGridWidth / 8;
                            gridView.Columns[8].Width = tempGridWidth / 9;
                            gridView.Columns[0].Width = 70;
                            gridView.Columns[1].Width = tempGridWidth / 9;
                            gridView.Columns[2].Width = tempGridWidth / 12;
                            gridView.Columns[3].Width = tempGridWidth / 11;
                            gridView.Columns[4].Width = tempGridWidth / 8;
                            gridView.Columns[6].Width = tempGridWidth / 10;
                            gridView.Columns[5].Width = tempGridWidth / 11;
                            gridView.Columns[9].Width = tempGridWidth / 11;
                            gridView.Columns[10].Width = 100;
                        }
                        else
                        {
                            //plane layout
                            var tempGridWidth = (e.NewSize.Width - 280);
                            gridView.Columns[7].Width = tempGridWidth / 9;
                            gridView.Columns[0].Width = 100;
                            gridView.Columns[1].Width = tempGridWidth / 10;
                            gridView.Columns[2].Width = tempGridWidth / 10;
                            gridView.Columns[3].Width = tempGridWidth / 10;
                            gridView.Columns[4].Width = tempGridWidth / 9;
                            gridView.Columns[6].Width = tempGridWidth / 8;
                            gridView.Columns[5].Width = tempGridWidth / 8;
                            gridView.Columns[8].Width = 100;
                        }

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Navigate to claim list page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backtoClaimList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "My Claims";
                // Dims the page and shows the loader before the navigation call blocks the UI
                // thread.
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;

                // An empty Invoke at Render priority lets the dispatcher finish pending render
                // work, so the loader and dimmed grid are drawn before the synchronous navigation
                // below.
                Application.Current.Dispatcher.Invoke(() => { }, DispatcherPriority.Render);

                // SetInstance gets the same token, profile and claim type this page was built
                // with, so the list is rebuilt from the same session values.
                this.NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            catch (Exception ex)
            {
                // On any failure the overlay is cleared so the page stays usable.
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Get Data
        /// </summary>
        public void getData()
        {
            try
            {
                // A fresh worker on each call, so the handlers below are attached once to this
                // instance and do not pile up on an earlier worker.
                backgroundWorker = new BackgroundWorker();
                this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(GetClaimDataWorker_ProgressChanged);
                this.backgroundWorker.DoWork += new DoWorkEventHandler(GetClaimDataWorker_DoWork);
                this.backgroundWorker.WorkerReportsProgress = true;
                this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetClaimDataWorker_RunWorkerCompleted);
                // Returns at once; DoWork runs on a pool thread, and RunWorkerCompleted runs back
                // on the UI thread that started the worker.
                this.backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Thread which runs in backgroung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The request is filled inside Dispatcher.Invoke, so the page fields are read on
                // the UI thread.
                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();
                this.Dispatcher.Invoke(() =>
                {
                    req.token = _token;
                    req.id = _claimId;
                    if (_claimType == 2)
                    {
                        // Only template claims send is_draft_claim as "1"; other types leave that
                        // property at its default.
                        req.is_draft_claim = "1";
                    }
                });
                // The fetch and all control updates run in an async lambda on the UI thread,
                // because labels, images and the grid can only be changed there. Invoke returns
                // once the lambda reaches its first await, and the rest of the lambda continues
                // later on the UI thread.
                this.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                        // An empty or whitespace id counts as a failed lookup and leads to the
                        // error box below instead of filling the page.
                        if (!string.IsNullOrWhiteSpace(res.id))
                        {
                            // The form step is kept for editClaimHandler, which passes it on to
                            // AddClaim.
                            _formStep = res.form_step;
                            if (_claimType == 2)
                            {
                                // For template claims, delete is hidden when the fetched type_id
                                // is "2" and shown otherwise, overriding what the constructor set.
                                if (res.type_id == "2")
                                {
                                    btnDelete.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    btnDelete.Visibility = Visibility.Visible;
                                }

                            }
                            // When the claim's entity differs from its beneficiary's, the patient
                            // details come from the beneficiary and the phone caption changes.
                            // Otherwise they come from the claim's user fields. Blank values
                            // display "N/A".
                            if (res.entity_id != res.beneficiary.entity_id)
                            {
                                lblPhoneNumber.Content = "Principal Mobile Number";
                                lblGender.Content = !string.IsNullOrWhiteSpace(res.beneficiary.gender) ? res.beneficiary.gender : "N/A";
                                lblNameOfPatient.Content = !string.IsNullOrWhiteSpace(res.beneficiary.beneficiary_name) ? res.beneficiary.beneficiary_name : "N/A";
                                // Avatar paths are joined to the apiEndPoint setting; with no
                                // avatar, the image set in the XAML stays.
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

                            // The card caption and number depend on is_smart_used and on
                            // substrings of the lower-cased insurance name, with null treated as
                            // empty. A matching name shows a card caption with the beneficiary's
                            // employee_number. With smart use off and no match, the caption is
                            // Member Number and the value is the beneficiary's entity_id.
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
                            lblEmployerName.Content = !string.IsNullOrWhiteSpace(res.beneficiary.policy_holder_name) ? res.beneficiary.policy_holder_name : "NA";
                            // Phone numbers have every '+' stripped and one added in front, so
                            // "+12345" and "12345" both display as "+12345".
                            lblMobileNumber.Content = !string.IsNullOrWhiteSpace(res.user_phone) ? "+" + res.user_phone.Replace("+", "") : "N/A";
                            // A missing hospital name is displayed as Private Practice rather than
                            // N/A.
                            lblClinicName.Content = !string.IsNullOrWhiteSpace(res.hospital_name) ? res.hospital_name : "Private Practice";
                            lblClinicPhoneNumber.Content = !string.IsNullOrWhiteSpace(res.phone_list) ? "+" + res.phone_list.Replace("+", "") : "N/A";
                            lblDoctorName.Content = !string.IsNullOrWhiteSpace(res.doctor_name) ? res.doctor_name : "N/A";
                            lblDoctorPhoneNumber.Content = !string.IsNullOrWhiteSpace(res.doctor_phone) ? "+" + res.doctor_phone.Replace("+", "") : "N/A";
                            // The amount is appended exactly as returned, with no number
                            // formatting.
                            lblGrandtotal.Content = "Grand total : " + res.pharmacy_claim_amount;
                            lblInsuranceName.Content = !string.IsNullOrWhiteSpace(res.insurance_name) ? res.insurance_name : "N/A";
                            if (!string.IsNullOrWhiteSpace(res.insurance_avatar))
                                imgInsurance.Source = new BitmapImage(new Uri(apiURL + res.insurance_avatar));

                            // Non-template claims drop columns 9 and then 6. Removing the higher
                            // index first keeps index 6 pointing at the intended column.
                            if (_claimType != 2)
                            {
                                GridView gv = listMedicine.View as GridView;
                                gv.Columns.RemoveAt(9);
                                gv.Columns.RemoveAt(6);
                            }
                            List<MedicineDetails> lst = new List<MedicineDetails>();
                            // The response's own list replaces the empty one, and the loop below
                            // rewrites its items in place before they are bound.
                            lst = res.medicine_information;
                            for (int i = 0; i < lst.Count; i++)
                            {
                                // A 1-based row number for display.
                                lst[i].index = (i + 1);
                                // Form, food instruction and frequency arrive as numeric codes in
                                // strings and are replaced by enum member names with underscores
                                // turned into spaces. A non-numeric or unmatched code throws, and
                                // the catch below ends the load with the rest of the page
                                // unfilled.
                                lst[i].form = Enum.GetName(typeof(EnumMedicineFormParams), Convert.ToInt32(lst[i].form)).Replace("_", " ");
                                // Food instruction code 0 is shown as "NA" instead of being looked
                                // up.
                                if (Convert.ToInt32(lst[i].food_instruction) == 0)
                                {
                                    lst[i].food_instruction = "NA";
                                }
                                else
                                {
                                    lst[i].food_instruction = Enum.GetName(typeof(EnumMedicineFoodInstructions), Convert.ToInt32(lst[i].food_instruction)).Replace("_", " ");
                                }
                                lst[i].frequency = Enum.GetName(typeof(EnumMedicineFrequncy), Convert.ToInt32(lst[i].frequency)).Replace("_", " ");
                                // The cycle is compared as text: "14" shows "2 weeks", "28" shows
                                // "4 weeks", "30" shows "30 days", and anything else, including
                                // empty, shows "One time".
                                var repCycle = Convert.ToString(lst[i].repetition_cycle);
                                if (repCycle == "14")
                                    lst[i].repetition_cycle = "2 weeks";
                                else if (repCycle == "28")
                                    lst[i].repetition_cycle = "4 weeks";
                                else if (repCycle == "30")
                                    lst[i].repetition_cycle = "30 days";
                                else
                                    lst[i].repetition_cycle = "One time";

                                lst[i].supplying_frequency = lst[i].supplying_frequency;
                                // A blank supplying frequency displays as "0".
                                if (string.IsNullOrWhiteSpace(lst[i].supplying_frequency))
                                {
                                    lst[i].supplying_frequency = "0";
                                }

                            }
                            // Bound only after every row is converted, so the grid shows display
                            // text rather than codes.
                            listMedicine.ItemsSource = lst;
                            // type_id is passed along so BindImages can choose which empty-state
                            // label to show.
                            BindImages(res.documents, res.type_id);
                            if (res.entity_id != res.beneficiary.entity_id)
                            {
                                // The long date uses the current culture's pattern, and everything
                                // up to and including the first comma is removed, so "Weekday,
                                // Month D, YYYY" becomes " Month D, YYYY". With no comma, IndexOf
                                // gives -1, Remove(0, 0) removes nothing and the full text is
                                // shown.
                                var dts = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToLongDateString());
                                int indexofday = dts.IndexOf(",");
                                lblDateofBirth.Content = dts.Remove(0, indexofday + 1);
                            }
                            else
                            {
                                var dts = Convert.ToString(Convert.ToDateTime(res.user_date_birth).ToLongDateString());
                                int indexofday = dts.IndexOf(",");
                                lblDateofBirth.Content = dts.Remove(0, indexofday + 1);
                            }
                        }
                        else
                        {
                            // Shown when the service returns no id, with the page's fields left at
                            // their XAML defaults.
                            MessageBox.Show("Invalid Request", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                });





            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Thread progress changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetClaimDataWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Thread completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restores full opacity when the worker ends; the loader's visibility is not changed
            // here.
            mainGrid.Opacity = 1;
        }


        /// <summary>
        /// Bind images to image controlled
        /// </summary>
        /// <param name="imageList"></param>
        public void BindImages(documents imageList, string type_id)
        {
            try
            {
                // Prescription and claim photo paths fill fixed slots 1 to 5 in list order, and
                // entries past the fifth are ignored. A null documents object or list throws,
                // which is caught and leaves every slot unchanged.
                List<string> PrescriptionsList = imageList.prescription;
                int lenPrescriptions = PrescriptionsList.Count;
                List<string> ClaimList = imageList.claim;
                int lenClaim = ClaimList.Count;

                // With no photos at all, both section captions hide and one empty-state label
                // shows: the doctor-claim one when type_id is "2", the general one otherwise.
                if (lenPrescriptions == 0 && lenClaim == 0)
                {
                    lblPresphoto.Visibility = Visibility.Hidden;
                    lblClaimPhotos.Visibility = Visibility.Hidden;
                    if (type_id == "2")
                    {
                        lblPhotosnotaddeddyet.Visibility = Visibility.Hidden;
                        lblPhotosnotaddeddyetDoctorClaim.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        lblPhotosnotaddeddyet.Visibility = Visibility.Visible;
                        lblPhotosnotaddeddyetDoctorClaim.Visibility = Visibility.Hidden;
                    }

                }


                if (lenPrescriptions > 0)
                {
                    for (int i = 0; i < lenPrescriptions; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                // Only the first slot checks for a blank path before showing its
                                // panel; its image source is set either way.
                                if (!string.IsNullOrWhiteSpace(PrescriptionsList[i]))
                                    stackimgPres1.Visibility = Visibility.Visible;
                                imgPres1.Source = new BitmapImage(new Uri(apiURL + PrescriptionsList[i]));
                                break;
                            case 1:
                                stackimgPres2.Visibility = Visibility.Visible;
                                imgPres2.Source = new BitmapImage(new Uri(apiURL + PrescriptionsList[i]));
                                break;
                            case 2:
                                stackimgPres3.Visibility = Visibility.Visible;
                                imgPres3.Source = new BitmapImage(new Uri(apiURL + PrescriptionsList[i]));
                                break;
                            case 3:
                                stackimgPres4.Visibility = Visibility.Visible;
                                imgPres4.Source = new BitmapImage(new Uri(apiURL + PrescriptionsList[i]));
                                break;
                            case 4:
                                stackimgPres5.Visibility = Visibility.Visible;
                                imgPres5.Source = new BitmapImage(new Uri(apiURL + PrescriptionsList[i]));
                                break;
                        }
                    }
                }

                if (lenClaim > 0)
                {
                    for (int i = 0; i < lenClaim; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                // The same rule as the first prescription slot: the panel shows
                                // only for a non-blank path, but the source is always assigned.
                                if (!string.IsNullOrWhiteSpace(ClaimList[i]))
                                    stackimgClaim1.Visibility = Visibility.Visible;
                                imgClaim1.Source = new BitmapImage(new Uri(apiURL + ClaimList[i]));
                                break;
                            case 1:
                                stackimgClaim2.Visibility = Visibility.Visible;
                                imgClaim2.Source = new BitmapImage(new Uri(apiURL + ClaimList[i]));
                                break;
                            case 2:
                                stackimgClaim3.Visibility = Visibility.Visible;
                                imgClaim3.Source = new BitmapImage(new Uri(apiURL + ClaimList[i]));
                                break;
                            case 3:
                                stackimgClaim4.Visibility = Visibility.Visible;
                                imgClaim4.Source = new BitmapImage(new Uri(apiURL + ClaimList[i]));
                                break;
                            case 4:
                                stackimgClaim5.Visibility = Visibility.Visible;
                                imgClaim5.Source = new BitmapImage(new Uri(apiURL + ClaimList[i]));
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
        /// Fetches the claim in editable form and opens AddClaim with the token, that data, the
        /// profile, the form step saved by getData, and the numeric claim id. A non-numeric claim
        /// id makes Convert.ToInt32 throw, and the catch only clears the overlay.
        /// </summary>
        private async void editClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "Create Claim";
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                // Forces the loader and dimmed grid to render before the awaited service call.
                Application.Current.Dispatcher.Invoke(() => { }, DispatcherPriority.Render);

                // Awaited on the UI thread; the overlay stays up until navigation has been
                // requested.
                resEditClaims res = await _service.EditClaimService(Convert.ToInt32(_claimId), _token);
                this.NavigationService.Navigate(new AddClaim(_token, res, _userProfileData, _formStep, Convert.ToInt32(_claimId)));
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
            catch (Exception ex)
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
        }





        /// <summary>
        /// Shows the overlay, asks for confirmation, and on Yes calls the delete service for this
        /// claim id.
        /// </summary>
        private async void deleteClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;

                Application.Current.Dispatcher.Invoke(() => { }, DispatcherPriority.Render);

                // The overlay is drawn before the dialog, so the No branch has to clear it too.
                MessageBoxResult messageBoxResult = MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    var res = await _service.DeleteDraftedClaimService(Convert.ToInt32(_claimId), _token);

                    // Only code 200 counts as success: a toast, then back to the claim list. Any
                    // other code shows the response's messages as an error toast and stays on this
                    // page.
                    if (res.code == 200)
                    {
                        try
                        {
                            // Toast failures are caught on their own, so a failed notification
                            // cannot stop the navigation that follows.
                            notifier.ShowSuccess("Template Claim Deleted Successfully", options);
                        }
                        catch (Exception ex) { }
                        this.NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
                        loader.Visibility = Visibility.Hidden;
                        mainGrid.Opacity = 1;
                    }
                    else
                    {
                        try
                        {
                            string msz = Convert.ToString(res.messages);
                            notifier.ShowError(msz, options);
                        }
                        catch (Exception ex) { }
                        loader.Visibility = Visibility.Hidden;
                        mainGrid.Opacity = 1;
                    }

                }
                else
                {
                    loader.Visibility = Visibility.Hidden;
                    mainGrid.Opacity = 1;
                }

            }
            catch (Exception ex)
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
            }
        }


        /// <summary>
        /// Display selected image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked Hyperlink's Name picks which thumbnail's source is copied to the
                // viewer. A name with no match leaves the previous source in place.
                string sendername = Convert.ToString((sender as System.Windows.Documents.Hyperlink).Name);
                if (sendername == "hyperimgPres1")
                {
                    imgFullImage.Source = imgPres1.Source;
                }
                else if (sendername == "hyperimgPres2")
                {
                    imgFullImage.Source = imgPres2.Source;
                }
                else if (sendername == "hyperimgPres3")
                {
                    imgFullImage.Source = imgPres3.Source;
                }
                else if (sendername == "hyperimgPres4")
                {
                    imgFullImage.Source = imgPres4.Source;
                }
                else if (sendername == "hyperimgPres5")
                {
                    imgFullImage.Source = imgPres5.Source;
                }
                else if (sendername == "hyperimgClaim1")
                {
                    imgFullImage.Source = imgClaim1.Source;
                }
                else if (sendername == "hyperimgClaim2")
                {
                    imgFullImage.Source = imgClaim2.Source;
                }
                else if (sendername == "hyperimgClaim3")
                {
                    imgFullImage.Source = imgClaim3.Source;
                }
                else if (sendername == "hyperimgClaim4")
                {
                    imgFullImage.Source = imgClaim4.Source;
                }
                else if (sendername == "hyperimgClaim5")
                {
                    imgFullImage.Source = imgClaim5.Source;
                }
                // The popup opens only when the source's text contains apiEndPoint, which holds
                // for slots filled by BindImages. A slot with no server image keeps the popup
                // closed.
                var imageName = Convert.ToString(imgFullImage.Source);
                if (imageName.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;

                    // This code expects RenderTransform to be a TransformGroup with a
                    // ScaleTransform at child 1 and a TranslateTransform at child 2; a different
                    // shape throws and is caught.
                    TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;

                    ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[1];

                    TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[2];

                    // Each opening resets zoom, rotation and pan, so the previous image's view
                    // does not carry over.
                    scaleTransform.ScaleX = 1;
                    scaleTransform.ScaleY = 1;
                    Rotator.Angle = 0;
                    translateTransform.X = 0;
                    translateTransform.Y = 0;

                }
                else
                {
                    popupShowImage.IsOpen = false;
                }

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Zoom In Button Click Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each click adds 0.25 to both axes of the Scale transform, with no upper limit.
                Scale.ScaleX += 0.25;
                Scale.ScaleY += 0.25;

                ScaleTransform transform = (ScaleTransform)imgFullImage.RenderTransform;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Zoom Out Button Click Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Zoom out stops at 0.25: from 0.5 one click gives 0.25, and at 0.25 the check
                // fails so the scale stays put.
                if (Scale.ScaleX > 0.25)
                {
                    Scale.ScaleX -= 0.25;
                    Scale.ScaleY -= 0.25;
                }
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Degrees added by each rotate click.
        /// </summary>
        double angle = 90;

        /// <summary>
        /// Rotation of Image Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // The angle cycles 0, 90, 180, 270 and back to 0, because reaching 360 is reset to
                // 0.
                Rotator.Angle += angle;
                if (Rotator.Angle == 360)
                    Rotator.Angle = 0;
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Image MouseWheel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // The wheel changes the group's ScaleTransform by 0.2 in the wheel's direction,
                // whatever Delta's size, and has no lower limit here.
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                ScaleTransform transform = (ScaleTransform)transformGroup.Children[1];

                double zoom = e.Delta > 0 ? .2 : -.2;
                transform.ScaleX += zoom;
                transform.ScaleY += zoom;
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Image MouseDown
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Capturing the mouse keeps move and button-up events coming to the image even
                // when the pointer leaves it. It also marks the drag as active for
                // image_MouseMove.
                imgFullImage.CaptureMouse();
                TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                TranslateTransform tt = (TranslateTransform)transformGroup.Children[2];
                start = e.GetPosition(border);
                origin = new System.Windows.Point(tt.X, tt.Y);
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Image MouseMove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (imgFullImage.IsMouseCaptured)
                {
                    TransformGroup transformGroup = (TransformGroup)imgFullImage.RenderTransform;
                    TranslateTransform tt = (TranslateTransform)transformGroup.Children[2];
                    // Example: a drag starts at (100,100) with offsets (10,0) and the pointer is
                    // now at (130,90), so v is (-30,10) and the offsets become (40,-10), following
                    // the pointer.
                    System.Windows.Vector v = start - e.GetPosition(border);
                    tt.X = origin.X - v.X;
                    tt.Y = origin.Y - v.Y;
                }
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Image MouseUp
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture ends the drag, because image_MouseMove only pans while
            // IsMouseCaptured is true.
            imgFullImage.ReleaseMouseCapture();
        }
        /// <summary>
        /// Ok Button Click- to close pop up window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing leaves the transforms as they are; showImage_Click resets them the next
                // time the popup opens.
                popupShowImage.IsOpen = false;
            }
            catch (Exception ex) { }

        }
        /// <summary>
        /// Mouse wheel event for the scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            // With handledEventsToo set to true, this handler also receives wheel events the
            // ListView has already marked handled, so the outer scrollViwer can still scroll.
            listMedicine.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Scroll fucntion to get scroll position
        /// </summary>
        /// <param name="pI_oSender"></param>
        /// <param name="pI_oArgs"></param>
        private void MyMouseWheelH(object pI_oSender, RoutedEventArgs pI_oArgs)
        {
            // The cast holds because this handler is registered only for MouseWheelEvent. The
            // outer viewer moves by the raw Delta, so one notch with Delta 120 scrolls up by 120
            // units.
            MouseWheelEventArgs _oE = (MouseWheelEventArgs)pI_oArgs;
            double _iDelta = _oE.Delta;
            double offset = scrollViwer.VerticalOffset;
            scrollViwer.ScrollToVerticalOffset(offset - _iDelta);
        }
    }
}
