/*
 * Shows one e-claim read-only and lets the user view its photos, go back to the claim list, or
 * edit or delete a template claim. The constructor stores the token, profile, claim type and id,
 * then getData starts a BackgroundWorker whose DoWork sends the fetch through the Dispatcher, so
 * the request and all control updates run on the UI thread. The response fills the labels, the
 * medicine ListView and up to five prescription and five claim thumbnails. _formStep, set by that
 * load, is later handed to AddClaim by the edit handler. The image popup zooms, rotates and pans
 * through a TransformGroup on imgFullImage whose child 1 is the scale and child 2 the translation.
 */
using FontAwesome.WPF;
using SelsaVel.Auxiliary.Enum;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
// Medium and High have no claim list of their own: they show the Low one.
using ClaimList = SelsaVel.Views.LowResolution.Home.ClaimList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using ToastNotifications;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using System.Configuration;
using SelsaVel.Models;
using MaterialDesignThemes.Wpf;
using ToastNotifications.Core;
using static System.Net.WebRequestMethods;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for ViewClaim.xaml
    /// </summary>
    public partial class ViewClaim : Page
    {
        #region Private Members  
        /// <summary>
        /// Profile passed in by the caller; it is only handed on to the claim list and AddClaim
        /// pages when navigating away.
        /// </summary>
        RespGetUserProfile _userProfileData = new RespGetUserProfile();
        /// <summary>
        /// Replaced by a new instance on every getData call, so handlers are never attached twice
        /// to the same worker.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Server base address; relative avatar and document paths from the response are appended
        /// to it to build image URIs. The key must exist in the config, since ToString on a missing
        /// entry throws while the page is being constructed.
        /// </summary>
        string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        ClaimService _service = new ClaimService();
        string _token = string.Empty;
        /// <summary>
        /// 2 marks a template claim: it shows the edit and delete buttons, sends is_draft_claim
        /// "1", and picks the ten-column width layout in update_size.
        /// </summary>
        int _claimType = 0;
        string _claimId = string.Empty;
        /// <summary>
        /// Stays "0" until a load succeeds; it is overwritten from the response and passed to
        /// AddClaim by editClaimHandler.
        /// </summary>
        string _formStep = "0";
        /// <summary>
        /// Mouse position, relative to border, at the start of a drag in the image popup.
        /// </summary>
        Point start;
        /// <summary>
        /// Translation the image had when the drag began; image_MouseMove adds the mouse movement
        /// to it.
        /// </summary>
        Point origin;
        BitmapImage bitmapDefaultprofile = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_profile_placeholder.png"));
        BitmapImage bitmapDefaultInsurance = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_thumbnail_placeholder.png"));
        /// <summary>
        /// Toast notifier used only by deleteClaimHandler to report success or the server's error
        /// message.
        /// </summary>
        Notifier notifier = NotificationService.notifier();
        MessageOptions options = new MessageOptions
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true,
        };
        /// <summary>
        /// Step in degrees for each press of the rotate button.
        /// </summary>
        double angle = 90;
        #endregion

        #region CTOR  
        /// <summary>
        /// Shows the loader but starts no load, so the page stays in its loading state.
        /// </summary>
        public ViewClaim()
        {
            InitializeComponent();
            loader.Visibility = Visibility.Visible;
        }

        public ViewClaim(string token, RespGetUserProfile res, int claimType, string claimId)
        {
            InitializeComponent();
            _token = token;
            _userProfileData = res;
            _claimType = claimType;
            _claimId = claimId;
            // Claim type 2 is a template claim, which may be edited or deleted; every other type
            // is treated as already sent and gets no buttons.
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

            // Starts the fetch; the labels keep their XAML defaults until the response arrives.
            getData();
        }
        #endregion

        #region Private Methods  
        /// <summary>
        /// Resizes the medicine columns, but only when the height changes. The primary screen
        /// width, not the page width, picks between the wide and narrow layouts; any error, such as
        /// a column index the view no longer has, is swallowed.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.HeightChanged)
                {
                    // Non-template claims lose two columns in the load step, so they use this
                    // eight- or nine-column layout.
                    if (_claimType != 2)
                    {
                        GridView view = listMedicine.View as GridView;
                        double width = System.Windows.SystemParameters.PrimaryScreenWidth;
                        double height = System.Windows.SystemParameters.PrimaryScreenHeight;

                        if (width > 1500)
                        {
                            // Example: a new width of 1580 gives dt = 1400, so column 1 and column
                            // 4 get 200, column 2 gets 140, columns 3, 5, 6 and 7 get 175, and the
                            // first and last stay fixed at 70 and 100.
                            double dt = e.NewSize.Width - 180;
                            view.Columns[0].Width = 70;
                            view.Columns[1].Width = dt / 7;
                            view.Columns[2].Width = dt / 10;
                            view.Columns[3].Width = dt / 8;
                            view.Columns[4].Width = dt / 7;
                            view.Columns[6].Width = dt / 8;
                            view.Columns[5].Width = dt / 8;
                            view.Columns[7].Width = dt / 8;
                            view.Columns[8].Width = 100;

                        }
                        else
                        {
                            // Narrow screens subtract 280 instead of 180, leaving more slack for
                            // the fixed-width columns.
                            double dt = e.NewSize.Width - 280;
                            view.Columns[0].Width = 70;
                            view.Columns[1].Width = dt / 10;
                            view.Columns[2].Width = dt / 10;
                            view.Columns[3].Width = dt / 10;
                            view.Columns[4].Width = dt / 9;
                            view.Columns[6].Width = dt / 8;
                            view.Columns[5].Width = dt / 8;
                            view.Columns[7].Width = 100;


                        }
                    }
                    else
                    {
                        // Template claims keep all ten columns, so indexes 8 and 9 exist here.
                        GridView view = listMedicine.View as GridView;
                        double width = System.Windows.SystemParameters.PrimaryScreenWidth;
                        double height = System.Windows.SystemParameters.PrimaryScreenHeight;

                        if (width > 1500)
                        {
                            double dt = e.NewSize.Width - 180;
                            view.Columns[7].Width = dt / 12;
                            view.Columns[8].Width = dt / 9;
                            view.Columns[0].Width = 70;
                            view.Columns[1].Width = dt / 8;
                            view.Columns[2].Width = dt / 13;
                            view.Columns[3].Width = dt / 11;
                            view.Columns[4].Width = dt / 7;
                            view.Columns[6].Width = dt / 11;
                            view.Columns[5].Width = dt / 12;
                            view.Columns[9].Width = 100;
                        }
                        else
                        {
                            double dt = e.NewSize.Width - 280;
                            view.Columns[7].Width = dt / 9;
                            view.Columns[0].Width = 70;
                            view.Columns[1].Width = dt / 10;
                            view.Columns[2].Width = dt / 10;
                            view.Columns[3].Width = dt / 10;
                            view.Columns[4].Width = dt / 9;
                            view.Columns[6].Width = dt / 8;
                            view.Columns[5].Width = dt / 8;
                            view.Columns[8].Width = 100;
                        }
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        private void backtoClaimList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "My Claims";
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                // Running an empty delegate at Background priority blocks until higher-priority
                // work, including rendering, is done, so the loader is drawn before the slower
                // navigation starts.
                Application.Current.Dispatcher.Invoke(new Action(delegate { }), System.Windows.Threading.DispatcherPriority.Background);
                // Returns to the claim list through its SetInstance method with the same token,
                // profile and claim type.
                this.NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
            catch (Exception)
            {
                // On any failure the overlay is removed so the page stays usable.
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
        }

        /// <summary>
        /// Public so the page can be reloaded; every call builds and starts a new worker.
        /// </summary>
        public void getData()
        {
            try
            {
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(GetClaimDataWorker_ProgressChanged);
                backgroundWorker.DoWork += new DoWorkEventHandler(GetClaimDataWorker_DoWork);
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetClaimDataWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread. Each Dispatcher.Invoke moves work to the UI thread, and the
        /// second Invoke returns as soon as its async lambda reaches its await, so
        /// RunWorkerCompleted can run before the labels are filled.
        /// </summary>
        private async void GetClaimDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                reqGetClaim req = new reqGetClaim();
                respGetClaim res = new respGetClaim();
                // The request is built on the UI thread from the page's fields; is_draft_claim is
                // set only for template claims.
                Dispatcher.Invoke((Action)(() =>
                {
                    req.token = _token;
                    req.id = _claimId;
                    if (_claimType == 2)
                    {
                        req.is_draft_claim = "1";
                    }
                }));

                // The service call and all control updates that follow run in this UI-thread
                // lambda, which is why controls can be touched directly below.
                Dispatcher.Invoke((Action)(async () =>
                {
                    try
                    {
                        res = await _service.GetClaimData(req);
                    if (!string.IsNullOrWhiteSpace(res.id))  // Means Record exists
                    {
                        
                            // Kept so the edit handler can reopen AddClaim at the step the claim
                            // reached.
                            _formStep = res.form_step;
                        if (_claimType == 2)  // is template claim and can be deleted
                        {
                            // A type_id of "2" hides the delete button even on a template claim.
                            if (res.type_id == "2")
                            {
                                btnDelete.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                btnDelete.Visibility = Visibility.Visible;
                            }
                        }

                        // When the patient is a beneficiary and not the account holder, name,
                        // gender and avatar come from the beneficiary record. The phone label
                        // changes to the principal's, because the number shown below is still
                        // res.user_phone.
                        if (res.entity_id != res.beneficiary.entity_id)
                        {
                            lblPhoneNumber.Content = "Principal Mobile Number";
                            lblGender.Content = string.IsNullOrWhiteSpace(res.beneficiary.gender) == false ? res.beneficiary.gender : "N/A";
                            lblNameOfPatient.Content = string.IsNullOrWhiteSpace(res.beneficiary.beneficiary_name) == false ? res.beneficiary.beneficiary_name : "N/A";
                            // The avatar is replaced only when a path is given; otherwise the XAML
                            // placeholder stays.
                            if (!string.IsNullOrWhiteSpace(res.beneficiary.avatar))
                                imgProfile.ImageSource = new BitmapImage(new Uri(apiURL + res.beneficiary.avatar));
                        }
                        else
                        {
                            lblGender.Content = string.IsNullOrWhiteSpace(res.user_gender) == false ? res.user_gender : "N/A";
                            lblNameOfPatient.Content = string.IsNullOrWhiteSpace(res.user_name) == false ? res.user_name : "N/A";
                            if (!string.IsNullOrWhiteSpace(res.user_avatar))
                                imgProfile.ImageSource = new BitmapImage(new Uri(apiURL + res.user_avatar));
                        }
                        // The card caption depends on the smart flag and on case-insensitive
                        // substring matches against the insurer name (ToLower, then Contains). A
                        // null insurer name is turned into an empty string so Contains cannot
                        // throw.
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
                            // Without the smart flag, the two named insurers still show the
                            // employee number; every other insurer shows the beneficiary's
                            // entity_id as a member number.
                            if ((res.insurance_name ?? string.Empty).ToLower().Contains("liaison"))
                            {
                                lblName.Content = "LCT Card Number";
                                lblcardNumber.Content = res.beneficiary.employee_number;
                            }
                             else if((res.insurance_name ?? string.Empty).ToLower().Contains("kenya airways"))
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

                        lblEmployerName.Content = string.IsNullOrWhiteSpace(res.beneficiary.policy_holder_name) == false ? res.beneficiary.policy_holder_name : "NA";
                        // Any existing '+' is removed before exactly one is put in front, so
                        // "12345" and "+12345" both show as "+12345". The same rule applies to the
                        // clinic and doctor numbers.
                        lblMobileNumber.Content = string.IsNullOrWhiteSpace(res.user_phone) == false ? "+" + res.user_phone.Replace("+", "") : "N/A";
                        // A blank hospital name is shown as a private practice, not as N/A.
                        lblClinicName.Content = string.IsNullOrWhiteSpace(res.hospital_name) == false ? res.hospital_name : "Private Practice";
                        lblClinicPhoneNumber.Content = string.IsNullOrWhiteSpace(res.phone_list) == false ? "+" + res.phone_list.Replace("+", "") : "N/A";
                        lblDoctorName.Content = string.IsNullOrWhiteSpace(res.doctor_name) == false ? res.doctor_name : "N/A";
                        lblDoctorPhoneNumber.Content = string.IsNullOrWhiteSpace(res.doctor_phone) == false ? "+" + res.doctor_phone.Replace("+", "") : "N/A";
                        // The amount is shown as the server sent it, with no formatting.
                        lblGrandtotal.Content = "Grand total : " + res.pharmacy_claim_amount;
                        lblInsuranceName.Content = string.IsNullOrWhiteSpace(res.insurance_name) == false ? res.insurance_name : "N/A";
                        if (!string.IsNullOrWhiteSpace(res.insurance_avatar))
                            imgInsurance.Source = new BitmapImage(new Uri(apiURL + res.insurance_avatar));
                        // Non-template claims drop two grid columns. Index 8 is removed before 7
                        // so that 7 still points at the intended column after the first removal.
                        if (_claimType != 2)
                        {
                            GridView gv = listMedicine.View as GridView;
                            gv.Columns.RemoveAt(8);
                            gv.Columns.RemoveAt(7);
                        }
                        // The response list itself is changed in place; the new list made on this
                        // line is discarded at once.
                        List<MedicineDetails> lst = new List<MedicineDetails>();
                        lst = res.medicine_information;

                        for (int i = 0; i < lst.Count; i++)
                        {
                            // Row numbers shown in the grid start at 1.
                            lst[i].index = i + 1;
                            // form, food_instruction and frequency arrive as numeric strings and
                            // are swapped for their enum names with underscores turned into
                            // spaces. A value with no enum member makes GetName return null, and
                            // the Replace then throws into the catch below, leaving the remaining
                            // fields unfilled.
                            lst[i].form = Enum.GetName(typeof(EnumMedicineFormParams), Convert.ToInt32(lst[i].form)).Replace("_", " ");
                            // A food instruction of 0 means none and is shown as "NA" rather than
                            // looked up.
                            if (Convert.ToInt32(lst[i].food_instruction) == 0)
                            {
                                lst[i].food_instruction = "NA";
                            }
                            else
                            {
                                lst[i].food_instruction = Enum.GetName(typeof(EnumMedicineFoodInstructions), Convert.ToInt32(lst[i].food_instruction)).Replace("_", " ");
                            }
                            lst[i].frequency = Enum.GetName(typeof(EnumMedicineFrequncy), Convert.ToInt32(lst[i].frequency)).Replace("_", " ");

                            // Maps the cycle in days to text: 14 becomes "2 weeks", 28 "4 weeks",
                            // 30 "30 days", and any other value, blank included, becomes "One
                            // time".
                            string repCycle = Convert.ToString(lst[i].repetition_cycle);
                            if (repCycle == "14") { lst[i].repetition_cycle = "2 weeks"; }
                            else   if (repCycle == "28") { lst[i].repetition_cycle = "4 weeks"; }
                            else if (repCycle == "30") { lst[i].repetition_cycle = "30 days"; }
                            else { lst[i].repetition_cycle = "One time"; }
                          
                            lst[i].supplying_frequency = lst[i].supplying_frequency;
                            // A blank supplying frequency is shown as "0".
                            if (string.IsNullOrWhiteSpace(lst[i].supplying_frequency))
                            {
                                lst[i].supplying_frequency = "0";
                            }
                        }
                        listMedicine.ItemsSource = lst;
                        // Photos are bound after the grid, so a failure inside BindImages cannot
                        // keep the medicine list from appearing.
                        BindImages(res.documents, res.type_id);
                        if (res.entity_id != res.beneficiary.entity_id)
                        {
                            // Removes the weekday from the long date. In a culture whose long date
                            // reads "Monday, January 1, 2000", everything through the first comma
                            // is cut, leaving " January 1, 2000". If there is no comma, IndexOf
                            // gives -1, Remove(0, 0) removes nothing and the full string stays.
                            String dtss = Convert.ToString(Convert.ToDateTime(res.beneficiary.date_of_birth).ToLongDateString());
                            int indexofday = dtss.IndexOf(",");
                            lblDateofBirth.Content = dtss.Remove(0, indexofday + 1);
                        }
                        else
                        {
                            String dtss = Convert.ToString(Convert.ToDateTime(res.user_date_birth).ToLongDateString());
                            int indexofday = dtss.IndexOf(",");
                            lblDateofBirth.Content = dtss.Remove(0, indexofday + 1);
                        }
                    }
                    else
                    {
                        // A blank id in the response means the claim was not found, so nothing on
                        // the page is filled.
                        MessageBox.Show("Invalid Request", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    }
                    catch(Exception)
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
        /// Only restores the opacity. Because DoWork returns early, this may run while the data is
        /// still loading.
        /// </summary>
        private void GetClaimDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mainGrid.Opacity = 1;
        }

        /// <summary>
        /// Maps list positions 0 to 4 onto fixed thumbnail controls, so any photos past the fifth
        /// in either list are ignored. A null list throws on Count, and the catch then skips all
        /// the photos.
        /// </summary>
        public void BindImages(documents imageList, string type_id)
        {
            try
            {
                List<string> lstPres = imageList.prescription;
                int lstPresCount = lstPres.Count;
                List<string> lstClaim = imageList.claim;
                int lstClaimCount = lstClaim.Count;

                // With no photos at all, both headings are hidden and one of two "not added yet"
                // messages is shown; a type_id of "2" selects the doctor-claim wording.
                if (lstPresCount == 0 && lstClaimCount == 0)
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
                if (lstPresCount > 0)
                {
                    for (int i = 0; i < lstPresCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                // Only the first slot checks for a blank path before it is shown;
                                // its image source is set either way.
                                if (!string.IsNullOrWhiteSpace(lstPres[i]))
                                    stackimgPres1.Visibility = Visibility.Visible;
                                imgPres1.Source = new BitmapImage(new Uri(apiURL + lstPres[i]));
                                break;
                            case 1:
                                stackimgPres2.Visibility = Visibility.Visible;
                                imgPres2.Source = new BitmapImage(new Uri(apiURL + lstPres[i]));
                                break;
                            case 2:
                                stackimgPres3.Visibility = Visibility.Visible;
                                imgPres3.Source = new BitmapImage(new Uri(apiURL + lstPres[i]));
                                break;
                            case 3:
                                stackimgPres4.Visibility = Visibility.Visible;
                                imgPres4.Source = new BitmapImage(new Uri(apiURL + lstPres[i]));
                                break;
                            case 4:
                                stackimgPres5.Visibility = Visibility.Visible;
                                imgPres5.Source = new BitmapImage(new Uri(apiURL + lstPres[i]));
                                break;
                        }
                    }
                }

                if (lstClaimCount > 0)
                {
                    for (int j = 0; j < lstClaimCount; j++)
                    {
                        switch (j)
                        {
                            case 0:
                                if (!string.IsNullOrWhiteSpace(lstClaim[j]))
                                    stackimgClaim1.Visibility = Visibility.Visible;
                                imgClaim1.Source = new BitmapImage(new Uri(apiURL + lstClaim[j]));
                                break;
                            case 1:
                                stackimgClaim2.Visibility = Visibility.Visible;
                                imgClaim2.Source = new BitmapImage(new Uri(apiURL + lstClaim[j]));
                                break;
                            case 2:
                                stackimgClaim3.Visibility = Visibility.Visible;
                                imgClaim3.Source = new BitmapImage(new Uri(apiURL + lstClaim[j]));
                                break;
                            case 3:
                                stackimgClaim4.Visibility = Visibility.Visible;
                                imgClaim4.Source = new BitmapImage(new Uri(apiURL + lstClaim[j]));
                                break;
                            case 4:
                                stackimgClaim5.Visibility = Visibility.Visible;
                                imgClaim5.Source = new BitmapImage(new Uri(apiURL + lstClaim[j]));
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
        /// Loads the claim's edit data and opens AddClaim with it, the profile and the saved form
        /// step. A claim id that is not numeric makes Convert.ToInt32 throw, and the catch only
        /// removes the loader.
        /// </summary>
        private async void editClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ((HomeWindow)Window.GetWindow(this)).selectedMenuName.Content = "Create Claim";
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                // Same Background-priority flush as the back button, so the overlay is drawn
                // before the await.
                Application.Current.Dispatcher.Invoke(new Action(delegate { }), System.Windows.Threading.DispatcherPriority.Background);
                resEditClaims res = await _service.EditClaimService(Convert.ToInt32(_claimId), _token);
                this.NavigationService.Navigate(new AddClaim(_token, res, _userProfileData, _formStep, Convert.ToInt32(_claimId)));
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
        /// The loader is shown before the confirmation box appears, and every branch, including
        /// "No", removes it again.
        /// </summary>
        private async void deleteClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                Application.Current.Dispatcher.Invoke(new Action(delegate { }), System.Windows.Threading.DispatcherPriority.Background);
                MessageBoxResult messageBoxResult = MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {

                    var res = await _service.DeleteDraftedClaimService(Convert.ToInt32(_claimId), _token);
                    // Only code 200 counts as success; anything else shows the server's messages
                    // as an error toast and stays on the page.
                    if (res.code == 200)
                    {
                        // A failing toast is swallowed so the navigation and loader reset still
                        // happen.
                        try
                        {
                            notifier.ShowSuccess("Template Claim Deleted Successfully", options);
                        }
                        catch (Exception ex)
                        { }

                        // After a delete the page returns to the claim list, so this page is not
                        // reloaded for a claim that no longer exists.
                        this.NavigationService.Navigate(ClaimList.SetInstance(_token, _userProfileData, _claimType));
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
                        catch (Exception ex)
                        { }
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
            catch (Exception ex)
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
            }
        }
        #endregion



        /// <summary>
        /// The clicked hyperlink's XAML name picks the thumbnail whose image fills the popup; a
        /// name that matches none leaves the previous image in place.
        /// </summary>
        private void showImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string clickedImageName = Convert.ToString((sender as Hyperlink).Name);
                if (clickedImageName == "hyperimgPres1")
                {
                    imgFullImage.Source = imgPres1.Source;
                }
                else if (clickedImageName == "hyperimgPres2")
                {
                    imgFullImage.Source = imgPres2.Source;
                }
                else if (clickedImageName == "hyperimgPres3")
                {
                    imgFullImage.Source = imgPres3.Source;
                }
                else if (clickedImageName == "hyperimgPres4")
                {
                    imgFullImage.Source = imgPres4.Source;
                }
                else if (clickedImageName == "hyperimgPres5")
                {
                    imgFullImage.Source = imgPres5.Source;
                }
                else if (clickedImageName == "hyperimgClaim1")
                {
                    imgFullImage.Source = imgClaim1.Source;
                }
                else if (clickedImageName == "hyperimgClaim2")
                {
                    imgFullImage.Source = imgClaim2.Source;
                }
                else if (clickedImageName == "hyperimgClaim3")
                {
                    imgFullImage.Source = imgClaim3.Source;
                }
                else if (clickedImageName == "hyperimgClaim4")
                {
                    imgFullImage.Source = imgClaim4.Source;
                }
                else if (clickedImageName == "hyperimgClaim5")
                {
                    imgFullImage.Source = imgClaim5.Source;
                }
                // The popup opens only when the source string contains apiURL, which is true only
                // for images BindImages loaded from the server. An unset source converts to an
                // empty string, so the popup stays closed.
                string imgSrcValue = Convert.ToString(imgFullImage.Source);
                if (imgSrcValue.Contains(apiURL))
                {
                    popupShowImage.IsOpen = true;

                    // Resets zoom, rotation and pan so each image opens at its normal size; this
                    // depends on the XAML transform group holding the scale at index 1 and the
                    // translation at index 2.
                    var group = (TransformGroup)imgFullImage.RenderTransform;
                    ScaleTransform scale = (ScaleTransform)group.Children[1];
                    var Translate = (TranslateTransform)group.Children[2];
                    scale.ScaleX = 1;
                    scale.ScaleY = 1;
                    Rotator.Angle = 0;
                    Translate.X = 0;
                    Translate.Y = 0;

                }
                else
                {
                    popupShowImage.IsOpen = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each press adds 0.25 on both axes, keeping the aspect ratio.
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
                // Shrinks only while the scale is above 0.25, so the buttons cannot take it below
                // 0.25; for example 0.5 goes to 0.25, and the next press does nothing.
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
        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Wraps 360 back to 0, so the angle always stays at 0, 90, 180 or 270.
                Rotator.Angle += angle;
                if (Rotator.Angle == 360)
                    Rotator.Angle = 0;

            }
            catch (Exception)
            {
            }
        }

        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                var group = (TransformGroup)imgFullImage.RenderTransform;
                var scale = (ScaleTransform)group.Children[1];
                // Each wheel notch zooms by 0.2 in the direction of the wheel, whatever the size
                // of Delta.
                double zoom = e.Delta > 0 ? .2 : -.2;
                scale.ScaleX += zoom;
                scale.ScaleY += zoom;
            }
            catch (Exception)
            { }
        }
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Capturing the mouse keeps move events coming while the pointer leaves the image,
                // and image_MouseMove pans only while the capture is held.
                imgFullImage.CaptureMouse();
                var group = (TransformGroup)imgFullImage.RenderTransform;
                var transform = (TranslateTransform)group.Children[2];
                start = e.GetPosition(border);
                origin = new Point(transform.X, transform.Y);
            }
            catch (Exception)
            { }
        }
        private void image_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (imgFullImage.IsMouseCaptured)
                {
                    var group = (TransformGroup)imgFullImage.RenderTransform;
                    var transform = (TranslateTransform)group.Children[2];
                    // The new offset is the offset at the start of the drag plus the mouse
                    // movement. Example: start (100,100), origin (0,0), mouse now at (130,90)
                    // gives vector (-30,10), so X becomes 30 and Y becomes -10.
                    var vector = start - e.GetPosition(border);
                    transform.X = origin.X - vector.X;
                    transform.Y = origin.Y - vector.Y;
                }
            }
            catch (Exception)
            { }
        }
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag, because image_MouseMove checks IsMouseCaptured.
            imgFullImage.ReleaseMouseCapture();
        }

        private void imgButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popupShowImage.IsOpen = false;
            }
            catch (Exception)
            { }
        }

            /// <summary>
            /// Registers with handledEventsToo set to true, so wheel events the ListView has
            /// already marked handled still reach MyMouseWheelH.
            /// </summary>
            private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listMedicine.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Passes the grid's wheel movement to the outer scrollViwer, so the page keeps scrolling
        /// while the pointer is over the medicine list. A positive Delta (wheel away from the user)
        /// lowers the offset by Delta and scrolls up.
        /// </summary>
        private void MyMouseWheelH(Object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs mouse = (MouseWheelEventArgs)e;
            double x = (double)mouse.Delta;
            double y = scrollViwer.VerticalOffset;
            scrollViwer.ScrollToVerticalOffset(y - x);
        }
    }
}
