/*
 * Shows claim counts and amounts on a WPF page, using a token to fetch them from the dashboard
 * service. The token constructor stores the close flag and token and starts the load. It fetches
 * the user profile only when the passed user data has no pharmacy name. GetDashboard dims the
 * grid, shows the loader and starts a BackgroundWorker. Its DoWork handler awaits the service and
 * writes the labels through the Dispatcher, then calls closeMainWindow. The completed handler
 * restores the grid and disposes the worker.
 */
using SelsaVel.Auxiliary;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// Interaction logic for Dashboard.xaml
    /// </summary>
    public partial class Dashboard : Page
    {
        /// <summary>
        /// Holds either the user data passed to the constructor or the profile fetched by
        /// getProfileData when that data lacks a pharmacy name.
        /// </summary>
        private RespGetUserProfile respUser = new RespGetUserProfile();
        private DashboardService _service = new DashboardService();
        private ProfileService _profileService = new ProfileService();
        private DatabaseSyncService _dbServices = new DatabaseSyncService();
        /// <summary>
        /// Both settings are read when the page is built; if either key is absent the indexer
        /// yields null and ToString throws, so construction fails.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private bool showMessagesSetting = Convert.ToBoolean(ConfigurationManager.AppSettings["showMessages"].ToString());
        /// <summary>
        /// Goes three directory levels above the current directory; the null-conditional chain
        /// yields null when any of those parents does not exist.
        /// </summary>
        private string projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        private string _token;
        /// <summary>
        /// Replaced on every GetDashboard call; the completed handler disposes whichever worker
        /// this field holds at that moment.
        /// </summary>
        private System.ComponentModel.BackgroundWorker worker;
        private CustomMessages _customMessages = new CustomMessages();
        private Common _common = new Common();
        /// <summary>
        /// When set to 1, closeMainWindow also closes Application.Current.MainWindow.
        /// </summary>
        private int _isClose = 0;
        public Dashboard()
        {
            InitializeComponent();
            GetDashboard();
        }
        public Dashboard(string token, RespGetUserProfile userData,int isClose=0)
        {
            try
            {
                // First throws when no HomeWindow is open, and the empty catch swallows it, so
                // InitializeComponent, the token assignment and the load are all skipped.
                HomeWindow homewindow = Application.Current.Windows.OfType<HomeWindow>().First();
                homewindow.mainFrameHome.HorizontalAlignment = HorizontalAlignment.Left;
                _isClose = isClose;
                InitializeComponent();
                _token = token;
                GetDashboard();
                // A null userData or a blank pharmacy_name sends control to getProfileData. That
                // call is not awaited, so the constructor returns before respUser is replaced.
                if (string.IsNullOrWhiteSpace(userData?.pharmacy_name))
                {

                    getProfileData();
                }
                else
                {
                    respUser = userData;
                }
            }
            catch (Exception ex)
            {

            }
           
        }
        /// <summary>
        /// An empty message from the service counts as success. Any other message is shown in an
        /// error box, and the auth error message also sends the user back through
        /// Common.openMainWindow.
        /// </summary>
        public async Task getProfileData()
        {
            RespGetUserProfile resp = new RespGetUserProfile();
            try
            {
                resp = await _profileService.GetUserProfile(_token);
                if (string.IsNullOrWhiteSpace(resp.message))
                {
                    respUser = resp;
                }
                else
                {
                    MessageBox.Show(resp.message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    if(resp.message == _customMessages.authError)
                    {
                        _common.openMainWindow();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        
        /// <summary>
        /// Contains no await, so the whole setup runs synchronously on the calling UI thread.
        /// </summary>
        public  async void GetDashboard()
        {
            try
            {
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += getDashboard_DoWork;
                worker.WorkerReportsProgress = true;

                worker.RunWorkerCompleted += getDashboard_RunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The service call runs away from the UI thread, so every label write is marshalled
        /// through Dispatcher.Invoke because WPF controls belong to the UI thread. For example, a
        /// review_claims_amount of 1500 becomes "Amount: 1500KSH".
        /// </summary>
        private async void getDashboard_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            { 
                respGetDashboardData res = await _service.GetDashboardData(_token);

                Dispatcher.Invoke(() =>
                {
                    // Covers both a null response and a null body, and falls back to zero counts
                    // and zero amounts.
                    if (res?.body != null)
                    {
                        tbTotalClaims.Content = res.body.total_claims;
                        tbReviewClaims.Content = res.body.review_claims;
                        tbApprovedClaims.Content = res.body.accepted_claims;
                        tbDeclineClaims.Content = res.body.decline_claims;
                        tbReviewClaimAmount.Content = "Amount: " + res.body.review_claims_amount + "KSH";
                        tbApprovedClaimAmount.Content = "Amount: " + res.body.accepted_claims_amount + "KSH";
                        tbDeclineClaimAmount.Content = "Amount: " + res.body.decline_claims_amount + "KSH";
                        tbTotalClaimAmount.Content = "Amount: " + res.body.total_claims_amount + "KSH";
                    }
                    else
                    {
                        tbTotalClaims.Content = "0";
                        tbReviewClaims.Content = "0";
                        tbApprovedClaims.Content = "0";
                        tbDeclineClaims.Content = "0";
                        tbReviewClaimAmount.Content = "Amount: 0 KSH";
                        tbApprovedClaimAmount.Content = "Amount:0 KSH";
                        tbDeclineClaimAmount.Content = "Amount:0 KSH";
                        tbTotalClaimAmount.Content = "Amount:0 KSH";
                    }
                    closeMainWindow();
                });
            }
            catch (Exception ex)
            {
                // Even on an exception the windows are still closed, on the UI thread.
                Dispatcher.Invoke(() => closeMainWindow());
            }
        }
        /// <summary>
        /// Undoes the dimming and the loader that GetDashboard set before the worker started.
        /// </summary>
        private void getDashboard_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            loader.Visibility = Visibility.Collapsed;
            mainGrid.Opacity = 1;
            worker.Dispose();
        }
        /// <summary>
        /// Does the same label updates as the DoWork handler but on the caller's thread, so it must
        /// be awaited from the UI thread. Unlike the handler, it does not check res for null before
        /// reading body.
        /// </summary>
        public async Task getDashboardData()
        {
            try
            {
                respGetDashboardData res = await _service.GetDashboardData(_token);
     
                    if (res.body != null)
                {
                    tbTotalClaims.Content = res.body.total_claims;
                    tbReviewClaims.Content = res.body.review_claims;
                    tbApprovedClaims.Content = res.body.accepted_claims;
                    tbDeclineClaims.Content = res.body.decline_claims;
                    tbReviewClaimAmount.Content = "Amount: " + res.body.review_claims_amount + "KSH";
                    tbApprovedClaimAmount.Content = "Amount: " + res.body.accepted_claims_amount + "KSH";
                    tbDeclineClaimAmount.Content = "Amount: " + res.body.decline_claims_amount + "KSH";
                    tbTotalClaimAmount.Content = "Amount: " + res.body.total_claims_amount + "KSH";
                }
                else
                {
                    tbTotalClaims.Content = "0";
                    tbReviewClaims.Content = "0";
                    tbApprovedClaims.Content = "0";
                    tbDeclineClaims.Content = "0";
                    tbReviewClaimAmount.Content = "Amount: 0 KSH";
                    tbApprovedClaimAmount.Content = "Amount:0 KSH";
                    tbDeclineClaimAmount.Content = "Amount:0 KSH";
                    tbTotalClaimAmount.Content = "Amount:0 KSH";
                }
                closeMainWindow();
            }
            catch (Exception ex)
            {
                closeMainWindow();
            }
        }
        /// <summary>
        /// Closes the main window only when the page was built with isClose set to 1. Then it calls
        /// Common.closeMainWindow, and finally closes every unfocused window whose Tag is
        /// "main_window".
        /// </summary>
        public void closeMainWindow()
        {
            try
            {
                if(_isClose==1)
                Application.Current.MainWindow?.Close();
                _common.closeMainWindow();
                // The inner catch keeps a failure during the window sweep from reaching the outer
                // handler.
                try
                {
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.IsFocused == false && window.Tag?.ToString() == "main_window")
                        {
                            window.Close();
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
