/*
 * Collects the pharmacy's sign-up details for a phone number that has just passed OTP
 * verification. The constructor keeps the access token, verify request and country code, and the
 * register click reuses them to build the sign-up request. The click sends the request through
 * AccountService.Signup on a BackgroundWorker, then opens the home window that matches
 * App.Resolution, with the same token as the session token.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;

namespace SelsaVel.Views.LowResolution.Account
{
    /// <summary>
    /// A phone with no account signs the pharmacy up, then enters the home window.
    /// </summary>
    public partial class Registration : Page
    {
        private AccountService _service = new AccountService();
        private CommonServices _commonServices = new CommonServices();
        /// <summary>
        /// Token received from OTP verification; it is sent with the sign-up call and then passed
        /// on as the home window's access token.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// The verify request supplies the phone code, phone number and user role for the sign-up,
        /// so the user does not enter them again.
        /// </summary>
        private reqVerifyOtp _verifyRequest;
        private string _countryCode;

        public Registration(string accessToken, reqVerifyOtp req, string countryCode, string countryId)
        {
            InitializeComponent();
            _accessToken = accessToken;
            _verifyRequest = req;
            _countryCode = countryCode;
            // Shows the number as a plus sign, then the code, then the number, e.g. phone_code 12
            // and number 3456789 give +123456789.
            lblPhoneNumber.Content = "+" + req.phone_code + req.phone_number;
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // Pharmacy name and admin name only have to be non-blank, and the trimmed email must
            // pass EmailValidate; the ID number and address are sent as typed, even when empty.
            if (string.IsNullOrWhiteSpace(txtPharmacyName.Text) || string.IsNullOrWhiteSpace(txtAdminName.Text) || !_commonServices.EmailValidate(txtEmail.Text.Trim()))
            {
                MessageBox.Show("Please enter the pharmacy name, the admin name and a valid email.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The prefix combo's SelectedItem is cast to ComboBoxItem, so an item must be selected
            // before this click.
            ReqSignup req = new ReqSignup
            {
                pharmacy_name = txtPharmacyName.Text.Trim(),
                name_prefix = ((ComboBoxItem)cmbNamePrefix.SelectedItem).Content.ToString(),
                admin_name = txtAdminName.Text.Trim(),
                email = txtEmail.Text.Trim(),
                id_number = txtIdNumber.Text.Trim(),
                physical_address = txtAddress.Text.Trim(),
                country_code = _countryCode,
                phone_code = _verifyRequest.phone_code,
                phone_number = _verifyRequest.phone_number,
                user_role = _verifyRequest.user_role
            };
            // The loader is shown and the button disabled so a second click cannot start another
            // sign-up; the completion handler restores both.
            loader.Visibility = Visibility.Visible;
            btnRegister.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            RespSignup res = null;
            // DoWork runs on a worker thread and blocks on the async call; res is a captured local
            // that RunWorkerCompleted reads back on the UI thread.
            worker.DoWork += (s, ev) => res = _service.Signup(req, _accessToken).GetAwaiter().GetResult();
            worker.RunWorkerCompleted += (s, ev) =>
            {
                loader.Visibility = Visibility.Hidden;
                btnRegister.IsEnabled = true;
                // A response without an id, a null response included, counts as failure, and the
                // first server message is shown.
                if (string.IsNullOrWhiteSpace(res?.id))
                {
                    MessageBox.Show(res?.messages?[0], "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // Signed up: the sign-up token is the session's token.
                respVerifyOtp login = new respVerifyOtp { user_status = 1, access_token = _accessToken };
                // An empty profile object is passed on; nothing here loads the user's profile.
                RespGetUserProfile respUser = new RespGetUserProfile();
                Window home;
                // LowResolution and MediumResolution get their own windows; any other value of
                // App.Resolution gets the HighResolution window.
                if (App.Resolution == "LowResolution")
                    home = new Home.HomeWindow(login, _verifyRequest, respUser, _countryCode);
                else if (App.Resolution == "MediumResolution")
                    home = new MediumResolution.Home.HomeWindow(login, _verifyRequest, respUser, _countryCode);
                else
                    home = new HighResolution.Home.HomeWindow(login, _verifyRequest, respUser, _countryCode);
                home.Name = "homeWindow";
                home.Show();
            };
            worker.RunWorkerAsync();
        }
    }
}
