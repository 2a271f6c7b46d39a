/*
 * Lists claims in two tabs: sent claims (tabIndex 1) and template claims (tabIndex 2). Each tab
 * keeps its own search text, date range, insurance company and status filter, but both share one
 * offset and limit for paging. Filter, search, tab and paging handlers update those fields and
 * call GetClaimList, which starts a BackgroundWorker. Its DoWork copies the fields into a request
 * on the UI thread, awaits ClaimService inside a dispatcher task, then fills the list, the
 * insurance combo box and the pager before RunWorkerCompleted hides the loader. Paging flows from
 * offset into _currentPage and the pager images in paginationButtonStatus, then into five numbered
 * links whose Tags feed offset back through goToPage_Click.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using SelsaVel.Models.Home;
using SelsaVel.Sevices;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using FontAwesome.WPF;
using SelsaVel.Auxiliary;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using ComboBox = System.Windows.Controls.ComboBox;
using DatePicker = System.Windows.Controls.DatePicker;
using FileStream = System.IO.FileStream;
using ListView = System.Windows.Controls.ListView;
using RadioButton = System.Windows.Controls.RadioButton;
using ToastNotifications;
using ToastNotifications.Messages;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using Window = System.Windows.Window;
using Hyperlink = System.Windows.Documents.Hyperlink;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;

namespace SelsaVel.Views.LowResolution.Home
{
    /// <summary>
    ///     Interaction logic for ClaimList.xaml
    /// </summary>
    public partial class ClaimList : Page
    {
        /// <summary>
        /// limit is the page size sent to the server (10 in every constructor) and offset is the
        /// zero-based row offset shared by both tabs. newSetLimit is the zero-based index of the
        /// first shown row for the "Showing" label; paginationButtonStatus recomputes it from
        /// offset after each successful load, so values assigned elsewhere are overwritten.
        /// </summary>
        private int limit, newSetLimit, offset;
        /// <summary>
        /// Lock object used only by SetInstance while it replaces the static instance.
        /// </summary>
        private static readonly object _object = new object();
        /// <summary>
        /// Holds the page most recently built by SetInstance; each call replaces it with a new page
        /// rather than reusing it.
        /// </summary>
        private static ClaimList _claimListInstance = null;

        #region field declaration

        /// <summary>
        /// Status values are the selected index of each tab's status combo box; an insurance
        /// company id of 0 means no company filter, which the "All" entry selects.
        /// </summary>
        private int statusSentClaims = 0, statusTemplateClaims = 0;
        private int insurance_company_idSentClaims = 0, insurance_company_idTemplateClaims = 0;
        /// <summary>
        /// Token passed into every request and into the pages this page navigates to; the
        /// parameterless constructor leaves it empty.
        /// </summary>
        private string _token = string.Empty;
        private string searchTextSentClaims = string.Empty;
        private string searchTextTemplateClaims = string.Empty;
        /// <summary>
        /// Read while the object is initialised: if the apiEndPoint setting is absent the indexer
        /// returns null and ToString throws, so construction fails and SetInstance returns null.
        /// </summary>
        private string apiURL = ConfigurationManager.AppSettings["apiEndPoint"].ToString();
        /// <summary>
        /// Dates are kept as yyyy-MM-dd strings and an empty string means no bound; the stored end
        /// date is one day after the picked day, as set in cmbEndClaimPeriod_DateChanged.
        /// </summary>
        private string startDateSentClaims = string.Empty, endDateSentClaims = string.Empty, startDateTemplateClaims = string.Empty, endDateTemplateClaims = string.Empty;
        /// <summary>
        /// Walks three directory levels up from the current directory; the null-conditional chain
        /// yields null instead of throwing when a level is missing.
        /// </summary>
        private string projectPath = Directory.GetParent(Environment.CurrentDirectory)?.Parent?.Parent?.FullName;
        /// <summary>
        /// 1 selects the sent-claims tab and 2 the template-claims tab; most handlers branch on
        /// this field, and only tbListing_SelectionChanged assigns it.
        /// </summary>
        private int tabIndex = 1;
        /// <summary>
        /// Created only by the constructors that take a token, so with the parameterless
        /// constructor it stays null.
        /// </summary>
        private TypeAssistant SearchAssistant;
        private SolidColorBrush _color;
        private SolidColorBrush _listBackground;
        private ClaimService _service = new ClaimService();
        private List<InsuranceComanyList> _insuranceListSentClaims = new List<InsuranceComanyList>();
        private List<InsuranceComanyList> _insuranceListTemplateClaims = new List<InsuranceComanyList>();
        private RespGetUserProfile respUser = new RespGetUserProfile();
        private CustomMessages _customMessages = new CustomMessages();
        private Common _common = new Common();
        /// <summary>
        /// Replaced by each GetClaimList call; the completion handlers dispose whichever worker the
        /// field holds at that moment.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Toast notifier used by deleteClaimHandler, shown with the options below: a larger font,
        /// frozen while the mouse is over the toast.
        /// </summary>
        private Notifier notifier = NotificationService.notifier();
        private MessageOptions options = new MessageOptions()
        {
            FontSize = 24,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true,
        };
        /// <summary>
        /// This private field hides the Width property the page inherits, so assigning it inside
        /// this class changes only the field and not the page's layout width.
        /// </summary>
        private double Width = 500;
        private bool sizing = false;
        #endregion

        #region Pagination
        private int _minPage = 0;
        private int _maxPage = 100;
        /// <summary>
        /// Zero-based page index, overwritten with offset / 10 after each successful load despite
        /// starting at 1; together with totalRecords, the server's total count, it drives
        /// paginationButtonStatus and showPaginationPages.
        /// </summary>
        private int _currentPage = 1;
        private int totalRecords = 0;

        #endregion

        /// <summary>
        /// Gets or sets the color of the border brush.
        /// </summary>
        /// <value>
        /// The color of the border brush.
        /// </value>
        public SolidColorBrush BorderBrushColor
        {
            get => _color;
            set => _color = value;
        }

        /// <summary>
        /// Gets or sets the list background.
        /// </summary>
        /// <value>
        /// The list background.
        /// </value>
        public SolidColorBrush ListBackground
        {
            get => _listBackground;
            set => _listBackground = value;
        }

        #region Images
        // Images
        private BitmapImage _bitMapclearSearchIcon = new BitmapImage(
            new Uri("pack://application:,,,/SelsaVel;component/images/ic_clear_search@3x.png"));

        /// <summary>
        /// These BitmapImage instances are assigned directly to the Image controls, so
        /// btnSearch_Click and btnShowHideFilter_Click tell the current state by comparing Source
        /// references with these fields.
        /// </summary>
        private BitmapImage _bitMapSearchIcon = new BitmapImage(
            new Uri("pack://application:,,,/SelsaVel;component/images/ic_search@3x.png"));

        private BitmapImage _bitMapOpenFilterIcon =
            new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-down@2x.png"));

        private BitmapImage _bitMapCloseFilterIcon =
            new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-downUp@2x.png"));

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls and resets paging and date fields, but sets no token, loads no data,
        /// creates no SearchAssistant and sets no icons. Typing more than two characters then
        /// reaches a null SearchAssistant, and the exception ends in the catch of
        /// txtSearch_TextChanged.
        /// </summary>
        public ClaimList()
        {
            InitializeComponent();
            offset = 0;
            limit = 10; 
            newSetLimit = 0;
            // Red dots mark an active filter on each tab; they start hidden and only
            // btnClear_Click hides them again.
            imgRedDotSentClaims.Visibility = Visibility.Collapsed;
            imgRedDotTemplateClaims.Visibility = Visibility.Collapsed;
            endDateSentClaims = String.Empty;
            startDateSentClaims = String.Empty;
            startDateTemplateClaims = String.Empty;
            endDateTemplateClaims = String.Empty;
            popupDetails.IsEnabled = false;
            Width = 800;
        }

        /// <summary>
        /// Builds the page on the sent-claims tab with the given token and profile and starts its
        /// first load.
        /// </summary>
        public ClaimList(string token, RespGetUserProfile res, string notificationsCount)
        {
            InitializeComponent();
            offset = 0;
            limit = 10;
            newSetLimit = 0;
            imgRedDotSentClaims.Visibility = Visibility.Collapsed;
            imgRedDotTemplateClaims.Visibility = Visibility.Collapsed;
            _token = token;
            startDateSentClaims = String.Empty;
            endDateSentClaims = String.Empty;
            startDateTemplateClaims = String.Empty;
            endDateTemplateClaims = String.Empty;

            // The load starts before the date pickers, profile and SearchAssistant are set up. The
            // worker reads the filter fields through Dispatcher.Invoke, which the UI thread can
            // only serve after this constructor has returned, so it sees the fully built page.
            GetClaimList(1);
            popupDetails.IsEnabled = false;
            // Every date picker is limited to a range from a fixed earliest date up to the moment
            // of construction, so days after that only become pickable on a newly built page.
            cmbStartClaimPeriodSentClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbStartClaimPeriodSentClaims.DisplayDateEnd = DateTime.Now;

            cmbStartClaimPeriodTemplateClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbStartClaimPeriodTemplateClaims.DisplayDateEnd = DateTime.Now;

            cmbEndClaimPeriod1SentClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbEndClaimPeriod1SentClaims.DisplayDateEnd = DateTime.Now;

            cmbEndClaimPeriod1TemplateClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbEndClaimPeriod1TemplateClaims.DisplayDateEnd = DateTime.Now;

            respUser = res;

            // TypeAssistant is constructed with 500; txtSearch_TextChanged calls its TextChanged
            // method, and its Idled event runs SearchAssistant_Idled.
            SearchAssistant = new TypeAssistant(500);
            SearchAssistant.Idled += SearchAssistant_Idled;
            tbSentClaimsSearchIcon.Source = _bitMapSearchIcon;
            tbTemplateClaimsSearchIcon.Source = _bitMapSearchIcon;
            // The filter toggles start with the open image, which btnShowHideFilter_Click treats
            // as the collapsed-filter state.
            imgSentClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;
            imgTemplateClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;

        }
        /// <summary>
        /// Builds the page on the requested tab. The tabIndex parameter shadows the field of the
        /// same name, so the field keeps 1 here and follows the tab control only once
        /// tbListing_SelectionChanged runs.
        /// </summary>
        public ClaimList(string token, RespGetUserProfile res, int tabIndex)
        {
            InitializeComponent();
            offset = 0;
            limit = 10;
            newSetLimit = 0;
            imgRedDotSentClaims.Visibility = Visibility.Collapsed;
            imgRedDotTemplateClaims.Visibility = Visibility.Collapsed;
            _token = token;
            startDateSentClaims = String.Empty;
            endDateSentClaims = String.Empty;
            startDateTemplateClaims = String.Empty;
            endDateTemplateClaims = String.Empty;
            // 1 selects the first tab and loads sent claims; any other value loads template claims
            // and selects the second tab.
            if (tabIndex == 1)
            {
                tbListing.SelectedIndex = 0;
                GetClaimList(1);
            }
            else
            {
                GetClaimList(2);
                tbListing.SelectedIndex = 1;
            }
            popupDetails.IsEnabled = false;
            cmbStartClaimPeriodSentClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbStartClaimPeriodSentClaims.DisplayDateEnd = DateTime.Now;

            cmbStartClaimPeriodTemplateClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbStartClaimPeriodTemplateClaims.DisplayDateEnd = DateTime.Now;

            cmbEndClaimPeriod1SentClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbEndClaimPeriod1SentClaims.DisplayDateEnd = DateTime.Now;

            cmbEndClaimPeriod1TemplateClaims.DisplayDateStart = new DateTime(1991, 1, 1);
            cmbEndClaimPeriod1TemplateClaims.DisplayDateEnd = DateTime.Now;

            respUser = res;

            SearchAssistant = new TypeAssistant(500);
            SearchAssistant.Idled += SearchAssistant_Idled;
            tbSentClaimsSearchIcon.Source = _bitMapSearchIcon;
            tbTemplateClaimsSearchIcon.Source = _bitMapSearchIcon;
            imgSentClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;
            imgTemplateClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;

        }

        /// <summary>
        /// Builds a new page under the lock and stores it in the static field. If construction
        /// throws, for example on a missing apiEndPoint setting, the exception is discarded and
        /// null is returned, so callers must check the result.
        /// </summary>
        public static ClaimList SetInstance(string token, RespGetUserProfile res, int tabIndex)
        {
            try
            {

                lock (_object)
                {
                    _claimListInstance = new ClaimList(token, res, tabIndex);
                }

                return _claimListInstance;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the grid column widths of both lists to fixed values, but only when one size
        /// change alters both width and height; column 0 of each list keeps its width.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.NewSize.Width != e.PreviousSize.Width)
                {
                    if (e.HeightChanged)
                    {
                        // The as casts give null when a list's View is not a GridView; the
                        // resulting exception, like an index past the column count, ends in the
                        // empty catch.
                        GridView gv = listClaim.View as GridView;
                        GridView gt = draftedListClaim.View as GridView;
                        gv.Columns[1].Width = 100;
                        gv.Columns[2].Width = 100;
                        gv.Columns[3].Width = 110;
                        gv.Columns[4].Width = 115;
                        gv.Columns[5].Width = 108;
                        gv.Columns[6].Width = 100;
                        gv.Columns[7].Width = 100;
                        gv.Columns[8].Width = 105;
                        gv.Columns[9].Width = 100;
                        gv.Columns[10].Width = 105;
                        gt.Columns[1].Width = 100;
                        gt.Columns[2].Width = 100;
                        gt.Columns[3].Width = 125;
                        gt.Columns[4].Width = 115;
                        gt.Columns[5].Width = 105;
                        gt.Columns[6].Width = 100;
                        gt.Columns[7].Width = 105;
                        gt.Columns[8].Width = 110;
                        gt.Columns[9].Width = 110;
                    }

                }
            }
            catch (Exception err)
            {

            }
        }
        /// <summary>
        /// Button click event to navigate 'New Claim' page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewClaim_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
                double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;

                //CrumbNavigation Name Change
                HomeWindow window = (HomeWindow)Window.GetWindow(this);
                // Casts the hosting window to HomeWindow to rename its breadcrumb label; if the
                // page sits in another window type the cast throws and the catch restores the UI.
                window.selectedMenuName.Content = "Create Claim";
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                // Invoking an empty delegate at ContextIdle priority makes the dispatcher first
                // process queued work of higher priority, including rendering, so the dimmed grid
                // and loader are drawn before navigation starts.
                Application.Current.Dispatcher.Invoke(delegate { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                // FindPage supplies a type that Activator instantiates with the token and profile,
                // so the target page needs a public constructor accepting a string and a
                // RespGetUserProfile in that order.
                NavigationService.Navigate(Activator.CreateInstance(window.FindPage("Home.AddClaim"), _token, respUser));
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
                // On failure opacity and loader are restored, and the new-claim button of the
                // current tab is enabled.
                if (tabIndex == 1)
                {
                    btnSentClaimsNewClaim.IsEnabled = true;
                }
                else
                {
                    btnTemplateClaimsNewClaim.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Opens the start-date picker of the active tab and reapplies its fixed earliest display
        /// date.
        /// </summary>
        private void btnClick_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tabIndex == 1)
                {
                    cmbStartClaimPeriodSentClaims.IsDropDownOpen = true;
                    cmbStartClaimPeriodSentClaims.DisplayDateStart = new DateTime(1991, 1, 1);
                }
                else
                {
                    cmbStartClaimPeriodTemplateClaims.IsDropDownOpen = true;
                    cmbStartClaimPeriodTemplateClaims.DisplayDateStart = new DateTime(1991, 1, 1);
                }

            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Opens the end-date picker of the active tab; nothing reloads until a date is actually
        /// picked.
        /// </summary>
        private void btnEndDateClick_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tabIndex == 1)
                {
                    cmbEndClaimPeriod1SentClaims.IsDropDownOpen = true;
                }
                else
                {
                    cmbEndClaimPeriod1TemplateClaims.IsDropDownOpen = true;
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Edit Claim
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void editClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                //CrumbNavigation Name Change
                HomeWindow window = (HomeWindow)Window.GetWindow(this);
                window.selectedMenuName.Content = "Create Claim";
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                // The button's Tag carries the template claim id; a Tag that is not numeric makes
                // Convert.ToInt32 throw, and the catch then hides the loader.
                int draftedId = Convert.ToInt32(((Button)sender).Tag);
                Application.Current.Dispatcher.Invoke(delegate { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                // The claim is fetched before navigating. AddClaim is then built with the token,
                // the fetched claim, the profile, the string "1" and the id, so that page needs a
                // constructor matching those five arguments.
                resEditClaims res = await _service.EditClaimService(draftedId, _token);
                NavigationService.Navigate(Activator.CreateInstance(window.FindPage("Home.AddClaim"), _token, res, respUser, "1", draftedId));
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Delete drafted claim 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void deleteClaimHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless the user answers Yes.
                MessageBoxResult messageBoxResult = MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    // The reload of the current tab starts before the response is checked, so the
                    // list refreshes whether or not the delete succeeded. The response is read
                    // through dynamic, so if its runtime type has no code or messages member the
                    // access throws into the empty catch.
                    object res = await _service.DeleteDraftedClaimService(Convert.ToInt32(((Button)sender).Tag), _token);
                    GetClaimList(tabIndex);
                    if (((dynamic)res).code == 200)
                    {
                        SuccessExtensions.ShowSuccess(notifier, "Template Claim Deleted Successfully", options);
                    }
                    else
                    {
                        String msz = Convert.ToString(((dynamic)res).messages);
                        ErrorExtensions.ShowError(notifier, msz, options);
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Clear filter values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Resets the active tab's search text, dates, labels, date pickers and combo boxes,
            // hides its red dot and reloads; offset is not reset here.
            try
            {
                if (tabIndex == 1)
                {
                    searchTextSentClaims = string.Empty;
                    startDateSentClaims = string.Empty; endDateSentClaims = string.Empty;
                    txtSentClaimsSearch.Text = string.Empty;
                    txtEnterDateToSentClaims.Content = "To";
                    txtEnterDateFromSentClaims.Content = "From";
                    cmbStartClaimPeriodSentClaims.Text = string.Empty;
                    cmbEndClaimPeriod1SentClaims.Text = string.Empty;
                    // The last entry of the insurance list is the "All" item appended by the
                    // loader, so Count - 1 selects no company filter. With an empty list the index
                    // is -1, which clears the selection.
                    cmbInsuranceCompanySentClaims.SelectedIndex = _insuranceListSentClaims.Count() - 1;
                    cmbStatusSentClaims.SelectedIndex = 0;
                    imgRedDotSentClaims.Visibility = Visibility.Collapsed;
                }
                else
                {
                    searchTextTemplateClaims = string.Empty;
                    startDateTemplateClaims = string.Empty; endDateTemplateClaims = string.Empty;
                    txtTemplateClaimsSearch.Text = string.Empty;
                    txtEnterDateToTemplateClaims.Content = "To";
                    txtEnterDateFromTemplateClaims.Content = "From";
                    cmbStartClaimPeriodTemplateClaims.Text = string.Empty;
                    cmbEndClaimPeriod1TemplateClaims.Text = string.Empty;
                    // Same reset for the template tab, using its own cached list, whose last entry
                    // is also "All".
                    cmbInsuranceCompanyTemplateClaims.SelectedIndex = _insuranceListTemplateClaims.Count() - 1;
                    cmbStatusTemplateClaims.SelectedIndex = 0;
                    imgRedDotTemplateClaims.Visibility = Visibility.Collapsed;
                }
                loader.Visibility = Visibility.Visible;
                mainGrid.Opacity = 0.3;
                GetClaimList(tabIndex);
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Runs its body on the page's dispatcher, which owns the text boxes. It uses the trimmed
        /// text: more than two non-blank characters become the search text and reset offset to 0. A
        /// box of three spaces passes txtSearch_TextChanged but trims to empty here, so the search
        /// is cleared instead.
        /// </summary>
        private void SearchAssistant_Idled(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                if (tabIndex == 1)
                {
                    if (txtSentClaimsSearch.Text.Trim().Length > 2)
                    {
                        // The stored search text keeps any surrounding spaces; only the length
                        // check uses the trimmed text.
                        searchTextSentClaims = txtSentClaimsSearch.Text;
                        offset = 0;
                        GetClaimList(tabIndex);
                    }
                    else if (txtSentClaimsSearch.Text.Trim().Length == 0)
                    {
                        searchTextSentClaims = string.Empty;
                        GetClaimList(tabIndex);
                    }
                }
                else
                {
                    if (txtTemplateClaimsSearch.Text.Trim().Length > 2)
                    {
                        searchTextTemplateClaims = txtTemplateClaimsSearch.Text;
                        offset = 0;
                        GetClaimList(tabIndex);
                    }
                    else if (txtTemplateClaimsSearch.Text.Trim().Length == 0)
                    {
                        searchTextTemplateClaims = string.Empty;
                        GetClaimList(tabIndex);
                    }
                }
            });
        }
        /// <summary>
        /// Filter search event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Updates the search icon first. The raw length of the active tab's box then
                // decides: more than two characters go to SearchAssistant, and an empty box clears
                // the search and reloads at once from offset 0. One or two characters do nothing,
                // so typing "ab" leaves the previous search text and list in place.
                showSearchIcon();
                if (tabIndex == 1)
                {
                    if (txtSentClaimsSearch.Text.Length > 2)
                    {

                        SearchAssistant.TextChanged();
                    }
                    else if (txtSentClaimsSearch.Text.Length == 0)
                    {
                        offset = 0;
                        searchTextSentClaims = string.Empty;
                        GetClaimList(tabIndex);
                    }

                }
                else
                {
                    if (txtTemplateClaimsSearch.Text.Length > 2)
                    {
                        SearchAssistant.TextChanged();
                    }
                    else if (txtTemplateClaimsSearch.Text.Length == 0)
                    {
                        offset = 0;
                        searchTextTemplateClaims = string.Empty;
                        GetClaimList(tabIndex);
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Shows the clear icon whenever the active tab's box holds any text and the plain search
        /// icon when it is empty; btnSearch_Click relies on this to decide whether the button
        /// clears.
        /// </summary>
        private void showSearchIcon()
        {
            try
            {
                if (tabIndex == 1)
                {
                    if (txtSentClaimsSearch.Text.Length > 0)
                    {
                        tbSentClaimsSearchIcon.Source = _bitMapclearSearchIcon;
                    }
                    else
                        tbSentClaimsSearchIcon.Source = _bitMapSearchIcon;
                }
                else
                {
                    if (txtTemplateClaimsSearch.Text.Length > 0)
                    {
                        tbTemplateClaimsSearchIcon.Source = _bitMapclearSearchIcon;
                    }
                    else
                        tbTemplateClaimsSearchIcon.Source = _bitMapSearchIcon;
                }

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Acts only while the button shows the clear icon, detected by reference comparison with
        /// the cached image. It then empties the search text and box, restores the icon and
        /// reloads; with the plain search icon shown it does nothing.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tabIndex == 1)
                {
                    if (tbSentClaimsSearchIcon.Source == _bitMapclearSearchIcon)
                    {
                        searchTextSentClaims = string.Empty;
                        txtSentClaimsSearch.Text = string.Empty;
                        showSearchIcon();
                        GetClaimList(tabIndex);
                    }
                }
                else
                {
                    if (tbTemplateClaimsSearchIcon.Source == _bitMapclearSearchIcon)
                    {
                        searchTextTemplateClaims = string.Empty;
                        txtTemplateClaimsSearch.Text = string.Empty;
                        showSearchIcon();
                        GetClaimList(tabIndex);
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Filter End Date
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbEndClaimPeriod_DateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the picked end date of the active tab as a string, parses it back and adds one
            // day, then stores that later day as the end bound. The label keeps the picked day, so
            // picking day D shows D but sends D plus one, formatted yyyy-MM-dd. Offset restarts at
            // 0.
            try
            {
                String inDate;
                if (tabIndex == 1)
                {
                    inDate = Convert.ToString(cmbEndClaimPeriod1SentClaims.SelectedDate);
                }
                else
                {
                    inDate = Convert.ToString(cmbEndClaimPeriod1TemplateClaims.SelectedDate);
                }
                // Both conversions use the current culture, so the round trip holds. With no
                // selected date the string is empty, Convert.ToDateTime throws on it, and the
                // catch ends the handler without reloading or changing the filter.
                String date = System.Convert.ToString(inDate.Clone());
                var outDate = (Convert.ToDateTime(date)).AddDays(1);
                String dateToMatch = outDate.ToString("yyyy-MM-dd");
                offset = 0;
                if (tabIndex == 1)
                {
                    endDateSentClaims = dateToMatch;
                    txtEnterDateToSentClaims.Content = Convert.ToDateTime(inDate).ToString("yyyy-MM-dd");
                    imgRedDotSentClaims.Visibility = Visibility.Visible;
                }
                else
                {
                    endDateTemplateClaims = dateToMatch;
                    txtEnterDateToTemplateClaims.Content = Convert.ToDateTime(inDate).ToString("yyyy-MM-dd");
                    imgRedDotTemplateClaims.Visibility = Visibility.Visible;
                }
                GetClaimList(tabIndex);
               
            }
            catch (Exception exception)
            {
            }

        }


        /// <summary>
        /// Filter Start Date
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStartClaimPeriod_DateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the picked start date of the active tab as yyyy-MM-dd, shows it on the From
            // label, marks the filter active and reloads. A cleared picker gives an empty string
            // that Convert.ToDateTime rejects, ending in the catch with no reload after offset was
            // already reset to 0.
            try
            {
                offset = 0;
                if (tabIndex == 1)
                {
                    startDateSentClaims = Convert.ToDateTime(cmbStartClaimPeriodSentClaims.SelectedDate.ToString()).ToString("yyyy-MM-dd");
                    txtEnterDateFromSentClaims.Content = startDateSentClaims;
                    imgRedDotSentClaims.Visibility = Visibility.Visible;
                }
                else
                {
                    startDateTemplateClaims = Convert.ToDateTime(cmbStartClaimPeriodTemplateClaims.SelectedDate.ToString()).ToString("yyyy-MM-dd");
                    txtEnterDateFromTemplateClaims.Content = startDateTemplateClaims;
                    imgRedDotTemplateClaims.Visibility = Visibility.Visible;
                }
                GetClaimList(tabIndex);

            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Filter Insurance company
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbInsuranceCompany_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The last index is the "All" entry, which sets the id to 0; any other index reads the
            // company id at the same position in the cached list, so the combo box and the list
            // must keep the same order. Choosing "All" does not hide the red dot. An index of -1
            // with a non-empty list throws into the catch.
            try
            {
                offset = 0;
                if (tabIndex == 1)
                {
                    if (cmbInsuranceCompanySentClaims.SelectedIndex != _insuranceListSentClaims.Count() - 1)
                    {
                        insurance_company_idSentClaims = _insuranceListSentClaims[cmbInsuranceCompanySentClaims.SelectedIndex].id;
                        imgRedDotSentClaims.Visibility = Visibility.Visible;
                    }

                    else
                        insurance_company_idSentClaims = 0;
                }
                else
                {
                    if (cmbInsuranceCompanyTemplateClaims.SelectedIndex != _insuranceListTemplateClaims.Count() - 1)
                    {
                        insurance_company_idTemplateClaims = _insuranceListTemplateClaims[cmbInsuranceCompanyTemplateClaims.SelectedIndex].id;
                        imgRedDotTemplateClaims.Visibility = Visibility.Visible;
                    }

                    else
                        insurance_company_idTemplateClaims = 0;
                }
                GetClaimList(tabIndex);
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Filter status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The value sent as status is the item's position in the combo box, so reordering its
            // items changes what is sent. Index 0 leaves the red dot as it is, while any other
            // index shows it.
            try
            {
                offset = 0;
                if (tabIndex == 1)
                {
                    statusSentClaims = cmbStatusSentClaims.SelectedIndex;
                    if (cmbStatusSentClaims.SelectedIndex != 0)
                        imgRedDotSentClaims.Visibility = Visibility.Visible;
                }

                else
                {
                    statusTemplateClaims = cmbStatusTemplateClaims.SelectedIndex;
                    if (cmbStatusTemplateClaims.SelectedIndex != 0)
                        imgRedDotTemplateClaims.Visibility = Visibility.Visible;
                }

                GetClaimList(tabIndex);
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Click event to navigate 'Previous' page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreDataHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The image's opacity serves as the enabled flag: paginationButtonStatus sets it
                // to 1 only when the first shown row is not row 0. A click then steps offset back
                // one page, for example from 30 to 20.
                if (imgPreData.Opacity == 1)
                {
                    newSetLimit = offset - limit;
                    offset -= limit;
                    GetClaimList(tabIndex);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Click event to navigate 'Next' page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextDataHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opacity 1 means more records exist past the current page; offset advances by
                // limit, for example from 20 to 30.
                if (imgNextData.Opacity == 1)
                {
                    newSetLimit = offset + limit;
                    offset += limit;
                    GetClaimList(tabIndex);
                }
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Get all claim list
        /// </summary>
        public void GetClaimList(int type)
        {
            // Starts a load for type 1 (sent claims) or 2 (template claims) and ignores any other
            // value. Each call dims the grid, shows the loader and starts its own
            // BackgroundWorker, even while an earlier one still runs; the matching
            // RunWorkerCompleted handler undoes the dimming.
            try
            {
                if (type == 1)
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += sentClaimListWorker_ProgressChanged;
                    backgroundWorker.DoWork += sentClaimListWorker_DoWork;
                    // The workers never call ReportProgress, so the ProgressChanged handlers have
                    // nothing to do.
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += sentClaimListWorker_RunWorkerCompleted;
                    backgroundWorker.RunWorkerAsync();
                }
                else if (type == 2)
                {
                    mainGrid.Opacity = 0.3;
                    loader.Visibility = Visibility.Visible;
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.ProgressChanged += draftClaimListWorker_ProgressChanged;
                    backgroundWorker.DoWork += draftClaimListWorker_DoWork;
                    backgroundWorker.WorkerReportsProgress = true;
                    backgroundWorker.RunWorkerCompleted += draftClaimListWorker_RunWorkerCompleted;
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Runs on a worker thread. It first copies the sent-claims filter fields into a request,
        /// synchronously on the UI thread. It then queues an async delegate on the UI thread that
        /// awaits the service and updates the controls, and blocks on Wait until that delegate's
        /// task completes. RunWorkerCompleted therefore hides the loader only after the list is
        /// filled, and a failing service call surfaces from Wait into the outer catch.
        /// </summary>
        private void sentClaimListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqClaimList req = new reqClaimList();
                respGetClaimList res = new respGetClaimList();
                Dispatcher.Invoke(delegate
                {
                    // For sent claims hospital_name is always empty and the search text goes only
                    // into search.
                    req.hospital_name = string.Empty;
                    req.insurance_company_id = insurance_company_idSentClaims;
                    req.limit = limit;
                    req.offset = offset;
                    req.status = statusSentClaims;
                    req.token = _token;
                    req.claim_end_date = endDateSentClaims;
                    req.claim_start_date = startDateSentClaims;
                    req.search = searchTextSentClaims;
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                Dispatcher.InvokeAsync<Task>(async delegate
                {
                    res = await _service.GetClaimList(req);
                    // A null, empty or blank message counts as success. Any other text is shown in
                    // a message box, and if it equals _customMessages.authError,
                    // _common.openMainWindow is called.
                    if (String.IsNullOrWhiteSpace(res.message))
                    {
                        stackPanelNoData.Visibility = Visibility.Collapsed;
                        stackPanelShowData.Visibility = Visibility.Visible;
                        List<ClaimListBody> lst = res.body;
                        try
                        {

                            // Each row's numeric status is replaced by its listStatus enum name
                            // with underscores turned into spaces, and blank hospital or doctor
                            // names become "N/A". A status that is not a number, or has no enum
                            // name, throws; the inner catch then leaves that row and all later
                            // rows unconverted while the list still displays.
                            for (int i = 0; i < lst.Count; i++)
                            {
                                lst[i].status = System.Enum.GetName(typeof(SelsaVel.Auxiliary.Enum.listStatus), Convert.ToInt32(lst[i].status)).Replace("_", " ");
                                lst[i].hospital_name = String.IsNullOrWhiteSpace(lst[i].hospital_name) ? "N/A" : lst[i].hospital_name;
                                lst[i].doctor_name = String.IsNullOrWhiteSpace(lst[i].doctor_name) ? "N/A" : lst[i].doctor_name;
                            }
                        }
                        catch (Exception exception)
                        {
                        }
                        // Pages are counted in blocks of ten rows to match limit, so offset 30
                        // gives page index 3, shown as page 4.
                        _currentPage = offset / 10;
                        totalRecords = Convert.ToInt32(res.count);
                        paginationButtonStatus(Convert.ToInt32(res.count), lst.Count);
                        listClaim.ItemsSource = lst;
                       
                        // The insurance list is filled only on the first successful load of this
                        // tab, from that response, with an "All" item appended last. Later loads
                        // keep the cached list, so its order stays aligned with the combo box for
                        // cmbInsuranceCompany_SelectionChanged.
                        if (_insuranceListSentClaims.Count() == 0)
                        {
                            _insuranceListSentClaims = res.insurance_company_list;
                            InsuranceComanyList item = new InsuranceComanyList
                            {
                                id = 0,
                                name = "All",
                                country_id = "0",
                                country_name = ""
                            };
                            _insuranceListSentClaims.Add(item);
                            cmbInsuranceCompanySentClaims.ItemsSource = _insuranceListSentClaims;
                            cmbInsuranceCompanySentClaims.SelectedIndex = _insuranceListSentClaims.Count() - 1;
                        }

                        // With rows, the list sizes to its content (NaN height). With none it gets
                        // a fixed height of 300 and the no-data panel shows, but the data panel is
                        // hidden only at offset 0, so a page past the end keeps it visible.
                        if (res.body.Count > 0)
                        {
                            stackPanelNoData.Visibility = Visibility.Collapsed;
                            stackPanelShowData.Visibility = Visibility.Visible;
                            listClaim.Height = Double.NaN;
                        }
                        else
                        {
                            listClaim.Height = 300;
                            stackPanelNoData.Visibility = Visibility.Visible;
                            if (offset == 0)
                                stackPanelShowData.Visibility = Visibility.Collapsed;
                        }
                        // On this tab the page links are redrawn only after a successful load.
                        showPaginationPages();
                    }
                    else
                    {
                        stackPanelNoData.Visibility = Visibility.Visible;
                        MessageBox.Show(res.message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        if (res.message == _customMessages.authError)
                        {
                            _common.openMainWindow();
                        }
                    }
                }, System.Windows.Threading.DispatcherPriority.ContextIdle).Task.Unwrap().Wait();
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Mirrors sentClaimListWorker_DoWork for template claims. Although declared async void it
        /// contains no await, so it runs synchronously, and its Wait still keeps DoWork from
        /// returning until the dispatcher delegate finishes.
        /// </summary>
        private async void draftClaimListWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                reqClaimList req = new reqClaimList();
                respGetClaimList res = new respGetClaimList();
                Dispatcher.Invoke(delegate
                {
                    // For template claims the search text is sent both as hospital_name and as
                    // search.
                    req.hospital_name = searchTextTemplateClaims;
                    req.insurance_company_id = insurance_company_idTemplateClaims;
                    req.limit = limit;
                    req.offset = offset;
                    req.status = statusTemplateClaims;
                    req.token = _token;
                    req.claim_end_date = endDateTemplateClaims;
                    req.claim_start_date = startDateTemplateClaims;
                    req.search = searchTextTemplateClaims;
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                Dispatcher.InvokeAsync<Task>(async delegate
                {
                    res = await _service.GetDraftClaimList(req);
                    if (String.IsNullOrWhiteSpace(res.message))
                    {
                        stackPanelNoData.Visibility = Visibility.Collapsed;
                        stackPanelShowData.Visibility = Visibility.Visible;
                        List<ClaimListBody> lst = res.body;
                        // Template rows keep their status value as received; names default to
                        // "N/A". Rows with type_id 2 hide their delete button, and all other rows
                        // show it.
                        for (int i = 0; i < lst.Count; i++)
                        {
                            lst[i].hospital_name = String.IsNullOrWhiteSpace(lst[i].hospital_name) ? "N/A" : lst[i].hospital_name;
                            lst[i].doctor_name = String.IsNullOrWhiteSpace(lst[i].doctor_name) ? "N/A" : lst[i].doctor_name;

                            if (lst[i].type_id == 2)
                            {
                                lst[i].IsDeleteButtonVisible = Visibility.Collapsed;
                            }
                            else
                            {
                                lst[i].IsDeleteButtonVisible = Visibility.Visible;
                            }
                        }

                        draftedListClaim.ItemsSource = lst;
                        
                        // Same one-time cache of the insurance list with "All" appended last, for
                        // the template tab.
                        if (_insuranceListTemplateClaims.Count() == 0)
                        {

                            _insuranceListTemplateClaims = res.insurance_company_list;
                            InsuranceComanyList item = new InsuranceComanyList();
                            item.id = 0;
                            item.name = "All";
                            item.country_id = "0";
                            item.country_name = "";
                            _insuranceListTemplateClaims.Add(item);
                            cmbInsuranceCompanyTemplateClaims.ItemsSource = _insuranceListTemplateClaims;
                            cmbInsuranceCompanyTemplateClaims.SelectedIndex = _insuranceListTemplateClaims.Count() - 1;
                        }
                        _currentPage = offset / 10;
                        totalRecords = Convert.ToInt32(res.count);
                        paginationButtonStatus(Convert.ToInt32(res.count), res.body.Count);

                        // With no rows the data panel is hidden whatever the offset, unlike the
                        // sent tab, which hides it only at offset 0.
                        if (res.body.Count > 0)
                        {
                            stackPanelNoData.Visibility = Visibility.Collapsed;
                            draftedListClaim.Height = Double.NaN;
                        }
                        else
                        {
                            draftedListClaim.Height = 300;
                            stackPanelNoData.Visibility = Visibility.Visible;
                            stackPanelShowData.Visibility = Visibility.Collapsed;
                        }

                    }
                    else
                    {
                        stackPanelNoData.Visibility = Visibility.Visible;
                        System.Windows.MessageBox.Show(res.message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    // Runs after both success and error, so after an error the links use the
                    // totalRecords left by the previous load.
                    showPaginationPages();
                }, System.Windows.Threading.DispatcherPriority.ContextIdle).Task.Unwrap().Wait();
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Empty because no progress is ever reported.
        /// </summary>
        private void sentClaimListWorker_ProgressChanged(
                    object sender,
                    ProgressChangedEventArgs e)
        {
            // do nothing here
        }
        /// <summary>
        /// Runs when DoWork returns or throws; it hides the loader, restores opacity and disposes
        /// the worker currently held in the field.
        /// </summary>
        private void sentClaimListWorker_RunWorkerCompleted(
                object sender,
                RunWorkerCompletedEventArgs e)
        {
            try
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
                backgroundWorker.Dispose();
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Empty because the template worker never reports progress either.
        /// </summary>
        private void draftClaimListWorker_ProgressChanged(
                    object sender,
                    ProgressChangedEventArgs e)
        {
            // do nothing here
        }
        /// <summary>
        /// Same completion steps for the template loader.
        /// </summary>
        private void draftClaimListWorker_RunWorkerCompleted(
                object sender,
                RunWorkerCompletedEventArgs e)
        {
            try
            {
                loader.Visibility = Visibility.Collapsed;
                mainGrid.Opacity = 1;
                backgroundWorker.Dispose();
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Tab control selction changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void tbListing_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            try
            {
                // Selected index 1 switches to the template tab (tabIndex 2); anything else
                // switches to sent claims (tabIndex 1). Offset is reset because both tabs share
                // it, and the matching load starts.
                mainGrid.Opacity = 0.3;
                offset = 0;
                // For any sender other than a TabControl the as cast gives null, and reading
                // SelectedIndex throws into the empty catch with the grid left at 0.3 opacity.
                TabControl tabSelector = sender as TabControl;
                if (tabSelector.SelectedIndex == 1)
                {
                    tabIndex = 2;
                    txtSentClaims.FontWeight = FontWeights.Normal;
                    txtTemplateClaims.FontWeight = FontWeights.SemiBold;
                    GetClaimList(2);
                }
                else
                {
                    tabIndex = 1;
                    txtSentClaims.FontWeight = FontWeights.SemiBold;
                    txtTemplateClaims.FontWeight = FontWeights.Normal;
                    GetClaimList(1);
                }
            }
            catch (Exception exception)
            {
            }
        }

        private void paginationButtonStatus(int totalCount, int currentListCount)
        {
            try
            {

                // newSetLimit is (offset * limit) / 10, which equals offset while limit is 10. The
                // label reads first to last row of the total, for example offset 20 with 10 rows
                // of 47 gives "Showing 21 - 30 of 47".
                newSetLimit = (offset * limit) / 10;


                lblPagination.Content = "Showing " + Convert.ToString(newSetLimit + 1) + " - " + Convert.ToString(newSetLimit + currentListCount) +
                                        " of " + Convert.ToString(totalCount);

                // Previous is dimmed on the first block of rows. Next stays enabled while the
                // total exceeds the rows up to the end of this page: offset 40 of 47 dims it (47 >
                // 50 fails), while offset 30 enables it (47 > 40).
                if (newSetLimit == 0)
                {
                    imgPreData.Opacity = 0.2;
                }
                else
                {
                    imgPreData.Opacity = 1;
                }

                if (totalCount > newSetLimit + limit)
                {
                    imgNextData.Opacity = 1;
                }
                else
                {
                    imgNextData.Opacity = 0.2;
                }
                // The jump-back arrow is enabled from page index 5 on, that is, once the current
                // page lies beyond the first group of five links.
                if (offset / 10 > 4)
                {
                    imgPreBackData.Opacity = 1;
                }
                else
                {
                    imgPreBackData.Opacity = 0.2;
                }

                

                // Page count is integer division plus one for a partial page, so 47 records give 4
                // + 1 = 5 pages. The division happens in int before the result is stored in the
                // double.
                double totalPageCount = totalRecords / limit;

                if (totalRecords % limit != 0)
                {
                    totalPageCount++;
                }

                // The last group index is Ceiling(pages / 5) - 1, and the jump-forward arrow is
                // dimmed when the current page falls in that group. With 12 pages the last group
                // is 2, so page index 10 dims it and page index 7 (group 1) enables it. With 0
                // records the last group is -1, never matches, and the arrow stays enabled.
                double lastRecordNumber = Convert.ToDouble(totalPageCount),
                    round = Math.Ceiling(lastRecordNumber / 5),
                    lastRecord = round - 1;

                double roundedNumber = Math.Ceiling(lastRecord);
                int currentPageNumber = _currentPage;
                if (currentPageNumber / 5 == roundedNumber)
                {
                    imgPreNextData.Opacity = 0.2;
                }
                else
                {
                    imgPreNextData.Opacity = 1;
                }

            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Opens the chosen template claim in ViewClaim, passing the token, profile, current
        /// tabIndex and the id as a string. When SelectedItem is null, reading data.id throws and
        /// the catch only restores opacity and loader.
        /// </summary>
        private void draftedClaims_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //CrumbNavigation Name Change
                HomeWindow window = (HomeWindow)Window.GetWindow(this);
                window.selectedMenuName.Content = "View Claim";
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                Application.Current.Dispatcher.Invoke(delegate { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                ClaimListBody data = (ClaimListBody)draftedListClaim.SelectedItem;
                String id = Convert.ToString(data.id);
                NavigationService.Navigate(Activator.CreateInstance(window.FindPage("Home.ViewClaim"), _token, respUser, tabIndex, id));
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same navigation for a row of the sent-claims list.
        /// </summary>
        private void listClaim_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                //CrumbNavigation Name Change
                HomeWindow window = (HomeWindow)Window.GetWindow(this);
                window.selectedMenuName.Content = "View Claim";
                mainGrid.Opacity = 0.3;
                loader.Visibility = Visibility.Visible;
                Application.Current.Dispatcher.Invoke(delegate { }, System.Windows.Threading.DispatcherPriority.ContextIdle);
                ClaimListBody data = (ClaimListBody)listClaim.SelectedItem;
                String id = Convert.ToString(data.id);
                NavigationService.Navigate(Activator.CreateInstance(window.FindPage("Home.ViewClaim"), _token, respUser, tabIndex, id));
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                mainGrid.Opacity = 1;
                loader.Visibility = Visibility.Collapsed;
            }
        }

        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            // Registers MyMouseWheelH on both lists with handledEventsToo set to true, so wheel
            // events that the list views mark as handled still reach it.
            this.listClaim.AddHandler(System.Windows.Controls.ListView.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
            this.draftedListClaim.AddHandler(System.Windows.Controls.ListView.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            // The cast holds because the handler is only registered for MouseWheelEvent.
            MouseWheelEventArgs eargs = (MouseWheelEventArgs)e;
            double scrollAmount = eargs.Delta;
            double currentOffset = scrollViwer.VerticalOffset;
            // The delta is subtracted, so a positive delta (a wheel turn away from the user, such
            // as 120) lowers VerticalOffset and moves the outer scrollViwer toward the top.
            scrollViwer.ScrollToVerticalOffset(currentOffset - scrollAmount);
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView lView = sender as ListView;
            GridView gView = lView.View as GridView;

            // Columns 0 to 8 get 40 each, and column 9 gets the width left after the vertical
            // scrollbar and a further 80. For example, an ActualWidth of 600 and a scrollbar of 17
            // make column 9 503 wide. This handler has no catch, so a list with fewer than ten
            // columns or a view that is not a GridView throws here.
            var workingWidth = lView.ActualWidth - SystemParameters.VerticalScrollBarWidth; // take into account vertical scrollbar
            gView.Columns[0].Width = 40;
            gView.Columns[1].Width = 40;
            gView.Columns[2].Width = 40;
            gView.Columns[3].Width = 40;
            gView.Columns[4].Width = 40;
            gView.Columns[5].Width = 40;
            gView.Columns[6].Width = 40;
            gView.Columns[7].Width = 40;
            gView.Columns[8].Width = 40;
            gView.Columns[9].Width = 40;
            gView.Columns[9].Width = workingWidth - (80);
        }
        private void btnShowHideFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggles the active tab's filter panel; the open image marks the collapsed state.
                // Clicking while it shows swaps in the close image, shows the panel and gives grid
                // row 1 a height of 100; clicking again collapses the panel and sets row 1 to 0.
                if(tabIndex == 1)
                {
                    if (imgSentClaimsShowHideFilter.Source != _bitMapOpenFilterIcon)
                    {
                        imgSentClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;
                        grdSentClaimsFilter.Visibility = Visibility.Collapsed;
                        sentclaimsGrid.RowDefinitions[1].Height = new GridLength(0);
                    }
                    else
                    {
                        imgSentClaimsShowHideFilter.Source = _bitMapCloseFilterIcon;
                        grdSentClaimsFilter.Visibility = Visibility.Visible;
                        sentclaimsGrid.RowDefinitions[1].Height = new GridLength(100);
                    }
                }
                else
                {
                    if (imgTemplateClaimsShowHideFilter.Source != _bitMapOpenFilterIcon)
                    {
                        imgTemplateClaimsShowHideFilter.Source = _bitMapOpenFilterIcon;
                        grdTemplateClaimsFilter.Visibility = Visibility.Collapsed;
                        templateclaimsGrid.RowDefinitions[1].Height = new GridLength(0);
                    }
                    else
                    {
                        imgTemplateClaimsShowHideFilter.Source = _bitMapCloseFilterIcon;
                        grdTemplateClaimsFilter.Visibility = Visibility.Visible;
                        templateclaimsGrid.RowDefinitions[1].Height = new GridLength(100);
                    }
                }
            
            }
            catch (Exception ex)
            {
            }
        }

        private void preBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Jumps to the first page of the previous group of five. rem is the current group,
                // and offset becomes (rem * 5 - 5) * 10, so page index 12 (group 2) goes to offset
                // 50, page index 5. The arrow is only enabled from page index 5 on, so rem is at
                // least 1 here, and newSetLimit is overwritten after the load.
                if (imgPreBackData.Opacity == 1)
                {
                    int totalPageCount = totalRecords / limit;
                    if (totalRecords % limit != 0)
                    {
                        totalPageCount++;
                    }
                    int rem = (offset / 10) / 5;
                    if (rem > 0)
                    {
                        newSetLimit = (rem * 5 - 5) - limit;
                        offset = (rem * 5 - 5) * 10;
                    }
                    GetClaimList(tabIndex);
                }
            }
            catch (Exception exception)
            {
            }
        }

        private void preNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Jumps to the first page of the next group, but only while pages exist beyond
                // that group's start. With 12 pages, page index 2 (group 0) moves to offset 50,
                // while page index 10 (group 2, 12 > 15 fails) keeps its offset and just reloads.
                if (imgPreNextData.Opacity == 1)
                {
                    int totalPageCount = totalRecords / limit;
                    if (totalRecords % limit != 0)
                    {
                        totalPageCount++;
                    }
                    int rem = (offset / 10) / 5;
                    if (totalPageCount > rem * 5 + 5)
                    {
                        newSetLimit = (rem * 5 + 5) - limit;
                        offset = (rem * 5 + 5) * 10;
                    }
                    GetClaimList(tabIndex);
                }
                }
                catch (Exception exception)
            {
            }
        }

        private void showPaginationPages()
        {
            // Redraws the five numbered page links. All are hidden and greyed first, then up to
            // five slots are filled from the current group's first page index. Each slot shows a
            // one-based page number and keeps its zero-based index in the hyperlink Tag for
            // goToPage_Click. A slot becomes visible only if its page exists, and is set black and
            // semibold when it is the current page.
            try
            {
                var converter = new BrushConverter();

                // Black marks the current page and the grey brush all other page numbers.
                var brush1 = (Brush)converter.ConvertFromString("#000000");

                var brush2 = (Brush)converter.ConvertFromString("#b0bccc");
                spOne.Visibility = Visibility.Collapsed;
                spTwo.Visibility = Visibility.Collapsed;
                spThree.Visibility = Visibility.Collapsed;
                spFour.Visibility = Visibility.Collapsed;
                spFive.Visibility = Visibility.Collapsed;
                lblFive.Foreground = brush2;
                lblFive.FontWeight = FontWeights.Normal;
                lblFour.Foreground = brush2;
                lblFour.FontWeight = FontWeights.Normal;
                lblThree.Foreground = brush2;
                lblThree.FontWeight = FontWeights.Normal;
                lblTwo.Foreground = brush2;
                lblTwo.FontWeight = FontWeights.Normal;
                lblOne.Foreground = brush2;
                lblOne.FontWeight = FontWeights.Normal;
                int startValue = 0, loopLimit = 5;
                // lastRecordNumber is the page count, computed the same way as in
                // paginationButtonStatus.
                int lastRecordNumber = totalRecords / limit;
                if (totalRecords % limit != 0)
                {
                    lastRecordNumber++;
                }
                int currentPageNumber = _currentPage;
                int remainingCount = lastRecordNumber - currentPageNumber;

                // From page index 5 on, startValue is the first index of the current group. Offset
                // 70 gives page 7, group 1, startValue 5, so the links read 6 to 10 with Tags 5 to
                // 9. The quotient is already an integer, so Math.Ceiling changes nothing.
                if (offset / 10 > 4)
                {
                    double quot = (offset / 10) / 5;
                    startValue = Convert.ToInt32(Math.Ceiling(quot) * 5);
                }

                // The loop runs min(page count, 5) times while the page count exceeds the current
                // page index, and not at all otherwise, so with no records every link stays
                // hidden.
                if (lastRecordNumber > currentPageNumber)
                {
                    loopLimit = lastRecordNumber;
                    if (loopLimit > 5)
                    {
                        loopLimit = 5;
                    }
                }
                else
                {
                    loopLimit = -1;
                }
                
                // For example, 12 pages at page index 10 give startValue 10 and five iterations,
                // but only the first two slots (pages 11 and 12) pass their page-exists checks and
                // become visible.
                for (int i = 0; i < loopLimit; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (currentPageNumber == startValue)
                            {
                                lblOne.Foreground = brush1;
                                lblOne.FontWeight = FontWeights.SemiBold;
                            }
                            if (lastRecordNumber >= (startValue + 1))
                            {
                                spOne.Visibility = Visibility.Visible;
                            }
                            lblOne.Content = Convert.ToString(startValue + 1);
                            hypOne.Tag = startValue;
                            break;

                        case 1:
                            if (lastRecordNumber >= (startValue + 2))
                            {

                                spTwo.Visibility = Visibility.Visible;
                            }
                            lblTwo.Content = Convert.ToString(startValue + 2);
                            if (currentPageNumber == startValue + 1)
                            {
                                lblTwo.Foreground = brush1;
                                lblTwo.FontWeight = FontWeights.SemiBold;
                            }
                            hypTwo.Tag = startValue + 1;
                            break;

                        case 2:
                            if (lastRecordNumber >= (startValue + 3))
                            {
                                spThree.Visibility = Visibility.Visible;
                            }
                            lblThree.Content = Convert.ToString(startValue + 3);
                            if (currentPageNumber == startValue + 2)
                            {
                                lblThree.Foreground = brush1;
                                lblThree.FontWeight = FontWeights.SemiBold;
                            }
                            hypThree.Tag = startValue + 2;
                            break;

                        case 3:
                            if (lastRecordNumber >= (startValue + 4))
                            {
                                spFour.Visibility = Visibility.Visible;
                            }
                            lblFour.Content = Convert.ToString(startValue + 4);
                            if (currentPageNumber == startValue + 3)
                            {
                                lblFour.Foreground = brush1;
                                lblFour.FontWeight = FontWeights.SemiBold;
                            }
                            hypFour.Tag = startValue + 3;
                            break;

                        case 4:
                            if (lastRecordNumber >= (startValue + 5))
                            {
                                spFive.Visibility = Visibility.Visible;
                            }
                            lblFive.Content = Convert.ToString(startValue + 5);
                            if (currentPageNumber == startValue + 4)
                            {
                                lblFive.Foreground = brush1;
                                lblFive.FontWeight = FontWeights.SemiBold;
                            }
                            hypFive.Tag = startValue + 4;
                            break;
                    }

                }
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// Click event to go to required page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void goToPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Tag holds a zero-based page index from showPaginationPages, so Tag 5 sets
                // offset 50 and loads rows 51 to 60. The newSetLimit set here is replaced by
                // paginationButtonStatus after the load.
                int pageNo = Convert.ToInt32(((Hyperlink)sender).Tag);
                newSetLimit = (pageNo - 1) + limit;
                offset = pageNo * 10;
                GetClaimList(tabIndex);
            }
            catch (Exception exception)
            {
            }
        }
        #endregion
    }
}
