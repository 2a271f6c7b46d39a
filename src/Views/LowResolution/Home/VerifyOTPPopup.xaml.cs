/*
 * Confirms a one-time code for a phone number. The window is built from the earlier send-code
 * request, copies that request's phone and role fields plus the typed code into an
 * update-and-verify request, and closes when the service reports a user status of 1. Any other
 * status shows the service's message. A tick handler counts a stored time span down to zero.
 */
using SelsaVel.Sevices;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Timers;
using System.Windows;

namespace SelsaVel.Views.LowResolution.Home
{
    public partial class VerifyOTPPopup : Window
    {
        #region Variable
        /// <summary>
        /// Both handlers read this, so it is set only by the constructor that takes a request. With
        /// the parameterless constructor it stays null, and the confirm handler's field reads throw
        /// into its catch, which shows the error.
        /// </summary>
        private Models.Accounts.Otp.reqSendOtp prePageData;
        ClaimService _service = new ClaimService();
        string projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        TimeSpan time;
        #endregion
        #region Constructor
        public VerifyOTPPopup()
        {
            InitializeComponent();
        }
        public VerifyOTPPopup(Models.Accounts.Otp.reqSendOtp val) : this()
        {
            prePageData = val;
        }
        #endregion
        #region Function
        public void BindImg()
        {
        }
        #endregion
        #region Event
        /// <summary>
        /// Takes one second off time on each tick and leaves it alone once it reaches zero, so
        /// 00:00:30 hits zero after 30 ticks.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (time != new TimeSpan(0, 0, 0))
            {
                TimeSpan second = new TimeSpan(0, 0, 1);
                TimeSpan subtract = time.Subtract(second);
                time = subtract;
            }
            else
            {
            }
        }
        #endregion

        #region Handler
        private async void btnConfirmHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                var req = new Models.Accounts.Otp.reqUpdatePhoneAndVerify();
                req.app_version = "0.150.5069";
                req.os_type = prePageData.os_type;
                req.phone_code = prePageData.phone_code;
                req.phone_number = prePageData.phone_number;
                req.phone_id = prePageData.phone_id;
                req.user_role = prePageData.user_role;
                req.auth_code = txtOtp.Text;

                var res =  await _service.UpdatePhoneNumberAndVerifyOtp(req);
                // Only a user_status of 1 counts as verified. Every other value leaves the window
                // open and shows the server's message instead.
                if (res.user_status == 1)
                    Close();
                else
                    MessageBox.Show(res.message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Service or network failures land here and are shown as an error box, so the
                // window stays open for another try.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void btnResendCodeHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                var req = new Models.Accounts.Otp.reqSendOtp();
                req.phone_number = prePageData.phone_number;
                req.phone_code = prePageData.phone_code;
                req.user_role = prePageData.user_role;
                req.phone_id = prePageData.phone_id;
                req.os_type = prePageData.os_type;
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
