/*
 * A WPF page that shows formulary drugs one page at a time, filtered by search text and by an
 * insurance company picked in a combo box, and exports the visible rows to a tab-separated file.
 * The shared state is _offset, the zero-based page index; _limit, the page size; _filterId; and
 * the search box text. Every navigation handler (arrows, five-page jumps, numbered links, search,
 * filter change) adjusts _offset and calls GetMedicineData. That method fetches and binds the
 * rows, then refreshes the arrow opacities in paginationButtonStatus and the numbered links in
 * showPaginationPages. The arrow handlers treat opacity 1 as enabled, so those two refresh steps
 * decide which clicks take effect.
 */
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.DrugsFormulary;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using SelsaVel.Views.LowResolution.Home;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace SelsaVel.Views.LowResolution.Home.DrugFormulary
{
    /// <summary>
    /// Interaction logic for DrugFormularyList.xaml
    /// </summary>
    public partial class DrugFormularyList : Page
    {
        /// <summary>
        /// _currentPage is set to _offset after each fetch and is compared with the link tags in
        /// showPaginationPages. _totalRecords keeps the count from the last response and feeds
        /// every total-page calculation.
        /// </summary>
        int _minPage = 0, _maxPage = 100, _currentPage = 1, _totalRecords = 0;
        string _search = string.Empty;
        /// <summary>
        /// _newSetLimit is the zero-based index of the first row on the current page;
        /// paginationButtonStatus recomputes it as _offset * _limit on each fetch. _limit is the
        /// page size used in all page arithmetic.
        /// </summary>
        int _offset = 0, _newSetLimit = 0, _limit = 10;
        DrugFormularyService _drugFormularyService = new DrugFormularyService();
        /// <summary>
        /// Items source of the insurance combo; the combo's SelectedIndex is used as an index into
        /// this list, so the two must stay aligned.
        /// </summary>
        List<InsuranceComapny> _insuranceList = new List<InsuranceComapny>();
        ClaimService _claimService = new ClaimService();
        /// <summary>
        /// Insurance company id sent with each request; 0 matches the "All" entry that
        /// BindInsuranceCompanies appends.
        /// </summary>
        int _filterId = 0;
        /// <summary>
        /// Debounces typing in the search box; its Idled event reloads from the first page.
        /// </summary>
        TypeAssistant _searchAssistant;
        /// <summary>
        /// btnSearch_Click compares tbSearchIcon.Source with this exact instance, so the clear
        /// state is only recognized when this field itself was assigned.
        /// </summary>
        BitmapImage _bitMapclearSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_clear_search@3x.png"));
        BitmapImage _bitMapSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_search@3x.png"));
        /// <summary>
        /// The open icon doubles as the "filter panel hidden" state flag in
        /// btnShowHideFilter_Click.
        /// </summary>
        BitmapImage _bitMapOpenFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-down@2x.png"));
        BitmapImage _bitMapCloseFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-downUp@2x.png"));
        /// <summary>
        /// Holds the list from the last response, the same list that is bound to listDrugs.
        /// </summary>
        private List<Drugs> drugListData;
        public DrugFormularyList()
        {
            // GetMedicineData is started without being awaited and the insurance binding is async
            // void, so both fetches run concurrently once the constructor returns.
            this.InitializeComponent();
            this.BindInsuranceCompanies();
            GetMedicineData();
            _searchAssistant = new TypeAssistant(500);
            _searchAssistant.Idled += _searchAssistant_Idled;
            tbSearchIcon.Source = _bitMapSearchIcon;
            imgShowHideFilter.Source = _bitMapOpenFilterIcon;
            // Hidden after the insurance binding has run, so the default "All" selection does not
            // show the red dot as if a filter were active.
            imgRedDot.Visibility = Visibility.Hidden;
            // Starts with the filter row collapsed, matching the open icon set above;
            // btnShowHideFilter_Click toggles this height between 0 and 100.
            mainGrid.RowDefinitions[1].Height = new GridLength(0);
        }
        #region Updating Column size when resized
        /// <summary>
        /// Resizes the drug grid columns only when the width changes. On a primary screen wider
        /// than 1500 px, columns 1 to 6 take fixed shares of the remaining width. Otherwise every
        /// column except 7 gets a fixed pixel width.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.NewSize.Width != e.PreviousSize.Width)
                {
                    var screenResolutionWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
                    var screenResolutionHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
                    // The test uses the primary screen width, not the window width, so the same
                    // window can take either branch depending on the monitor.
                    if (screenResolutionWidth > 1500)
                    {
                        var mainDG = (GridView)listDrugs.View;
                        int len = mainDG.Columns.Count();
                        double wd = e.NewSize.Width;
                        double width = e.NewSize.Width;
                        // Reserves 270 px, or 320 px when the page is 1000 px or narrower, for the
                        // columns left at their own width. Example: a new width of 1270 gives wd
                        // 1000, so columns 1 and 2 get 111.1, columns 3 and 5 get 142.9, and
                        // columns 4 and 6 get 166.7, about 841 px in total.
                        if (wd > 1000)
                        {
                            wd = e.NewSize.Width - 270;
                            width = e.NewSize.Width - 270;
                        }
                        else
                        {
                            wd = e.NewSize.Width - 320;
                            width = e.NewSize.Width - 320;
                        }
                        mainDG.Columns[1].Width = wd / 9;
                        mainDG.Columns[2].Width = wd / 9;
                        mainDG.Columns[3].Width = wd / 7;
                        mainDG.Columns[4].Width = wd / 6;
                        mainDG.Columns[5].Width = wd / 7;
                        mainDG.Columns[6].Width = wd / 6;
                    }
                    else
                    {
                        GridView view = (GridView)listDrugs.View;
                        view.Columns[0].Width = 80;
                        view.Columns[1].Width = 130;
                        view.Columns[2].Width = 140;
                        view.Columns[3].Width = 140;
                        view.Columns[4].Width = 130;
                        view.Columns[5].Width = 120;
                        view.Columns[6].Width = 100;
                        view.Columns[8].Width = 90;
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region Scroll Event
        /// <summary>
        /// Registers with handledEventsToo set to true, so wheel events the ListView marks as
        /// handled still reach MyMouseWheelH.
        /// </summary>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listDrugs.AddHandler(MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Scrolls the outer ServerScroll by the raw wheel delta instead of letting the inner list
        /// consume it. A delta of +120 (wheel forward) lowers the vertical offset by 120 and
        /// scrolls up.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs eargs = (MouseWheelEventArgs)e;
            var nDelta = eargs.Delta;
            var myOffset = ServerScroll.VerticalOffset;
            ServerScroll.ScrollToVerticalOffset(myOffset - nDelta);
        }
        #endregion
        #region GetMedicine 
        /// <summary>
        /// Builds the request from the current page index, page size, search text and insurance
        /// filter, then awaits the service. It replaces empty text fields with "N/A", binds the
        /// list and records the page and total count. Last, it refreshes the arrows, the no-data
        /// panel and the numbered links, in that order.
        /// </summary>
        public async Task GetMedicineData()
        {
            try
            {
                ReqDrugFormularyModel req = new ReqDrugFormularyModel();
                ResDrugFormularyModel res = new ResDrugFormularyModel();
                req.limit = _limit;
                req.offset = _offset;
                // Reads the text box directly, so a one- or two-character search that did not
                // trigger a reload is still applied by the next paging or filter fetch.
                req.search = txtSearch.Text;
                req.filterInsuranceCompanyId = _filterId;
                res = await _drugFormularyService.GetFormularyDrugs(req);
                var listDrugsItem = res.list;
                // A null response or list throws here and ends in the empty catch, which leaves
                // the previous page on screen.
                for (int i = 0; i < listDrugsItem.Count; i++)
                {
                    // Only exact empty strings become "N/A"; null values fail the comparison and
                    // stay null. The export writes these substituted values.
                    listDrugsItem[i].quantity_measuring = listDrugsItem[i].quantity_measuring == "" ? "N/A" : listDrugsItem[i].quantity_measuring;
                    listDrugsItem[i].manufacturer_company = listDrugsItem[i].manufacturer_company == "" ? "N/A" : listDrugsItem[i].manufacturer_company;
                    listDrugsItem[i].local_agent = listDrugsItem[i].local_agent == "" ? "N/A" : listDrugsItem[i].local_agent;
                    listDrugsItem[i].dosage_units = listDrugsItem[i].dosage_units == "" ? "N/A" : listDrugsItem[i].dosage_units;
                    listDrugsItem[i].pharmacy_price = listDrugsItem[i].pharmacy_price == "" ? "N/A" : listDrugsItem[i].pharmacy_price;
                    listDrugsItem[i].brand_name = listDrugsItem[i].brand_name == "" ? "N/A" : listDrugsItem[i].brand_name;
                }
                listDrugs.ItemsSource = listDrugsItem;
                var lst = res.list;
                drugListData = lst;
                // _currentPage takes the page index, not a row offset, so it lines up with the
                // hyperlink tags built in showPaginationPages.
                _currentPage = _offset;
                _totalRecords = res.count;
                // Must run before showPaginationPages only for the arrows; both read _offset and
                // _totalRecords, which are already updated at this point.
                paginationButtonStatus(res.count, res.list.Count);
                if (res != null && res.list != null && res.list.Count > 0)
                {
                    stackPanelNoData.Visibility = Visibility.Hidden;

                }
                else
                {
                    stackPanelNoData.Visibility = Visibility.Visible;
                }
                showPaginationPages();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        //Pagnation
        #region Pagination Button
        private void NextHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opacity 1 is the enabled state set by paginationButtonStatus; at 0.2 the click
                // is ignored. Moves one page forward.
                if (imgNextData.Opacity == 1)
                {
                    _newSetLimit = _offset + _limit;
                    _offset = _offset + 1;
                    GetMedicineData();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void PreHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Enabled only when _newSetLimit is nonzero, that is, when not on the first page,
                // so _offset does not go below 0 through this path.
                if (imgPreData.Opacity == 1)
                {
                    _newSetLimit = _offset - _limit;
                    _offset = _offset - 1;
                    GetMedicineData();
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
                if (imgPreBackData.Opacity == 1)
                {
                    // Rounds the total page count up. Example: 35 records at 10 per page gives 3
                    // pages plus a remainder, so 4.
                    int totalPages = _totalRecords / _limit;
                    if (_totalRecords % _limit != 0)
                    {
                        totalPages = totalPages + 1;
                    }
                    // Jumps to the first page of the previous block of five. Example: _offset 7
                    // gives q 1 and a new _offset of 0. With q 0 the page stays the same but is
                    // still refetched.
                    int q = _offset / 5;
                    if (q > 0)
                    {
                        _newSetLimit = (q * 5) - 5 - _limit;
                        _offset = (q * 5) - 5;
                    }
                    GetMedicineData();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void preNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgPreNextData.Opacity == 1)
                {
                    int totalPages = _totalRecords / _limit;
                    if (_totalRecords % _limit != 0)
                    {
                        totalPages = totalPages + 1;
                    }
                    // Jumps to the first page of the next block of five, but only if that page
                    // exists. Example: _offset 7 and 104 records give 11 pages, and 11 > 10, so
                    // _offset becomes 10. Otherwise the current page is refetched.
                    int q = _offset / 5;
                    if (totalPages > ((q * 5) + 5))
                    {
                        _newSetLimit = ((q * 5) + 5) - _limit;
                        _offset = (q * 5) + 5;
                    }
                    GetMedicineData();
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion Pagination Button
        #region Search in list
        private async void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            showSearchIcon();
            // Three or more characters go through the debouncer. An emptied box reloads page 0 at
            // once. One or two characters trigger no reload.
            if (txtSearch.Text.Length > 2)
            {
                _searchAssistant.TextChanged();
            }
            else if (txtSearch.Text.Length == 0)
            {
                _offset = 0;
                GetMedicineData();
            }
        }
        /// <summary>
        /// Shows the clear icon whenever the box has text; btnSearch_Click relies on this swap to
        /// know whether clearing is possible.
        /// </summary>
        private void showSearchIcon()
        {
            try
            {
                if (txtSearch.Text.Length > 0)
                {
                    tbSearchIcon.Source = _bitMapclearSearchIcon;
                }
                else
                    tbSearchIcon.Source = _bitMapSearchIcon;
            }
            catch (Exception ex)
            {
            }
        }
        private void _searchAssistant_Idled(object sender, EventArgs e)
        {
            // The reload runs on the page's dispatcher, because GetMedicineData reads txtSearch
            // and sets control properties that need the UI thread.
            base.Dispatcher.Invoke(() =>
            {
                _offset = 0;
                GetMedicineData();
            });
        }
        #region Pagination
        /// <summary>
        /// Writes the "Showing a - b of n" label and sets each arrow's opacity to 1 (enabled) or
        /// 0.2 (disabled). Example: _offset 2, 10 rows and a count of 35 give "Showing 21 - 30 of
        /// 35"; previous is enabled and next is enabled because 35 &gt; 30. An empty result on page
        /// 0 reads "Showing 1 - 0 of 0".
        /// </summary>
        private void paginationButtonStatus(int totalCount, int currentListCount)
        {
            try
            {
                _newSetLimit = (_offset) * _limit;
                lblPagination.Content = "Showing " + Convert.ToString(_newSetLimit + 1) + " - " + Convert.ToString(_newSetLimit + currentListCount) + " of " + Convert.ToString(totalCount);
                if (_newSetLimit == 0)
                {
                    imgPreData.Opacity = 0.2;
                }
                else
                {
                    imgPreData.Opacity = 1;
                }
                if (totalCount > (_newSetLimit + _limit))
                {
                    imgNextData.Opacity = 1;
                }
                else
                {
                    imgNextData.Opacity = 0.2;
                }
                // The back-five arrow is enabled only outside the first block, page indexes 0 to
                // 4.
                if (_offset > 4)
                {
                    imgPreBackData.Opacity = 1;
                }
                else
                {
                    imgPreBackData.Opacity = 0.2;
                }
                int totalPages = _totalRecords / _limit;
                if (_totalRecords % _limit != 0)
                {
                    totalPages = totalPages + 1;
                }
                // Uses the same test as preNext_Click, so the arrow is lit exactly when that click
                // would move.
                int q = _offset / 5;
                if (totalPages > ((q * 5) + 5))
                {
                    imgPreNextData.Opacity = 1;
                }
                else
                {
                    imgPreNextData.Opacity = 0.2;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion Pagination
        #endregion
        #region Filter
        #region Bind Insurance Company
        /// <summary>
        /// Fills the insurance combo from the cached global list when it has entries, otherwise
        /// from the claim service using the public token. In both paths it appends an "All" entry
        /// with id 0 if none exists and selects the last entry.
        /// </summary>
        public async void BindInsuranceCompanies()
        {
            try
            {
                if (Globals._globalInsuranceList.Count > 0)
                {
                    _insuranceList = Globals._globalInsuranceList;
                    // The id 0 check keeps a second "All" entry from being added when the list
                    // already holds one.
                    var index = _insuranceList.FindIndex(f => f.id == 0);
                    if (index == -1)
                    {
                        InsuranceComapny item = new InsuranceComapny();
                        item.id = 0;
                        item.name = "All";
                        _insuranceList.Add(item);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    // Selects the last entry, which is the "All" entry when it was just appended;
                    // this selection change also starts a filtered fetch.
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                }
                else
                {
                    reqInsuranceList req = new reqInsuranceList();
                    req.token = Globals._publicToken;
                    var _insuranceResList = await _claimService.GetInsuranceList(req);
                    //Selected Insurance Name
                    if (_insuranceResList.body != null)
                        _insuranceList = _insuranceResList.body;
                    var index = _insuranceList.FindIndex(f => f.id == 0);
                    if (index == -1)
                    {
                        InsuranceComapny item = new InsuranceComapny();
                        item.id = 0;
                        item.name = "All";
                        _insuranceList.Add(item);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                }

            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region Filter Selection Changed 
        /// <summary>
        /// Maps the selected index back into _insuranceList to get the company id. A SelectedIndex
        /// of -1 throws and is swallowed. It resets to the first page and shows the red dot to mark
        /// a filter as set.
        /// </summary>
        private void cmbInsuranceCompany_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string id = Convert.ToString(_insuranceList[cmbInsuranceCompany.SelectedIndex].id);
                _filterId = Convert.ToInt32(id);
                _offset = 0;
                imgRedDot.Visibility = Visibility.Visible;
                GetMedicineData();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion Filter Selection Changed
        #region Clear Search
        /// <summary>
        /// Acts only while the clear icon is shown. Emptying the text raises TextChanged, which
        /// reloads page 0, and the debouncer call adds one more reload once it idles.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (tbSearchIcon.Source == _bitMapclearSearchIcon)
            {
                txtSearch.Text = string.Empty;
                _searchAssistant.TextChanged();
            }
        }
        #endregion
        /// <summary>
        /// Uses the icon as the panel state: if the open icon is not showing, the panel is visible
        /// and gets hidden with its row collapsed; otherwise the panel is shown in a 100 px row.
        /// </summary>
        private void btnShowHideFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgShowHideFilter.Source != _bitMapOpenFilterIcon)
                {
                    imgShowHideFilter.Source = _bitMapOpenFilterIcon;
                    gridPanelFilter.Visibility = Visibility.Hidden;
                    mainGrid.RowDefinitions[1].Height = new GridLength(0);

                }
                else
                {
                    imgShowHideFilter.Source = _bitMapCloseFilterIcon;
                    gridPanelFilter.Visibility = Visibility.Visible;
                    mainGrid.RowDefinitions[1].Height = new GridLength(100);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion Filter

        /// <summary>
        /// Selects the last insurance entry, then hides the dot. The order matters, because the
        /// selection change handler sets the dot visible and this line must come after it.
        /// </summary>
        private void btnClearFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                imgRedDot.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Resets the five numbered links to hidden and unhighlighted, then labels them for the
        /// block of five pages that holds _offset. Each link's visibility depends on whether that
        /// page exists, and the current page is highlighted. Each link's Tag holds its zero-based
        /// page index, which goToPage_Click reads.
        /// </summary>
        private void showPaginationPages()
        {
            try
            {
                BrushConverter bc = new BrushConverter();
                Brush colorOn = (Brush)bc.ConvertFrom("#000000");
                Brush colorOff = (Brush)bc.ConvertFrom("#b0bccc");
                spOne.Visibility = Visibility.Hidden;
                spTwo.Visibility = Visibility.Hidden;
                spThree.Visibility = Visibility.Hidden;
                spFour.Visibility = Visibility.Hidden;
                spFive.Visibility = Visibility.Hidden;
                lblFive.Foreground = colorOff;
                lblFive.FontWeight = FontWeights.Normal;
                lblFour.Foreground = colorOff;
                lblFour.FontWeight = FontWeights.Normal;
                lblThree.Foreground = colorOff;
                lblThree.FontWeight = FontWeights.Normal;
                lblTwo.Foreground = colorOff;
                lblTwo.FontWeight = FontWeights.Normal;
                lblOne.Foreground = colorOff;
                lblOne.FontWeight = FontWeights.Normal;
                int minNumber = 0,
                    maxPage = 5;
                int totalPages = _totalRecords / _limit;
                if (_totalRecords % _limit != 0)
                {
                    totalPages = totalPages + 1;
                }
                int currentPage = _currentPage;
                if (_offset > 4)
                {
                    // _offset / 5 is an integer division done before the conversion to double, so
                    // Math.Ceiling leaves it unchanged. Example: _offset 7 gives 1, so minNumber
                    // is 5, and the links read 6 to 10 with tags 5 to 9.
                    double num = _offset / 5;
                    minNumber = Convert.ToInt32((Math.Ceiling(num)) * 5);
                }
                // With no records, totalPages is 0 and not greater than page 0, so maxPage is -1
                // and the loop shows no links. Otherwise the loop runs at most five times.
                if (totalPages > currentPage)
                {
                    maxPage = totalPages;
                    if (maxPage > 5)
                    {
                        maxPage = 5;
                    }
                }
                else
                {
                    maxPage = -1;
                }
                for (var i = 0; i < maxPage; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (currentPage == minNumber)
                            {
                                lblOne.Foreground = colorOn;
                                lblOne.FontWeight = FontWeights.SemiBold;
                            }
                            // A link is shown only when its page is within the total. Example: 11
                            // pages and minNumber 10 show only link one, labelled 11.
                            if (totalPages >= minNumber + 1)
                            {
                                spOne.Visibility = Visibility.Visible;
                            }
                            lblOne.Content = Convert.ToString(minNumber + 1);
                            hypOne.Tag = minNumber;
                            break;
                        case 1:
                            if (totalPages >= minNumber + 2)
                            {
                                spTwo.Visibility = Visibility.Visible;
                            }
                            lblTwo.Content = Convert.ToString(minNumber + 2);
                            if (currentPage == minNumber + 1)
                            {
                                lblTwo.Foreground = colorOn;
                                lblTwo.FontWeight = FontWeights.SemiBold;
                            }
                            hypTwo.Tag = minNumber + 1;
                            break;
                        case 2:
                            if (totalPages >= minNumber + 3)
                            {
                                spThree.Visibility = Visibility.Visible;
                            }
                            lblThree.Content = Convert.ToString(minNumber + 3);
                            if (currentPage == minNumber + 2)
                            {
                                lblThree.Foreground = colorOn;
                                lblThree.FontWeight = FontWeights.SemiBold;
                            }
                            hypThree.Tag = minNumber + 2;
                            break;
                        case 3:
                            if (totalPages >= minNumber + 4)
                            {
                                spFour.Visibility = Visibility.Visible;
                            }
                            lblFour.Content = Convert.ToString(minNumber + 4);
                            if (currentPage == minNumber + 3)
                            {
                                lblFour.Foreground = colorOn;
                                lblFour.FontWeight = FontWeights.SemiBold;
                            }
                            hypFour.Tag = minNumber + 3;
                            break;
                        case 4:
                            if (totalPages >= minNumber + 5)
                            {
                                spFive.Visibility = Visibility.Visible;
                            }
                            lblFive.Content = Convert.ToString(minNumber + 5);
                            if (currentPage == minNumber + 4)
                            {
                                lblFive.Foreground = colorOn;
                                lblFive.FontWeight = FontWeights.SemiBold;
                            }
                            hypFive.Tag = minNumber + 4;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Reads the zero-based page index that showPaginationPages stored in the clicked link's
        /// Tag and loads that page.
        /// </summary>
        private void goToPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var z = Convert.ToInt32((((Hyperlink)sender).Tag));
                _newSetLimit = (z - 1) + _limit;
                _offset = z;
                GetMedicineData();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Writes the column headers and then the rows currently bound to listDrugs, which is only
        /// the visible page, as tab-separated lines to a file named with an .xls extension.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = "Document"; // Default file name
            dlg.DefaultExt = ".xls"; // Default file extension
            dlg.Filter = "Text documents (.xls)|*.xls"; // Filter files by extension
            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            if (result == true)
            {
                // Save document
                string filename = dlg.FileName;
                System.IO.StreamWriter strmWriter = new System.IO.StreamWriter(filename, false);
                strmWriter.AutoFlush = true;
                var mainDG = (GridView)listDrugs.View;             
                //headers
                foreach (var columnheader in mainDG.Columns.Select(cs => cs.Header).ToList())
                {
                    TextBlock txtElement = columnheader as TextBlock;
                    var header = txtElement.Text;
                    strmWriter.Write(header + "\t");
                }
                strmWriter.Write("\n");         
               
                foreach (var column in listDrugs.Items)
                {
                    // Writes nine fields per row in a fixed order, independent of the column
                    // order; fields already replaced with "N/A" during the fetch are written as
                    // "N/A".
                    Drugs item = column as Drugs;
                    strmWriter.Write(item.drug_id + "\t" + item.brand_name + "\t" + item.name + "\t" + item.dosage_units + "\t" + item.insurance_company_name + "\t" + item.manufacturer_company + "\t" + item.local_agent + "\t"+item.pharmacy_price+ "\t"+item.quantity_measuring +"\n");
                }
                strmWriter.Close();
            }
        }
    }
}
