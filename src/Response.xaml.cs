/*
 * Shows the call records held in Global.response in a filtered, date-sorted grid, with running
 * totals, three pie charts, recording playback and a spreadsheet export of the rows that pass the
 * filter. The window is a single instance from GetResponseInstance, and its constructor starts
 * Update_Click on a worker thread. Update_Click, or Update for a date range, loads data and then
 * calls DoneUpdate, which binds the default view of Global.response with Filter as its predicate.
 * Every filter control ends in FilterCollection, which refreshes that view and recomputes the
 * totals from the rows still visible. The exporters run the same Filter and reuse the totals
 * stored by the last FilterCollection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using WpfApplication3.global;
using @global;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Input;
using ClosedXML.Excel;
using System.Text;
using Xceed.Wpf.Toolkit;
using WPF_Media_Player;

namespace Windows
{
    /// <summary>
    /// Interaction logic for Response.xaml
    /// </summary>
    public partial class Response : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Setting a new filter object raises the change and filters again at once. The constructor
        /// writes the filter1 field directly, so no filtering runs before the grid view exists.
        /// </summary>
        public filter Filter1
        {
            set { filter1 = value; NotifyPropertyChanged("Filter1"); FilterCollection(); }
            get { return filter1; }
        }
        private filter filter1;
        private List<User> users;
        List<DateTime> usedDate;
        /// <summary>
        /// Returns the one open window, creating it on first use. On later calls it only closes the
        /// splash screen; a new window closes the splash itself in Window_Loaded or DoneUpdate.
        /// Window_Closing clears the instance, so the next call builds a fresh window.
        /// </summary>
        public static Response GetResponseInstance()
        {
            if (responseInstance == null)
                responseInstance = new Response();
            else
            {
                if (Global.splesh != null)
                {
                    Global.splesh.Close();
                    Global.splesh = null;
                }
            }

            return responseInstance;
        }
        /// <summary>
        /// First selected row, set by DGnoAnswer_SelectedCellsChanged and read by the recording
        /// handlers.
        /// </summary>
        ResponseTimeDetails SelectedResponse;
        /// <summary>
        /// Queue names mapped to queue numbers, kept in key order. Filter adds to it and copies it
        /// into ItemsForQuesDictionary, so the combo shows names sorted while keeping the same
        /// bound object.
        /// </summary>
        SortedDictionary<string, object> ItemsForQuesSortedDictionary = new SortedDictionary<string, object>();
        /// <summary>
        /// ItemsSource of the Ques combo. It is cleared and refilled in place, never replaced, so
        /// the binding set in the constructor stays valid.
        /// </summary>
        Dictionary<string, object> ItemsForQuesDictionary = new Dictionary<string, object>();
        Dictionary<string, object> Items = new Dictionary<string, object>();
        /// <summary>
        /// Last from and till values taken by fromDate_SelectedDateChanged, starting at today
        /// 00:00:00 and 23:59:59. They let a new calendar pick keep the time of day already chosen.
        /// </summary>
        DateTime previousFromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        DateTime previousTillTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
        string path;
        /// <summary>
        /// Chart data for the three pies, rebuilt on each FilterCollection and set as each chart's
        /// DataContext.
        /// </summary>
        List<KeyValuePair<string, int>> inOutSum;
        List<KeyValuePair<string, int>> inOutcount;
        List<KeyValuePair<string, int>> ansNoCount;
        static Response responseInstance;
        public Microsoft.Office.Interop.Excel._Workbook oWB { get; set; }
        /// <summary>
        /// Sums in seconds over the rows visible after the last FilterCollection, which resets them
        /// to zero first. The export total rows read bsumin, bsumout, bsuminandout, bsuminternal
        /// and dsumTillAns, so an export shows the totals of that last refresh.
        /// </summary>
        int dsum;
        int dsumTillAns;
        int bsumin;
        int bsumout;
        int bsuminandout;
        int bsuminternal;
        public ICollectionView _dataGridCollection { get; set; }

        private Response()
        {
            // The progress controls are hidden first and shown again below, just before the first
            // load starts.
            InitializeComponent();

            RoundProgress.Visibility = Visibility.Collapsed; ;
            LabelLoading.Visibility = Visibility.Collapsed; ;
            ProgressBarLoading.Visibility = Visibility.Collapsed; ;

            path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The list of days already loaded is shared and must exist before Update looks up
            // dates in it.
            if (global.Global.usedDateForResponce == null)
            {
                global.Global.usedDateForResponce = new List<DateTime>();
            }

            // Filter compares Ques.GetText() with this exact label to mean "any queue", so the two
            // strings must stay equal.
            Ques.AllSelected = "כל התורים";
            Ques.selectedChange += MultiSelectCombo_SelectionChanged;
            Ques.ItemsSource = ItemsForQuesDictionary;

            // As with Ques, Filter treats this exact label as "any direction". The item keys below
            // must match the InOut values that Filter and FilterCollection compare.
            Direction.AllSelected = "הכל";
            Direction.selectedChange += MultiSelectCombo_SelectionChanged;
            Dictionary<string, object> dirShon = new Dictionary<string, object>();
            dirShon.Add("נכנסת", "נכנסת");
            dirShon.Add("יוצאת", "יוצאת");
            dirShon.Add("נכנסת ויוצאת", "נכנסת ויוצאת");
            dirShon.Add("פנימית", "פנימית");
            Direction.ItemsSource = dirShon;
            GetUsers();

            // The default range covers all of today. The field is used, not Filter1, so
            // FilterCollection does not run before the grid exists.
            filter1 = new filter();
            DateTime startData = DateTime.Now;
            filter1.FromDate = new DateTime(startData.Year, startData.Month, startData.Day, 0, 0, 0);
            filter1.TilDate = new DateTime(startData.Year, startData.Month, startData.Day, 23, 59, 59);
            // Both pickers share one handler, which reads both dates and reloads the range.
            FromDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
            TilDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
            FilterG.DataContext = Filter1;

            // The filter panel stays disabled and the loading indicators stay visible until
            // DoneUpdate runs on the UI thread.
            FilterG.IsEnabled = false;
            RoundProgress.Visibility = Visibility.Visible; ;
            LabelLoading.Visibility = Visibility.Visible; ;
            ProgressBarLoading.Visibility = Visibility.Visible; ;

            // Loading runs on a worker thread. Update_Click and DoneUpdate reach the controls only
            // through Dispatcher.Invoke.
            new Thread(() => Update_Click()).Start();
        }

        /// <summary>
        /// Asks for a target file and writes it with the ClosedXML exporter. Cancelling the dialog
        /// writes nothing, and any error is shown in a message box.
        /// </summary>
        private void Export_To_Exel(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.FileName = "";
                saveFileDialog.DefaultExt = "."; // Required file extension 
                saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx"; // Optional file extensions

                // Process save file dialog box results 
                if (saveFileDialog.ShowDialog() == true)
                {
                    export_datagridview_to_excel_closedXml(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the workbook through Excel automation. It writes a header row of 13 columns, then
        /// one row for each record in Global.response that passes Filter, then a highlighted total
        /// row. The file is saved, Excel is closed and the COM references are released.
        /// </summary>
        public void export_datagridview_to_excel(string excel_file)
        {
            // Optional COM arguments of SaveAs are passed as Missing.Value.
            object Nothing = System.Reflection.Missing.Value;
            try
            {
                //Start Excel and get Application object.
                var oXL = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

                // Get a new workbook.
                oWB = oXL.Workbooks.Add("");
                Microsoft.Office.Interop.Excel._Worksheet oSheet = (Microsoft.Office.Interop.Excel._Worksheet)oWB.ActiveSheet;

                // Pre-increment makes the first column index 1, as Excel cells are 1-based.
                int columnCount = 0;
                oSheet.Cells[1, ++columnCount] = "נכנסות/יוצאות";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "מס' מתקשר";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "שם מתקשר";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "יעד";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "תאריך";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "שעה";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "משך שיחה";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "זמן המתנה";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "שלוחות שלא ענו";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "מצב שיחה";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "זיהוי יוצא";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++columnCount] = "מספר אליו בוצעה השיחה";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 22;
                oSheet.Cells[1, ++columnCount] = "שם התור";
                ((Microsoft.Office.Interop.Excel.Range)oSheet.Cells[1, columnCount]).EntireColumn.ColumnWidth = 15;
                // Row 1 holds the headers, so records start on row 2 and pos always points at the
                // next free row.
                int pos = 2;//Start writing in 2

                foreach (var temp in Global.response)
                {
                    if (Filter(temp))
                    {
                        columnCount = 0;
                        oSheet.Cells[pos, ++columnCount] = temp.InOut;
                        // Number-like fields are written as formulas of the form ="…", so Excel
                        // shows them as text and keeps leading zeros.
                        oSheet.Cells[pos, ++columnCount] = "=\"" + temp.Src + "\"";
                        // Quotes inside the name are doubled so they do not end the formula's
                        // string literal.
                        oSheet.Cells[pos, ++columnCount] = "=\"" + temp.SrcName.Replace("\"", "\"\"") + "\"";
                        oSheet.Cells[pos, ++columnCount] = "=\"" + temp.Dst + "\"";
                        oSheet.Cells[pos, ++columnCount] = temp.Date.Date;
                        oSheet.Cells[pos, ++columnCount] = temp.Date.TimeOfDay.ToString();
                        oSheet.Cells[pos, ++columnCount] = Actions.Convert(temp.BilSec);
                        oSheet.Cells[pos, ++columnCount] = Actions.Convert(temp.DurationTillAns);
                        oSheet.Cells[pos, ++columnCount] = temp.ExtsNotAns;
                        oSheet.Cells[pos, ++columnCount] = temp.Answer;
                        oSheet.Cells[pos, ++columnCount] = "=\"" + temp.Outbound_cnum + "\"";//cid
                        oSheet.Cells[pos, ++columnCount] = "=\"" + temp.Did + "\"";
                        oSheet.Cells[pos, ++columnCount] = temp.Que != null ? temp.Que.Name : "";
                        pos++;
                    }
                }

                //Set Special Cells(long string)
                oSheet.get_Range("B1", "B" + pos).HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                oSheet.get_Range("D1", "D" + pos).HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;

                columnCount = 0;
                oSheet.get_Range("A1", "N" + 1).Font.Bold = true;
                // The total row goes on the first free row. pos - 2 is the record count, since
                // records began on row 2: three records fill rows 2 to 4, leave pos at 5 and give
                // 3.
                oSheet.Cells[pos, ++columnCount] = "סה'כ: " + (pos - 2);
                // columnCount is 1 here, so 6 + 1 is column 7 (call duration) and 7 + 1 is column
                // 8 (wait time). The highlight below spans columns 1 to 9.
                oSheet.Cells[pos, 6 + columnCount] = Actions.Convert((bsumin + bsumout + bsuminandout + bsuminternal));
                oSheet.Cells[pos, 7 + columnCount] = Actions.Convert(dsumTillAns);
                var range = oSheet.Range[oSheet.Cells[pos, 1], oSheet.Cells[pos, columnCount + 8]];
                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.AliceBlue);

                // Turning alerts off stops SaveAs from halting on a prompt, such as one about
                // overwriting an existing file.
                oXL.DisplayAlerts = false;
                oWB.SaveAs(excel_file, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Nothing, Nothing, true, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlLocalSessionChanges, Nothing, Nothing, Type.Missing, Type.Missing);
                oWB.Close(false, Type.Missing, Type.Missing);
                oXL.Quit();

                //release corpse    

                oXL = null;
                oWB = null;
                oSheet = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Maps 1 to "A", 2 to "B" and so on by adding 64 to get the ASCII letter. It gives a
        /// single letter only, so it holds for 1 to 26.
        /// </summary>
        private String Column(int value)
        {
            return ((char)(value + 64)).ToString();
        }

        /// <summary>
        /// Writes the same layout as the automation exporter with ClosedXML, which needs no Excel
        /// install. The sheet is right-to-left, phone fields are kept as text and columns are sized
        /// to their contents. Errors are shown in a message box, and in that case nothing is saved.
        /// </summary>
        public void export_datagridview_to_excel_closedXml(string excel_file)
        {
            XLWorkbook xlWorkBook = new XLWorkbook();
            var worksheet = xlWorkBook.Worksheets.Add("דוח שיחות");
            worksheet.RightToLeft = true;
            try
            {
                int columnCount = 0;
                worksheet.Cell(Column(++columnCount) + 1).Value = "נכנסות/יוצאות";
                worksheet.Cell(Column(++columnCount) + 1).Value = "מס' מתקשר";
                worksheet.Cell(Column(++columnCount) + 1).Value = "שם מתקשר";
                worksheet.Cell(Column(++columnCount) + 1).Value = "יעד";
                worksheet.Cell(Column(++columnCount) + 1).Value = "תאריך";
                worksheet.Cell(Column(++columnCount) + 1).Value = "שעה";
                worksheet.Cell(Column(++columnCount) + 1).Value = "משך שיחה";
                worksheet.Cell(Column(++columnCount) + 1).Value = "זמן המתנה";
                worksheet.Cell(Column(++columnCount) + 1).Value = "שלוחות שלא ענו";
                worksheet.Cell(Column(++columnCount) + 1).Value = "מצב שיחה";
                worksheet.Cell(Column(++columnCount) + 1).Value = "זיהוי יוצא";
                worksheet.Cell(Column(++columnCount) + 1).Value = "מספר אליו בוצעה השיחה";
                worksheet.Cell(Column(++columnCount) + 1).Value = "שם התור";
                int pos = 2;//Start writing in 2

                // Sorts the shared list in place with the element type's default comparer. Rows
                // are written in that order, not in the grid's Date-descending view order.
                Global.response.Sort();
                foreach (var temp in Global.response)
                {
                    if (Filter(temp))
                    {
                        columnCount = 0;
                        worksheet.Cell(Column(++columnCount) + pos).Value = temp.InOut;
                        // SetValue keeps a string as text, so phone numbers keep leading zeros
                        // and are not turned into numbers.
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.Src);
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.SrcName);
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.Dst);
                        // The date and the time of day go in separate columns. The time is written
                        // as its string form.
                        worksheet.Cell(Column(++columnCount) + pos).Value = temp.Date.Date;
                        worksheet.Cell(Column(++columnCount) + pos).Value = temp.Date.TimeOfDay.ToString();
                        worksheet.Cell(Column(++columnCount) + pos).Value = Actions.Convert(temp.BilSec);
                        worksheet.Cell(Column(++columnCount) + pos).Value = Actions.Convert(temp.DurationTillAns);
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.ExtsNotAns);
                        worksheet.Cell(Column(++columnCount) + pos).Value = temp.Answer;
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.Outbound_cnum);//cid
                        worksheet.Cell(Column(++columnCount) + pos).SetValue(temp.Did);
                        worksheet.Cell(Column(++columnCount) + pos).Value = temp.Que != null ? temp.Que.Name : "";
                        pos++;
                    }
                }

                // Right-aligns the number-like text columns B, D, I, K and L, so they line up on
                // the right within the right-to-left sheet.
                worksheet.Range("B1:B" + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Range("D1:D" + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Range("I1:I" + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Range("K1:K" + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Range("L1:L" + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                columnCount = 0;
                // Bolds the header row.
                worksheet.Cells("A1:N" + 1).Style.Font.Bold = true;
                // Total row: pos - 2 records, the duration total in column G (6 + 1) and the wait
                // total in column H (7 + 1). The colour band covers A to I.
                worksheet.Cell(Column(++columnCount) + pos).Value = "סה'כ: " + (pos - 2);
                worksheet.Cell(Column(6 + columnCount) + pos).Value = "'" + Actions.Convert((bsumin + bsumout + bsuminandout + bsuminternal));
                worksheet.Cell(Column(6 + columnCount) + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Cell(Column(7 + columnCount) + pos).Value = "'" + Actions.Convert(dsumTillAns);
                worksheet.Cell(Column(7 + columnCount) + pos).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                worksheet.Cells(Column(1) + pos + ":" + Column(columnCount + 8) + pos).Style.Fill.SetBackgroundColor(XLColor.AliceBlue);

                worksheet.Columns().AdjustToContents();
                xlWorkBook.SaveAs(excel_file);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds an extension-to-name map from Global.users. Dictionary.Add throws if two users
        /// share an extension.
        /// </summary>
        private void GetUsers()
        {
            Dictionary<string, object> temp = new Dictionary<string, object>();
            foreach (var c in Global.users)
            {
                temp.Add(c.Extension, c.Name);
            }
        }

        /// <summary>
        /// Shared by the Ques and Direction multi-select combos. Any change in their selection
        /// filters again.
        /// </summary>
        private void MultiSelectCombo_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Raises PropertyChanged so bindings pick up the new view. DoneUpdate assigns it after
        /// every load.
        /// </summary>
        public ICollectionView DataGridCollection
        {
            get { return (_dataGridCollection); }
            set
            {
                _dataGridCollection = value;
                NotifyPropertyChanged("DataGridCollection");
            }
        }

        /// <summary>
        /// The grid view's predicate, also called for every record by both exporters. It returns
        /// true when the record passes all active filters.
        /// </summary>
        public bool Filter(object obj)
        {
            try
            {

                // A row that is not a ResponseTimeDetails leaves data null, and the queue check
                // below then throws into the catch.
                ResponseTimeDetails data = obj as ResponseTimeDetails;
                // The queue list is built lazily here, as rows pass through the filter: each new
                // queue name that has both a name and a number is added once to the sorted
                // dictionary, and the unsorted dictionary bound to the Ques combo is rebuilt from
                // it so the combo shows names in order. A row with no queue adds nothing.
                if (data.Que != null && ItemsForQuesSortedDictionary.Where(x => x.Key == data.Que.Name).Count() == 0 && data.Que.Name != null && data.Que.Number != null)
                {
                    ItemsForQuesSortedDictionary.Add(data.Que.Name, data.Que.Number);
                    ItemsForQuesDictionary.Clear();
                    foreach (var sortedItem in ItemsForQuesSortedDictionary)
                    {
                        ItemsForQuesDictionary.Add(sortedItem.Key, sortedItem.Value);
                    }
                }


                // One predicate per row, combining status, direction, number, name, queue,
                // duration, date and extension-rights tests. Most joins use the non-short-circuit
                // & and |, so every operand is evaluated even once the result is known; a null
                // Dst or DstName on any row throws, is shown in a message box and the row is
                // hidden. Mixing & with | and && changes precedence, so regrouping any
                // clause changes which rows pass.
                if (
    (data != null ? ((data.Answer == "נענתה" && filter1.STFilter == 1) || (data.Answer == "לא נענתה" && filter1.STFilter == 2) || filter1.STFilter == 0 || (filter1.STFilter == 3 && ((data.InOut != null && data.InOut == "נכנסת ויוצאת") || data.Answer == "לא נענתה"))) : filter1.STFilter == 0) &
    (!Direction.GetText().Equals("") ? (!Direction.GetText().Equals("הכל") ? Direction.GetText().Split(',').Where(x => (x.ToString() == data.InOut)).Count() >= 1 : data.InOut != null) : true) &
    (!RadioButtonSrcAndDst.IsChecked.Value ?
    ((CheckBoxFilterCalleeNumberWithout.IsChecked.Value && filter1.Telephon.Length > 0) ^ ((RadioButtonFilterDstContains.IsChecked.Value && (data.Dst.Contains(filter1.Telephon) || data.DstName.ToLower().Contains(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstEquals.IsChecked.Value && (data.Dst.Equals(filter1.Telephon) || data.DstName.ToLower().Equals(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstStartsWith.IsChecked.Value && (data.Dst.StartsWith(filter1.Telephon) || data.DstName.ToLower().StartsWith(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstEndsWith.IsChecked.Value && (data.Dst.EndsWith(filter1.Telephon) || data.DstName.ToLower().EndsWith(filter1.Telephon.ToLower()))))) &
    (!CheckBoxFilterCalleeNumberDigitOnly.IsChecked.Value || (data.Dst.All(char.IsDigit))) |
      (data.Src != null ? (CheckBoxFilterCallerNumberWithout.IsChecked.Value && filter1.EXFilter.Length > 0) ^ ((RadioButtonFilterSrcContains.IsChecked.Value && data.Src.Contains(filter1.EXFilter)) || (RadioButtonFilterSrcEquals.IsChecked.Value && data.Src.Equals(filter1.EXFilter)) || (RadioButtonFilterSrcStartsWith.IsChecked.Value && data.Src.StartsWith(filter1.EXFilter)) || (RadioButtonFilterSrcEndsWith.IsChecked.Value && data.Src.EndsWith(filter1.EXFilter))) : filter1.EXFilter == "") :
    ((CheckBoxFilterCalleeNumberWithout.IsChecked.Value && filter1.Telephon.Length > 0) ^ ((RadioButtonFilterDstContains.IsChecked.Value && (data.Dst.Contains(filter1.Telephon) || data.DstName.ToLower().Contains(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstEquals.IsChecked.Value && (data.Dst.Equals(filter1.Telephon) || data.DstName.ToLower().Equals(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstStartsWith.IsChecked.Value && (data.Dst.StartsWith(filter1.Telephon) || data.DstName.ToLower().StartsWith(filter1.Telephon.ToLower()))) || (RadioButtonFilterDstEndsWith.IsChecked.Value && (data.Dst.EndsWith(filter1.Telephon) || data.DstName.ToLower().EndsWith(filter1.Telephon.ToLower()))))) &
    (!CheckBoxFilterCalleeNumberDigitOnly.IsChecked.Value || (data.Dst.All(char.IsDigit))) &
      (data.Src != null ? (CheckBoxFilterCallerNumberWithout.IsChecked.Value && filter1.EXFilter.Length > 0) ^ ((RadioButtonFilterSrcContains.IsChecked.Value && data.Src.Contains(filter1.EXFilter)) || (RadioButtonFilterSrcEquals.IsChecked.Value && data.Src.Equals(filter1.EXFilter)) || (RadioButtonFilterSrcStartsWith.IsChecked.Value && data.Src.StartsWith(filter1.EXFilter)) || (RadioButtonFilterSrcEndsWith.IsChecked.Value && data.Src.EndsWith(filter1.EXFilter))) : filter1.EXFilter == "")) &
    ((data.Did != null) ? (data.Did.Contains(filter1.DId) ? true : false) :
                                (filter1.DId == "" || filter1.DId == null) ?
                                    true : false) &

    ((data.SrcName != null) ? data.SrcName.ToLower().Contains(filter1.EXNameFilter.ToLower()) : (filter1.EXNameFilter == "")) &


    ((data.ExtsNotAns != null) ? data.ExtsNotAns.Contains(filter1.EXNOFilter) : (filter1.EXNOFilter == "")) &
    ((filter1.TTb != "" && filter1.TfB != "" ? (data.DurationTillAns <= int.Parse(filter1.TTb) && data.DurationTillAns >= int.Parse(filter1.TfB)) : true)) &
    ((filter1.TTD != "" && filter1.TfD != "" ? (data.BilSec <= int.Parse(filter1.TTD) && data.BilSec >= int.Parse(filter1.TfD)) : true)) &


  ((data.Date <= filter1.TilDate) && (data.Date >= filter1.FromDate)) &
  (CheckBoxFilterOnlyBetweenHours.IsChecked.Value ? ((data.Date.TimeOfDay <= filter1.TilDate.TimeOfDay) && (data.Date.TimeOfDay >= filter1.FromDate.TimeOfDay)) : true) &
   (!Ques.GetText().Equals("") ? (!Ques.GetText().Equals("כל התורים") ? Ques.GetText().Split(',').Where(x => (x.ToString() == data.Que?.Name)).Count() >= 1 : data.Que?.Name != null) : true) &
    (global.Global.currentPrivilege.Extensions != null) &&

    ((global.Global.currentPrivilege.Extensions.Equals("כל השלוחות") |
    ((data.Dst.Length > 0 && global.Global.currentPrivilege.Extensions.Split(',').Contains(data.Dst)) |
    (data.Src.Length > 0 && global.Global.currentPrivilege.Extensions.Split(',').Contains(data.Src)))) &&
     (
       filter1.DIdIn != "" ? ((data.Outbound_cnum != null) ? data.Outbound_cnum.Contains(filter1.DIdIn) : false) : true
    ))
    )
                {
                    // Some cases of the expression: STFilter 0 passes any status, and 3 passes
                    // rows whose InOut is the in-and-out label or that went unanswered. With TfB
                    // "5" and TTb "30", DurationTillAns must lie in 5 to 30 inclusive; if either
                    // bound is empty, that range is skipped. The date must lie between FromDate
                    // and TilDate inclusive. With the hours box checked, the time of day must also
                    // lie between their time parts on any day.
                    return true;
                }
                // This is also reached when the privilege's Extensions is neither the
                // all-extensions label nor a comma list holding the row's exact Dst or Src.
                return false;
            }
            catch (Exception e)
            {
                // int.Parse of a range bound that is not a number lands here too. A message box
                // appears for each row that is checked, and the row is hidden.
                System.Windows.MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the view, which runs Filter on every record again, then walks
        /// DGnoAnswer.Items, the rows still visible. From them it rebuilds the totals, the count
        /// label and the three pie charts.
        /// </summary>
        public void FilterCollection()
        {
            try
            {
                // The totals are reset here, and only the visible rows below add to them.
                dsum = 0;
                dsumTillAns = 0;
                bsumin = 0;
                bsumout = 0;
                bsuminandout = 0;
                bsuminternal = 0;


                int inCount = 0;
                int outCount = 0;
                int inAndOutCount = 0;
                int internalUnlyCount = 0;
                int responseCount = 0;
                int noResponseCount = 0;
                // The view is null until the first DoneUpdate. The totals are then still computed
                // from whatever the grid holds.
                if (_dataGridCollection != null)
                {
                    _dataGridCollection.Refresh();//after add the new filer to the collecton it refresh the collection
                }

                if (DGnoAnswer != null)
                {
                    TSum.Text = " סה\"כ: " + DGnoAnswer.Items.Count.ToString();
                    ResponseTimeDetails data;
                    foreach (var item in DGnoAnswer.Items)
                    {
                        data = item as ResponseTimeDetails;
                        if (data != null)
                        {
                            // Billed seconds are summed per direction label. A row whose InOut
                            // matches none of the four adds to no direction sum, but its Duration
                            // still counts in dsum.
                            bsumin += data.InOut == "נכנסת" ? data.BilSec : 0;
                            bsumout += data.InOut == "יוצאת" ? data.BilSec : 0;
                            bsuminandout += data.InOut == "נכנסת ויוצאת" ? data.BilSec : 0;
                            bsuminternal += data.InOut == "פנימית" ? data.BilSec : 0;
                            dsum += data.Duration;
                            dsumTillAns += data.DurationTillAns;
                            inCount += data.InOut == "נכנסת" ? 1 : 0;
                            outCount += data.InOut == "יוצאת" ? 1 : 0;
                            inAndOutCount += data.InOut == "נכנסת ויוצאת" ? 1 : 0;
                            internalUnlyCount += data.InOut == "פנימית" ? 1 : 0;
                            responseCount += data.Answer == "נענתה" ? 1 : 0;
                            noResponseCount += data.Answer == "לא נענתה" ? 1 : 0;
                        }
                    }
                    // The billed total is the sum of the four direction sums, so rows with any
                    // other InOut are left out. Dsum shows Duration instead.
                    BSum.Text = Actions.Convert(bsumin + bsumout + bsuminandout + bsuminternal);
                    Dsum.Text = Actions.Convert(dsum);

                    // Each slice label carries its formatted value, and the int is the slice size.
                    inOutSum = new List<KeyValuePair<string, int>>();
                    inOutSum.Add(new KeyValuePair<string, int>("נכנסות: " + Actions.Convert(bsumin), bsumin));
                    inOutSum.Add(new KeyValuePair<string, int>("יוצאות: " + Actions.Convert(bsumout), bsumout));
                    inOutSum.Add(new KeyValuePair<string, int>("נכנסות ויוצאות: " + Actions.Convert(bsuminandout), bsuminandout));
                    inOutSum.Add(new KeyValuePair<string, int>("פנימיות: " + Actions.Convert(bsuminternal), bsuminternal));


                    inOutcount = new List<KeyValuePair<string, int>>();
                    inOutcount.Add(new KeyValuePair<string, int>("נכנסות: " + inCount, inCount));
                    inOutcount.Add(new KeyValuePair<string, int>("יוצאות: " + outCount, outCount));
                    inOutcount.Add(new KeyValuePair<string, int>("נכנסות ויוצאות: " + inAndOutCount, inAndOutCount));
                    inOutcount.Add(new KeyValuePair<string, int>("פנימיות: " + internalUnlyCount, internalUnlyCount));

                    ansNoCount = new List<KeyValuePair<string, int>>();
                    ansNoCount.Add(new KeyValuePair<string, int>("נענו: " + responseCount, responseCount));
                    ansNoCount.Add(new KeyValuePair<string, int>("לא נענו: " + noResponseCount, noResponseCount));
                    // Assigning new lists as DataContext redraws the charts.
                    pieChartInOutcount.DataContext = inOutcount;
                    pieChartInOutSum.DataContext = inOutSum;
                    pieChartansNotcount.DataContext = ansNoCount;
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        private void getData()
        {
            try
            {
                // Loads today's records into the shared list. Errors are shown rather than thrown.
                global.Global.GetAllResponceForToday();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            // The handler is read only once before the null test, so it cannot fail halfway
            // through raising the event.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private void DGnoAnswer_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // SelectedItem is the first selected row. The button for downloading several
            // recordings is shown only when more than one row is selected.
            SelectedResponse = DGnoAnswer.SelectedItem as ResponseTimeDetails;
            if (DGnoAnswer.SelectedItems.Count > 1)
                DownlodelectesRecord.Visibility = Visibility.Visible;
            else
                DownlodelectesRecord.Visibility = Visibility.Collapsed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the splash screen once the window is shown, even if the first load is still
            // running.
            if (Global.splesh != null)
            {
                Global.splesh.Close();
                Global.splesh = null;
            }
        }

        private void equal_selectedChange(object sender, EventArgs e)
        {

        }
        private void TFFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void EXFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void EXNOFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void DIDFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();

        }

        /// <summary>
        /// Does nothing until DoneUpdate has set DataGridCollection, so picker changes made during
        /// construction start no load. Each change with both dates set disables the panel and loads
        /// the range on a worker thread.
        /// </summary>
        private void fromDate_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (DataGridCollection != null)
            {
                try
                {
                    if (FromDate.SelectedDate != null && TilDate.SelectedDate != null)
                    {
                        FilterG.IsEnabled = false;
                        RoundProgress.Visibility = Visibility.Visible; ;
                        LabelLoading.Visibility = Visibility.Visible; ;
                        ProgressBarLoading.Visibility = Visibility.Visible; ;

                        DateTime FromDate1 = new DateTime(FromDate.SelectedDate.Value.Ticks);
                        DateTime TillDate1 = new DateTime(TilDate.SelectedDate.Value.Ticks);

                        // When both the date and the time of day differ from the last value, the
                        // calendar supplied a new day at a default time. The previous time of day
                        // is put back. For example, the previous value is 08:00 and a later day is
                        // picked at 00:00, so it becomes that day at 08:00. The handler is
                        // detached during the assignment so it does not run again.
                        if (!previousFromTime.TimeOfDay.Equals(FromDate1.TimeOfDay) && !previousFromTime.Date.Equals(FromDate1.Date))
                        {
                            FromDate.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
                            FromDate.SelectedDate = new DateTime(FromDate.SelectedDate.Value.Year, FromDate.SelectedDate.Value.Month, FromDate.SelectedDate.Value.Day, previousFromTime.Hour, previousFromTime.Minute, previousFromTime.Second);
                            FromDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
                            FromDate1 = new DateTime(FromDate.SelectedDate.Value.Ticks);
                        }
                        // Same correction for the till picker: a new day picked at a default time
                        // gets back the previous till time, such as 23:59:59.
                        if (!previousTillTime.TimeOfDay.Equals(TillDate1.TimeOfDay) && !previousTillTime.Date.Equals(TillDate1.Date))
                        {
                            TilDate.SelectedDateChanged -= new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
                            TilDate.SelectedDate = new DateTime(TilDate.SelectedDate.Value.Year, TilDate.SelectedDate.Value.Month, TilDate.SelectedDate.Value.Day, previousTillTime.Hour, previousTillTime.Minute, previousTillTime.Second);
                            TilDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(fromDate_SelectedDateChanged);
                            TillDate1 = new DateTime(TilDate.SelectedDate.Value.Ticks);
                        }
                        // The corrected values become the reference for the next change.
                        previousFromTime = FromDate1;
                        previousTillTime = TillDate1;

                        // Copies of the two dates go to the thread, so later picker changes do not
                        // affect this load.
                        new Thread(() => Update(FromDate1, TillDate1)).Start();
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }

            }
        }

        /// <summary>
        /// Walks the range one day at a time and loads each day not yet in usedDateForResponce,
        /// then rebuilds the view through DoneUpdate. After the first step, date is midnight of the
        /// next day. The day of TillDate is included, because the test compares date.Date with
        /// TillDate.
        /// </summary>
        private void Update(DateTime FromDate, DateTime TillDate)
        {
            int daysCounter = 0;
            for (DateTime date = FromDate; date.Date <= TillDate; date = date.Date.AddDays(1))
            {
                bool lockTaken = false;
                try
                {
                    // A static lock makes loads of single days run one at a time, even when two
                    // range changes overlap.
                    Monitor.Enter(syncObjectUpdate, ref lockTaken);

                    // Days already loaded are skipped, so widening the range loads only the new
                    // days.
                    if (global.Global.usedDateForResponce.Where(x => x.Date == date.Date).Count() < 1)
                    {
                        global.Global.updateResponce(date);
                    }

                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message);
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(syncObjectUpdate);
                }

                daysCounter++;
                // Progress is days done over the range length in days. For one full day, 00:00:00
                // to 23:59:59, TotalDays is just under 1, so one day done gives about 100.
                Dispatcher.Invoke(() => ProgressBarLoading.Value = (int)((double)daysCounter / (TillDate - FromDate).TotalDays * 100));
            }
            DoneUpdate();
        }

        private void TfD_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void TDDFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void Dircshon_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Changing the status filter also hides the media player.
        /// </summary>
        private void STFilter_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            FilterCollection();
            if (ucMediaPlayer != null)
                ucMediaPlayer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The grid is refreshed whenever the other bound is filled, so clearing one bound drops
        /// the range, matching Filter, which ignores the range unless both are set.
        /// </summary>
        private void TTbFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (TfB.Text != "")
            {
                FilterCollection();
            }
        }

        /// <summary>
        /// Same rule as TTbFilter_TextChanged, from the other bound.
        /// </summary>
        private void TfBFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (TTb.Text != "")
            {
                FilterCollection();
            }
        }

        /// <summary>
        /// Clears every filter field and resets both pickers to today. The previous times are set
        /// first, so the date handler keeps 00:00:00 and 23:59:59 and reloads today.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TFFilter.Text = "";
                EXFilter.Text = "";
                EXNameFilter.Text = "";
                EXNOFilter.Text = "";
                DIDFilter.Text = "";
                DateTime startData = DateTime.Now;
                previousFromTime = new DateTime(startData.Year, startData.Month, startData.Day, 0, 0, 0);
                previousTillTime = new DateTime(startData.Year, startData.Month, startData.Day, 23, 59, 59);
                FromDate.SelectedDate = new DateTime(startData.Year, startData.Month, startData.Day, 0, 0, 0);
                TilDate.SelectedDate = new DateTime(startData.Year, startData.Month, startData.Day, 23, 59, 59);
                TfD.Text = "";
                TTD.Text = "";
                Direction.UnselSelectedAll();
                Direction.Text = "";
                Direction.DisplayInControl();
                STFilter.SelectedIndex = 0;
                TTb.Text = "";
                TfB.Text = "";
                Ques.UnselSelectedAll();
                Ques.Text = "";
                Ques.DisplayInControl();
                FilterCollection();

                // The player is hidden and the match options return to "contains", with no
                // exclusions or digit-only tests.
                ucMediaPlayer.Visibility = Visibility.Collapsed;

                RadioButtonFilterSrcContains.IsChecked = true;
                CheckBoxFilterCallerNumberWithout.IsChecked = false;

                RadioButtonSrcAndDst.IsChecked = true;
                RadioButtonFilterDstContains.IsChecked = true;
                CheckBoxFilterCalleeNumberWithout.IsChecked = false;
                CheckBoxFilterCalleeNumberDigitOnly.IsChecked = false;
                CheckBoxFilterOnlyBetweenHours.IsChecked = false;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens a Record window for the single row in SelectedResponse. Nothing happens with no
        /// selection.
        /// </summary>
        private void DownloadRecording(object sender, RoutedEventArgs e)
        {

            if (SelectedResponse != null)
            {
                List<ResponseTimeDetails> calls = new List<ResponseTimeDetails>();
                calls.Add(SelectedResponse);

                Record record = new Record(calls, null);
                record.Show();
            }
        }

        private void TimePicker_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void ListenToRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                // Plays only when exactly one row is selected.
                if (DGnoAnswer.SelectedItems.Count == 1 && SelectedResponse.Date != null)
                {
                    string ip = global.Global.setupDetails.Ip;
                    string username = global.Global.curentUsers.Ssh;
                    string pwd = global.Global.curentPaswords.Ssh;
                    int port = 22;
                    // Falls back to port 22 when the stored SSH port is not a number.
                    if (!int.TryParse(global.Global.curentPorts.Ssh, out port))
                        port = 22;
                    string DirectoryToPutFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\temp";
                    // Invariant culture keeps "/" as the separator, so the date reads
                    // year/month/day whatever the local culture.
                    string date = SelectedResponse.Date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);

                    try
                    {
                        if (global.Global.DownloadRecording(ip, port, username, pwd, date, SelectedResponse.Recordingfile, DirectoryToPutFile))
                        {
                            // The local path is the temp folder plus the recording name, with
                            // ".WAV" made lower case and "*" removed. The player below is given
                            // the same path.
                            Uri mp3FileSource = new Uri(DirectoryToPutFile + "\\" + SelectedResponse.Recordingfile.Replace(".WAV", ".wav").Replace("*", "").ToString());
                            ucMediaPlayer.Visibility = Visibility.Visible;
                            ucMediaPlayer.btnMediaItems_Clicked(DirectoryToPutFile + "\\" + SelectedResponse.Recordingfile.Replace(".WAV", ".wav").Replace("*", "").ToString());

                        }

                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }
        /// <summary>
        /// Collects the selected rows that have a recording name and opens one Record window for
        /// all of them.
        /// </summary>
        private void DownloadSelectedRecording_click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ResponseTimeDetails> calls = new List<ResponseTimeDetails>();
                foreach (var item in DGnoAnswer.SelectedItems)
                {
                    ResponseTimeDetails call = item as ResponseTimeDetails;
                    if (call.Recordingfile != "")
                    {
                        calls.Add(call);
                    }
                }
                Record record = new Record(calls, null);
                record.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void ClearCdrCache(object sender, RoutedEventArgs e)
        {
            // Drops the call-record table from the local database file under the user's AppData
            // folder.
            WpfApplication3.global.DatabaseFunctions db = new WpfApplication3.global.DatabaseFunctions(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QuadetroDialFiles\\db.mdb");
            db.DropCdrTable(true);
        }

        /// <summary>
        /// Same sequence as the constructor's first load: disable the panel, show progress and
        /// reload today on a worker thread.
        /// </summary>
        private void update_Click(object sender, RoutedEventArgs e)
        {
            FilterG.IsEnabled = false;
            RoundProgress.Visibility = Visibility.Visible; ;
            LabelLoading.Visibility = Visibility.Visible; ;
            ProgressBarLoading.Visibility = Visibility.Visible; ;

            new Thread(() => Update_Click()).Start();
        }

        /// <summary>
        /// The locks are static, so they are shared by every instance. Single-day loads and full
        /// reloads use different objects, so a range load and a reload of today can overlap.
        /// </summary>
        private static object syncObjectUpdate = new object();
        private static object syncObjectUpdateClick = new object();

        /// <summary>
        /// Reloads today's records. The lock stops two clicks from loading in parallel. The bar is
        /// set to 100 and the view is rebuilt even if the load throws: the error is shown and the
        /// lock released.
        /// </summary>
        private void Update_Click()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(syncObjectUpdateClick, ref lockTaken);
                global.Global.GetAllResponceForToday();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(syncObjectUpdateClick);
            }
            // Dispatcher.Invoke is needed because this runs on the worker thread.
            this.Dispatcher.Invoke(() => ProgressBarLoading.Value = 100);
            DoneUpdate();
        }
        /// <summary>
        /// Makes finishing loads rebuild the view one at a time.
        /// </summary>
        private static object syncObjectDone = new object();

        /// <summary>
        /// Called from worker threads. Both Invoke calls are synchronous, so the view and totals
        /// are rebuilt before the queue combo is refreshed and the panel is enabled again.
        /// </summary>
        private void DoneUpdate()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(syncObjectDone, ref lockTaken);

                this.Dispatcher.Invoke(() =>
                {

                    // GetDefaultView returns the same view for the same list, so the sort added
                    // once stays in place. The count check stops Date from being added a second
                    // time on later loads.
                    DataGridCollection = CollectionViewSource.GetDefaultView(global.Global.response);
                    DataGridCollection.Filter = new Predicate<object>(Filter);
                    if (DataGridCollection.SortDescriptions.Count == 0)
                    {
                        DataGridCollection.SortDescriptions.Add(new SortDescription("Date", ListSortDirection.Descending));
                    }
                    DGnoAnswer.ItemsSource = DataGridCollection;
                    // Running Filter over every row here also fills the queue list, which the
                    // second Invoke then shows in the combo.
                    FilterCollection();
                });
                this.Dispatcher.Invoke(() =>
                {
                    Ques.DisplayInControl();
                    Ques.SelectNodes();
                    FilterG.IsEnabled = true;
                    RoundProgress.Visibility = Visibility.Collapsed; ;
                    LabelLoading.Visibility = Visibility.Collapsed; ;
                    ProgressBarLoading.Visibility = Visibility.Collapsed; ;
                    // Progress is reset so the next load starts from zero.
                    ProgressBarLoading.Value = 0;
                    if (Global.splesh != null)
                    {
                        Global.splesh.Close();
                        Global.splesh = null;
                    }
                }
                    );

            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(syncObjectDone);
            }
        }
        private void save_Filter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Joins the filter fields with "@" in a fixed order for SaveFilter. Any reader
                // must split them in this same order, and a field value that contains "@" shifts
                // the fields after it. The dates use their current-culture string form.
                SaveFilter save = new SaveFilter(filter1.DId + "@" + filter1.Dircshon + "@" + filter1.EXFilter + "@" + filter1.EXNOFilter + "@" + filter1.FromDate + "@" + filter1.STFilter + "@" + filter1.Telephon + "@" + filter1.TfB + "@" + filter1.TfD + "@" + filter1.TilDate + "@" + filter1.TTb + "@" + filter1.TTD + "@" + filter1.DIdIn + "@" + filter1.EXNameFilter, 1);
                save.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        private void DIDInFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears the single instance so GetResponseInstance builds a new window next time.
            responseInstance = null;
        }

        /// <summary>
        /// Rejects typed input whose last character is not a digit, so the range fields hold text
        /// that int.Parse in Filter can read. The same check is used for TfB, TfD and TTD.
        /// </summary>
        private void TTb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        private void TfB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        private void TfD_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        private void TTD_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        /// <summary>
        /// Overload with RoutedEventArgs, for an event whose handler takes that signature. It
        /// filters again, as the TextChanged version does.
        /// </summary>
        private void EXFilter_TextChanged(object sender, RoutedEventArgs e)
        {
            FilterCollection();

        }
    }
}
