/*
 * Loads claim counts and amounts from the dashboard service and shows them in labels on a WPF
 * page. While the load runs, a BackgroundWorker dims the grid and shows a loader. The token
 * constructor left-aligns the home window's frame, starts the load, and fetches the user profile
 * when the given user data has no pharmacy name. After the labels are filled, or the load fails,
 * closeMainWindow closes windows tagged "main_window" and, when the close flag is 1, the
 * application's main window. getDashboardData does the same label update without the worker or
 * loader.
 */
using System;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using SelsaVel.Auxiliary;
using SelsaVel.Sevices;
using SelsaVel.Models.Home;
using System.ComponentModel;
using SelsaVel.Models;
using System.Threading.Tasks;


namespace SelsaVel.Views.MediumResolution.Home
{
    /// <summary>
    /// Interaction logic for Dashboard.xaml
    /// </summary>
    public partial class Dashboard : Page
    {
        String _token;
        RespGetUserProfile respUser = new RespGetUserProfile();

        DashboardService _service = new DashboardService();
        ProfileService _profileService = new ProfileService();
        DatabaseSyncService _dbServices = new DatabaseSyncService();
        private BackgroundWorker worker;

        /// <summary>
        /// Field initializers run before either constructor body, so both settings are read
        /// whenever a page is created.
        /// </summary>
        String apiURL = System.Configuration.ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        Boolean showMessagesSetting = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["showMessages"].ToString());
        /// <summary>
        /// Goes three directory levels above the working directory; the null-conditional chain
        /// yields null when there are fewer parents.
        /// </summary>
        String projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;

        CustomMessages _customMessages = new CustomMessages();
        Common _common = new Common();
        /// <summary>
        /// Only the value 1 makes closeMainWindow also close Application.Current.MainWindow.
        /// </summary>
        int _isClose = 0;

        public Dashboard()
        {
            InitializeComponent();


            // Here _token is still null when the dashboard request is made.
            GetDashboard();
        }

        public Dashboard(String token, RespGetUserProfile userData, int isClose=0)
        {
            try
            {

                // If no HomeWindow is open, First throws and the empty catch skips everything
                // below, including InitializeComponent.
                HomeWindow obj = Application.Current.Windows.OfType<HomeWindow>().First();
                obj.mainFrameHome.HorizontalAlignment = HorizontalAlignment.Left;
                _isClose = isClose;
                InitializeComponent();
                _token = token;
                // Neither GetDashboard nor getProfileData is awaited, so the profile request runs
                // alongside the dashboard load and may replace respUser later.
                GetDashboard();

                if (userData == null || String.IsNullOrWhiteSpace(userData.pharmacy_name))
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


        // Get User Data

        public async Task getProfileData()
        {

            RespGetUserProfile resp = new RespGetUserProfile();

            try
            {
                resp = await _profileService.GetUserProfile(_token);




                // An empty message means success; any other text is shown to the user, and the
                // authentication error text also reopens the main window.
                if (String.IsNullOrWhiteSpace(resp.message))
                {

                    this.respUser = resp;
                }
                else
                {
                    MessageBox.Show(resp.message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                    if (resp.message == _customMessages.authError)
                    {
                        this._common.openMainWindow();
                    }



                }

            }
            catch (Exception ex)
            {

            }





        }

        public async void GetDashboard()
        {
            try
            {

                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;


                // A new worker is made on each call; the field keeps the latest one so the
                // completion handler can dispose it.
                worker = new BackgroundWorker();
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
        /// Because this handler is async void, the worker treats DoWork as finished at its first
        /// await, so RunWorkerCompleted can hide the loader before the labels are filled.
        /// </summary>
        private async void getDashboard_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                respGetDashboardData resp = await _service.GetDashboardData(_token);





                // After the await this code may be on a pool thread, so the label writes are
                // marshalled to the page's dispatcher.
                Dispatcher.Invoke(() =>
                {

                    // The null-conditional covers both a null response and a response without a
                    // body; either case shows zeros.
                    if (resp?.body != null)
                    {
                        tbTotalClaims.Content = resp.body.total_claims;
                        tbReviewClaims.Content = resp.body.review_claims;
                        tbApprovedClaims.Content = resp.body.accepted_claims;
                        tbDeclineClaims.Content = resp.body.decline_claims;

                        // For example, an amount of 1500 gives the text "Amount: 1500KSH", with no
                        // space before the currency.
                        tbReviewClaimAmount.Content = "Amount: " + resp.body.review_claims_amount + "KSH";
                        tbApprovedClaimAmount.Content = "Amount: " + resp.body.accepted_claims_amount + "KSH";
                        tbDeclineClaimAmount.Content = "Amount: " + resp.body.decline_claims_amount + "KSH";
                        tbTotalClaimAmount.Content = "Amount: " + resp.body.total_claims_amount + "KSH";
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

                    // Runs in both branches, so window closing happens whether or not data
                    // arrived.
                    closeMainWindow();
                });




            }
            catch (Exception ex)
            {
                // On failure the labels keep their previous content, but the window closing still
                // happens.
                Dispatcher.Invoke(() => closeMainWindow());
            }


        }
        /// <summary>
        /// Undoes the dimming and loader set in GetDashboard, then disposes the worker stored in
        /// the field.
        /// </summary>
        private void getDashboard_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            loader.Visibility = Visibility.Hidden;
            mainGrid.Opacity = 1;
            worker.Dispose();

        }



        /// <summary>
        /// When called from the UI thread, the code after the await runs there again, so the labels
        /// are set directly; the loader and grid opacity are left unchanged.
        /// </summary>
        public async Task getDashboardData()
        {
            try
            {

                respGetDashboardData resp = await _service.GetDashboardData(_token);



                if (resp.body != null)
                {
                    tbTotalClaims.Content = resp.body.total_claims;
                    tbReviewClaims.Content = resp.body.review_claims;
                    tbApprovedClaims.Content = resp.body.accepted_claims;
                    tbDeclineClaims.Content = resp.body.decline_claims;

                    tbReviewClaimAmount.Content = "Amount: " + resp.body.review_claims_amount + "KSH";
                    tbApprovedClaimAmount.Content = "Amount: " + resp.body.accepted_claims_amount + "KSH";
                    tbDeclineClaimAmount.Content = "Amount: " + resp.body.decline_claims_amount + "KSH";
                    tbTotalClaimAmount.Content = "Amount: " + resp.body.total_claims_amount + "KSH";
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

                this.closeMainWindow();

            }


        }







        /// <summary>
        /// The outer catch guards the main-window close and the _common call, and the inner catch
        /// guards the window loop, so no exception leaves this method.
        /// </summary>
        public void closeMainWindow()
        {

            try
            {

                if (this._isClose == 1) Application.Current.MainWindow?.Close();
                this._common.closeMainWindow();


                try
                {
                    foreach (Window window in Application.Current.Windows)
                    {

                        // Only windows that are not focused and whose Tag reads main_window are
                        // closed, so the focused window stays open.
                        if (window.IsFocused == false && window.Tag.ToString() == "main_window")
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
