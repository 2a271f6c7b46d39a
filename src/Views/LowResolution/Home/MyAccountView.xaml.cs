/*
 * Shows the signed-in pharmacy's profile, loading it off the UI thread. The constructor dims the
 * grid and shows the loader, then fetches the profile on a BackgroundWorker. When the fetch
 * completes, it restores the grid and either binds the profile or shows its message. An auth-error
 * message also sends the user to the main window. The Edit button passes the token, the loaded
 * profile and the country code on to the update page that it resolves by namespace.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// The pharmacy's profile; Edit opens the MyAccountUpdate page of this page's resolution.
    /// The Medium and High pages derive from this one.
    /// </summary>
    public partial class MyAccountView : Page
    {
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private ProfileService _profileService = new ProfileService();
        private CustomMessages _customMessages = new CustomMessages();
        private Common _common = new Common();
        private RespGetUserProfile _userProfile = new RespGetUserProfile();
        private string _token;
        private string _countryCode;

        public MyAccountView(string token, string countryCode)
        {
            InitializeComponent();
            _token = token;
            _countryCode = countryCode;
            // The grid stays at 0.3 opacity with the loader shown until RunWorkerCompleted sets
            // both back.
            mainGrid.Opacity = 0.3;
            loader.Visibility = Visibility.Visible;
            BackgroundWorker worker = new BackgroundWorker();
            // The worker thread blocks on the async call. The result is stored in the field, which
            // the completion handler then reads on the UI thread.
            worker.DoWork += (sender, e) => _userProfile = _profileService.GetUserProfile(_token).GetAwaiter().GetResult();
            worker.RunWorkerCompleted += (sender, e) =>
            {
                loader.Visibility = Visibility.Hidden;
                mainGrid.Opacity = 1;
                // A null, empty or whitespace message counts as success. Any text is treated as an
                // error and shown instead of the profile.
                if (string.IsNullOrWhiteSpace(_userProfile.message))
                {
                    BindData(_userProfile);
                }
                else
                {
                    MessageBox.Show(_userProfile.message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    // This is an exact, case-sensitive comparison with the auth-error text. Other
                    // error messages leave the user on this page.
                    if (_userProfile.message == _customMessages.authError)
                    {
                        _common.openMainWindow();
                    }
                }
            };
            worker.RunWorkerAsync();
        }

        private void BindData(RespGetUserProfile profile)
        {
            lblPharmacyName.Content = profile.pharmacy_name;
            // String concatenation treats null as empty, so prefix "Dr" with admin "A B" gives "Dr
            // A B". A null prefix gives " A B", with a leading space.
            lblAdminName.Content = profile.name_prefix + " " + profile.admin_name;
            lblEmail.Content = profile.email;
            // For example, code "44" and number "700" show as "+44 700".
            lblPhone.Content = "+" + profile.phone_code + " " + profile.phone_number;
            lblPhysicalAddress.Content = profile.physical_address;
            lblCity.Content = profile.city_name;
            lblCountry.Content = profile.country_name;
            if (!string.IsNullOrWhiteSpace(profile.avatar))
            {
                // With no avatar, the image brush keeps whatever its XAML gave it.
                bitMapProfileImage.ImageSource = new BitmapImage(new Uri(apiURL + profile.avatar));
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // This resolution's MyAccountUpdate: the Medium and High pages are of their own namespaces.
            Type updatePage = Type.GetType(GetType().Namespace + ".MyAccountUpdate");
            // The update page needs a (string, RespGetUserProfile, string) constructor. If Edit is
            // clicked before loading finishes, it receives the initial empty profile.
            NavigationService.Navigate(Activator.CreateInstance(updatePage, _token, _userProfile, _countryCode));
        }
    }
}
