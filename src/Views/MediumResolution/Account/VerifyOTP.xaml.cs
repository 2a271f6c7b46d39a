/*
 * Collects a one-time code typed into four text boxes, sends it to the account service with the
 * phone details handed over by the previous page, and opens the next screen based on the returned
 * user_status. The parameterized constructor chains to the default one, which starts a one-second
 * countdown; only when the countdown reaches zero is the resend panel shown. Verification runs on
 * a BackgroundWorker. Its DoWork reads the controls through the Dispatcher, blocks on the service
 * call, and then routes back on the UI thread. RunWorkerCompleted restores the loader, the button
 * and the opacity. The worker field always holds the most recently started worker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelsaVel.Sevices;
using System.ComponentModel;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Auxiliary;
using System.Windows.Threading;
using SelsaVel.Models.Home;
using SelsaVel.Views.MediumResolution.Home;
using System.Configuration;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Position;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;

namespace SelsaVel.Views.MediumResolution.Account
{
    /// <summary>
    /// Interaction logic for VerifyOTP.xaml
    /// </summary>
    public partial class VerifyOTP : Page
    {
        AccountService service = new AccountService();
        /// <summary>
        /// Set only by the parameterized constructor; supplies the phone code, number, id, OS type
        /// and role copied into both the verify request and the resend request.
        /// </summary>
        reqSendOtp prePageData;
        /// <summary>
        /// Passed unchanged to the home window; nothing in this page fills it.
        /// </summary>
        RespGetUserProfile respUser = new RespGetUserProfile();
        CustomMessages _customMsz = new CustomMessages();
        /// <summary>
        /// Remaining countdown, decremented by one second on each timer tick until it equals
        /// TimeSpan.Zero.
        /// </summary>
        TimeSpan time;
        Notifier notifier = NotificationService.notifier();
        /// <summary>
        /// Shared by the error toast for a rejected code and the success toast after a resend.
        /// </summary>
        MessageOptions options = new MessageOptions
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true
        };

        String country_code;
        String country_id;
        BackgroundWorker worker;

        /// <summary>
        /// Read once per page instance; ToString is called on the lookup result, so the
        /// showMessages key must exist. When true, the verify worker shows diagnostic message boxes
        /// before and after the service call.
        /// </summary>
        private bool showMessagesSetting = Convert.ToBoolean(ConfigurationManager.AppSettings["showMessages"].ToString());

        public VerifyOTP()
        {
            try
            {
                InitializeComponent();
                // Sixty seconds before the resend option appears.
                time = new TimeSpan(0, 0, 60);
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                // DispatcherTimer raises Tick on the UI thread, so timer_Tick can write to labels
                // and panels directly.
                timer.Tick += timer_Tick;
                timer.Start();
                // The resend panel stays hidden and the countdown label stays visible until
                // timer_Tick sees zero.
                stackPanelResendotp.Visibility = Visibility.Hidden;
                stackPanellabel.Visibility = Visibility.Visible;
                txtOtp1.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: time starts at 60 s, so the first tick sets it to 59 and shows "Resend Code in
        /// 00:59 sec". The sixtieth tick shows 00:00, and the sixty-first tick swaps the panels.
        /// Later ticks keep setting the same visibility.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (time != TimeSpan.Zero)
            {
                var addSecond = new TimeSpan(0, 0, 1);
                var result = time.Subtract(addSecond);
                time = result;


                // The colon is escaped because custom TimeSpan formats treat it as a literal only
                // when escaped; 45 seconds becomes "00:45".
                var time_remaining = result.ToString(@"mm\:ss");
                lblContent.Content = "Resend Code in " + time_remaining + " sec";
            }
            else
            {
                stackPanelResendotp.Visibility = Visibility.Visible; stackPanellabel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// : this() runs InitializeComponent and the countdown setup first, so the labels exist
        /// before they are assigned here.
        /// </summary>
        public VerifyOTP(reqSendOtp val, string countryCode, string country_id)
            : this()
        {
            country_code = countryCode;
            this.country_id = country_id;
            prePageData = val;
            // Concatenates without separators; phone code 44 and number 7000 display as "+447000".
            lblPhoneNumber.Content = "+" + val.phone_code + val.phone_number;
        }

        /// <summary>
        /// Shows the loader, disables verify and dims the page. A worker then performs the
        /// navigation back to SendOTP, and the shared completion handler resets the loader and
        /// button.
        /// </summary>
        private void backToSendOtp(object sender, RoutedEventArgs ev)
        {
            try
            {
                loader.Visibility = Visibility.Visible;
                this.btnVerify.IsEnabled = false;
                this.Opacity = 0.3;
                worker = new BackgroundWorker();
                worker.DoWork += backToSendOTPWorker_DoWork;
                worker.WorkerReportsProgress = true;
                worker.RunWorkerCompleted += verifyOtpWorker_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        private async void backToSendOTPWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // NavigationService belongs to the UI thread, so navigation from DoWork must go
                // through Dispatcher.Invoke.
                this.Dispatcher.Invoke(() =>
                {
                    this.NavigationService.Navigate(new SendOTP());
                });
            }
            catch (Exception)
            {
                this.Opacity = 1;
                loader.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Click path for verification; it wires the same progress, work and completion handlers as
        /// the Enter-key path.
        /// </summary>
        private void btnConfirmHandler(object sender, RoutedEventArgs ev)
        {
            try
            {
                loader.Visibility = Visibility.Visible;
                this.btnVerify.IsEnabled = false;
                worker = new BackgroundWorker();
                worker.ProgressChanged += verifyOtpWorker_ProgressChanged;
                worker.DoWork += verifyOtpWorker_DoWork;
                worker.WorkerReportsProgress = true;
                worker.RunWorkerCompleted += verifyOtpWorker_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Starts verification only for the Enter key; other keys are ignored.
        /// </summary>
        private void btnConfirm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    loader.Visibility = Visibility.Visible;
                    this.btnVerify.IsEnabled = false;
                    worker = new BackgroundWorker();
                    worker.ProgressChanged += verifyOtpWorker_ProgressChanged;
                    worker.DoWork += verifyOtpWorker_DoWork;
                    worker.WorkerReportsProgress = true;
                    worker.RunWorkerCompleted += verifyOtpWorker_RunWorkerCompleted;
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on the worker thread. Any exception, including one from the service or from a
        /// missing prePageData, ends here silently, and RunWorkerCompleted still restores the UI.
        /// </summary>
        private void verifyOtpWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (showMessagesSetting)
                {
                    MessageBox.Show("Verify OTP worker is calling");
                }
                reqVerifyOtp req = new reqVerifyOtp();
                // Invoke is synchronous, so req is fully populated from the text boxes before the
                // service call below.
                this.Dispatcher.Invoke(() =>
                {
                    stackPanelMain.Opacity = 0.3;
                    req.app_version = "0.150.5069";
                    // Joins the four boxes in order; "1","2","3","4" gives "1234". An empty box
                    // yields a shorter code, with no length check here.
                    req.auth_code = txtOtp1.Text + txtOtp2.Text + txtOtp3.Text + txtOtp4.Text;
                    req.os_type = prePageData.os_type;
                    req.phone_code = prePageData.phone_code;
                    req.phone_number = prePageData.phone_number;
                    req.phone_id = prePageData.phone_id;
                    req.user_role = prePageData.user_role;
                });
                // Blocks the worker thread until the async call finishes, leaving the UI thread
                // free for the loader.
                respVerifyOtp res = service.VerifyOtp(req).GetAwaiter().GetResult();
                if (showMessagesSetting)
                {
                    MessageBox.Show(Convert.ToString(res.user_status), "Verify OTP user status");
                }
                this.Dispatcher.Invoke(() =>
                {
                    // Status 6 leads to the Registration page with the returned access token;
                    // status 1 opens the home window; any other status shows the invalid-code
                    // toast.
                    if (res.user_status == 6)
                        this.NavigationService.Navigate(new Registration(res.access_token, req, country_code, country_id));
                    else if (res.user_status == 1)
                    {
                        // App.Resolution selects which HomeWindow is constructed; both receive the
                        // same response, request, profile and country code.
                        HomeWindow homeWindow = App.Resolution == "HighResolution" ? new Views.HighResolution.Home.HomeWindow(res, req, respUser, country_code) : new HomeWindow(res, req, respUser, country_code);
                        homeWindow.Name = "homeWindow";
                        homeWindow.Tag = "home_window";
                        homeWindow.Show();

                        try
                        {
                            // Closes each window tagged "main_window" that lacks focus. A window
                            // with a null Tag makes ToString throw, which ends the loop through
                            // the empty catch.
                            foreach (Window win in Application.Current.Windows)
                            {
                                if (!win.IsFocused)
                                {
                                    if (win.Tag.ToString() == "main_window")
                                    {
                                        win.Close();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                    {
                        this.notifier.ShowError(_customMsz.invalid_otp, options);
                    }
                });
            }
            catch (Exception)
            {

            }
        }

        private void verifyOtpWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns, whether or not DoWork swallowed an
        /// exception. It disposes whichever worker the field currently holds.
        /// </summary>
        private void verifyOtpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Hidden;
            this.btnVerify.IsEnabled = true;
            stackPanelMain.Opacity = 1;
            worker.Dispose();
        }

        /// <summary>
        /// Builds and routes the same request as the worker path, but awaits on the UI thread. It
        /// reports a rejected code with a message box instead of a toast, and finally restores
        /// opacity on every outcome.
        /// </summary>
        public async void verifyOtpHandler()
        {
            try
            {
                stackPanelMain.Opacity = 0.3;
                reqVerifyOtp req = new reqVerifyOtp();
                req.app_version = "0.150.5069";
                req.auth_code = txtOtp1.Text + txtOtp2.Text + txtOtp3.Text + txtOtp4.Text;
                req.os_type = prePageData.os_type;
                req.phone_code = prePageData.phone_code;
                req.phone_number = prePageData.phone_number;
                req.phone_id = prePageData.phone_id;
                req.user_role = prePageData.user_role;

                respVerifyOtp res = await service.VerifyOtp(req);

                if (res.user_status == 6)
                    this.NavigationService.Navigate(new Registration(res.access_token, req, country_code, country_id));
                else if (res.user_status == 1)
                {
                    HomeWindow homeWindow = App.Resolution == "HighResolution" ? new Views.HighResolution.Home.HomeWindow(res, req, respUser, country_code) : new HomeWindow(res, req, respUser, country_code);
                    homeWindow.Name = "homeWindow";
                    homeWindow.Tag = "home_window";
                    homeWindow.Show();

                    try
                    {
                        foreach (Window win in Application.Current.Windows)
                        {
                            if (!win.IsFocused)
                            {
                                if (win.Tag.ToString() == "main_window")
                                {
                                    win.Close();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show(_customMsz.invalid_otp,

                         "Information",

                        MessageBoxButton.OK,

                        MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                stackPanelMain.Opacity = 1;

            }
            finally
            {
                stackPanelMain.Opacity = 1;
            }
        }

        /// <summary>
        /// One character moves focus to box 2. Clearing box 1 jumps to box 4 only when box 4 holds
        /// a character. Trim makes whitespace count as empty.
        /// </summary>
        private void txtOtp1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                if (txtOtp1.Text.Trim().Length == 1) txtOtp2.Focus();
                else if (txtOtp1.Text.Trim().Length == 0)
                {
                    if (txtOtp4.Text.Trim().Length == 1) txtOtp4.Focus();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Moves forward on one character and back to box 1 when cleared.
        /// </summary>
        private void txtOtp2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtOtp2.Text.Trim().Length == 1) txtOtp3.Focus();
                else if (txtOtp2.Text.Trim().Length == 0) txtOtp1.Focus();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same forward and back rule, between boxes 2 and 4.
        /// </summary>
        private void txtOtp3_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtOtp3.Text.Trim().Length == 1) txtOtp4.Focus();
                else if (txtOtp3.Text.Trim().Length == 0) txtOtp2.Focus();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Any non-empty content moves focus to the verify button; clearing returns to box 3.
        /// </summary>
        private void txtOtp4_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (txtOtp4.Text.Trim().Length == 0)
                {
                    txtOtp3.Focus();
                }
                else
                {
                    btnVerify.Focus();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sends a fresh request copied from prePageData. On success it navigates to a new
        /// VerifyOTP with that request, which restarts the sixty-second countdown. If SendOtp
        /// throws, navigation is skipped and only the opacity is restored.
        /// </summary>
        private async void btnResendCodeHandler(object sender, RoutedEventArgs e)
        {

            try
            {
                stackPanelMain.Opacity = 0.3;
                reqSendOtp req = new reqSendOtp();
                req.phone_number = prePageData.phone_number;
                req.phone_code = prePageData.phone_code;
                req.user_role = prePageData.user_role;
                req.phone_id = prePageData.phone_id;
                req.os_type = prePageData.os_type;

                respSendOtp res = await service.SendOtp(req);
                // The toast depends only on user_status having a non-blank string form; navigation
                // below happens either way.
                if (!String.IsNullOrWhiteSpace(Convert.ToString(res.user_status)))
                {
                    this.notifier.ShowSuccess("Updated code has been sent to the registered mobile number", options);
                }
                this.NavigationService.Navigate(new VerifyOTP(req, country_code, country_id));
            }
            catch (Exception ex)
            {
                stackPanelMain.Opacity = 1;
            }
            finally
            {
                stackPanelMain.Opacity = 1;
            }

        }

    }
}
