/*
 * Lets a signed-in user edit their pharmacy account profile and send it to the server. The
 * constructor starts the country list loading and fills the form from a profile already fetched.
 * Picking a file only changes the form: pictures are shown from the local file, and the two
 * documents are uploaded at once and their server paths kept. The Update button hands the work to
 * a BackgroundWorker. It reads the form on the UI thread, uploads each shown picture, sends the
 * profile and then the chosen city, and navigates to the account view on success. City entry is
 * debounced through TypeAssistant, and a flag keeps a picked city from starting a new search.
 */
using FontAwesome.WPF;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TextBox = System.Windows.Controls.TextBox;
using ToastNotifications.Messages;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using ToastNotifications;


namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for MyAccountUpdate.xaml
    /// </summary>
    public partial class MyAccountUpdate
    {
        /// <summary>
        /// Session token received by the constructor and passed to every profile, account and
        /// upload service call.
        /// </summary>
        private string _token = string.Empty;
        private RespGetUserProfile userResp = new RespGetUserProfile();
        /// <summary>
        /// Base address read from the apiEndPoint app setting. Server-relative paths for the
        /// avatar, documents and country flags are appended to it to build absolute image URIs.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private readonly string projectPath =
            Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;

        ProfileService _profileService = new ProfileService();
        CommonServices commonServices = new CommonServices();
        AccountService _accountService = new AccountService();
        /// <summary>
        /// Result of the latest city search. updateCity later looks up the selected city's id in
        /// it, so it must still hold the search that produced the name now in txtCity.
        /// </summary>
        respGetCities cities = new respGetCities();
        /// <summary>
        /// Country code given to the constructor. It is sent with the profile update, the city
        /// search and the city update.
        /// </summary>
        private string country_code = string.Empty;
        /// <summary>
        /// Country list from GetSetting, used as the combo box source. Each entry's flag has been
        /// made absolute and its phone code prefixed with "+".
        /// </summary>
        private List<countries> countries;
        private RespGetUserProfile preData = new RespGetUserProfile();
        private ToastNotifications.Notifier notifier = NotificationService.notifier();
        /// <summary>
        /// Server path of the current avatar, taken from the profile. DoWork copies it into the
        /// request, then overwrites it with a new upload path whenever a profile picture is shown.
        /// </summary>
        private string avtarImg = string.Empty;
        /// <summary>
        /// Coordinates are kept as strings. They start at "0.00", are replaced by the profile's
        /// values in BindData and are sent back unchanged, because nothing on the form edits them.
        /// </summary>
        private string lng = "0.00";
        private string lat = "0.00";
        BackgroundWorker worker;
        TypeAssistant TASearchCity;
        /// <summary>
        /// Set just before a picked city's name is written into txtCity, so the TextChanged that
        /// follows clears the flag instead of starting another search.
        /// </summary>
        private bool _isSearchCity = false;
        /// <summary>
        /// Server paths of the two uploaded documents. BindData sets them from the profile, a
        /// successful upload replaces them, the delete buttons null them, and DoWork sends whatever
        /// they hold.
        /// </summary>
        private string _tax_compliance = string.Empty;
        private string _cr12 = string.Empty;
        /// <summary>
        /// Fixed icons from the application's resources, shown in place of a preview for document
        /// types that cannot be displayed as a picture.
        /// </summary>
        System.Windows.Media.Imaging.BitmapImage _bitMapPdf = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_pdf@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapPpt = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_powerpoint@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapXls = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_xlsx@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapDoc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic-doc@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapXl = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_xls@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapPptx = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_pptx@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapDocx = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_docx@2x.png"));
        System.Windows.Media.Imaging.BitmapImage _bitMapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_img@2x.png"));
        System.Windows.Media.Imaging.BitmapImage bitmapDefault = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_placeholder@3x.png"));

        /// <summary>
        /// Shared options for every toast on this page: 24-point text, with the toast's timer
        /// frozen while the mouse is over it.
        /// </summary>
        ToastNotifications.Core.MessageOptions options = new ToastNotifications.Core.MessageOptions()
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true
        };

        /// <summary>
        /// InitializeComponent must run first because every later step touches named controls.
        /// GetSetting is async void, so it only starts the country download. BindData therefore
        /// usually runs before countries is assigned and leaves the country selection at -1. The
        /// country box is disabled, which keeps the phone code on whatever BindData selected. The
        /// city search waits on TypeAssistant's Idled event, which is wired here with 500 as its
        /// argument.
        /// </summary>
        public MyAccountUpdate(string Token, RespGetUserProfile preData, string countryCode)
        {
            InitializeComponent();
            GetSetting();
            BindData(preData);
            _token = Token;
            country_code = countryCode;
            cmbCountry.IsEnabled = false;
            TASearchCity =
                new TypeAssistant(500);
            TASearchCity.Idled += TASearchCity_Idled;
        }

        /// <summary>
        /// Only builds the controls. No profile is bound, no country list is requested and no city
        /// search assistant is created.
        /// </summary>
        public MyAccountUpdate()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Shows a preview for a document path in imgTaxCompilance, or in imgCr12 for any other
        /// fieldName, so both "imgCR12" and "imgCr12" target imgCr12. The extension is compared in
        /// lower case, so "docs/a.PDF" gives ".PDF", then ".pdf", and the PDF icon. Pictures (.jpg,
        /// .jpeg, .png) are loaded from apiURL plus the path, and other listed types get their
        /// icon. An unlisted or empty extension leaves the image as it was. A null path makes
        /// ToLower throw, and the empty catch swallows it.
        /// </summary>
        private void checkandBindFileExtensions(string path, string fieldName)
        {
            string extension = string.Empty;
            try
            {
                extension = System.IO.Path.GetExtension(path);
                if (extension.ToLower() == ".pdf")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPdf;
                    }
                    else
                        imgCr12.Source = _bitMapPdf;
                }

                else if (extension.ToLower() == ".ppt")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPpt;
                    }
                    else
                        imgCr12.Source = _bitMapPpt;
                }

                else if (extension.ToLower() == ".doc")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapDoc;
                    }
                    else
                        imgCr12.Source = _bitMapDoc;
                }

                else if (extension.ToLower() == ".excel" || extension.ToLower() == ".xls")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapXl;
                    }
                    else
                        imgCr12.Source = _bitMapXl;
                }

                else if (extension.ToLower() == ".jpg" || extension.ToLower() == ".png" || extension.ToLower() == ".jpeg")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = new BitmapImage(new Uri(apiURL + path));
                    }
                    else
                        imgCr12.Source = new BitmapImage(new Uri(apiURL + path));
                }
                else if (extension.ToLower() == ".xlsx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapXls;
                    }
                    else
                        imgCr12.Source = _bitMapXls;
                }
                else if (extension.ToLower() == ".docx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapDocx;
                    }
                    else
                        imgCr12.Source = _bitMapDocx;
                }
                else if (extension.ToLower() == ".pptx")
                {
                    if (fieldName == "imgTaxCompilance")
                    {
                        imgTaxCompilance.Source = _bitMapPptx;
                    }
                    else
                        imgCr12.Source = _bitMapPptx;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The form is filled only when the response has no message text; a message is taken as an
        /// error reply, and the form stays empty.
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
                    // The country is found by whether its "+"-prefixed phone code contains the
                    // profile's phone code. If countries is still null, because GetSetting has not
                    // finished, the result is -1, and SelectedIndex -1 shows no country.
                    int index = countries?.FindIndex(x => x.phone_country_code.Contains(preData.phone_code)) ?? -1;
                    cmbCountry.SelectedIndex = index;
                    txtPhone.Text = preData.phone_number;
                    txtPhysicalAddress.Text = preData.physical_address;
                    txtTitle.Text = preData.name_prefix;
                    if (!string.IsNullOrWhiteSpace(preData.avatar))
                    {
                        // The avatar is loaded only when a path exists. The four document pictures
                        // below are built without that check, so an empty path makes a URI from
                        // apiURL alone.
                        bitMapProfileImage.ImageSource = new BitmapImage(new Uri(apiURL + preData.avatar));
                    }
                    txtCity.Text = preData.city_name;

                    imgBusinessPermit.Source = new BitmapImage(new Uri(apiURL + preData.business_permit));
                    imgLicense.Source = new BitmapImage(new Uri(apiURL + preData.license_of_pharmacy));
                    imgPin.Source = new BitmapImage(new Uri(apiURL + preData.pin_certificate));
                    imgPrac.Source = new BitmapImage(new Uri(apiURL + preData.practice_certificate));
                    // The document paths are stored before binding so that an update sent without
                    // re-uploading keeps the existing documents.
                    _cr12 = preData.cr_12;
                    _tax_compliance = preData.tax_compliance;
                    checkandBindFileExtensions(preData.cr_12, "imgCR12");
                    checkandBindFileExtensions(preData.tax_compliance, "imgTaxCompilance");
                    
                    // Each red dot is shown when its document path is empty, to mark a missing
                    // document.
                    checkRedDotStatusForBusinessPermit(preData.business_permit);
                    checkRedDotStatusForCertificate(preData.practice_certificate);
                    checkRedDotStatusforCR12(preData.cr_12);
                    checkRedDotStatusforLicence(preData.license_of_pharmacy);
                    checkRedDotStatusforPin(preData.pin_certificate);
                    checkRedDotStatusforTax(preData.tax_compliance);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Red dot rule for the business permit: Visible for a null, empty or whitespace path and
        /// Hidden otherwise. Hidden keeps the dot's layout space, so the form does not shift. The
        /// five methods below apply the same rule to their own dots.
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
            catch (Exception ex)
            {
            }
        }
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
            catch (Exception ex)
            {
            }
        }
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
            catch (Exception ex)
            {
            }
        }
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
            catch (Exception ex)
            {
            }
        }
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
            catch (Exception ex)
            {
            }
        }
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
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Loads settings from the account service and prepares the country list for the combo box.
        /// A message in the response is shown in a dialog, but the list is still assigned. If the
        /// list is null, the loop's Count throws and the empty catch leaves the combo box without
        /// items.
        /// </summary>
        public async void GetSetting()
        {
            try
            {
                respSettings responseObj = await _accountService.GetSettings();
                if (!string.IsNullOrEmpty(responseObj.message))
                {
                    System.Windows.MessageBox.Show(
                        responseObj.message,
                        "Information",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information
                    );
                }



                countries = responseObj.list_of_countries;
                for (int i = 0; i < countries.Count; i++)
                {
                    // Each flag path is made absolute and each phone code gets a "+", so "91"
                    // becomes "+91". DoWork strips this one character again before sending.
                    countries[i].flag = apiURL + countries[i].flag;
                    countries[i].phone_country_code = "+" + countries[i].phone_country_code;
                }
                cmbCountry.ItemsSource = countries;
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Decides whether an update may start. As written, the body is empty, so it returns true.
        /// </summary>
        private bool CheckValidation()
        {
            bool _isValid = true;
            try
            {
            }
            catch (Exception ex)
            {
            }
            return _isValid;
        }


        /// <summary>
        /// Runs on the UI thread. It dims the grid, shows the loader and disables the button so no
        /// second update can start. The update runs on a BackgroundWorker, whose RunWorkerCompleted
        /// handler undoes these three changes.
        /// </summary>
        private void updateAccountInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckValidation())
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    btnUpdate.IsEnabled = false;
                    // The page is assumed to be hosted in a HomeWindow, and its menu caption is
                    // set back to "My Account".
                    var mainWindow = (HomeWindow)Window.GetWindow(this);
                    mainWindow.selectedMenuName.Content = "My Account";
                    worker = new BackgroundWorker();
                    worker.ProgressChanged += updateAccountWorker_ProgressChanged;
                    worker.DoWork += updateAccountWorker_DoWork;
                    worker.WorkerReportsProgress = true;
                    worker.RunWorkerCompleted += updateAccountWorker_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on a worker thread, so every read or write of a control is marshalled through
        /// Dispatcher.Invoke, because WPF controls can only be used on their own thread. Success is
        /// judged by the response having a pharmacy name. On success the city is updated, a toast
        /// is shown and the page navigates to MyAccountView. Otherwise the server's message, or a
        /// generic retry text, is shown as an error toast.
        /// </summary>
        private async void updateAccountWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                RespGetUserProfile userResp = new RespGetUserProfile();
                ReqUpdateUserProfile req = new ReqUpdateUserProfile();
                // Copies the form into the request in one UI-thread call.
                this.Dispatcher.Invoke(() =>
                {
                    req.admin_name = txtadminName.Text;
                    req.avatar = avtarImg;
                    req.latitude = lat;
                    req.longitude = lng;
                    req.country_code = country_code;
                    req.email = txtEmailId.Text;
                    req.name_prefix = txtTitle.Text;
                    req.pharmacy_name = txtPharmacy.Text;
                    // Reads the phone code of the selected country and removes its leading "+", so
                    // "+91" is sent as "91". A SelectedIndex of -1 makes this indexer throw, and
                    // the outer catch ends the update.
                    req.phone_code = countries[cmbCountry.SelectedIndex].phone_country_code.Remove(0, 1);
                    req.phone_number = txtPhone.Text;
                    req.physical_address = txtPhysicalAddress.Text;
                    req.tax_compliance = _tax_compliance;
                    req.cr_12 = _cr12;
                }, DispatcherPriority.Normal);
                // Each shown picture is uploaded again, and the server path returned replaces that
                // field in the request. The cast holds because every source these controls receive
                // here is a BitmapImage. A cleared picture is skipped, which leaves that request
                // field unset.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    if (bitMapProfileImage.ImageSource != null)
                        req.avatar = await uploadImages((BitmapImage)bitMapProfileImage.ImageSource);
                }), DispatcherPriority.Normal);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgLicense.Source != null)
                        req.license_of_pharmacy = await uploadImages((BitmapImage)imgLicense.Source);
                }), DispatcherPriority.Normal);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgPin.Source != null)
                        req.pin_certificate = await uploadImages((BitmapImage)imgPin.Source);
                }), DispatcherPriority.Normal);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgBusinessPermit.Source != null)
                        req.business_permit = await uploadImages((BitmapImage)imgBusinessPermit.Source);
                }), DispatcherPriority.Normal);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    if (imgPrac.Source != null)
                        req.practice_certificate = await uploadImages((BitmapImage)imgPrac.Source);
                }), DispatcherPriority.Normal);
                // Sends the finished request with the token and country code.
                userResp = await _profileService.UpdateUserProfile(req, _token, country_code);
                if (!string.IsNullOrWhiteSpace(userResp.pharmacy_name))
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // Sends the city selection separately through updateCity, using the id
                        // from the last city search.
                        updateCity();
                    }, DispatcherPriority.Normal);
                    this.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            notifier.ShowSuccess("Profile updated successfully.", options);
                        }
                        catch (Exception ex)
                        {
                        }
                        NavigationService.Navigate(new MyAccountView(_token, country_code));
                    }, DispatcherPriority.Normal);
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!string.IsNullOrWhiteSpace(userResp.message))
                        {
                            try
                            {
                                notifier.ShowError(userResp.message, options);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                notifier.ShowError("Please try again", options);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }, DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Progress reporting is switched on, but this handler does nothing.
        /// </summary>
        void updateAccountWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raised on the UI thread. It hides the loader, re-enables the Update button and restores
        /// full opacity, undoing updateAccountInfo_Click.
        /// </summary>
        void updateAccountWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            btnUpdate.IsEnabled = true;
            mainGrid.Opacity = 1;
        }

        private void btnIdentificationUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var filedialog =
                    new OpenFileDialog())
                {
                    BitmapImage bitmap = new BitmapImage();
                    filedialog.Filter = "Image files (*.jpg)|*.jpg|(*.png)|*.png|All Files (*.*)|*.*";
                    filedialog.RestoreDirectory = true;

                    if (filedialog.ShowDialog() == DialogResult.OK)
                    {
                        string sFileName = filedialog.FileName;
                        bitmap.BeginInit();
                        bitmap.UriSource = new Uri(sFileName);
                        bitmap.EndInit();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Lets the user pick a local file and shows it in imgPrac through a file URI. Nothing is
        /// uploaded until DoWork re-encodes the shown picture. A cancelled dialog leaves the
        /// current picture. The licence, business permit, PIN and profile picture handlers below
        /// follow the same steps for their own controls.
        /// </summary>
        private void btnPracticeCertiUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string sFileName = dlg.FileName;
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(sFileName);
                    bitmap.EndInit();
                    imgPrac.Source = bitmap;

                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnLicenceUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string sFileName = dlg.FileName;
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(sFileName);
                    bitmap.EndInit();
                    imgLicense.Source = bitmap;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void imgBusinesspermit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string sFileName = dlg.FileName;
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(sFileName);
                    bitmap.EndInit();
                    imgBusinessPermit.Source = bitmap;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnPINUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string sFileName = dlg.FileName;
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(sFileName);
                    bitmap.EndInit();
                    imgPin.Source = bitmap;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void updateProfilePic_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image files (*.jpg)|*.jpg|All Files (*.*)|*.*";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string sFileName = dlg.FileName;
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(sFileName);
                    bitmap.EndInit();
                    bitMapProfileImage.ImageSource = bitmap;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Every keystroke restarts the search assistant's idle wait. The one TextChanged caused by
        /// listBoxCity_SelectionChanged writing the chosen name is absorbed by clearing
        /// _isSearchCity instead.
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
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs searchCity through the page's Dispatcher, so the search reads txtCity and fills
        /// listBoxCity on the UI thread.
        /// </summary>
        private void TASearchCity_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                searchCity();
            });
        }
        /// <summary>
        /// Searches only when the trimmed text has more than two characters. "ab" clears the list,
        /// while "abc" queries cities for the current country and shows the result body as
        /// suggestions.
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Takes the first selected suggestion, writes its name into txtCity with the suppress flag
        /// set, and then clears the suggestions. Clearing the list raises this handler again with
        /// no selection, and the null check makes that call do nothing.
        /// </summary>
        private void listBoxCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (listBoxCity.SelectedItem != null)
                {
                    Cities selectedCity = (Cities)listBoxCity.SelectedItems[0];
                    _isSearchCity = true;
                    txtCity.Text = Convert.ToString(selectedCity.name);
                    listBoxCity.ItemsSource = "";
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Finds the city by exact name in the last search result and sends its id. If the text
        /// matches no entry, FindIndex returns -1, the indexer throws, and the empty catch means no
        /// city update is sent.
        /// </summary>
        public async void updateCity()
        {
            try
            {
                int index = cities.body.FindIndex(x => x.name == txtCity.Text);
                int city_id = cities.body[index].id;
                var req = new reqSetCity();
                req.city_id = city_id;
                await _accountService.
                    UpdateCityService(req, _token, country_code);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Encodes the picture with ImageToBase64 and uploads it under type "users", returning the
        /// server path from the response. Any failure returns an empty string, which DoWork then
        /// sends as that field's value.
        /// </summary>
        public async Task<string> uploadImages(BitmapImage bitImg)
        {
            string path = string.Empty;
            try
            {
                var req = new reqUploadImage();
                req.type = "users";
                req.image = commonServices.ImageToBase64(bitImg);
                var resp = await _accountService.UplaodImage(req, _token);
                path = resp.image;
            }
            catch (Exception ex)
            {
            }
            return path;
        }

        /// <summary>
        /// Uploads a CR12 document as base64 when it is under 10,000,000 bytes. A 12,000,000-byte
        /// file gets a "too large" toast and keeps the previous path. The preview is rebuilt from
        /// _cr12 whether the dialog was confirmed or cancelled. After a failed upload the path is
        /// empty, so no extension matches and the preview is left as it was.
        /// </summary>
        private async void imgCr12_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog
                {
                    Filter = "All Files|*.*" +
                                        "|Word Documents|*.doc" +
                                        "|Excel Worksheets|*.xls" +
                                        "|PowerPoint Presentations|*.ppt" +
                                        "|Office Files|*.doc;*.xls;*.ppt" +
                                        "Image files(*.jpg) | *.jpg | (*.png) | *.png |",
                    RestoreDirectory = true
                };

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] bytes = File.ReadAllBytes(dlg.FileName);

                    long size = new System.IO.FileInfo(dlg.FileName).Length;
                    if (size< 10000000)
                    {
                        string cr12 = Convert.ToBase64String(bytes);
                        _cr12 = await uploadDocuments(cr12);
                    }
                    else
                    {
                        ErrorExtensions.ShowError(notifier, "File Size is too large.", options);
                    }
                }
                checkandBindFileExtensions(_cr12, "imgCr12");
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same flow as imgCr12_Click for the tax compliance document, with the same
        /// 10,000,000-byte limit. Its dialog filter lists more Office extensions, and the result is
        /// stored in _tax_compliance.
        /// </summary>
        private async void imgTaxCompilance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                OpenFileDialog dlg = new OpenFileDialog
                {
                    Filter = "All Files|*.*" +
                                        "|Word Documents|*.doc" +
                                        "|Excel Worksheets|*.xls;*.xlsx" +
                                        "|PowerPoint Presentations|*.ppt;*.pptx" +
                                        "|Office Files|*.doc;*.xls;*.ppt;*.docx" +
                                        "Image files(*.jpg) | *.jpg | (*.png) | *.png |" +
                                        "|All Files|*.*",
                    RestoreDirectory = true
                };


                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] bytes = File.ReadAllBytes(dlg.FileName);
                    long size = new System.IO.FileInfo(dlg.FileName).Length;
                    if (size < 10000000)
                    {
                        string tax = Convert.ToBase64String(bytes);
                        _tax_compliance = await uploadDocuments(tax);
                    }
                    else
                    {
                        ErrorExtensions.ShowError(notifier, "File Size is too large.", options);
                    }
                }
                checkandBindFileExtensions(_tax_compliance, "imgTaxCompilance");
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Uploads an already base64-encoded document under type "users" and returns the server
        /// path. Any failure returns an empty string.
        /// </summary>
        public async Task<string> uploadDocuments(string document)
        {
            string path = string.Empty;
            try
            {
                var req = new reqUploadImage();
                req.type = "users";
                req.image = document;
                var resp = await _accountService.UplaodDocument(req, _token);
                path = resp.image;
            }
            catch (Exception ex)
            {
            }
            return path;
        }

        /// <summary>
        /// Clears both the stored path and the preview, so the next update sends a null tax
        /// compliance path.
        /// </summary>
        private async void imgDeleteTaxCompilance_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _tax_compliance = null;
                imgTaxCompilance.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Clearing the picture makes DoWork skip its upload, so the practice certificate field
        /// stays unset in the request. The licence, business permit and PIN delete handlers below
        /// work the same way.
        /// </summary>
        private async void btnDeletePracticeCertiUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgPrac.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
        private async void btnDeleteLicenceUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgLicense.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
        private async void imgDeleteBusinesspermit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgBusinessPermit.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
        private async void btnDeletePINUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                imgPin.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Clears both the stored CR12 path and its preview, so the next update sends a null CR12
        /// path.
        /// </summary>
        private async void imgDeleteCr12_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _cr12 = null;
                imgCr12.Source = null;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
