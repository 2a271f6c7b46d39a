/*
 * Dialog that confirms a phone number with a one-time code. It is built from the reqSendOtp of the
 * previous step, copies that request's OS, phone and role fields into an update-and-verify request
 * together with the code typed in txtOtp, and closes once the service reports user_status 1.
 */
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Sevices;
using System;
using System.Windows;
using System.IO;
using MaterialDesignThemes.Wpf;

namespace SelsaVel.Views.HighResolution.Home
{
    /// <summary>
    /// Interaction logic for VerifyOTPPopup.xaml
    /// </summary>
    public partial class VerifyOTPPopup : Window
    {
        private ClaimService _service = new ClaimService();

        /// <summary>
        /// Set only by the constructor that takes a reqSendOtp; btnConfirmHandler reads every
        /// request field from it except the typed code.
        /// </summary>
        private reqSendOtp prePageData;
        private TimeSpan time;
        private string projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        public VerifyOTPPopup()
        {
            InitializeComponent();
        }
        public VerifyOTPPopup(reqSendOtp val) : this()
        {
            this.prePageData = val;

        }

        public void BindImg() { }
        private void timer_Tick(object sender, EventArgs e)
        {
            // Each tick takes one second off the remaining time while it is not zero.
            if (time != TimeSpan.Zero)
            {
                var interval = new TimeSpan(0, 0, 1);
                var del = time.Subtract(interval);
                time = del;
            }
            else
            {
                
            }
        }

        private async void btnConfirmHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                reqUpdatePhoneAndVerify req = new reqUpdatePhoneAndVerify();
                req.app_version = "0.150.5069";
                req.os_type = prePageData.os_type;
                req.phone_code = prePageData.phone_code;
                req.phone_number = prePageData.phone_number;
                req.phone_id = prePageData.phone_id;
                req.user_role = prePageData.user_role;
                req.auth_code = txtOtp.Text;
                respVerifyOtp res = await _service.UpdatePhoneNumberAndVerifyOtp(req);
                // A user_status of 1 is the only success case and closes the window; any other
                // status shows the server's message and keeps the dialog open so the code can be
                // typed again.
                if (res.user_status == 1)
                    Close();
                else
                    MessageBox.Show(res.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Failures from building the request or from the service are shown in an error box
                // instead of escaping the async void handler.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        private async void btnResendCodeHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                reqSendOtp req = new reqSendOtp();
                req.phone_number = prePageData.phone_number;
                req.phone_code = prePageData.phone_code;
                req.user_role = prePageData.user_role;
                req.phone_id = prePageData.phone_id;
                req.os_type = prePageData.os_type;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
