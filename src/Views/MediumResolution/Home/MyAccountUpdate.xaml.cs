/*
 * Backs a WPF page where a signed-in user edits their account profile. The constructor starts
 * loading the country list, fills the form from a profile that was already fetched, and sets up a
 * delayed city search. Choosing an image only changes the preview on the page. The update button
 * starts a BackgroundWorker that reads the form on the UI thread, uploads each remaining image,
 * posts the profile with the stored token and country code, and then saves the city and navigates
 * away. The CR12 and tax documents are different: each is uploaded as soon as it is chosen, and
 * only the server path it returns is kept.
 */
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Configuration;
using ToastNotifications.Position;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Core;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for MyAccountUpdate.xaml
    /// </summary>
    public partial class MyAccountUpdate : Page
    {
        /// <summary>
        /// Filled by GetSetting, which also sets it as cmbCountry's ItemsSource, so
        /// cmbCountry.SelectedIndex points straight into this list. GetSetting adds a leading "+"
        /// to every phone code.
        /// </summary>
        private List<countries> countries;
        /// <summary>
        /// The token passed to every service call. It is assigned in the constructor after BindData
        /// has run, which is fine because BindData never reads it.
        /// </summary>
        private string _token = string.Empty;
        private RespGetUserProfile userResp = new RespGetUserProfile();
        BackgroundWorker worker;
        /// <summary>
        /// Read from the "apiEndPoint" app setting. Server paths are joined to it by plain
        /// concatenation to build image URIs, so no separator is added between the two.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private string projectPath = System.IO.Directory.GetParent(System.Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        ProfileService _profileService = new ProfileService();
        CommonServices commonServices = new CommonServices();
        AccountService _accountService = new AccountService();
        /// <summary>
        /// Holds the most recent city search result. updateCity looks up the chosen city's id in
        /// this object, so a city can only be saved if it came from a search.
        /// </summary>
        respGetCities cities = new respGetCities();
        /// <summary>
        /// Created in the constructor with 500, and its Idled event runs searchCity. The
        /// parameterless constructor leaves it null.
        /// </summary>
        TypeAssistant TASearchCity;
        /// <summary>
        /// Passed in by the creator of the page. It is sent with the profile update, the city
        /// search and the city update.
        /// </summary>
        private string country_code = string.Empty;
        RespGetUserProfile preData = new RespGetUserProfile();
        Notifier notifier = NotificationService.notifier();
        /// <summary>
        /// avtarImg, lat and lng are copied from the loaded profile and sent back unchanged in the
        /// update request. They keep these defaults when BindData does not fill the form.
        /// </summary>
        string avtarImg = string.Empty;
        string lng = "0.00";
        string lat = "0.00";
        /// <summary>
        /// Set just before the code writes a chosen city into txtCity. The next TextChanged then
        /// skips the search once and resets the flag.
        /// </summary>
        bool _isSearchCity = false;
        /// <summary>
        /// _tax_compliance and _cr12 hold server paths of uploaded documents, not file contents.
        /// BindData sets them, an upload replaces them, a delete sets them to null, and DoWork
        /// sends them as they are.
        /// </summary>
        string _tax_compliance = string.Empty;
        string _cr12 = string.Empty;
        /// <summary>
        /// Icons from the application's own resources. A document is shown with these icons instead
        /// of a preview of its content.
        /// </summary>
        BitmapImage _bitMapPdf = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_pdf@2x.png"));
        BitmapImage _bitMapPpt = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_powerpoint@2x.png"));
        BitmapImage _bitMapXls = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_xlsx@2x.png"));
        BitmapImage _bitMapDoc = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic-doc@2x.png"));
        BitmapImage _bitMapXl = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_xls@2x.png"));
        BitmapImage _bitMapPptx = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_pptx@2x.png"));
        BitmapImage _bitMapDocx = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_docx@2x.png"));
        BitmapImage _bitMapImage = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_img@2x.png"));
        BitmapImage bitmapDefault = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_placeholder@3x.png"));

        /// <summary>
        /// Shared by every toast this page shows. The toast stays visible while the mouse is over
        /// it.
        /// </summary>
        MessageOptions options = new MessageOptions
       {
           FontSize = 24,
           FreezeOnMouseEnter = true,
           UnfreezeOnMouseLeave = true
       };

        /// <summary>
        /// InitializeComponent has to run first so the named controls exist. GetSetting is async
        /// void, so it returns at its first await, and BindData usually runs before countries is
        /// loaded. The country combo is disabled, so the update always sends the country code that
        /// was passed in.
        /// </summary>
        public MyAccountUpdate(string Token, RespGetUserProfile preData, string countryCode)
        {
            InitializeComponent();
            GetSetting();
            BindData(preData);
            this._token = Token;
            this.country_code = countryCode;
            this.cmbCountry.IsEnabled = false;
            TASearchCity = new TypeAssistant(500);
            TASearchCity.Idled += TASearchCity_Idled;
        }

        /// <summary>
        /// Only builds the controls. No data is loaded and no city search is set up.
        /// </summary>
        public MyAccountUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chooses the picture for one of two document controls from the file extension, ignoring
        /// case. A fieldName of exactly "imgTaxCompilance" targets the tax control; any other value
        /// targets imgCr12. For example, "a.PDF" gives ".pdf" and the PDF icon. An extension not in
        /// the list leaves the current picture unchanged, and so does an empty path. A null path
        /// makes GetExtension return null, and the ToLower call on it throws. The catch absorbs
        /// that, so nothing changes.
        /// </summary>
        private void checkandBindFileExtensions(string path, string fieldName)
        {
            string ext = string.Empty;
            try
            {
                ext = System.IO.Path.GetExtension(path);
                if (ext.ToLower() == ".pdf")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPdf;
                    }
                    else
                        imgCr12.Source = _bitMapPdf;

                }
                else if (ext.ToLower() == ".ppt")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPpt;
                    }
                    else
                        imgCr12.Source = _bitMapPpt;

                }
                else if (ext.ToLower() == ".doc")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapDoc;
                    }
                    else
                        imgCr12.Source = _bitMapDoc;

                }
                else if (ext.ToLower() == ".excel")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapXl;
                    }
                    else
                        imgCr12.Source = _bitMapXl;

                }
                else if (ext.ToLower() == ".xls")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapXl;
                    }
                    else
                        imgCr12.Source = _bitMapXl;

                }
                else if (ext.ToLower() == ".jpg" || ext.ToLower() == ".png" || ext.ToLower() == ".jpeg")
                {
                    // Real images are loaded from the server rather than shown as an icon, so the
                    // path must be one relative to apiURL.
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = new BitmapImage(new Uri(apiURL+path));
                    }
                    else
                        imgCr12.Source = new BitmapImage(new Uri(apiURL+path));

                }
                else if (ext.ToLower() == ".xlsx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapXls;
                    }
                    else
                        imgCr12.Source = _bitMapXls;

                }

                else if (ext.ToLower() == ".docx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapDocx;
                    }
                    else
                        imgCr12.Source = _bitMapDocx;

                }
                else if (ext.ToLower() == ".pptx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPptx;
                    }
                    else
                        imgCr12.Source = _bitMapPptx;

                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Fills the form only when message is blank; a non-blank message means an error response
        /// and the form is left as it is. Because one catch covers the whole method, a failure
        /// partway leaves the earlier fields filled and the later ones empty.
        /// </summary>
        public void BindData(RespGetUserProfile preData)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(preData.message))
                {
                    avtarImg = preData.avatar;
                    lat = preData.latitude;
                    lng = preData.longitude;
                    txtadminName.Text = preData.admin_name;
                    txtEmailId.Text = preData.email;
                    txtPharmacy.Text = preData.pharmacy_name;
                    // Finds the first country whose "+"-prefixed code contains phone_code as a
                    // substring. If countries has not loaded yet, the index is -1, which clears
                    // the selection. A null phone_code makes Contains throw, so the fields after
                    // this line are not filled.
                    int indx = countries?.FindIndex(x => x.phone_country_code.Contains(preData.phone_code)) ?? -1;
                    cmbCountry.SelectedIndex = indx;
                    txtPhone.Text = preData.phone_number;
                    txtPhysicalAddress.Text = preData.physical_address;
                    txtTitle.Text = preData.name_prefix;
                    if (!string.IsNullOrWhiteSpace(preData.avatar))
                    {
                        // The avatar is loaded only when a path exists. The four certificate
                        // images below are always built, and a blank path produces a URI for
                        // apiURL itself.
                        bitMapProfileImage.ImageSource = new BitmapImage(new Uri(apiURL +preData.avatar));
                    }
                    txtCity.Text = preData.city_name;

                    imgBusinessPermit.Source= new BitmapImage(new Uri(apiURL + preData.business_permit));
                    imgLicense.Source= new BitmapImage(new Uri(apiURL + preData.license_of_pharmacy));
                    imgPin.Source= new BitmapImage(new Uri(apiURL + preData.pin_certificate));
                    imgPrac.Source= new BitmapImage(new Uri(apiURL + preData.practice_certificate));
                    // The raw paths are kept so DoWork can send them back even if the user never
                    // touches these documents.
                    _cr12 = preData.cr_12;
                    _tax_compliance = preData.tax_compliance;
                    // "imgCR12" does not equal "imgTaxCompilance", so this call targets the CR12
                    // control.
                    checkandBindFileExtensions(preData.cr_12, "imgCR12");
                    checkandBindFileExtensions(preData.tax_compliance, "imgTaxCompilance");
                    // Each red dot marks a document whose path is blank.
                    checkRedDotStatusForBusinessPermit(preData.business_permit);
                    checkRedDotStatusForCertificate(preData.practice_certificate);
                    checkRedDotStatusforCR12(preData.cr_12);
                    checkRedDotStatusforLicence(preData.license_of_pharmacy);
                    checkRedDotStatusforPin(preData.pin_certificate);
                    checkRedDotStatusforTax(preData.tax_compliance);

                }

            }
            catch { }

        }
        /// <summary>
        /// Shows the marker when the path is null or whitespace and hides it otherwise. Hidden,
        /// unlike Collapsed, keeps the marker's layout space, so the layout does not shift. The
        /// five methods below work the same way for their own markers.
        /// </summary>
        private void checkRedDotStatusForBusinessPermit(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotBusinessPermit.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotBusinessPermit.Visibility = Visibility.Hidden;
                }
            }
            catch { }

        }
        /// <summary>
        /// Same rule as above, for the practice certificate marker.
        /// </summary>
        private void checkRedDotStatusForCertificate(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotCerti.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotCerti.Visibility = Visibility.Hidden;
                }
            }
            catch { }

        }
        /// <summary>
        /// Same rule, for the CR12 marker.
        /// </summary>
        private void checkRedDotStatusforCR12(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotCR12.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotCR12.Visibility = Visibility.Hidden;
                }
            }
            catch { }
        }
        /// <summary>
        /// Same rule, for the licence marker.
        /// </summary>
        private void checkRedDotStatusforLicence(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotLicence.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotLicence.Visibility = Visibility.Hidden;
                }
            }
            catch { }

        }
        /// <summary>
        /// Same rule, for the PIN certificate marker.
        /// </summary>
        private void checkRedDotStatusforPin(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotPin.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotPin.Visibility = Visibility.Hidden;
                }
            }
            catch { }

        }
        /// <summary>
        /// Same rule, for the tax compliance marker.
        /// </summary>
        private void checkRedDotStatusforTax(string imgUrl)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(imgUrl))
                {
                    imgRedDotTax.Visibility = Visibility.Visible;
                }
                else
                {
                    imgRedDotTax.Visibility = Visibility.Hidden;
                }
            }
            catch { }


        }
        /// <summary>
        /// async void, so callers cannot wait for it to finish. A message from the server is shown
        /// in a box, but the list is still read afterwards. If the list is null, the loop throws
        /// and the combo stays empty.
        /// </summary>
        public async void GetSetting()
        {
            try
            {
                respSettings responseObj = new respSettings();
                responseObj = await _accountService.GetSettings();
                if (!string.IsNullOrEmpty(responseObj.message))
                {
                    MessageBox.Show(responseObj.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                countries = responseObj.list_of_countries;
                // Changes each country object in place. The flag becomes an absolute URI and the
                // phone code gets a "+" prefix, so "44" becomes "+44". A second call would add a
                // second "+".
                for (int i = 0; i < countries.Count; i++)
                {
                    countries[i].flag = apiURL +countries[i].flag;
                    countries[i].phone_country_code = "+" + countries[i].phone_country_code;
                }
               cmbCountry.ItemsSource = countries;
            }
            catch(Exception)
            {
               
            }
        }
        private bool CheckValidation()
        {
            bool isValid = true;
            try
            {
            }
            catch (Exception) { }
            return isValid;
        }
        /// <summary>
        /// Dims the grid, shows the loader and disables the button until RunWorkerCompleted
        /// restores them. This blocks a second submission. The cast to HomeWindow requires the page
        /// to be hosted in that window.
        /// </summary>
        private void updateAccountInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
              if( CheckValidation())
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    btnUpdate.IsEnabled = false;
                    HomeWindow homeWin = (HomeWindow)Window.GetWindow(this);
                    homeWin.selectedMenuName.Content = "My Account";
                    worker = new BackgroundWorker();
                    worker.ProgressChanged += updateAccountWorker_ProgressChanged;
                    worker.DoWork += updateAccountWorker_DoWork;
                    worker.WorkerReportsProgress = true;
                    worker.RunWorkerCompleted += updateAccountWorker_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception) { }           
        }
        /// <summary>
        /// Runs on a worker thread, so every read or write of a control goes through
        /// Dispatcher.Invoke. The request is filled first from the form and the stored fields; then
        /// image uploads replace the image fields with returned server paths.
        /// </summary>
        private async void updateAccountWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RespGetUserProfile userResp = new RespGetUserProfile();
                ReqUpdateUserProfile req = new ReqUpdateUserProfile();
                Dispatcher.Invoke(new Action(() =>
                {
                    req.admin_name = txtadminName.Text;
                    req.avatar = avtarImg;
                    req.latitude = lat;
                    req.longitude = lng;
                    req.country_code = country_code;
                    req.email = txtEmailId.Text;
                    req.name_prefix = txtTitle.Text;
                    req.pharmacy_name = txtPharmacy.Text;
                    // Takes the selected country's code and removes the "+" that GetSetting added,
                    // so "+44" becomes "44". With no selection the index is -1, the lookup throws,
                    // and the outer catch stops the update before anything is sent.
                    req.phone_code = countries[cmbCountry.SelectedIndex].phone_country_code.Remove(0,1);
                    req.phone_number = txtPhone.Text;
                    req.physical_address = txtPhysicalAddress.Text;
                    req.tax_compliance = _tax_compliance;
                    req.cr_12 = _cr12;
                }), System.Windows.Threading.DispatcherPriority.Background);

                // Each preview that is still present is Base64-encoded and uploaded again, and the
                // returned path goes into the request. A preview cleared by a delete button leaves
                // that request field unset. uploadImages returns an empty string on failure.
                Dispatcher.Invoke(new Action(async () =>
                {
                    if (this.bitMapProfileImage.ImageSource != null)
                        req.avatar = await uploadImages((BitmapImage)this.bitMapProfileImage.ImageSource);
                }), System.Windows.Threading.DispatcherPriority.Background);
                Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgLicense.Source != null)
                        req.license_of_pharmacy = await uploadImages((BitmapImage)imgLicense.Source);
                }), System.Windows.Threading.DispatcherPriority.Background);

                Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgPin.Source != null)
                        req.pin_certificate = await uploadImages((BitmapImage)imgPin.Source);
                }), System.Windows.Threading.DispatcherPriority.Background);
                Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgBusinessPermit.Source != null)
                        req.business_permit = await uploadImages((BitmapImage)imgBusinessPermit.Source);
                }), System.Windows.Threading.DispatcherPriority.Background);
                Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgPrac.Source != null)
                        req.practice_certificate = await uploadImages((BitmapImage)imgPrac.Source);
                }), System.Windows.Threading.DispatcherPriority.Background);

                // Success is judged by a non-blank pharmacy_name in the response, not by a status
                // field.
                RespGetUserProfile resp = await _profileService.UpdateUserProfile(req, _token, country_code);
                // Refreshes the avatar in the host window whenever the request carries an avatar
                // path, before the result has been checked.
                if (!string.IsNullOrWhiteSpace(req.avatar))
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        HomeWindow homeWin = (HomeWindow)Window.GetWindow(this);
                        homeWin.SetProfilePicture(req.avatar);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                userResp = resp;
                if (!string.IsNullOrWhiteSpace(userResp.pharmacy_name))
                {
                    Dispatcher.Invoke(new Action(() =>
                    {

                        // Saves the city separately: updateCity turns the city name in the text
                        // box into an id using the last search result.
                        updateCity();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                    Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            notifier.ShowSuccess("Profile updated successfully.", options);
                        }
                        catch (Exception) { }
                        // Opens the view page with the same token and country code. That page is
                        // expected to load the profile again itself.
                        NavigationService.Navigate(new MyAccountView(this._token, country_code));

                    }), System.Windows.Threading.DispatcherPriority.Background);

                }
                else
                {
                    // Shows the server's message if there is one; otherwise a generic retry
                    // message.
                    Dispatcher.Invoke(new Action(() =>
                    {

                        if (!string.IsNullOrWhiteSpace(userResp.message))
                        {
                            try
                            {
                                notifier.ShowError(userResp.message, options);
                            }
                            catch (Exception) { }

                        }
                        else
                        {
                            try
                            {
                                notifier.ShowError("Please try again", options);
                            }
                            catch (Exception) { }
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

            }
            catch (Exception) { }
        }

        private void updateAccountWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Raised on the UI thread, so the controls are touched directly here. This undoes the
        /// visual state set in updateAccountInfo_Click.
        /// </summary>
        private void updateAccountWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnUpdate.IsEnabled = true;
            mainGrid.Opacity = 1;
        }
        private void btnIdentificationUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|(*.png)|*.png|All Files (*.*)|*.*" })
                {
                    BitmapImage bit = new BitmapImage();
                    op.RestoreDirectory = true;
                    if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string file = op.FileName;
                        bit.BeginInit();
                        bit.UriSource = new Uri(file);
                        bit.EndInit();
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Loads the chosen local file as the preview; nothing is uploaded until the update runs.
        /// If the dialog is cancelled, the current preview stays.
        /// </summary>
        private void btnPracticeCertiUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bit = new BitmapImage();
                OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*" };
                op.RestoreDirectory = true;
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = op.FileName;
                    bit.BeginInit();
                    bit.UriSource = new Uri(file);
                    bit.EndInit();
                    imgPrac.Source = bit;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow, for the licence preview.
        /// </summary>
        private void btnLicenceUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bit = new BitmapImage();
                OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*" };
                op.RestoreDirectory = true;
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = op.FileName;
                    bit.BeginInit();
                    bit.UriSource = new Uri(file);
                    bit.EndInit();
                    imgLicense.Source = bit;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow, for the business permit preview.
        /// </summary>
        private void imgBusinesspermit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bit = new BitmapImage();
                OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*" };
                op.RestoreDirectory = true;
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = op.FileName;
                    bit.BeginInit();
                    bit.UriSource = new Uri(file);
                    bit.EndInit();
                    imgBusinessPermit.Source = bit;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow, for the PIN certificate preview.
        /// </summary>
        private void btnPINUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bit = new BitmapImage();
                OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*" };
                op.RestoreDirectory = true;
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = op.FileName;
                    bit.BeginInit();
                    bit.UriSource = new Uri(file);
                    bit.EndInit();
                    imgPin.Source = bit;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow, for the avatar. On update, DoWork uploads it and the returned path replaces
        /// avtarImg in the request.
        /// </summary>
        private void updateProfilePic_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bit = new BitmapImage();
                OpenFileDialog op = new OpenFileDialog() { Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*" };
                op.RestoreDirectory = true;
                if (op.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string file = op.FileName;
                    bit.BeginInit();
                    bit.UriSource = new Uri(file);
                    bit.EndInit();
                    bitMapProfileImage.ImageSource = bit;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Text typed by the user restarts TASearchCity. When a chosen city was written in by code,
        /// one search is skipped.
        /// </summary>
        private void txtCity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!_isSearchCity)
                {
                    TASearchCity.TextChanged();
                }
                else
                {
                    _isSearchCity = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Goes through Dispatcher.Invoke so that searchCity reads and writes controls on the UI
        /// thread.
        /// </summary>
        private void TASearchCity_Idled(object sender, EventArgs e)
        {
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    searchCity();
                }));
            }
        }
        /// <summary>
        /// Searches only when the trimmed text has more than two characters: "Na" clears the list,
        /// while "Nai" runs a search. The untrimmed text is what gets sent. The result is stored in
        /// cities for updateCity.
        /// </summary>
        private async void searchCity()
        {
            try
            {
                if (txtCity.Text.Trim().Length > 2)
                {
                    cities = await _accountService.GetSearchCities(txtCity.Text, country_code, null);
                    listBoxCity.ItemsSource = cities.body;
                }
                else
                    listBoxCity.ItemsSource = "";

            }
            catch (Exception) { }
        }

        /// <summary>
        /// The flag is set before the text changes, so the TextChanged that follows does not start
        /// a new search. Clearing ItemsSource also clears the selection, which raises this event
        /// again with a null item, and the null check ignores that.
        /// </summary>
        private void listBoxCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxCity.SelectedItem != null)
                {
                    Cities cityObj = (Cities)listBoxCity.SelectedItems[0];
                    _isSearchCity = true;
                    txtCity.Text = Convert.ToString(cityObj.name);
                    listBoxCity.ItemsSource = "";

                }

            }
            catch (Exception) { }
        }
        /// <summary>
        /// Needs an exact name match in the last search result. If no search has run, or the text
        /// was edited after choosing, the lookup fails and throws; the catch absorbs it and the
        /// city is not saved.
        /// </summary>
        public async void updateCity()
        {
            try
            {
                int index = cities.body.FindIndex(x => x.name == txtCity.Text);
                int city_id = cities.body[index].id;
                reqSetCity req = new reqSetCity();
                req.city_id = city_id;
                await _accountService.UpdateCityService(req, this._token, country_code);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Encodes the image with CommonServices and uploads it with type "users". Returns the
        /// server path, or an empty string on any failure.
        /// </summary>
        public async Task<string> uploadImages(BitmapImage bitImg)
        {
            string path = string.Empty;
            try
            {
                reqUploadImage req = new reqUploadImage();
                req.type = "users";
                req.image = commonServices.ImageToBase64(bitImg);
                respUploadImage resp = await _accountService.UplaodImage(req, this._token);
                path = resp.image;
            }
            catch (Exception)
            {

            }
            return path;
        }
        /// <summary>
        /// Reads the whole chosen file. Files of 10,000,000 bytes or more are rejected with a
        /// toast; 9,999,999 bytes is accepted. An accepted file is uploaded and only its returned
        /// path is kept.
        /// </summary>
        private async void imgCr12_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new OpenFileDialog();
                dlg.Filter = "All Files|*.*|Word Documents|*.doc|Excel Worksheets|*.xls|PowerPoint Presentations|*.ppt|Office Files|*.doc;*.xls;*.pptImage files(*.jpg) | *.jpg | (*.png) | *.png |";
                dlg.RestoreDirectory = true;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(dlg.FileName);
                    long size = new System.IO.FileInfo(dlg.FileName).Length;
                    if (size < 10000000)
                    {
                        string cr12 = Convert.ToBase64String(bytes);
                        _cr12 = await uploadDocuments(cr12);
                    }
                    else
                    {
                            notifier.ShowError("File Size is too large.", options);

                    }
                }
                // Runs even when the dialog is cancelled or the file is too large, so the picture
                // shows whatever _cr12 still holds.
                checkandBindFileExtensions(_cr12, "imgCr12");
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same flow as the CR12 document, storing the returned path in _tax_compliance.
        /// </summary>
        private async void imgTaxCompilance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                var dlg = new OpenFileDialog();
                dlg.Filter = "All Files|*.*|Word Documents|*.doc|Excel Worksheets|*.xls;*.xlsx|PowerPoint Presentations|*.ppt;*.pptx|Office Files|*.doc;*.xls;*.ppt;*.docxImage files(*.jpg) | *.jpg | (*.png) | *.png ||All Files|*.*";
                dlg.RestoreDirectory = true;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(dlg.FileName);
                    long size = new System.IO.FileInfo(dlg.FileName).Length;
                    if (size < 10000000)
                    {
                        string tax = Convert.ToBase64String(bytes);
                        _tax_compliance = await uploadDocuments(tax);
                    }
                    else
                    {
                        notifier.ShowError("File Size is too large.", options);

                    }
                }
                checkandBindFileExtensions(_tax_compliance, "imgTaxCompilance");
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Expects a string that is already Base64 and uses the same request type as uploadImages,
        /// but a different service method. Returns an empty string on failure.
        /// </summary>
        public async Task<string> uploadDocuments(string document)
        {
            string path = string.Empty;
            try
            {
                reqUploadImage req = new reqUploadImage();
                req.type = "users";
                req.image = document;
                respUploadImage resp = await _accountService.UplaodDocument(req, this._token);
                path = resp.image;
            }
            catch (Exception)
            {

            }
            return path;
        }
        /// <summary>
        /// Setting the path to null makes the next update send null for this document. The preview
        /// is cleared as well.
        /// </summary>
        private async void imgDeleteTaxCompilance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _tax_compliance = null;
                imgTaxCompilance.Source = null;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// With its Source cleared, DoWork skips uploading this image, so the request leaves the
        /// practice certificate unset.
        /// </summary>
        private async void btnDeletePracticeCertiUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgPrac.Source = null;
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Same effect as above, for the licence.
        /// </summary>
        private async void btnDeleteLicenceUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgLicense.Source = null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same effect, for the business permit.
        /// </summary>
        private async void imgDeleteBusinesspermit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgBusinessPermit.Source = null;
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Same effect, for the PIN certificate.
        /// </summary>
        private async void btnDeletePINUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgPin.Source = null;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Like the tax delete, this sends null for CR12 on the next update and clears its preview.
        /// </summary>
        private async void imgDeleteCr12_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _cr12 = null;
                imgCr12.Source = null;
            }
            catch (Exception) { }
        }
    }
}
