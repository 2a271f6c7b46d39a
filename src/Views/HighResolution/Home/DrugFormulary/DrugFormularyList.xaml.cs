/*
 * Shows a paged, searchable list of formulary drugs, lets the user filter it by insurance company,
 * and exports the rows currently shown to a tab-separated file. GetMedicineData is the single
 * reload path: the navigation, search and filter handlers first change shared state (_offset as a
 * zero-based page index, _filterId, the search box text) and then call it. After each response it
 * refreshes the list, the "Showing x - y of z" label and the button states through
 * paginationButtonStatus and showPaginationPages. Page links are grouped in blocks of five, and
 * button opacity doubles as enabled state, so handlers act only when their image is fully opaque.
 */
using SelsaVel.Models.Home;
using SelsaVel.Models.Home.DrugsFormulary;
using SelsaVel.Sevices;
using SelsaVel.SqlLiteDB;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SelsaVel.Views.HighResolution.Home.DrugFormulary
{
    public partial class DrugFormularyList : Page
    {
        #region Variables
        int _minPage = 0;
        int _maxPage = 100;
        /// <summary>
        /// Set to _offset after each load; showPaginationPages compares it with each link's page
        /// index to choose which link is drawn bold.
        /// </summary>
        int _currentPage = 1;
        /// <summary>
        /// Total matching record count from the last response, used to work out the number of pages
        /// as a ceiling of _totalRecords / _limit.
        /// </summary>
        int _totalRecords = 0;
        string _search = string.Empty;
        TypeAssistant _searchAssistant;
        /// <summary>
        /// Zero-based page index sent as the request offset; paginationButtonStatus turns it into
        /// the first shown row as _offset * _limit + 1.
        /// </summary>
        int _offset = 0;
        /// <summary>
        /// Recomputed by paginationButtonStatus as the zero-based index of the first row on the
        /// current page.
        /// </summary>
        int _newSetLimit = 0;
        /// <summary>
        /// Rows per page; every page and block calculation divides or multiplies by this value.
        /// </summary>
        int _limit = 10;
        DrugFormularyService _drugFormularyService = new DrugFormularyService();
        /// <summary>
        /// Also used as the combo's ItemsSource, so a combo SelectedIndex is a direct index into
        /// this list.
        /// </summary>
        List<InsuranceComapny> _insuranceList = new List<InsuranceComapny>();
        List<Drugs> drugListData;
        ClaimService _claimService = new ClaimService();
        /// <summary>
        /// Insurance company id sent with each request; 0 matches the "All" entry added by
        /// BindInsuranceCompanies.
        /// </summary>
        int _filterId = 0;
        /// <summary>
        /// These four instances are the only ones assigned to the icons, so btnSearch_Click and
        /// btnShowHideFilter_Click can read the page state by comparing image references.
        /// </summary>
        BitmapImage _bitMapclearSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_clear_search@3x.png"));
        BitmapImage _bitMapSearchIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/ic_search@3x.png"));
        BitmapImage _bitMapOpenFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-down@2x.png"));
        BitmapImage _bitMapCloseFilterIcon = new BitmapImage(new Uri("pack://application:,,,/SelsaVel;component/images/drop-downUp@2x.png"));

        #endregion
        public DrugFormularyList()
        {
            // Must run first, because every later step uses controls declared in the XAML.
            InitializeComponent();
            BindInsuranceCompanies();
            // Not awaited, so the constructor finishes while the first page is still loading.
            GetMedicineData();
            this._searchAssistant = new TypeAssistant(500);

            _searchAssistant.Idled += _searchAssistant_Idled; ;
            tbSearchIcon.Source = _bitMapSearchIcon;
            imgShowHideFilter.Source = _bitMapOpenFilterIcon;
            imgRedDot.Visibility = Visibility.Hidden;
            // Starts with the filter row collapsed, which matches the open-filter icon that
            // btnShowHideFilter_Click reads as "panel closed".
            mainGrid.RowDefinitions[1].Height = new GridLength(0);
        }


        /// <summary>
        /// Resizes the grid columns when the page width changes. On primary screens wider than 1500
        /// pixels, columns 1 to 6 share the width left after a margin. For example, a width of 1200
        /// gives 930, so column 1 is 930 / 9 ≈ 103, column 3 is 930 / 7 ≈ 133 and column 4 is 930 /
        /// 6 = 155. Column 0 keeps its width. On smaller screens all seven columns get fixed
        /// widths.
        /// </summary>
        private void update_size(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Height-only changes leave the column widths as they are.
                if (e.NewSize.Width == e.PreviousSize.Width) return;
                double _sy1 = System.Windows.SystemParameters.PrimaryScreenWidth;
                double _sy2 = System.Windows.SystemParameters.PrimaryScreenHeight;
                if (_sy1 > 1500)
                {
                    double _Width = e.NewSize.Width;
                    double _MinWidth = e.NewSize.Width;
                    // Pages wider than 1000 reserve 270 for the margin; narrower ones reserve 320.
                    if (_Width > 1000)
                    {
                        _Width = e.NewSize.Width - 270;
                        _MinWidth = e.NewSize.Width - 270;
                    }
                    else
                    {
                        _Width = e.NewSize.Width - 320;
                        _MinWidth = e.NewSize.Width - 320;
                    }




                    var myGridView = this.listDrugs.View as GridView;
                    var colCount = myGridView.Columns.Count();



                    // Together the six fractions use about 84% of the remaining width.
                    myGridView.Columns[1].Width = _Width / 9;
                    myGridView.Columns[2].Width = _Width / 9;
                    myGridView.Columns[3].Width = _Width / 7;
                    myGridView.Columns[4].Width = _Width / 6;
                    myGridView.Columns[5].Width = _Width / 7;
                    myGridView.Columns[6].Width = _Width / 6;
                }
                else
                {
                    var gv = this.listDrugs.View as GridView;
                    gv.Columns[0].Width = 80;
                    gv.Columns[1].Width = 130;
                    gv.Columns[2].Width = 160;
                    gv.Columns[3].Width = 140;
                    gv.Columns[4].Width = 130;
                    gv.Columns[5].Width = 120;
                    gv.Columns[6].Width = 100;
                }
            }
            catch (Exception exc)
            {
            }
        }
        /// <summary>
        /// Registers with handledEventsToo set to true, so the wheel handler still runs after the
        /// ListView's own scrolling marks the event handled.
        /// </summary>
        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            listDrugs.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }
        /// <summary>
        /// Scrolls the outer ServerScroll instead of the list. A wheel-up delta of 120 at offset
        /// 300 moves the offset to 180.
        /// </summary>
        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            // this is for the outer scrollviewer
            var mouse = (MouseWheelEventArgs)e;
            var _delta = mouse.Delta;
            var _offset = ServerScroll.VerticalOffset;
            ServerScroll.ScrollToVerticalOffset(_offset - _delta);
        }

        /// <summary>
        /// Loads one page using the current _limit, _offset, search text and _filterId, then
        /// rebinds the list and refreshes the pagination controls. Any exception is swallowed, so
        /// on failure the previous rows and labels stay on screen.
        /// </summary>
        public async Task GetMedicineData()
        {
            try
            {


                ReqDrugFormularyModel req = new ReqDrugFormularyModel();
                ResDrugFormularyModel res = new ResDrugFormularyModel();
                req.limit = _limit;
                req.offset = _offset;
                req.search = txtSearch.Text;
                req.filterInsuranceCompanyId = _filterId;
                res = await _drugFormularyService.GetFormularyDrugs(req);

                var listDrugsItem = res.list;
                // Replaces empty strings, and only empty strings, with "N/A" in six display
                // fields. The export reads these same objects, so it writes "N/A" too.
                for (int dx = 0; dx < listDrugsItem.Count; dx++)
                {
                    listDrugsItem[dx].quantity_measuring = listDrugsItem[dx].quantity_measuring == "" ? "N/A" : listDrugsItem[dx].quantity_measuring;
                    listDrugsItem[dx].manufacturer_company = listDrugsItem[dx].manufacturer_company == "" ? "N/A" : listDrugsItem[dx].manufacturer_company;
                    listDrugsItem[dx].local_agent = listDrugsItem[dx].local_agent == "" ? "N/A" : listDrugsItem[dx].local_agent;
                    listDrugsItem[dx].dosage_units = listDrugsItem[dx].dosage_units == "" ? "N/A" : listDrugsItem[dx].dosage_units;
                    listDrugsItem[dx].pharmacy_price = listDrugsItem[dx].pharmacy_price == "" ? "N/A" : listDrugsItem[dx].pharmacy_price;
                    listDrugsItem[dx].brand_name = listDrugsItem[dx].brand_name == "" ? "N/A" : listDrugsItem[dx].brand_name;
                }


                this.listDrugs.ItemsSource = listDrugsItem;
                drugListData = res.list;
                // Records the page index that was just loaded, for showPaginationPages.
                _currentPage = _offset;
                _totalRecords = res.count;
                // Must follow the assignment of _totalRecords, because the block-button check
                // inside uses that field.
                paginationButtonStatus(res.count, res.list.Count);

                if (res != null && res.list != null && res.list.Count > 0)
                {
                    stackPanelNoData.Visibility = Visibility.Hidden;
                }
                else
                {
                    stackPanelNoData.Visibility = Visibility.Visible;
                }
                // Runs after _currentPage and _totalRecords are set, because both decide which
                // page links appear.
                showPaginationPages();


            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Moves forward one page, but only while paginationButtonStatus has left the next image
        /// fully opaque.
        /// </summary>
        private void NextHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgNextData.Opacity == 1)
                {
                    _newSetLimit = _offset + _limit;
                    _offset++;
                    GetMedicineData();
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Moves back one page; the previous image is dimmed on page 0, so _offset does not go
        /// below zero here.
        /// </summary>
        private void PreHandler_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgPreData.Opacity == 1)
                {
                    _newSetLimit = _offset - _limit;
                    _offset--;
                    GetMedicineData();
                }
            }
            catch (Exception exc)
            {
            }
        }
        /// <summary>
        /// Jumps to the first page of the previous block of five. Integer division finds the
        /// current block: _offset 12 gives block 2 and lands on page 5, and _offset 7 gives block 1
        /// and lands on page 0. In the first block nothing changes, and the current page is
        /// reloaded.
        /// </summary>
        private void preBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgPreBackData.Opacity == 1)
                {
                    int _paginationCount = _totalRecords / _limit;
                    if (_totalRecords % _limit != 0)
                    {
                        _paginationCount++;
                    }
                    int _mulFiveOffset = _offset / 5;
                    if (_mulFiveOffset > 0)
                    {
                        _newSetLimit = (_mulFiveOffset * 5 - 5) - _limit;
                        _offset = (_mulFiveOffset * 5 - 5);
                    }
                    GetMedicineData();
                }
            }

            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Jumps to the first page of the next block of five, if that block exists. With 120
        /// records and a limit of 10 there are 12 pages. From _offset 7 (block 1) the check 12 &gt;
        /// 10 holds, so the page becomes 10. From _offset 10 the check 12 &gt; 15 fails, and the
        /// current page is simply reloaded.
        /// </summary>
        private void preNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (imgPreNextData.Opacity == 1)
                {
                    int _paginationCount = _totalRecords / _limit;
                    if (_totalRecords % _limit != 0)
                    {
                        _paginationCount++;
                    }
                    int _mulFiveOffset = _offset / 5;
                    if (_paginationCount > _mulFiveOffset * 5 + 5)
                    {
                        _newSetLimit = (_mulFiveOffset * 5 + 5) - _limit;
                        _offset = (_mulFiveOffset * 5 + 5);
                    }
                    GetMedicineData();
                }
            }

            catch (Exception exc)
            {
            }
        }
        #region typeAssistant
        /// <summary>
        /// Searches only once at least three characters are typed, through _searchAssistant, whose
        /// Idled event does the reload. Clearing the box reloads page 0 at once. One or two
        /// characters change only the icon, and the list keeps its previous rows.
        /// </summary>
        private async void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            showSearchIcon();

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
        /// Shows the clear icon whenever there is text, which also tells btnSearch_Click that a
        /// click should clear the box.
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
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Runs the reload through the page Dispatcher, because GetMedicineData reads txtSearch and
        /// updates controls, and WPF allows that only on the UI thread. A new search always
        /// restarts at page 0.
        /// </summary>
        private void _searchAssistant_Idled(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                _offset = 0;
                GetMedicineData();
            });
        }

        #endregion

        /// <summary>
        /// Updates the range label and the opacity of the four navigation images, which the click
        /// handlers treat as enabled (1) or disabled (0.2). For example, _offset 2 with 7 rows out
        /// of 27 gives "Showing 21 - 27 of 27". Next is dimmed there because 27 is not greater than
        /// 20 + 10.
        /// </summary>
        private void paginationButtonStatus(int totalCount, int currentListCount)
        {
            try
            {
                _newSetLimit = _offset * _limit;
                lblPagination.Content = "Showing " + Convert.ToString(_newSetLimit + 1) +
                " - " + Convert.ToString(_newSetLimit + currentListCount) + " of " + Convert.ToString(totalCount);

                if (_newSetLimit == 0)
                {
                    imgPreData.Opacity = 0.2;
                }
                else
                {
                    imgPreData.Opacity = 1;
                }
                if (totalCount > _newSetLimit + _limit)
                {
                    imgNextData.Opacity = 1;
                }
                else
                {
                    imgNextData.Opacity = 0.2;
                }
                // Jumping back a block only makes sense past the first block, which holds pages 0
                // to 4.
                if (_offset > 4)
                {
                    imgPreBackData.Opacity = 1;
                }
                else
                {
                    imgPreBackData.Opacity = 0.2;
                }
                //next and previous 5 button
                int _paginationCount = _totalRecords / _limit;
                if (_totalRecords % _limit != 0)
                {
                    _paginationCount++;
                }
                int _mulFiveOffset = _offset / 5;
                // Enabled when a later block exists: for 12 pages at _offset 3, 12 > 5 holds.
                if (_paginationCount > _mulFiveOffset * 5 + 5)
                {
                    imgPreNextData.Opacity = 1;
                }
                else
                {
                    imgPreNextData.Opacity = 0.2;
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Fills the company combo from the cached global list if it has entries, otherwise from
        /// the claim service. It appends an "All" entry with id 0 when no entry has that id.
        /// Because the global list is assigned by reference, the appended entry stays in it, and
        /// later visits do not add a second one.
        /// </summary>
        public async void BindInsuranceCompanies()
        {
            try
            {
                if (Models.Home.Globals._globalInsuranceList.Count > 0)
                {
                    _insuranceList = Models.Home.Globals._globalInsuranceList;

                    int i = _insuranceList.FindIndex(f => f.id == 0);
                    if (i == -1)
                    {
                        InsuranceComapny insuranceComapny = new InsuranceComapny();
                        insuranceComapny.id = 0; insuranceComapny.name = "All";
                        _insuranceList.Add(insuranceComapny);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    // Selects the last entry; in the first pass this is the "All" entry appended
                    // just above.
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                }
                else
                {
                    reqInsuranceList req = new reqInsuranceList();
                    req.token = Models.Home.Globals._publicToken;
                    respInsuranceList _insuranceResList = await _claimService.GetInsuranceList(req);
                    // If the response has no body, the previous _insuranceList is kept and still
                    // gets the "All" entry.
                    if (_insuranceResList.body != null)
                        _insuranceList = _insuranceResList.body;
                    int i = _insuranceList.FindIndex(f => f.id == 0);
                    if (i == -1)
                    {
                        InsuranceComapny insuranceComapny = new InsuranceComapny();
                        insuranceComapny.id = 0; insuranceComapny.name = "All";
                        _insuranceList.Add(insuranceComapny);
                    }
                    cmbInsuranceCompany.ItemsSource = _insuranceList;
                    cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                }
            }
            catch (Exception exc)
            {
            }

        }

        /// <summary>
        /// Reads the id at the combo's index from _insuranceList, which works because both share
        /// the same list and order. It restarts at page 0 and shows the red dot to mark an active
        /// filter. With no selection the index is -1, the lookup throws, and nothing changes.
        /// </summary>
        private void cmbInsuranceCompany_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var _insId = Convert.ToString(_insuranceList[cmbInsuranceCompany.SelectedIndex].id);
                _filterId = Convert.ToInt32(_insId);
                _offset = 0;
                imgRedDot.Visibility = Visibility.Visible;
                GetMedicineData();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Only acts while the clear icon is shown. Setting Text raises TextChanged, whose
        /// empty-text branch reloads page 0. _searchAssistant is notified as well.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (tbSearchIcon.Source == _bitMapclearSearchIcon)
            {
                txtSearch.Text = string.Empty;
                _searchAssistant.TextChanged();
            }
        }

        /// <summary>
        /// The current icon reference records whether the panel is open. Opening sets filter row 1
        /// to 100 high, and closing sets it to 0.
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
            catch (Exception exc)
            {
            }
        }

        private void btnClearFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Goes back to the last entry, the position BindInsuranceCompanies uses for its
                // default selection.
                cmbInsuranceCompany.SelectedIndex = _insuranceList.Count - 1;
                imgRedDot.Visibility = Visibility.Hidden;
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Redraws the five page-number links for the block that holds the current page. Each link
        /// shows a 1-based page number, carries its zero-based page index in Tag for
        /// goToPage_Click, is hidden if that page does not exist, and is bold if it is the current
        /// page.
        /// </summary>
        private void showPaginationPages()
        {
            try
            {
                BrushConverter brush = new BrushConverter();
                Brush defaultColor = (Brush)brush.ConvertFromString("#000000");
                Brush notSelectedColor = (Brush)brush.ConvertFromString("#b0bccc");

                // Everything is reset to hidden and unselected first, so links left over from a
                // previous block do not stay visible.
                spOne.Visibility = Visibility.Hidden;
                spTwo.Visibility = Visibility.Hidden;
                spThree.Visibility = Visibility.Hidden;
                spFour.Visibility = Visibility.Hidden;
                spFive.Visibility = Visibility.Hidden;

                lblFive.Foreground = notSelectedColor;
                lblFive.FontWeight = System.Windows.FontWeights.Normal;
                lblFour.Foreground = notSelectedColor;
                lblFour.FontWeight = System.Windows.FontWeights.Normal;
                lblThree.Foreground = notSelectedColor;
                lblThree.FontWeight = System.Windows.FontWeights.Normal;
                lblTwo.Foreground = notSelectedColor;
                lblTwo.FontWeight = System.Windows.FontWeights.Normal;
                lblOne.Foreground = notSelectedColor;
                lblOne.FontWeight = System.Windows.FontWeights.Normal;

                int offsetCount = 0;
                var lastOffset = 5;

                int _paginationCount = _totalRecords / _limit;
                if (_totalRecords % _limit != 0)
                {
                    _paginationCount++;
                }

                // Despite its name, this holds the current zero-based page index.
                int _totalPageCount = _currentPage;

                if (_offset > 4)
                {
                    // The integer division happens before the conversion to double, so
                    // Math.Ceiling receives a whole number. For _offset 7 this gives 1, so
                    // offsetCount becomes 5, the first page of the block.
                    double _mulFiveOffset = _offset / 5;
                    offsetCount = Convert.ToInt32(Math.Ceiling(_mulFiveOffset) * 5);

                }
                // When the current page is at or beyond the page count, for example with zero
                // records, lastOffset is -1, the loop is skipped and all links stay hidden.
                if (_paginationCount > _totalPageCount)
                {
                    lastOffset = _paginationCount;
                    if (lastOffset > 5)
                    {
                        lastOffset = 5;
                    }
                }
                else
                {
                    lastOffset = -1;
                }
                // Example: 12 pages at _offset 10 gives offsetCount 10 and five slots. They show
                // 11 (bold), 12 and 13, but slot 13 stays hidden because 12 >= 13 fails, and so do
                // the slots after it.
                for (int index = 0; index < lastOffset; index++)
                {

                    switch (index)
                    {
                        case 0:
                            {
                                if (_totalPageCount == offsetCount)
                                {
                                    lblOne.Foreground = defaultColor;
                                    lblOne.FontWeight = System.Windows.FontWeights.SemiBold;
                                }
                                if (_paginationCount >= (offsetCount + 1))
                                {
                                    spOne.Visibility = Visibility.Visible;
                                }
                                lblOne.Content = Convert.ToString(offsetCount + 1);
                                hypOne.Tag = offsetCount;
                                break;
                            }
                        case 1:
                            {
                                if (_paginationCount >= (offsetCount + 2))
                                {
                                    spTwo.Visibility = Visibility.Visible;
                                }
                                lblTwo.Content = Convert.ToString(offsetCount + 2);
                                if (_totalPageCount == offsetCount + 1)
                                {
                                    lblTwo.Foreground = defaultColor;
                                    lblTwo.FontWeight = System.Windows.FontWeights.SemiBold;
                                }
                                hypTwo.Tag = (offsetCount + 1);
                                break;
                            }
                        case 2:
                            {
                                if (_paginationCount >= (offsetCount + 3))
                                {
                                    spThree.Visibility = Visibility.Visible;
                                }
                                lblThree.Content = Convert.ToString(offsetCount + 3);
                                if (_totalPageCount == offsetCount + 2)
                                {
                                    lblThree.Foreground = defaultColor;
                                    lblThree.FontWeight = System.Windows.FontWeights.SemiBold;
                                }
                                hypThree.Tag = (offsetCount + 2);
                                break;
                            }
                        case 3:
                            {
                                if (_paginationCount >= (offsetCount + 4))
                                {
                                    spFour.Visibility = Visibility.Visible;
                                }
                                lblFour.Content = Convert.ToString(offsetCount + 4);
                                if (_totalPageCount == offsetCount + 3)
                                {
                                    lblFour.Foreground = defaultColor;
                                    lblFour.FontWeight = System.Windows.FontWeights.SemiBold;
                                }
                                hypFour.Tag = (offsetCount + 3);
                                break;
                            }
                        case 4:
                            {
                                if (_paginationCount >= offsetCount + 5)
                                {
                                    spFive.Visibility = Visibility.Visible;
                                }
                                lblFive.Content = Convert.ToString(offsetCount + 5);
                                if (_totalPageCount == offsetCount + 4)
                                {
                                    lblFive.Foreground = defaultColor;
                                    lblFive.FontWeight = System.Windows.FontWeights.SemiBold;
                                }
                                hypFive.Tag = (offsetCount + 4);
                                break;
                            }


                    }
                }

            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Tag holds the zero-based page index set by showPaginationPages, so it goes straight into
        /// _offset.
        /// </summary>
        private void goToPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var curretPage = Convert.ToInt32((sender as Hyperlink).Tag);
                _newSetLimit = (curretPage - 1) + _limit;
                _offset = curretPage;
                GetMedicineData();
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Writes the column headers and then one line per row as tab-separated text with an .xls
        /// extension, replacing any existing file. Only the items currently bound to listDrugs are
        /// written, which is the page on screen.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {

            SaveFileDialog saveFile = new SaveFileDialog();

            // set a default file name
            saveFile.FileName = "Document";
            // set filters - this can be done in properties as well
            saveFile.DefaultExt = ".xls";
            saveFile.Filter = "Text documents (.xls)|*.xls";

            if (saveFile.ShowDialog() == true)
            {


                string fileName = saveFile.FileName;
                StreamWriter sw = new StreamWriter(fileName, false);
                sw.AutoFlush = true;
                var myGridView = this.listDrugs.View as GridView;
                foreach (var col in myGridView.Columns.Select(cs => cs.Header).ToList())
                {
                    // Each column header is expected to be a TextBlock whose Text becomes the
                    // header cell.
                    var txtBlock = col as TextBlock;
                    var columnName = txtBlock.Text;
                    sw.Write(columnName + "\t");
                }
                sw.Write("\n");

                // Write value
                foreach (var item in this.listDrugs.Items)
                {
                    var listItem = item as Drugs;
                    // Writes nine fields in a fixed order, each followed by a tab except the last,
                    // which ends the line.
                    sw.Write(
                        listItem.drug_id + "\t"
                        + listItem.brand_name + "\t"
                        + listItem.name + "\t"
                        + listItem.dosage_units + "\t"
                        + listItem.insurance_company_name + "\t"
                        + listItem.manufacturer_company + "\t"
                        + listItem.local_agent + "\t"
                         + listItem.pharmacy_price + "\t"
                        + listItem.quantity_measuring + "\n"
                        );

                }
                sw.Close();
            }


        }
    }
}
