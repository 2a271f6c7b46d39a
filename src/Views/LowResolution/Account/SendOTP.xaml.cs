/*
 * First login page: the constructor fetches the settings on a BackgroundWorker and fills the
 * country combo with their countries. Choosing a country shows its phone code, and Enter in the
 * number box or the send button checks the number against that country. A valid number is sent
 * with the device's MAC address to request an OTP, and on success the page navigates to a
 * VerifyOTP page with the request, the country code and the country id.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelsaVel.Auxiliary;
using SelsaVel.Models.Accounts;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Sevices;

namespace SelsaVel.Views.LowResolution.Account
{
    /// <summary>
    /// First login step: the country and the phone number the OTP is sent to.
    /// </summary>
    public partial class SendOTP : Page
    {
        private AccountService _service = new AccountService();
        private CommonServices _commonServices = new CommonServices();
        private CustomMessages _customMsz = new CustomMessages();
        /// <summary>
        /// Base address of the API, read once from the apiEndPoint app setting; the key must exist,
        /// and country flag paths are appended to it.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();

        public SendOTP()
        {
            InitializeComponent();
            BackgroundWorker worker = new BackgroundWorker();
            respSettings settings = null;
            // DoWork blocks on the async call on a worker thread; the completion handler runs on
            // the UI thread, where the combo can be filled.
            worker.DoWork += (sender, e) => settings = _service.GetSettings().GetAwaiter().GetResult();
            worker.RunWorkerCompleted += (sender, e) =>
            {
                // A non-blank message in the settings response is treated as an error: it is shown
                // and the combo stays empty.
                if (!string.IsNullOrWhiteSpace(settings?.message))
                {
                    MessageBox.Show(settings.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                // A null response or a null country list gives an empty loop instead of an
                // exception.
                foreach (countries country in settings?.list_of_countries ?? new System.Collections.Generic.List<countries>())
                {
                    // A flag path becomes absolute by putting apiURL before it, e.g. flags/a.png
                    // becomes apiURL followed by flags/a.png; a blank flag is set to null.
                    country.flag = string.IsNullOrWhiteSpace(country.flag) ? null : apiURL + country.flag;
                    cmbCountry.Items.Add(country);
                }
                // Selecting the first country raises SelectionChanged, which fills the phone code
                // label; with no countries the index stays at -1.
                cmbCountry.SelectedIndex = cmbCountry.Items.Count > 0 ? 0 : -1;
            };
            worker.RunWorkerAsync();
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a countries object, no selection included, clears the label.
            lblPhoneCode.Content = cmbCountry.SelectedItem is countries country ? "+" + country.phone_country_code : "";
        }

        private void txtPhoneNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter reuses the send handler, passing the KeyEventArgs as its RoutedEventArgs.
                btnSendOtp_Click(sender, e);
            }
        }

        private void btnSendOtp_Click(object sender, RoutedEventArgs e)
        {
            countries country = cmbCountry.SelectedItem as countries;
            string phoneNumber = txtPhoneNumber.Text.Trim();
            if (country == null)
            {
                MessageBox.Show(_customMsz.select_country, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The trimmed number must have exactly the country's digits_phone_number and pass
            // ContactNumberValidate, e.g. with 9 digits expected, a 10-digit number with a leading
            // 0 is refused here.
            if (phoneNumber.Length != country.digits_phone_number || !_commonServices.ContactNumberValidate(phoneNumber))
            {
                MessageBox.Show(_customMsz.invalid_phone_number, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // os_type and user_role are fixed at 3, and the MAC address from GetMACAddress is sent
            // as phone_id.
            reqSendOtp req = new reqSendOtp
            {
                phone_code = country.phone_country_code,
                phone_number = phoneNumber,
                phone_id = _commonServices.GetMACAddress(),
                os_type = 3,
                user_role = 3
            };
            // The loader and the disabled button block a second request until the completion
            // handler restores them.
            loader.Visibility = Visibility.Visible;
            btnSendOtp.IsEnabled = false;
            BackgroundWorker worker = new BackgroundWorker();
            respSendOtp res = null;
            worker.DoWork += (s, ev) => res = _service.SendOtp(req).GetAwaiter().GetResult();
            worker.RunWorkerCompleted += (s, ev) =>
            {
                loader.Visibility = Visibility.Hidden;
                btnSendOtp.IsEnabled = true;
                // A non-blank message means the OTP was not sent; it is shown and the user stays
                // on this page to try again.
                if (!string.IsNullOrWhiteSpace(res?.message))
                {
                    MessageBox.Show(res.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if (App.Resolution == "LowResolution")
                {
                    NavigationService.Navigate(new VerifyOTP(req, country.country_code, country.id.ToString()));
                }
                else
                {
                    NavigationService.Navigate(new MediumResolution.Account.VerifyOTP(req, country.country_code, country.id.ToString()));
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
