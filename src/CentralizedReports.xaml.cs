/*
 * Builds a call-report window that loads call records day by day, groups them into hour-interval
 * rows per queue and extension, filters those rows by date, queue, extension and free text, shows
 * footer totals, and exports the filtered rows to an Excel file. Records of every loaded day pile
 * up in response, and usedDate tracks which days are in it. Each change of dates, hours or
 * interval rebuilds centralizedReportss from response through
 * ConvertFromResponseToCentralizedReports, takes a new collection view with Filter attached, and
 * calls FilterCollection. FilterCollection refreshes the view, recomputes the totals in AdSum and
 * republishes the queue list that Filter fills as it runs. Both export methods reuse Filter to
 * pick rows and reuse the totals from the last AdSum, so an export matches the grid only after
 * FilterCollection has run for the current filter state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using global;
using WpfApplication3.global;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using ClosedXML.Excel;
using System.IO;
using System.Deployment;
using System.Reflection;
using System.Threading;

namespace Windows
{
    /// <summary>
    /// Interaction logic for CentralizedReports.xaml
    /// </summary>
    public partial class CentralizedReports : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the default date range and is the DataContext of the filter panel FilterG.
        /// </summary>
        public filter filter1;
        List<Que> ques;
        List<User> users;
        /// <summary>
        /// Days whose calls are already in response. The date handler loads only days missing from
        /// this list, so each day is fetched once for the life of the window.
        /// </summary>
        List<DateTime> usedDate;
        ResponseTimeDetails SelectedResponse;
        /// <summary>
        /// The footer totals are written by AdSum over the rows that pass Filter. The Excel exports
        /// read them again for their totals row instead of recomputing them.
        /// </summary>
        int iSumCalTil1Minit;
        int iSumCalTil2Minit;
        int iSumCalMor3Minit;
        int iSumCalNotAnswer;
        /// <summary>
        /// A float sum of the per-row average waits. It is divided by rowCount and rounded only
        /// when shown.
        /// </summary>
        float iAvgWhait;
        int iSumWhait;
        int iSumBilSec;
        int iSumCalssAnswer;
        int iAvargeBilSec;
        /// <summary>
        /// Number of rows that passed Filter in the last AdSum. It is the divisor of both averages.
        /// </summary>
        int rowCount;

        public Microsoft.Office.Interop.Excel._Workbook oWB;

        /// <summary>
        /// The grid's source rows. Each rebuild replaces the whole list rather than changing it, so
        /// a new collection view is taken after every replacement.
        /// </summary>
        public centralizedReportsss centralizedReportss;

        /// <summary>
        /// Response records of all loaded days, kept sorted by Date by getData.
        /// </summary>
        List<ResponseTimeDetails> response;

        public event PropertyChangedEventHandler PropertyChanged;
        public ICollectionView _dataGridCollection;

        /// <summary>
        /// Setting this raises PropertyChanged, so bindings to DataGridCollection pick up the new
        /// view. Every rebuild assigns a fresh default view here.
        /// </summary>
        public ICollectionView DataGridCollection
        {
            get
            {
                return _dataGridCollection;
            }
            set
            {
                _dataGridCollection = value;
                NotifyPropertyChanged("DataGridCollection");
            }
        }
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }


        }
        /// <summary>
        /// Maps queue name to queue number. Filter fills it as a side effect, and FilterCollection
        /// hands it to the Ques picker. Names are only ever added, never removed, so the picker
        /// keeps queues seen in earlier rebuilds.
        /// </summary>
        Dictionary<string, object> Items = new Dictionary<string, object>();
        /// <summary>
        /// Guards getData, so appending a day's records and re-sorting response happen as one step.
        /// </summary>
        readonly object syncObject = new object();
        /// <summary>
        /// When _response is passed in, it becomes the data and no day is loaded here, so usedDate
        /// starts empty. Otherwise today's calls are loaded. filterRange must run before Range.Text
        /// is parsed: it fills Range with 1 to 24 and selects 24, so the first build uses 24-hour
        /// intervals over the whole day.
        /// </summary>
        public CentralizedReports(List<ResponseTimeDetails> _response = null)
        {
            InitializeComponent();
            RoundProgress.Visibility = Visibility.Hidden;
            LabelLoading.Visibility = Visibility.Hidden;
            // The logo path is built from the directory of the executing assembly, not from the
            // current directory.
            string executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Image logo1 = new Image
            {
                Source = new BitmapImage(new Uri(executableLocation + "\\Items\\logo.jpg"))
            };
            this.logo.Source = logo1.Source;
             DGnoAnswer.DataContext = Global.setupDetails;
            this.Ques.AllSelected = "כל התורים";
            this.Ques.selectedChange += MultiSelectCombo_SelectionChanged;
            centralizedReportss = new centralizedReportsss();
            if (_response== null)
                response = new List<ResponseTimeDetails>();
            else
                response = _response;
            usedDate = new List<DateTime>();
            GetUsers();
            this.filter1 = new filter();
            FilterG.DataContext = filter1;
            // The default range is today, from 00:00:00 to 23:59:59.
            DateTime dateTime = DateTime.Now.Date;
            filter1.FromDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
            filter1.TilDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23,59,59);
            // Both date pickers share one handler. It loads any missing days in the range and then
            // rebuilds the rows.
            FromDate.SelectedDateChanged += fromDate_SelectedDateChanged;
            TilDate.SelectedDateChanged += fromDate_SelectedDateChanged;
            if (_response==null)
            getData(DateTime.Now);
            filterRange();
          
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Int32.Parse(Range.Text), new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            // The view must exist before FilterCollection runs, because FilterCollection does
            // nothing while _dataGridCollection is null.
            DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(centralizedReportss);
            FilterCollection();
            DGnoAnswer.ItemsSource = this.DataGridCollection;
            DataGridCollection.Filter = new Predicate<object>(Filter);
        }

        /// <summary>
        /// Fills the extension picker with extension-to-name pairs, ordered numerically so that 9
        /// comes before 10. Every extension must parse as an integer and appear only once, because
        /// Int32.Parse and Dictionary.Add throw otherwise.
        /// </summary>
        private void GetUsers()
        {
            var d = new Dictionary<string, object>();
            users = User.ConvertFromTblToUser(Global.df.GetExtension());
            users = users.OrderBy(x => Int32.Parse(x.Extension)).ToList();
            foreach (var user in users)
            {
                d.Add(user.Extension, user.Name);
            }
            Extnshions.AllSelected="כל השלוחות";
            Extnshions.ItemsSource = d;
            this.Extnshions.selectedChange += MultiSelectCombo_SelectionChanged;

        }
        private void MultiSelectCombo_SelectionChanged(object sender, RoutedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Each check yields 1 or 0, and a row passes only when all three are 1, joined by a
        /// bitwise and. Each call also registers the row's queue in Items, skipped when a name or
        /// number is null. The duplicate test on the key comes first, because Dictionary.Add throws
        /// on a repeated name.
        /// </summary>
        public bool Filter(object obj)
        {
            centralizedReports data = obj as centralizedReports;
            if (data.Que != null && Items.Where(x => x.Key == data.Que.Name).Count() == 0)
                if (data.Que.Name != null && data.Que.Number != null)
                    Items.Add(data.Que.Name, data.Que.Number);

            // Contains with an empty EXFilter text matches every non-null Exts, so an empty box
            // passes every row. A row with null Exts passes only when the box is empty. The date
            // test compares dates only, is inclusive at both ends, and is skipped when either
            // picker is empty.
            int filterExtension = (data.Exts != null ? (data.Exts.Contains(EXFilter.Text)) : EXFilter.Text == "")
                                  && (this.TilDate.SelectedDate != null && this.FromDate.SelectedDate != null ? (data.Date.Date <= this.TilDate.SelectedDate.Value.Date && data.Date.Date >= this.FromDate.SelectedDate.Value.Date) : true)
                                  ? 1 : 0;
            // An empty selection passes every row. The all-queues text, the same string assigned
            // to Ques.AllSelected, passes any row that has a queue name. Otherwise the
            // comma-separated selection must contain the row's queue name exactly: the selection
            // "A,B" passes queue "B" but not queue "AB".
            int filterQueName = Ques.GetText() == "" ? 1 : Ques.GetText() == "כל התורים" ? (data?.Que?.Name != null) ? 1 : 0 : Ques.GetText().Split(',').Where(x => x.ToString() == data.Que?.Name).Count() >= 1 ? 1 : 0;
            // The same three cases apply to extensions. For a list, a selected extension must
            // equal one whole entry of the row's comma-separated Exts, so "10" matches "10,12" but
            // not "110".
            int filterExtensionName = Extnshions.GetText() == "" ? 1 : Extnshions.GetText() == "כל השלוחות"? (data.Exts != null) ? 1 : 0 : Extnshions.GetText().Split(',').Where(x => x == data.Exts?.Split(',').Where(y => y == x).FirstOrDefault()).Count() >= 1 ? 1 : 0;


            if (((filterExtension & filterQueName & filterExtensionName)) == 1)
                return true;
            return false;

        }
        /// <summary>
        /// The order matters. Refresh re-runs Filter over the view, which also adds any new queues
        /// to Items. AdSum then recomputes the footer, and only after that is the updated Items
        /// handed to the queue picker.
        /// </summary>
        public void FilterCollection()
        {
            if (_dataGridCollection != null)
            {
                _dataGridCollection.Refresh();
                AdSum();
                this.Ques.ItemsSource = Items;
            }
        }
        /// <summary>
        /// Resets every total, then walks centralizedReportss directly through Filter rather than
        /// the view. Averages are the mean of the per-row averages. For two rows averaging 30 and
        /// 51 seconds, the wait sum 81 gives 40.5, which Math.Round turns into 40 (it rounds to
        /// even). The call-time average 81 / 2 gives 40 by integer division.
        /// </summary>
        public void AdSum()
        {
            iSumCalTil1Minit = 0;
            iSumCalTil2Minit = 0;
            iSumCalMor3Minit = 0;
            iSumCalNotAnswer = 0;
            iAvgWhait = 0;
            iSumWhait = 0;
            iSumBilSec = 0;
            rowCount = 0;
            iAvargeBilSec = 0;
            iSumCalssAnswer = 0;
            foreach (centralizedReports item in centralizedReportss)
            {
                if (Filter(item))
                {
                    iSumCalTil1Minit += item.CalTil1Minit;
                    iSumCalTil2Minit += item.CalTil3Minit;
                    iSumCalMor3Minit += item.CalMorThen3Minit;
                    iSumCalNotAnswer += item.CalNotanswer;
                    iSumCalssAnswer += item.SumAnswerdCall;
                    iAvgWhait += item.AvragedircshonTilAns;
                    iSumWhait += item.Duration;
                    iSumBilSec += item.SumBilSec;
                    iAvargeBilSec += item.AvrageBilSec;
                    rowCount++;
                }
            }
            SumCalTil1Minit.Text = iSumCalTil1Minit.ToString(); SumCalTil2Minit.Text = iSumCalTil2Minit.ToString(); SumCalMor3Minit.Text = iSumCalMor3Minit.ToString();
            SumCalNotAnswer.Text = iSumCalNotAnswer.ToString();
            // rowCount is zero when no row passes the filter, and the footer then shows "0" instead of
            // dividing by zero.
            AvgWhait.Text = rowCount != 0 ? Actions.Convert((int)Math.Round(iAvgWhait / rowCount)) : "0";
            AvrageBilSec.Text = rowCount != 0 ? Actions.Convert(iAvargeBilSec / rowCount) : "0";
            SumCalAnswer.Text = iSumCalssAnswer.ToString();
            SumWhait.Text = Actions.Convert(iSumWhait);
            SumBilSec.Text = Actions.Convert(iSumBilSec);
        }
        /// <summary>
        /// Under the lock, this loads the call legs for one day, marks the day as loaded, reloads
        /// the queue list, converts the legs into response records and appends them. response is
        /// then replaced by a sorted copy, and that new list is published to Global.response.
        /// </summary>
        private void getData(DateTime dateTime)
        {
            lock (syncObject)
            {
                List<CallDetails> legs = CallDetails.ConvertFromTblToCall(Global.df.GetZmantguva(dateTime));
                usedDate.Add(dateTime);
                ques = Que.ConvertFromTblToque(Global.df.Getques());
                response.AddRange(ResponseTimeDetails.ConvertFromCallDetailsToResponse(legs, ques));
                // Sorting after every append keeps response in Date order whatever order days are
                // loaded in, for example when an earlier day is added after today.
                response = response.OrderBy(x => x.Date).ToList();
                Global.response = response;
            }
        }

        private void DGnoAnswer_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            SelectedResponse = DGnoAnswer.SelectedItem as ResponseTimeDetails;
        }

        private void EXFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }
        /// <summary>
        /// Walks every day from FromDate to TilDate inclusive. After the first step the time of day
        /// is dropped by date.Date.AddDays(1). When FromDate is later than TilDate the loop never
        /// runs. The rows are then rebuilt with an interval of SelectedIndex + 1 hours.
        /// </summary>
        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.FromDate.SelectedDate != null && this.TilDate.SelectedDate != null)
                for (var date = FromDate.SelectedDate.Value; date.Date <= TilDate.SelectedDate.Value.Date; date = date.Date.AddDays(1))
                {
                    if (usedDate.Where(x => x.Date == date.Date).Count() < 1)

                    {

                        // The panel stays disabled and the indicator visible for the whole load of
                        // each missing day, which runs on the UI thread.
                        FilterG.IsEnabled = false;
                        RoundProgress.Visibility = Visibility.Visible;
                        LabelLoading.Visibility = Visibility.Visible;
                        // Lets the indicator render before the blocking load below.
                        Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.Render);

                        getData(date.Date);

                        RoundProgress.Visibility = Visibility.Hidden;
                        LabelLoading.Visibility = Visibility.Hidden;
                        FilterG.IsEnabled = true;
                    }
                }

            // If both time pickers have values, only their time of day limits the window. With no
            // times the whole day is used, and with no interval selected, 24 hours.
            if (fromTime.Value != null && ToTime.Value != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, fromTime.Value.Value.TimeOfDay, ToTime.Value.Value.TimeOfDay);
            else if (Range.SelectedValue != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            else
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, 24, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            // A new list needs a new default view, and Filter must be attached again because a
            // filter belongs to its view.
            DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(centralizedReportss);
            DataGridCollection.Filter = new Predicate<object>(Filter);
            DGnoAnswer.ItemsSource = DataGridCollection;
            FilterCollection();
            Ques.DisplayInControl();
        }

         
        /// <summary>
        /// Resets the filters to today's whole day and clears the text box and both pickers.
        /// Setting FromDate and TilDate fires fromDate_SelectedDateChanged, which loads today if it
        /// is missing and rebuilds the rows.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            EXFilter.Text = "";
            FromDate.SelectedDate = DateTime.Now.Date;
            TilDate.SelectedDate = DateTime.Now.Date;
            DateTime d = DateTime.Now;
            fromTime.Value = new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
            ToTime.Value = new DateTime(d.Year, d.Month, d.Day, 23, 59, 59);
            Ques.UnselSelectedAll();
            Ques.Text = "";
            FilterCollection();
            Extnshions.UnselSelectedAll();
            Extnshions.Text = "";
            FilterCollection();
        }

        /// <summary>
        /// Rebuilds the rows for the new time window, then filters them again.
        /// </summary>
        public void fromTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            fromTime_TextChanged();
            FilterCollection();

        }
        /// <summary>
        /// Item i holds the value i + 1, so callers pass SelectedIndex + 1 as the interval in
        /// hours. Index 23 selects a 24-hour interval.
        /// </summary>
        public void filterRange()
        {
            for (int i = 1; i <= 24; i++)
            {
                ComboBoxItem c = new ComboBoxItem();
                c.Content = i;
                Range.Items.Add(c);
            }
            Range.SelectedIndex = 23;
        }
        /// <summary>
        /// Makes the same three-way choice as the date handler: the time-of-day window when both
        /// pickers are set, otherwise the full day with the selected interval, otherwise the full
        /// day in 24-hour intervals.
        /// </summary>
        public void fromTime_TextChanged()
        {
            if (fromTime.Value != null && ToTime.Value != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, fromTime.Value.Value.TimeOfDay, ToTime.Value.Value.TimeOfDay);
            else if (Range.SelectedItem != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            else
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, 24, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(centralizedReportss);
            DataGridCollection.Filter = new Predicate<object>(Filter);
            DGnoAnswer.ItemsSource = DataGridCollection;
            FilterCollection();
            Ques.DisplayInControl();
        }




        /// <summary>
        /// Asks for a .xlsx path. If the dialog is cancelled, nothing is written; otherwise the
        /// ClosedXML export writes the file.
        /// </summary>
        private void Export_To_Exel(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.FileName = "";
            saveFileDialog.DefaultExt = ".";
            saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx";
             
            if (saveFileDialog.ShowDialog() == true)
            {
               export_datagridview_to_excel_closedXml(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Turns a 1-based column number into a letter through its character code: 1 becomes 'A'
        /// (65) and 14 becomes 'N'. It yields single letters only, so it covers columns 1 to 26.
        /// </summary>
        string Column(int value)
        {
            return ((char)(value + 64)).ToString();
        }
        /// <summary>
        /// Writes a two-row header, one row per filtered grid row starting at row 3, and a totals
        /// row, then saves to excel_file.
        /// </summary>
        public void export_datagridview_to_excel_closedXml(string excel_file)
        {
           
            var workbook = new XLWorkbook();
            var ws = workbook.Worksheets.Add("דוח שיחות");
            ws.RightToLeft = true;
            // d is the running column. Without the Zaldarex visual page, queue and extensions take
            // columns A and B and the counts start at E. With it, the counts start at C.
            int d = 0;
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                ws.Cell(Column(++d) + 1).Value = "שם התור";
                ws.Cell(Column(++d) + 1).Value = "שלוחות";
            }
            ws.Cell(Column(++d) + 1).Value = "תאריך";
            ws.Cell(Column(++d) + 1).Value = "טווח שעות";
            ws.Cell(Column(++d) + 1).Value = "שיחות שנענו תוך:";
            // Skips three columns so the four answered-count columns share one header cell in row
            // 1, which is merged later.
            d+=3;
            ws.Cell(Column(++d) + 1).Value = "שיחות שלא נענו";
            ws.Cell(Column(++d) + 1).Value = "זמן המתנה ממוצע";
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                ws.Cell(Column(++d) + 1).Value = "סה'כ זמן המתנה";
                ws.Cell(Column(++d) + 1).Value = "סה'כ זמן דיבור";
            }
            ws.Cell(Column(++d) + 1).Value = "זמן שיחה ממוצע";
            // Visits columns A to N, merging each header cell over rows 1 and 2 and setting its
            // width.
            for (int i = 1; i < 15; i++)
            {
                // Every header column is merged over rows 1 and 2 except the four count columns,
                // which keep their sub-headers in row 2. For Zaldarex those four columns are 3 to
                // 6, and they are made narrow.
                if (i != 5 && i != 6 && i != 7 && i != 8 && !Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    {
                        ws.Range(Column(i) + "1:" + Column(i) + "2").Merge();
                        ws.Columns(Column(i)).Width = 15;
                    }
                }
                else if (Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {

                    if (i != 3  && i != 4 && i != 5 && i != 6)
                    {
                        {
                            ws.Range(Column(i) + "1:" + Column(i) + "2").Merge();
                            ws.Columns(Column(i)).Width = 15;
                        }
                    }
                    else
                        ws.Columns(Column(i)).Width = 5;
                }
                    // Column B is widened to 30 in both layouts. It holds the extensions in one
                    // layout and the hour range in the other.
                    if (i == 2)
                {
                    ws.Columns(Column(i)).Width = 30;
                }
            }

            // d is reset to the first count column, E (5) or C (3). Colours follow from it: d + 4
            // is unanswered (red), d + 5 is average wait (blue-violet), and pink marks the
            // average-call column, M (d + 8) or I (d + 6).
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                d = 5;
            else
                d = 3;
            ws.Range(Column(d) + 1 + ":" + Column(d + 3) + 1).Merge();
            ws.Cells(Column(d) + 2).Value = "דקה";
            ws.Cells(Column(d + 1) + 2).Value = "מעל דקה";
            ws.Cells(Column(d+2) + 2).Value = "מעל 3 דקות";
            ws.Cells(Column(d+3) + 2).Value = "סה'כ";
            ws.Cells("A1:N1").Style.Font.Bold = true;
            ws.Cells(Column(d + 4) + 1 + ":" + Column(d + 4) + 1).Style.Fill.BackgroundColor = XLColor.Red;
            ws.Cells(Column(d) + 1 + ":" + Column(d + 3) + 1).Style.Fill.BackgroundColor = XLColor.GreenYellow;
            ws.Cells(Column(d) + 2 + ":" + Column(d + 3) + 2).Style.Fill.BackgroundColor = XLColor.GreenYellow;
            ws.Cells(Column(d + 5) + 1 + ":" + Column(d + 5) + 1).Style.Fill.BackgroundColor = XLColor.BlueViolet;
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                ws.Cells(Column(d + 8) + 1 + ":" + Column(d + 8) + 1).Style.Fill.BackgroundColor = XLColor.Pink;
            else
                ws.Cells(Column(d + 6) + 1 + ":" + Column(d + 6) + 1).Style.Fill.BackgroundColor = XLColor.Pink;
            // Data rows start at row 3, below the two header rows.
            int i2 = 3;
            foreach (centralizedReports item in centralizedReportss)
            {
                if (Filter(item))
                {
                    d = 0;
                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        ws.Cells(Column(++d) + i2).Value = item.Que?.Name + " ";
                        // Writing the extensions as a ="..." formula makes the cell's value a text
                        // string, so the comma list is not read as a number.
                        ws.Cells(Column(++d) + i2).FormulaA1 = "=\"" + item.Exts + "\"";
                    }
                    ws.Cells(Column(++d) + i2).Value = item.Date.Date;
                    // With n = SelectedIndex + 1, the start is hour / n * n by integer division
                    // and the end is start + n, written as 0 once it reaches 24. For n = 4, hour
                    // 14 gives 12 to 16, and hour 22 gives 20 to 0.
                    ws.Cells(Column(++d) + i2).Value = "משעה " + (item.Date.Hour / (Range.SelectedIndex + 1)) * (Range.SelectedIndex + 1) + " עד שעה " + (item.Date.Hour / (Range.SelectedIndex + 1) * (Range.SelectedIndex + 1) + (Range.SelectedIndex + 1) < 24 ? (item.Date.Hour / (Range.SelectedIndex + 1) * (Range.SelectedIndex + 1) + (Range.SelectedIndex + 1)).ToString() : "0");
                    ws.Cells(Column(++d) + i2).Value = item.CalTil1Minit;
                    ws.Cells(Column(++d) + i2).Value = item.CalTil3Minit;
                    ws.Cells(Column(++d) + i2).Value = item.CalMorThen3Minit;
                    ws.Cells(Column(++d) + i2).Value = item.SumAnswerdCall;
                    ws.Cells(Column(++d) + i2).Value = item.CalNotanswer;
                    ws.Cells(Column(++d) + i2).Value = Actions.Convert((int)Math.Round(item.AvragedircshonTilAns));
                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        ws.Cells(Column(++d) + i2).Value = Actions.Convert(item.Duration);
                        ws.Cells(Column(++d) + i2).Value = Actions.Convert(item.SumBilSec);
                    }
                    ws.Cells(Column(++d) + i2).Value = Actions.Convert(item.AvrageBilSec);
                    i2++;
                }

            }
            // The totals row goes directly below the last data row and takes its values from the
            // AdSum fields.
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                d = 5;
            else
                d = 3;

            ws.Cells(Column(d) + i2).Value = iSumCalTil1Minit.ToString(); ws.Cells(Column(d + 1) + i2).Value = iSumCalTil2Minit.ToString(); ws.Cells(Column(d + 2) + i2).Value = iSumCalMor3Minit.ToString();
            ws.Cells(Column(d + 3) + i2).Value = iSumCalssAnswer.ToString();
            ws.Cells(Column(d + 4) + i2).Value = iSumCalNotAnswer.ToString();
            ws.Cells(Column(d + 5) + i2).Value = (rowCount != 0 ? Actions.Convert((int)Math.Round(iAvgWhait / rowCount)) : "0");
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                ws.Cells(Column(d + 6) + i2).Value = Actions.Convert(iSumWhait);
                ws.Cells(Column(d + 7) + i2).Value = Actions.Convert(iSumBilSec);
                ws.Cells(Column(d + 8) + i2).Value = (rowCount != 0 ? Actions.Convert(iAvargeBilSec / rowCount) : "0");
            }
            else
            {
                ws.Cells(Column(d + 6) + i2).Value = (rowCount != 0 ? Actions.Convert(iAvargeBilSec / rowCount) : "0");
                ws.Cells(Column(1) + i2 + ":" + Column(d + 6) + i2).Style.Fill.BackgroundColor = XLColor.AliceBlue;
            }
            // The total-answered column gets a frame from the header down to the totals row, and
            // its totals cell is highlighted in bold.
            ws.Cells(Column(d + 3) + 1 + ":" + Column(d + 3) + i2).Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
            ws.Cells(Column(d + 3) + 1 + ":" + Column(d + 3) + i2).Style.Border.OutsideBorderColor = XLColor.GreenYellow;
            ws.Cells(Column(d + 3) + i2 + ":" + Column(d + 3) + i2).Style.Fill.BackgroundColor = XLColor.GreenYellow;
            ws.Cells(Column(d + 3) + i2 + ":" + Column(d + 3) + i2).Style.Font.Bold = true;
            workbook.SaveAs(excel_file);

        }
        /// <summary>
        /// Builds the same layout through Excel automation, with numeric row and column indexes. It
        /// needs Excel installed, and it keeps the open workbook in oWB until it is closed.
        /// </summary>
        public void export_datagridview_to_excel(string excel_file, string exelName)
        {
           
            object _Missing = System.Reflection.Missing.Value;


            Microsoft.Office.Interop.Excel.Application oXL;
            
            oXL = new Microsoft.Office.Interop.Excel.Application();
            oWB = oXL.Workbooks.Add("");
            

            Microsoft.Office.Interop.Excel._Worksheet oSheet = (Microsoft.Office.Interop.Excel._Worksheet)(oWB.ActiveSheet);
            int d = 0;
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                oSheet.Cells[1, ++d] = "שם התור";
                oSheet.Cells[1, ++d] = "שלוחות";
            }
            oSheet.Cells[1, ++d] = "תאריך";
            oSheet.Cells[1, ++d] = "טווח שעות";
            oSheet.Cells[1, ++d] = "שיחות שנענו תוך:";
          d+=  3;
            oSheet.Cells[1, ++d] = "שיחות שלא נענו";
            oSheet.Cells[1, ++d] = "זמן המתנה ממוצע";
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                oSheet.Cells[1, ++d] = "סה'כ זמן המתנה";
                oSheet.Cells[1, ++d] = "סה'כ זמן דיבור";
            }
            oSheet.Cells[1, ++d] = "זמן שיחה ממוצע";
            for (int i = 1; i < 15; i++)
            {
                if (i != 5 && i != 6 && i != 7 && i != 8 && !Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    oSheet.Range[oSheet.Cells[1, i], oSheet.Cells[2, i]].Merge();
                    oSheet.Columns[i].ColumnWidth = 15;
                }
                else if (Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    if (i != 3 && i != 4 && i != 5 && i != 6)
                    {
                        oSheet.Range[oSheet.Cells[1, i], oSheet.Cells[2, i]].Merge();
                        oSheet.Columns[i].ColumnWidth = 15;
                    }
                    else
                        oSheet.Columns[i].ColumnWidth = 5;
                }
                    if (i == 2)
                {
                    oSheet.Columns[i].ColumnWidth = 30;
                }
            }
           

            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                d = 5;
            else
                d = 3;
            // Alerts are turned off so that merging cells and overwriting an existing file raise
            // no prompt that would block the automation.
            oXL.DisplayAlerts = false;
            oSheet.Range[oSheet.Cells[1, d], oSheet.Cells[1, d+3]].Merge();
            oSheet.Cells[2, d] = "דקה";
            oSheet.Cells[2, d + 1] = "מעל דקה";
            oSheet.Cells[2, d+2] = "מעל 3 דקות";
            oSheet.Cells[2, d+3] = "סה'כ";
            oSheet.Range["A1", "N1"].Font.Bold = true;
            oSheet.Range[oSheet.Cells[1, d+4], oSheet.Cells[1, d+4]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
            oSheet.Range[oSheet.Cells[1, d], oSheet.Cells[1, d + 3]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.GreenYellow);
            oSheet.Range[oSheet.Cells[2, d], oSheet.Cells[2, d + 3]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.GreenYellow);
            oSheet.Range[oSheet.Cells[1, d +5], oSheet.Cells[1, d + 5]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.BlueViolet);
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            oSheet.Range[oSheet.Cells[1, d + 8], oSheet.Cells[1, d + 8]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Pink);
            else
                oSheet.Range[oSheet.Cells[1, d + 6], oSheet.Cells[1, d + 6]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Pink);
            int i2 = 3;
            foreach (centralizedReports item in centralizedReportss)
            {
                if (Filter(item))
                {
                    d = 0;
                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        oSheet.Cells[i2, ++d] = item.Que?.Name + " ";
                        oSheet.Cells[i2, ++d] = "=\"" + item.Exts + "\"";
                    }
                    oSheet.Cells[i2, ++d] = item.Date.Date;
                    oSheet.Cells[i2, ++d] = "משעה " + (item.Date.Hour / (Range.SelectedIndex + 1)) * (Range.SelectedIndex + 1) + " עד שעה " + (item.Date.Hour / (Range.SelectedIndex + 1) * (Range.SelectedIndex + 1) + (Range.SelectedIndex + 1) < 24 ? (item.Date.Hour / (Range.SelectedIndex + 1) * (Range.SelectedIndex + 1) + (Range.SelectedIndex + 1)).ToString() : "0");
                    oSheet.Cells[i2, ++d] = item.CalTil1Minit;
                    oSheet.Cells[i2, ++d] = item.CalTil3Minit;
                    oSheet.Cells[i2, ++d] = item.CalMorThen3Minit;
                    oSheet.Cells[i2, ++d] = item.SumAnswerdCall;
                    oSheet.Cells[i2, ++d] = item.CalNotanswer;
                    oSheet.Cells[i2, ++d] = Actions.Convert( (int)Math.Round(item.AvragedircshonTilAns));




                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        oSheet.Cells[i2, ++d] = Actions.Convert(item.Duration);
                        oSheet.Cells[i2, ++d] = Actions.Convert(item.SumBilSec);
                    }
                    oSheet.Cells[i2, ++d] = Actions.Convert(item.AvrageBilSec);

                    i2++;
                }

            } if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                d = 5;
            else
                d = 3;
            oSheet.Cells[i2, d] = iSumCalTil1Minit.ToString(); oSheet.Cells[i2, d + 1] = iSumCalTil2Minit.ToString(); oSheet.Cells[i2, d+ 2] = iSumCalMor3Minit.ToString();
            oSheet.Cells[i2, d+ 3] = iSumCalssAnswer.ToString();
            oSheet.Cells[i2, d+ 4] = iSumCalNotAnswer.ToString();
            oSheet.Cells[i2, d + 5] = (rowCount != 0 ? Actions.Convert((int)Math.Round(iAvgWhait / rowCount)) : "0");
            if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
            {
                oSheet.Cells[i2, d + 6] = Actions.Convert(iSumWhait);
                oSheet.Cells[i2, d + 7] = Actions.Convert(iSumBilSec);
                oSheet.Cells[i2, d + 8] = (rowCount != 0 ? Actions.Convert(iAvargeBilSec / rowCount) : "0");
            }
            else
            {
                oSheet.Cells[i2, d + 6] = (rowCount != 0 ? Actions.Convert(iAvargeBilSec / rowCount) : "0");
                oSheet.Range[oSheet.Cells[i2, 1], oSheet.Cells[i2, d + 6]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.AliceBlue);
            }
            oSheet.Range[oSheet.Cells[1, d + 3], oSheet.Cells[i2, d + 3]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            oSheet.Range[oSheet.Cells[1, d + 3], oSheet.Cells[i2, d + 3]].Borders.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.GreenYellow);
            oSheet.Range[oSheet.Cells[i2, d + 3], oSheet.Cells[i2, d + 3]].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.GreenYellow);
            oSheet.Range[oSheet.Cells[i2, d + 3], oSheet.Cells[i2, d + 3]].Font.Bold = true;

            oXL.DisplayAlerts = false;
           // Saves in the .xlsx format, xlOpenXMLWorkbook.
           oWB.SaveAs(excel_file, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, _Missing
           , _Missing, true, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange
           , Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlLocalSessionChanges, _Missing, _Missing,
           System.Reflection.Missing.Value, System.Reflection.Missing.Value);

           
            // Closes without saving again and quits Excel. The references are then dropped and the
            // garbage collector runs twice, so the COM wrappers are finalized and the Excel
            // process can exit.
            oWB.Close(false, Missing.Value, Missing.Value);

            oXL.Quit();
			oXL = null;
           oSheet = null;
			oWB = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();

        }
        /// <summary>
        /// An empty time picker becomes an empty field, so the string always has six fields. The
        /// SaveFilter window opens non-modally with Show.
        /// </summary>
        private void save_Filter_Click(object sender, RoutedEventArgs e)
        {
            // Stores the filter as one '@'-joined string in this order: extension text, from
            // time, to time, queues, extensions, interval. Queues and extensions are themselves
            // comma lists, hence '@' between the fields.
            SaveFilter s = new SaveFilter(EXFilter.Text + "@" + (fromTime.Value == null ? "" : fromTime.Value.ToString())
                + "@"
                + (ToTime.Value == null ? "" : ToTime.Value.ToString()) + "@" +
                Ques.GetText() + "@" + Extnshions.GetText() + "@" + (Range.SelectedIndex + 1).ToString(),2);

            s.Show();
        }

        private void relod_Filter_Click(object sender, RoutedEventArgs e)
        {
            // The panel is disabled and the indicator shown for as long as the blocking reload
            // runs.
            FilterG.IsEnabled = false;
            RoundProgress.Visibility = Visibility.Visible;
            LabelLoading.Visibility = Visibility.Visible;
           
            // Reload takes its data from Global.response after GetAllResponceForToday, not from
            // this window's response list. FilterCollection then recomputes the footer totals and
            // the queue list from the new rows. When the load fails, the error is shown and the rows
            // are rebuilt from the calls already loaded.
            try
            {
                Global.GetAllResponceForToday();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // The interval is parsed from Range.Text, and an empty time picker falls back to the
            // start or end of the day.
            centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(Global.response, Int32.Parse(Range.Text.ToString()), fromTime.Value == null ? new TimeSpan(0, 0, 0) : fromTime.Value.Value.TimeOfDay, ToTime.Value == null ? new TimeSpan(23, 59, 59) : ToTime.Value.Value.TimeOfDay);
            DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(centralizedReportss);
            DataGridCollection.Filter = new Predicate<object>(Filter);
            DGnoAnswer.ItemsSource = this.DataGridCollection;
            FilterCollection();
            Ques.DisplayInControl();
            Ques.SelectNodes();
            RoundProgress.Visibility = Visibility.Hidden;
            LabelLoading.Visibility = Visibility.Hidden;
            FilterG.IsEnabled = true;
        }

        private void Extnshions_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Forwards to Range_Changed, which rebuilds the rows with the newly chosen interval.
        /// </summary>
        public void Range_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Range_Changed();

        }
        /// <summary>
        /// Like the time and date handlers, this calls FilterCollection, so the footer totals are
        /// recalculated after the interval changes.
        /// </summary>
        public void Range_Changed()
        {
            // Makes the same three-way choice as the time and date handlers, with the interval
            // taken as SelectedIndex + 1 hours.
            if (fromTime.Value != null && ToTime.Value != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, fromTime.Value.Value.TimeOfDay, ToTime.Value.Value.TimeOfDay);
            else if (Range.SelectedItem != null)
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, Range.SelectedIndex + 1, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            else
                centralizedReportss = centralizedReports.ConvertFromResponseToCentralizedReports(response, 24, new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));
            DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(centralizedReportss);
            DataGridCollection.Filter = new Predicate<object>(Filter);
            DGnoAnswer.ItemsSource = DataGridCollection;
            FilterCollection();

        }

        private void Range_SelectionChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

    

        private void FromDate_Loaded(object sender, RoutedEventArgs e)
        {
          
        }
    }


}
