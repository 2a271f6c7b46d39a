/*
 * Shows one page of formulary drugs from DrugFormularyService in a list view and lets the user
 * search, filter by insurance company, page through results and export the current page. Every
 * reload goes through GetMedicineData, which builds a request from the shared paging state
 * (_offset, _limit), the search box text and _filterId, binds the result, and then refreshes the
 * pager through paginationButtonStatus and showPaginationPages. Navigation handlers only change
 * _offset and call GetMedicineData again. Pager buttons use their image opacity as an enabled
 * flag: paginationButtonStatus sets it, and the click handlers act only when it equals 1.
 */
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.DrugsFormulary;
using SelsaVel.SqlLiteDB;
using SelsaVel.Sevices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using static System.Net.WebRequestMethods;
using FontAwesome.WPF;
using Microsoft.Win32;
using System.IO;

namespace SelsaVel.Views.MediumResolution.Home.DrugFormulary
{
    /// <summary>
    /// Interaction logic for DrugFormularyList.xaml
    /// </summary>
    public partial class DrugFormularyList : Page
    {
        private int _minPage = 0;
        private int _maxPage = 100;
        private int _currentPage = 1;
        private int _totalRecords = 0;
        private string _search = string.Empty;
        /// <summary>
        /// Despite its name, this is a zero-based page index, not a record offset: Next adds 1, and
        /// paginationButtonStatus multiplies it by _limit to get the first record shown.
        /// </summary>
        private int _offset = 0;
        private int _newSetLimit = 0;
        /// <summary>
        /// Page size. Every page-count calculation in this class divides _totalRecords by this
        /// value, so it must stay above zero.
        /// </summary>
        private int _limit = 10;
        private List<InsuranceComapny> _insuranceList = new List<InsuranceComapny>();
        private DrugFormularyService _drugFormularyService = new DrugFormularyService();
        private ClaimService _claimService = new ClaimService();
        /// <summary>
        /// Insurance company id sent as the filter. 0 is the id of the "All" entry that
        /// BindInsuranceCompanies adds.
        /// </summary>
        private int _filterId = 0;
        /// <summary>
        /// Holds the same list instance that is bound to listDrugs, including the "N/A"
        /// replacements.
        /// </summary>
        List<Drugs> drugListData;
        TypeAssistant _searchAssistant;
        /// <summary>
        /// These four bitmaps are created once per page. The handlers compare Image.Source with
        /// them by reference to tell which state a toggle is in, so the Source values must be
        /// assigned from these fields and never rebuilt.
        /// </summary>
        BitmapImage _bitMapclearSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_clear_search@3x.png"));
        BitmapImage _bitMapSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_search@3x.png"));
        BitmapImage _bitMapOpenFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-down@2x.png"));
        BitmapImage _bitMapCloseFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-downUp@2x.png"));
        public DrugFormularyList()
        {
            // InitializeComponent must run first because GetMedicineData reads txtSearch.Text and
            // the binding methods write to named controls.
            InitializeComponent();
            BindInsuranceCompanies();
            GetMedicineData();
            _searchAssistant = new TypeAssistant(500);
            _searchAssistant.Idled += _searchAssistant_Idled;
            tbSearchIcon.Source = _bitMapSearchIcon;
            imgShowHideFilter.Source = _bitMapOpenFilterIcon;
            imgRedDot.Visibility = Visibility.Hidden;
            // Row 1 holds the filter panel. It starts collapsed, matching the "open" icon set
            // above, and btnShowHideFilter_Click toggles it.
            mainGrid.RowDefinitions[1].Height = new GridLength(0);
        }
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Only width changes resize columns, so a height-only resize does nothing.
                if (e.NewSize.Width != e.PreviousSize.Width)
                {
                    double width = SystemParameters.PrimaryScreenWidth;
                    double height = SystemParameters.PrimaryScreenHeight;
                    // On screens wider than 1500 pixels, columns 1 to 6 scale with the page width
                    // and column 0 keeps its current width. On smaller screens all seven columns
                    // get fixed widths.
                    if (width > 1500)
                    {
                        double newWidth = e.NewSize.Width;
                        double oldWidth = e.NewSize.Width;
                        // The amount subtracted depends on the page width. For example, a page
                        // width of 1270 gives newWidth 1000, so column 1 = 135, column 2 = 125,
                        // columns 3 and 5 are about 142.9, and columns 4 and 6 are about 166.7.
                        if (newWidth > 1000)
                        {
                            newWidth = e.NewSize.Width - 270;
                            oldWidth = e.NewSize.Width - 270;
                        }
                        else
                        {
                            newWidth = e.NewSize.Width - 320;
                            oldWidth = e.NewSize.Width - 320;
                        }
                        GridView gv = this.listDrugs.View as GridView;
                        int count = gv.Columns.Count();
                        gv.Columns[1].Width = newWidth / 8 + 10;
                        gv.Columns[2].Width = newWidth / 8;
                        gv.Columns[3].Width = newWidth / 7;
                        gv.Columns[4].Width = newWidth / 6;
                        gv.Columns[5].Width = newWidth / 7;
                        gv.Columns[6].Width = newWidth / 6;
                    }
                    else
                    {
                        GridView gv = this.listDrugs.View as GridView;
                        gv.Columns[0].Width = 80;
                        gv.Columns[1].Width = 130;
                        gv.Columns[2].Width = 160;
                        gv.Columns[3].Width = 140;
                        gv.Columns[4].Width = 130;
                        gv.Columns[5].Width = 120;
                        gv.Columns[6].Width = 100;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true for handledEventsToo lets wheel events that the ListView has already
            // marked handled still reach MyMouseWheelH, so scrolling over the list moves the outer
            // ServerScroll viewer.
            listDrugs.AddHandler(MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }

        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            var eventArg = (MouseWheelEventArgs)e;
            var EventValue = eventArg.Delta;
            var currentScrollValue = ServerScroll.VerticalOffset;
            // Delta is positive when the wheel rolls up, so subtracting it scrolls up. One notch
            // of +120 lowers the offset by 120.
            double jValue = currentScrollValue - EventValue;
            ServerScroll.ScrollToVerticalOffset(jValue);
        }

        public async Task GetMedicineData()
        {
            try
            {
                ReqDrugFormularyModel req = new ReqDrugFormularyModel();
                ResDrugFormularyModel res = new ResDrugFormularyModel();
                req.limit = _limit;
                req.offset = _offset;
                // The search text is read directly from the box, so a reload triggered by paging
                // keeps the current search.
                req.search = txtSearch.Text;
                req.filterInsuranceCompanyId = _filterId;
                res = await _drugFormularyService.GetFormularyDrugs(req);
                var listDrugsItem = res.list;
                // Empty strings in these six display fields become "N/A" before binding. Null
                // values are not equal to "" and are left unchanged.
                for (int i = 0; i < listDrugsItem.Count; i++)
                {
                    listDrugsItem[i].quantity_measuring = listDrugsItem[i].quantity_measuring == "" ? "N/A" : listDrugsItem[i].quantity_measuring;
                    listDrugsItem[i].manufacturer_company = listDrugsItem[i].manufacturer_company == "" ? "N/A" : listDrugsItem[i].manufacturer_company;
                    listDrugsItem[i].local_agent = listDrugsItem[i].local_agent == "" ? "N/A" : listDrugsItem[i].local_agent;
                    listDrugsItem[i].dosage_units = listDrugsItem[i].dosage_units == "" ? "N/A" : listDrugsItem[i].dosage_units;
                    listDrugsItem[i].pharmacy_price = listDrugsItem[i].pharmacy_price == "" ? "N/A" : listDrugsItem[i].pharmacy_price;
                    listDrugsItem[i].brand_name = listDrugsItem[i].brand_name == "" ? "N/A" : listDrugsItem[i].brand_name;
                }
                listDrugs.ItemsSource = listDrugsItem;
                var lst = res.list;
                this.drugListData = lst;
                // _currentPage is set to the page index that was just loaded. showPaginationPages
                // uses it to highlight the matching page link, so these assignments must come
                // before the pager refresh calls.
                this._currentPage = _offset;
                this._totalRecords = res.count;
                // paginationButtonStatus reads res.list.Count, and the later null checks on res
                // and res.list come after that read. If an exception occurs anywhere in this
                // method, the catch block below swallows it and the view stays as it was.
                paginationButtonStatus(res.count, res.list.Count);
                if (res != null && res.list != null && res.list.Count != 0)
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
        private void NextHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgNextData.Opacity == 1)
                {
                    // paginationButtonStatus recomputes _newSetLimit from _offset during the
                    // reload, so the value set here is replaced.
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
                // The opacity of 1 set by paginationButtonStatus means an earlier page exists. At
                // page 0 the button is dimmed to 0.2 and clicks are ignored.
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
                    int totalPages = _totalRecords / _limit;
                    if (_totalRecords % _limit != 0)
                    {
                        totalPages = totalPages + 1;
                    }
                    // Jumps to the first page of the previous block of five. Offset 7 gives
                    // devide5 = 1 and a new offset of 0. Offset 12 gives devide5 = 2 and a new
                    // offset of 5. When devide5 is 0 the offset stays the same, but the page still
                    // reloads.
                    int devide5 = _offset / 5;
                    if (devide5 > 0)
                    {
                        _newSetLimit = (devide5 * 5) - 5 - _limit;
                        _offset = (devide5 * 5) - 5;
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
                    // Jumps to the first page of the next block of five, but only if such a page
                    // exists. With 12 pages, offset 3 moves to 5 and offset 7 moves to 10. With
                    // exactly 10 pages, offset 7 stays at 7 because 10 is not greater than 10.
                    int devide5 = _offset / 5;
                    if (totalPages > (devide5 * 5) + 5)
                    {
                        _newSetLimit = (devide5 * 5) + 5 - _limit;
                        _offset = (devide5 * 5) + 5;
                    }
                    GetMedicineData();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            showSearchIcon();
            // Searches only start once the box holds 3 or more characters, through
            // _searchAssistant, whose Idled event runs the reload. Emptying the box reloads the
            // unfiltered first page at once. Lengths 1 and 2 trigger no reload.
            if (txtSearch.Text.Length > 2)
            {
                _searchAssistant.TextChanged();
            }
            else if (txtSearch.Text.Length == 0)
            {
                _offset = 0;
                await GetMedicineData();
            }
        }
        private void showSearchIcon()
        {
            try
            {
                // Any text shows the clear icon. btnSearch_Click checks for that same bitmap
                // instance to decide whether a click should clear the box.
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
        private async void _searchAssistant_Idled(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the reload on the page's UI thread, which owns the controls
            // that GetMedicineData reads and writes. The offset is reset so that new search
            // results start at page 0.
            Dispatcher.Invoke(async () =>
            {
                _offset = 0;
                await GetMedicineData();
            });
        }
        private void paginationButtonStatus(int totalCount, int currentListCount)
        {
            try
            {
                // First zero-based record of the page. With _limit 10, _offset 2 and 10 items,
                // this gives 20, and the label reads "Showing 21 - 30 of 45".
                _newSetLimit = _offset * _limit;
                lblPagination.Content = "Showing " + Convert.ToString(_newSetLimit + 1) + " - " + Convert.ToString(_newSetLimit + currentListCount) + " of " + Convert.ToString(totalCount);
                if (_newSetLimit == 0)
                {
                    imgPreData.Opacity = 0.2;
                }
                else
                {
                    imgPreData.Opacity = 1;
                }
                // Next stays enabled only while records remain past this page. With 45 records,
                // page 4 shows 41–45, and 45 > 50 is false, so Next is dimmed.
                if (totalCount > _newSetLimit + _limit)
                {
                    imgNextData.Opacity = 1;
                }
                else
                {
                    imgNextData.Opacity = 0.2;
                }
                // Jumping back a block needs at least one full earlier block, which means page
                // index 5 or higher.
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
                int devide5 = _offset / 5;
                // Uses the same test as preNext_Click: enabled only when some page exists beyond
                // the current block of five.
                if (totalPages > (devide5 * 5) + 5)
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
        public async void BindInsuranceCompanies()
        {
            try
            {
                // Reuses the global cached list when it has entries. Assigning it here shares the
                // same instance, so the "All" entry added below also goes into
                // Globals._globalInsuranceList, and later visits find it through FindIndex instead
                // of adding a second one.
                if (Globals._globalInsuranceList.Count > 0)
                {
                    _insuranceList = Globals._globalInsuranceList;

                    // The "All" entry (id 0) is appended at most once. It goes at the end, so
                    // selecting index Count - 1 picks it when it was just added.
                    var index = _insuranceList.FindIndex(f => f.id == 0);
                    if (index == -1)
                    {
                        InsuranceComapny insuranceComapny = new InsuranceComapny();
                        insuranceComapny.id = 0;
                        insuranceComapny.name = "All";
                        _insuranceList.Add(insuranceComapny);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    // Setting SelectedIndex can raise the combo box's SelectionChanged event.
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;

                }
                else
                {
                    reqInsuranceList req = new reqInsuranceList();
                    req.token = Globals._publicToken;
                    respInsuranceList _insuranceResList = await _claimService.GetInsuranceList(req);
                    // If the response body is null, _insuranceList keeps its previous contents. On
                    // a first load that is the empty list from the field initializer, so only
                    // "All" is offered.
                    if (_insuranceResList.body != null)
                        _insuranceList = _insuranceResList.body;
                    var index = _insuranceList.FindIndex(f => f.id == 0);
                    if (index == -1)
                    {
                        InsuranceComapny insuranceComapny = new InsuranceComapny();
                        insuranceComapny.id = 0;
                        insuranceComapny.name = "All";
                        _insuranceList.Add(insuranceComapny);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void cmbInsuranceCompany_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The index works because _insuranceList is the ItemsSource, so the positions
                // match. If nothing is selected (index -1), the indexer throws and the catch block
                // ignores it.
                var defaultID = Convert.ToString(_insuranceList[cmbInsuranceCompany.SelectedIndex].id);
                _filterId = Convert.ToInt32(defaultID);
                _offset = 0;
                // The red dot is shown on every selection change, including a change to "All".
                // btnClearFilter_Click hides it again.
                imgRedDot.Visibility = Visibility.Visible;
                await GetMedicineData();
            }
            catch (Exception ex)
            {
            }
        }
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Clicks count only while the clear icon is showing. Emptying the box raises
            // txtSearch_TextChanged, which reloads page 0, and the assistant call then leads to
            // another reload through Idled.
            if (tbSearchIcon.Source == _bitMapclearSearchIcon)
            {
                txtSearch.Text = string.Empty;
                _searchAssistant.TextChanged();
            }
        }
        private void btnShowHideFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current icon instance records whether the panel is open. The row height (100
                // or 0) and the panel visibility are switched together with it.
                if (imgShowHideFilter.Source == _bitMapOpenFilterIcon)
                {
                    imgShowHideFilter.Source = _bitMapCloseFilterIcon;
                    gridPanelFilter.Visibility = System.Windows.Visibility.Visible;
                    mainGrid.RowDefinitions[1].Height = new GridLength(100);
                }
                else
                {
                    imgShowHideFilter.Source = _bitMapOpenFilterIcon;
                    gridPanelFilter.Visibility = System.Windows.Visibility.Hidden;
                    mainGrid.RowDefinitions[1].Height = new GridLength(0);
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void btnClearFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Count - 1 selects the last entry, which is "All" when BindInsuranceCompanies
                // appended it. The dot is hidden after the selection changes, so it stays hidden
                // even though the selection handler makes it visible.
                cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                imgRedDot.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
            }
        }

        private void showPaginationPages()
        {
            try
            {
                var bc = new BrushConverter();
                // The brush named foregroundBlue marks the current page link, and foregroundBlack
                // styles the others. All five links are hidden and reset first, and the loop then
                // shows only those that point to existing pages.
                Brush foregroundBlue = (Brush)bc.ConvertFromString("#000000");
                Brush foregroundBlack = (Brush)bc.ConvertFromString("#b0bccc");
                spOne.Visibility = Visibility.Hidden;
                spTwo.Visibility = Visibility.Hidden;
                spThree.Visibility = Visibility.Hidden;
                spFour.Visibility = Visibility.Hidden;
                spFive.Visibility = Visibility.Hidden;
                lblFive.Foreground = foregroundBlack;
                lblFive.FontWeight = FontWeights.Normal;
                lblFour.Foreground = foregroundBlack;
                lblFour.FontWeight = FontWeights.Normal;
                lblThree.Foreground = foregroundBlack;
                lblThree.FontWeight = FontWeights.Normal;
                lblTwo.Foreground = foregroundBlack;
                lblTwo.FontWeight = FontWeights.Normal;
                lblOne.Foreground = foregroundBlack;
                lblOne.FontWeight = FontWeights.Normal;
                int count = 0;
                int totalCount = 5;
                int totalPages = _totalRecords / _limit;
                if (_totalRecords % _limit != 0)
                {
                    totalPages = totalPages + 1;
                }

                var currentCount = _currentPage;

                // count is the zero-based first page of the current block of five. _offset / 5 is
                // integer division done before the conversion to double, so Math.Ceiling has
                // nothing to round. Offset 7 gives 1 and then count 5. Offsets 0 to 4 leave count
                // at 0.
                if (_offset > 4)
                {
                    double x = _offset / 5;
                    count = Convert.ToInt32(Math.Ceiling(x) * 5);
                }
                // If totalPages is not greater than the current page, for example when there are
                // no records, totalCount becomes -1. The loop then never runs and all links stay
                // hidden.
                if (totalPages > currentCount)
                {
                    totalCount = totalPages;
                    if (totalCount > 5)
                    {
                        totalCount = 5;
                    }
                }
                else
                {
                    totalCount = -1;
                }
                // Each link shows a one-based number in its label and stores the zero-based page
                // index in its Tag. With 12 pages at offset 7, the links read 6 to 10 with tags 5
                // to 9, and link three ("8") is highlighted.
                for (int i = 0; i < totalCount; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (currentCount == count)
                            {
                                lblOne.Foreground = foregroundBlue;
                                lblOne.FontWeight = FontWeights.SemiBold;
                            }
                            if (totalPages >= count + 1)
                            {
                                spOne.Visibility = Visibility.Visible;
                            }
                            lblOne.Content = Convert.ToString(count + 1);
                            hypOne.Tag = count;
                            break;
                        case 1:
                            if (totalPages >= count + 2)
                            {
                                spTwo.Visibility = Visibility.Visible;
                            }
                            lblTwo.Content = Convert.ToString(count + 2);
                            if (currentCount == count + 1)
                            {
                                lblTwo.Foreground = foregroundBlue;
                                lblTwo.FontWeight = FontWeights.SemiBold;
                            }
                            hypTwo.Tag = count + 1;
                            break;
                        case 2:
                            if (totalPages >= count + 3)
                            {
                                spThree.Visibility = Visibility.Visible;
                            }
                            lblThree.Content = Convert.ToString(count + 3);
                            if (currentCount == count + 2)
                            {
                                lblThree.Foreground = foregroundBlue;
                                lblThree.FontWeight = FontWeights.SemiBold;
                            }
                            hypThree.Tag = count + 2;
                            break;
                        case 3:
                            if (totalPages >= count + 4)
                            {
                                spFour.Visibility = Visibility.Visible;
                            }
                            lblFour.Content = Convert.ToString(count + 4);
                            if (currentCount == count + 3)
                            {
                                lblFour.Foreground = foregroundBlue;
                                lblFour.FontWeight = FontWeights.SemiBold;
                            }
                            hypFour.Tag = count + 3;
                            break;
                        case 4:
                            if (totalPages >= count + 5)
                            {
                                spFive.Visibility = Visibility.Visible;
                            }
                            lblFive.Content = Convert.ToString(count + 5);
                            if (currentCount == count + 4)
                            {
                                lblFive.Foreground = foregroundBlue;
                                lblFive.FontWeight = FontWeights.SemiBold;
                            }
                            hypFive.Tag = count + 4;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void goToPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Tag holds the zero-based page index that showPaginationPages stored, so it
                // becomes the new _offset directly.
                int number = Convert.ToInt32((sender as Hyperlink).Tag);
                _newSetLimit = (number - 1) + _limit;
                _offset = number;
                await GetMedicineData();
            }
            catch (Exception ex)
            {
            }
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.FileName = "Document"; // Default file name
            saveFileDialog.DefaultExt = ".xls"; // Default file extension
            saveFileDialog.Filter = "Text documents (.xls)|*.xls"; // Filter files by extension

            // Show save file dialog box
            bool? result = saveFileDialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string filename = saveFileDialog.FileName;
                // Passing false overwrites any existing file. The output is tab-separated text
                // saved with an .xls extension, with one header row built from the column header
                // TextBlocks.
                var sw = new StreamWriter(filename, false) { AutoFlush = true };
                GridView gv = listDrugs.View as GridView;
                foreach (var header in gv.Columns.Select(cs => cs.Header).ToList())
                {
                    TextBlock tb = header as TextBlock;
                    var data = tb.Text;
                    sw.Write(data + "\t");
                }
                sw.Write("\n");
                // listDrugs.Items holds only the currently loaded page, so the export contains at
                // most _limit rows. Each row writes nine Drugs fields in a fixed order.
                foreach (var order in listDrugs.Items)
                {
                    var ord = order as Drugs;
                    sw.Write(ord.drug_id + "\t" + ord.brand_name + "\t" + ord.name + "\t" + ord.dosage_units + "\t" + ord.insurance_company_name + "\t" +ord.manufacturer_company + "\t"+ord.local_agent + "\t" +ord.pharmacy_price + "\t" +ord.quantity_measuring + "\n");
                }
                sw.Close();
            }
        }
    }
}
