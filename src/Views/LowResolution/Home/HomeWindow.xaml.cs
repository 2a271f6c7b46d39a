/*
 * Filters the menu, starts the session in the background, and then swaps pages into the frame as
 * menu buttons are clicked. The parameterless constructor always runs first. It hides every tagged
 * button whose page type cannot be resolved, so later clicks only reach pages that exist. The
 * session constructor fills _userProfile and _notificationsCount on a worker thread, then shows
 * the dashboard. menu_Click reads those same two fields when it builds each page's constructor
 * arguments. Page types are found by reflection from the namespace of the window's runtime type,
 * so a derived window first looks in its own namespace.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SelsaVel.Models.Accounts.Otp;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    /// The window after login: the menu, and the frame the pages of its resolution are shown in.
    /// The Medium and High home windows derive from this one and show their own resolution's pages.
    /// </summary>
    public partial class HomeWindow : Window
    {
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        private AccountService _accountService = new AccountService();
        private PushNotificationService _pushNotificationService = new PushNotificationService();
        private DatabaseSyncService _databaseSyncService = new DatabaseSyncService();
        private Common _common = new Common();
        /// <summary>
        /// Starts as an empty profile rather than null, so a menu click that comes before the
        /// worker finishes passes an empty profile to the page.
        /// </summary>
        private RespGetUserProfile _userProfile = new RespGetUserProfile();
        /// <summary>
        /// Stays "0" until the worker replaces it, and it is passed on as a string.
        /// </summary>
        private string _notificationsCount = "0";

        public HomeWindow()
        {
            InitializeComponent();
            // The foreach cast needs every child of the menu panel to be a Button; any other child
            // type throws InvalidCastException here.
            foreach (Button item in menu.Children)
            {
                // Buttons without a Tag are left visible. GetType() already gives the derived type
                // inside this base constructor, so a Medium window checks the Medium namespace
                // before falling back to Low.
                if (item.Tag != null && FindPage((string)item.Tag) == null)
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        public HomeWindow(respVerifyOtp res, reqVerifyOtp req, RespGetUserProfile respUser, string country_code) : this()
        {
            BackgroundWorker worker = new BackgroundWorker();
            // The async lambda is blocked on with GetResult, so DoWork returns only after all
            // three awaits finish. This is why RunWorkerCompleted sees the filled fields. The two
            // later calls read Globals at call time, after StartSession has returned.
            worker.DoWork += (sender, e) => new Func<Task>(async () =>
            {
                _userProfile = await _accountService.StartSession(res, req, country_code);
                await _databaseSyncService.SyncDrugsList(Globals._publicToken, Globals._user_id);
                respPushNotification notifications = await _pushNotificationService.GetPushNotifications(new reqPushNotification { token = Globals._publicToken });
                _notificationsCount = notifications.total ?? "0";
                // This is a string comparison, so "3" sets the red dot. So does "00", since only
                // the exact text "0" clears it.
                Globals._redDotStatus = _notificationsCount != "0";
            })().GetAwaiter().GetResult();
            // BackgroundWorker raises this on the thread that called RunWorkerAsync when that
            // thread has a synchronization context (here the UI dispatcher), which is why labels
            // can be set directly.
            worker.RunWorkerCompleted += (sender, e) =>
            {
                lblPharmacyName.Content = _userProfile.pharmacy_name;
                SetProfilePicture(_userProfile.avatar);
                // The first showing passes 1 as the last argument, while a Dashboard menu click
                // passes 0.
                ShowPage("Home.Dashboard", "Dashboard", Globals._publicToken, _userProfile, 1);
            };
            worker.RunWorkerAsync();
        }

        public void SetProfilePicture(string avatarPath)
        {
            if (!string.IsNullOrWhiteSpace(avatarPath))
            {
                // The avatar path is appended to apiURL by plain concatenation, with no separator
                // added. If the result is not an absolute URI, the Uri constructor throws
                // UriFormatException.
                imgProfile.Source = new BitmapImage(new Uri(apiURL + avatarPath));
            }
        }

        /// <summary>
        /// The page type of this window's resolution, or else the Low one: e.g. "Home.ClaimList".
        /// </summary>
        internal Type FindPage(string page)
        {
            // Index 2 of the dotted namespace is the resolution. For
            // "SelsaVel.Views.LowResolution.Home" it gives "LowResolution".
            string resolution = GetType().Namespace.Split('.')[2];
            // For example, "Home.ClaimList" in a Medium window tries
            // "SelsaVel.Views.MediumResolution.Home.ClaimList" first and then the Low type. If
            // neither exists, the result is null.
            return Type.GetType("SelsaVel.Views." + resolution + "." + page) ?? Type.GetType("SelsaVel.Views.LowResolution." + page);
        }

        private void ShowPage(string page, string title, params object[] arguments)
        {
            selectedMenuName.Content = title;
            // CreateInstance picks the constructor whose parameters match the runtime types of the
            // arguments, so each case in menu_Click must pass exactly what that page's constructor
            // takes.
            mainFrameHome.Navigate(Activator.CreateInstance(FindPage(page), arguments));
        }

        private void menu_Click(object sender, RoutedEventArgs e)
        {
            Button item = (Button)sender;
            string page = (string)item.Tag;
            string title = (string)item.Content;
            // The tag chooses which state each page receives. Pages that fall through to default
            // get no arguments, so they need a parameterless constructor.
            switch (page)
            {
                case "Home.Dashboard":
                    ShowPage(page, title, Globals._publicToken, _userProfile, 0);
                    break;
                case "Home.ClaimList":
                    ShowPage(page, title, Globals._publicToken, _userProfile, _notificationsCount);
                    break;
                case "Home.AddClaim":
                    ShowPage(page, title, Globals._publicToken, _userProfile);
                    break;
                case "Home.MyAccountView":
                    // This pairs with MyAccountView's (string token, string countryCode)
                    // constructor.
                    ShowPage(page, title, Globals._publicToken, Globals._country_code);
                    break;
                default:
                    ShowPage(page, title);
                    break;
            }
        }

        private void logout_Click(object sender, RoutedEventArgs e)
        {
            Globals._publicToken = string.Empty;
            Globals._refresh_token = string.Empty;
            _common.openMainWindow();
        }
    }
}
