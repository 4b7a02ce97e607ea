/// <summary>
/// Interaction logic for MonthlyReports.xaml
/// </summary>
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using @global;

namespace Windows.windows
{
    public partial class MonthlyReports
    {
        /// <summary>
        /// Per-day rows built from the filtered responses. Button_Click sets them as dataGrid1's
        /// ItemsSource and both export methods read them when writing the day rows.
        /// </summary>
        List<MonthlyReportss> days;
        /// <summary>
        /// Raw call details for every date of the chosen month. Button_Click rebuilds the list on
        /// each run.
        /// </summary>
        List<CallDetails> callsZman;
        /// <summary>
        /// Dates that timeClockInfo.getAllDates returns for the selected year and month.
        /// Button_Click queries each of them in turn.
        /// </summary>
        List<System.DateTime> curentDates;
        /// <summary>
        /// Running totals for the summary TextBlocks. They are fields, so Button_Click zeroes them
        /// before summing; otherwise a second run would add onto the first.
        /// </summary>
        private int sumAns = 0, sumNoAns = 0, avrgWhait = 0, avrgSpeak = 0;
        /// <summary>
        /// Page switcher passed in by the owner. The exports' Zaldarex branch uses it to build the
        /// centralized report through createTeport.
        /// </summary>
        PageSwitcher pag;
        /// <summary>
        /// Response rows left after the queue, extension and source filters. The ClosedXML export
        /// also hands this list to createTeport.
        /// </summary>
        List<WpfApplication3.@global.ResponseTimeDetails> responce;

        /// <summary>
        /// Only fills the filter controls; no data is loaded until Button_Click runs. The year and
        /// month combo boxes must be filled here because Button_Click and Export_To_Exel parse
        /// CMYears.Text and read CMMounth.SelectedIndex.
        /// </summary>
        public MonthlyReports(PageSwitcher pag)
        {

            InitializeComponent();
            this.days = new List<MonthlyReportss>();
            this.callsZman = new List<CallDetails>();
            this.pag = pag;
            filterYearss();
            filtermounth();
            filterExtensions();
            filterQues();



        }

        /// <summary>
        /// Sorts Global.ques by name and stores the sorted list back into the global, so every
        /// other reader of Global.ques also sees it in that order. It then binds a name-to-number
        /// dictionary to the queue picker.
        /// </summary>
        public void filterQues()
        {
            System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            Global.ques = (from x in Global.ques
                           orderby x.Name.ToString() ascending
                           select x).ToList();

            foreach (var que in Global.ques)
            {
                try
                {
                    // Dictionary.Add throws on a key that is already present, and the empty catch
                    // swallows that. When two queues share a name, only the first one in sorted
                    // order is offered.
                    dic.Add(que.Name, que.Number);
                }
                catch
                {

                }
            }


            // Button_Click compares ques.Text against this exact caption to detect "all queues",
            // so the two strings must stay identical.
            ques.AllSelected = "כל התורים";
            ques.ItemsSource = dic;
        }
        /// <summary>
        /// Sorts Global.users numerically by extension and writes the sorted list back to the
        /// global. int.Parse throws on a non-numeric extension. Add throws on a duplicate
        /// extension, and nothing here catches it, so the exception leaves the constructor.
        /// </summary>
        public void filterExtensions()
        {
            System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            Global.users = (from x in Global.users
                            orderby int.Parse(x.Extension.ToString()) ascending
                            select x).ToList();

            foreach (var user in Global.users)
            {
                dic.Add(user.Extension, user.Name);
            }

            // Button_Click compares exts.Text against this caption, so the two must match.
            exts.AllSelected = "כל השלוחות";
            exts.ItemsSource = dic;
        }

        /// <summary>
        /// Adds one item per year, from the literal start year up to the clock's current year
        /// inclusive, then selects the last one. When the current year is two past the start, that
        /// gives three items and index 2 is selected.
        /// </summary>
        public void filterYearss()
        {
            int year = 2014;

            while (year <= System.DateTime.Now.Year)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = year;
                CMYears.Items.Add(item);
                year++;

            }
            CMYears.SelectedIndex = CMYears.Items.Count - 1;

        }
        /// <summary>
        /// Adds the months 1 to 12 in order, so SelectedIndex + 1 equals the month number that
        /// Button_Click and Export_To_Exel compute. The initial selection is the current month.
        /// </summary>
        public void filtermounth()
        {

            for (int i = 1; i <= 12; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = i;
                CMMounth.Items.Add(item);

            }
            CMMounth.SelectedIndex = System.DateTime.Now.Month - 1;

        }



        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
        }

        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {

        }

        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {

        }
        /// <summary>
        /// Loads every call of the selected month, converts the calls to response rows, applies the
        /// three text filters in turn, groups the rows into per-day reports for the grid, and
        /// writes the averaged totals. Both export methods call it directly, so the sheet always
        /// reflects the current filters.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            // CMYears.Text holds the selected year, and int.Parse throws if it is empty. The month
            // is the index plus one, matching filtermounth.
            curentDates = timeClockInfo.getAllDates(int.Parse(CMYears.Text), (CMMounth.SelectedIndex + 1));
            // Starts from a new list so repeated clicks do not append the same month's calls
            // again.
            callsZman = new List<CallDetails>();
            foreach (var date in curentDates)
            {
                // Issues one query per date and appends its converted rows. The number of queries
                // therefore equals the number of dates getAllDates returns.
                callsZman.AddRange(CallDetails.ConvertFromTblToCall(Global.df.GetZmantguva(date)));
            }
            this.responce = WpfApplication3.@global.ResponseTimeDetails.ConvertFromCallDetailsToResponse(callsZman, Global.ques);

            if (!string.IsNullOrEmpty(ques.Text))
            {
                // Queue filter: an empty box applies no filter. The "all queues" caption keeps
                // every row that has a queue name. Otherwise a row is kept when its queue name is
                // one whole entry of the comma-separated selection. Rows with an empty queue name
                // are always dropped once this filter runs.
                this.responce = (from x in this.responce
                                 where !string.IsNullOrEmpty(x.Que.Name) ? ques.Text != "כל התורים" ? ques.Text.Split(',').Contains(x.Que.Name) : true : false
                                 select x).ToList();
            }

            if (!string.IsNullOrEmpty(exts.Text))
            {
                // Extension filter: a row passes on its answering extension (Dst), when it is one
                // whole entry of the selection, or on its list of extensions that did not answer
                // (ExtsNotAns). Both the selection and ExtsNotAns are split on commas and sorted,
                // so order does not matter. The sorted ExtsNotAns must appear as a contiguous run
                // of whole entries of the sorted selection. For example, selection "12,10,11"
                // becomes "10,11,12", which accepts "11,10" (sorted to "10,11") but not "10,12"
                // or "1". Rows with neither field set are dropped.
                this.responce = (from x in this.responce
                                 where !string.IsNullOrEmpty(x.Dst) | !string.IsNullOrEmpty(x.ExtsNotAns) ? exts.Text != "כל השלוחות" ? ((!string.IsNullOrEmpty(x.Dst) ? exts.Text.Split(',').Contains(x.Dst) : false) | (!string.IsNullOrEmpty(x.ExtsNotAns) ? ("," + string.Join(",", (from y in exts.Text.Split(',') orderby y ascending select y).ToArray()) + ",").Contains("," + string.Join(",", (from y in x.ExtsNotAns.Split(',') orderby y ascending select y).ToArray()) + ",") : false)) : true : false
                                 select x).ToList();

            }
            // Source filter. This is a substring test on the typed text, not a whole-entry match.
            // With src "1234", a row whose Src is "23" is kept as well as one with "1234". Rows
            // with an empty Src are dropped.
            if (!string.IsNullOrEmpty(src.Text))
            {
                this.responce = (from x in this.responce
                                 where !string.IsNullOrEmpty(x.Src) ? src.Text.Contains(x.Src) : false
                                 select x).ToList();
            }

            // Each of the three filter blocks replaced this.responce, so the grouping sees only
            // the rows that passed every active filter.
            this.days = MonthlyReportss.ConvertFromResponseToMonthlyReports(this.responce);
            dataGrid1.ItemsSource = this.days;
            sumAns = 0;
            sumNoAns = 0;
            avrgWhait = 0;
            avrgSpeak = 0;

            // Adds up each day's averages. The later division by the day count gives an average of
            // daily averages. Integer division truncates: days with 10 and 11 answered give 21 / 2
            // = 10.
            foreach (var item in this.days)
            {
                sumAns += item.AvregeAns;
                sumNoAns += item.AvregeNoAns;
                avrgSpeak += item.AvregeBillSec;
                avrgWhait += item.AvregeWhait;
            }
            // Guards the division by zero. With no days, the four TextBlocks are not written on
            // this run.
            if (this.days.Count() != 0)
            {
                // Each run replaces the TextBlock's text with its caption and the new average.
                TsumAns.Text = "כמות השיחות ממוצעת(נענו) " + (sumAns / this.days.Count());
                TsumNoAns.Text = "כמות השיחות ממוצעת(לא נענו) " + (sumNoAns / this.days.Count());
                // The integer average is passed to Actions.Convert, and the result is appended to
                // the caption.
                TavrgSpeak.Text = @"זמן שיחה ממוצע " + Actions.Convert(avrgSpeak / this.days.Count());
                TavrgWhait.Text = @"זמן המתנה ממוצע " + Actions.Convert(avrgWhait / this.days.Count());
            }
        }

        /// <summary>
        /// Workbook of the interop export. It is assigned when Excel starts and set to null after
        /// the workbook is closed.
        /// </summary>
        public Microsoft.Office.Interop.Excel._Workbook oWB { get; set; }

        /// <summary>
        /// Packs the three filter texts into one '@'-separated string and opens a SaveFilter window
        /// with it and the number 3. Queues "A,B", extensions "10" and an empty source give
        /// "A,B@10@". Any exception is shown in a message box.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFilter s = new SaveFilter(ques.Text + "@" + exts.Text + "@" + src.Text, 3);
                s.Show();
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports through a running Excel instance. It refreshes the data, writes a header, one
        /// row per day and a summary row, and adds an hourly table for Zaldarex users. It then
        /// saves, quits Excel and forces collection. fromDate and Todate are used only by the
        /// hourly table.
        /// </summary>
        public void export_datagridview_to_excel(string excel_file, System.DateTime fromDate, System.DateTime Todate)
        {
            // Reruns the whole query and filter pass so days and the summary TextBlocks match the
            // current selections before anything is written.
            Button_Click(new object(), new System.Windows.RoutedEventArgs());

            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application app = null;

            try
            {
                // Creates the COM object registered under this class ID and casts it to the Excel
                // Application interface. This starts a separate Excel process, which the success
                // path and the catch both quit.
                app =
                    (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(
                        System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new System.Guid("00024500-0000-0000-C000-000000000046")));
                oWB = app.Workbooks.Add("");



                Microsoft.Office.Interop.Excel._Worksheet oSheet = oWB.ActiveSheet;
                // Running column index, pre-incremented before each write so the first column is
                // 1. The optional column makes fixed indexes unusable.
                int temp = 0;

                oSheet.Cells[1, ++temp] = "ימים/נתונים";
                oSheet.Cells[1, temp].EntireColumn.ColumnWidth = 20;
                oSheet.Cells[1, ++temp] = "כמות השיחות ממוצעת(נענו)";
                oSheet.Cells[1, temp].EntireColumn.ColumnWidth = 25;
                // Users whose Visual_Page contains "Zaldarex" get no unanswered column. Every
                // later column then shifts one place left, so temp, not a fixed index, tracks the
                // current column.
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    oSheet.Cells[1, ++temp] = "כמות השיחות ממוצעת(לא נענו)";

                }
                // When the unanswered header was skipped, temp still points at the answered
                // column, so this line sets that column's width again.
                oSheet.Cells[1, temp].EntireColumn.ColumnWidth = 25;
                oSheet.Cells[1, ++temp] = "זמן המתנה ממוצע";
                oSheet.Cells[1, temp].EntireColumn.ColumnWidth = 25;
                oSheet.Cells[1, ++temp] = "זמן שיחה ממוצע";
                oSheet.Cells[1, temp].EntireColumn.ColumnWidth = 25;


                int count = 2;

                foreach (MonthlyReportss item in this.days)
                {
                    temp = 0;
                    oSheet.Cells[count, ++temp] = item.Day;
                    // Wraps the number in a formula that returns it as a text string, so the cell
                    // holds text rather than a numeric value.
                    oSheet.Cells[count, ++temp] = "=\"" + item.AvregeAns + "\"";
                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        oSheet.Cells[count, ++temp] = "=\"" + item.AvregeNoAns + "\"";
                    }
                    oSheet.Cells[count, ++temp] = Actions.Convert(item.AvregeWhait);
                    oSheet.Cells[count, ++temp] = Actions.Convert(item.AvregeBillSec);
                    count++;
                }
                temp = 0;
                // The summary row sits directly below the last day row. Its cells copy the
                // TextBlock texts, captions included, exactly as Button_Click left them.
                oSheet.Cells[count, ++temp] = "סיכום חודשי";
                oSheet.Cells[count, ++temp] = TsumAns.Text;
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    oSheet.Cells[count, ++temp] = TsumNoAns.Text;
                }

                oSheet.Cells[count, ++temp] = TavrgWhait.Text;
                oSheet.Cells[count, ++temp] = TavrgSpeak.Text;




                // The bold range is fixed at A1 to E1, including when only four header columns are
                // written.
                oSheet.Range["A1", "E1"].Font.Bold = true;
                oSheet.Range[oSheet.Cells[count, 1], oSheet.Cells[count, 1]].Font.Bold = true;

                // Rows 2 to count - 1 are the day rows. With no days, count - 1 is 1, so these
                // ranges reach from the summary row up to the header row instead. Fill colours are
                // applied by fixed column number, not by temp.
                oSheet.Range[oSheet.Cells[2, 1], oSheet.Cells[count - 1, 1]].Interior.ColorIndex = 35;
                oSheet.Range[oSheet.Cells[2, 1], oSheet.Cells[count - 1, 1]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                oSheet.Range[oSheet.Cells[2, 2], oSheet.Cells[count - 1, 2]].Interior.ColorIndex = 22;
                oSheet.Range[oSheet.Cells[2, 2], oSheet.Cells[count - 1, 2]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                oSheet.Range[oSheet.Cells[2, 3], oSheet.Cells[count - 1, 3]].Interior.ColorIndex = 34;
                oSheet.Range[oSheet.Cells[2, 3], oSheet.Cells[count - 1, 3]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                oSheet.Range[oSheet.Cells[2, 4], oSheet.Cells[count - 1, 4]].Interior.ColorIndex = 40;
                oSheet.Range[oSheet.Cells[2, 4], oSheet.Cells[count - 1, 4]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                // A fifth day column exists only when the unanswered column was written.
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    oSheet.Range[oSheet.Cells[2, 5], oSheet.Cells[count - 1, 5]].Interior.ColorIndex = 24;
                    oSheet.Range[oSheet.Cells[2, 5], oSheet.Cells[count - 1, 5]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                }

                // temp now holds the last column of the summary row, so the fill covers exactly
                // the used width: five columns normally, four for Zaldarex users.
                oSheet.Range[oSheet.Cells[count, 1], oSheet.Cells[count, temp]].Interior.ColorIndex = 4;
                oSheet.Range[oSheet.Cells[1, 1], oSheet.Cells[1, temp]].Interior.ColorIndex = 27;
                // Moves past the summary row. The hourly table then starts two rows below that,
                // leaving one blank row.
                count++;

                if (Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {


                    CentralizedReports centralizedReport;
                    FilterReport reportFilter = new FilterReport();
                    // The query is '@'-separated fields: today at 00:00:00 and today at 23:59:59
                    // in dd/MM/yyyy form, then empty fields and a trailing 1. The month range is
                    // passed separately as fromDate and Todate.
                    reportFilter.Query = "@" + System.DateTime.Now.ToString("dd/MM/yyyy 00:00:00") + "@" + System.DateTime.Now.ToString("dd/MM/yyyy 23:59:59") + "@@@1";
                    reportFilter.KindOfFilter = 2;
                    // This version passes null as the response list. The as cast yields null when
                    // the returned page is not a CentralizedReports, and the next line then throws
                    // into the catch.
                    centralizedReport = pag.createTeport(reportFilter, fromDate, Todate, null) as CentralizedReports;
                    // Groups the report rows by the hour of their Date in ascending order. Each
                    // group gets the average of answered plus unanswered calls and the average
                    // wait. Two rows at hour 9 with 3+1 and 5+1 calls give sumCall 5.
                    var avreges = from Respons in centralizedReport.centralizedReportss orderby Respons.Date.Hour ascending group Respons by new { Respons.Date.Hour } into responces select new { hour = responces.Key.Hour, sumCall = responces.Average(x => x.SumAnswerdCall + x.CalNotanswer), sumWhait = responces.Average(x => x.AvragedircshonTilAns) };
                    int hourRow = count + 2;
                    oSheet.Cells[hourRow, 1] = "טווח שעות";
                    oSheet.Cells[hourRow, 2] = "כמות השיחות לשעה-ממוצע חודשי";
                    oSheet.Cells[hourRow, 3] = "זמן המתנה בכל שעה-ממוצע חודשי";

                    // Indexes the ordered hour groups. The loop walks hours 0 to 23 in the same
                    // ascending order, so the k-th present hour is the k-th match. With groups for
                    // hours 8 and 10: i=8 uses index 0, i=9 writes zeros, and i=10 uses index 1.
                    int lastI = -1;

                    for (int i = 0; i < 24; i++)
                    {
                        hourRow++;

                        // avreges is a deferred query, so every Any and ToList call here evaluates
                        // the grouping again.
                        if (avreges.Any(x => x.hour == i))
                        {
                            lastI++;
                            oSheet.Cells[hourRow, 1] = "משעה " + avreges.ToList()[lastI].hour + " עד שעה " + (avreges.ToList()[lastI].hour + 1);
                            oSheet.Cells[hourRow, 2] = avreges.ToList()[lastI].sumCall;
                            // Rounds the average wait to a whole number before passing it to
                            // Actions.Convert.
                            oSheet.Cells[hourRow, 3] = Actions.Convert((int)System.Math.Round(avreges.ToList()[lastI].sumWhait));
                        }
                        else
                        {
                            // Hours with no data still get a row, so the table always has exactly
                            // 24 hour rows.
                            oSheet.Cells[hourRow, 1] = "משעה " + i + " עד שעה " + (i + 1);
                            oSheet.Cells[hourRow, 2] = 0;
                            oSheet.Cells[hourRow, 3] = Actions.Convert(0);
                        }
                    }

                    // count + 2 is the header row of the hourly table, and count + 3 through
                    // hourRow are its 24 hour rows.
                    oSheet.Range[oSheet.Cells[count + 2, 1], oSheet.Cells[count + 2, 3]].Interior.ColorIndex = 48;
                    oSheet.Range[oSheet.Cells[count + 3, 1], oSheet.Cells[hourRow, 1]].Interior.ColorIndex = 28;
                    oSheet.Range[oSheet.Cells[count + 3, 2], oSheet.Cells[hourRow, 2]].Interior.ColorIndex = 7;
                    oSheet.Range[oSheet.Cells[count + 3, 3], oSheet.Cells[hourRow, 3]].Interior.ColorIndex = 36;

                    oSheet.Range[oSheet.Cells[count + 2, 1], oSheet.Cells[count + 2, 3]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oSheet.Range[oSheet.Cells[count + 3, 1], oSheet.Cells[hourRow, 1]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oSheet.Range[oSheet.Cells[count + 3, 2], oSheet.Cells[hourRow, 2]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oSheet.Range[oSheet.Cells[count + 3, 3], oSheet.Cells[hourRow, 3]].Style.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                }
                // Turning alerts off lets SaveAs replace an existing file without a prompt.
                app.DisplayAlerts = false;
                // xlOpenXMLWorkbook writes the .xlsx format whatever extension the chosen name
                // has.
                oWB.SaveAs(excel_file, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                missing, missing, true, false,
                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlLocalSessionChanges,
                missing, missing, missing, missing);
                // Closes without saving a second time, then ends the Excel process.
                oWB.Close(false, missing, missing);
                app.Quit();

                // Dropping the references and running collection and finalizers twice releases the
                // COM wrappers, so the Excel process can actually exit.
                app = null;
                oSheet = null;
                oWB = null;

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();


            }
            catch (System.Exception ex)
            {
                // Quits Excel when a step after its start failed, so the hidden instance does
                // not stay running.
                if (app != null)
                {
                    app.DisplayAlerts = false;
                    app.Quit();
                }
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the same layout as the interop export through ClosedXML, without starting Excel.
        /// It differs in a few ways: the sheet is right-to-left, the day counts are written as
        /// numbers, and this.responce is passed to createTeport. Export_To_Exel calls this version.
        /// </summary>
        public void export_datagridview_to_excel_XML(string excel_file, System.DateTime fromDate, System.DateTime Todate)
        {
            // Refreshes days and the summary TextBlocks from the current filters before writing.
            Button_Click(new object(), new System.Windows.RoutedEventArgs());

            try
            {
                ClosedXML.Excel.XLWorkbook wb = new ClosedXML.Excel.XLWorkbook();
                ClosedXML.Excel.IXLWorksheet excel = wb.Worksheets.Add("Sheet1");
                excel.RightToLeft = true;
                int temp = 0;

                excel.Cell(1, ++temp).Value = "ימים/נתונים";
                // Columns(1, temp) sets the width of every column from 1 to temp, not only the
                // newest. After the last call, all header columns, including the first, are 25
                // wide.
                excel.Columns(1, temp).Width = 20;
                excel.Cell(1, ++temp).Value = "כמות השיחות ממוצעת(נענו)";
                excel.Columns(1, temp).Width = 25;
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    excel.Cell(1, ++temp).Value = "כמות השיחות ממוצעת(לא נענו)";
                }
                excel.Columns(1, temp).Width = 25;
                excel.Cell(1, ++temp).Value = "זמן המתנה ממוצע";
                excel.Columns(1, temp).Width = 25;
                excel.Cell(1, ++temp).Value = "זמן שיחה ממוצע";
                excel.Columns(1, temp).Width = 25;


                int count = 2;

                foreach (MonthlyReportss item in this.days)
                {
                    temp = 0;
                    excel.Cell(count, ++temp).Value = item.Day;
                    // Unlike the interop export, the average is stored as a numeric value.
                    excel.Cell(count, ++temp).Value = item.AvregeAns;
                    if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                    {
                        excel.Cell(count, ++temp).Value = item.AvregeNoAns;
                    }
                    excel.Cell(count, ++temp).Value = Actions.Convert(item.AvregeWhait);
                    excel.Cell(count, ++temp).Value = Actions.Convert(item.AvregeBillSec);
                    count++;
                }
                temp = 0;
                excel.Cell(count, ++temp).Value = "סיכום חודשי";
                // The summary cells copy the TextBlock texts, captions included, as Button_Click
                // last set them.
                excel.Cell(count, ++temp).Value = TsumAns.Text;
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    excel.Cell(count, ++temp).Value = TsumNoAns.Text;

                }
                excel.Cell(count, ++temp).Value = TavrgWhait.Text;
                excel.Cell(count, ++temp).Value = TavrgSpeak.Text;




                // The bold range is fixed at A1 to E1 whatever the number of columns.
                excel.Range("A1", "E1").Style.Font.Bold = true;
                excel.Range(excel.Cell(count, 1), excel.Cell(count, 1)).Style.Font.Bold = true;

                // Rows 2 to count - 1 are the day rows, and colours are applied by fixed column
                // number. With no days, the range runs from the summary row to the header row.
                excel.Range(excel.Cell(2, 1), excel.Cell(count - 1, 1)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightGreen;
                excel.Range(excel.Cell(2, 1), excel.Cell(count - 1, 1)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                excel.Range(excel.Cell(2, 2), excel.Cell(count - 1, 2)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightPink;
                excel.Range(excel.Cell(2, 2), excel.Cell(count - 1, 2)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                excel.Range(excel.Cell(2, 3), excel.Cell(count - 1, 3)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightBlue;
                excel.Range(excel.Cell(2, 3), excel.Cell(count - 1, 3)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                excel.Range(excel.Cell(2, 4), excel.Cell(count - 1, 4)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightSalmon;
                excel.Range(excel.Cell(2, 4), excel.Cell(count - 1, 4)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                // Column 5 holds day data only when the unanswered column was written.
                if (!Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {
                    excel.Range(excel.Cell(2, 5), excel.Cell(count - 1, 5)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightMauve;
                    excel.Range(excel.Cell(2, 5), excel.Cell(count - 1, 5)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;

                }

                // temp is the last summary column here, so the fill spans four or five columns to
                // match the layout.
                excel.Range(excel.Cell(count, 1), excel.Cell(count, temp)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.GreenYellow;
                excel.Range(excel.Cell(1, 1), excel.Cell(1, temp)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.Yellow;
                // Steps past the summary row. The hourly table header then goes two rows further
                // down.
                count++;

                if (Global.currentPrivilege.Visual_Page.Contains("Zaldarex"))
                {


                    CentralizedReports centralizedReport;
                    FilterReport reportFilter = new FilterReport();
                    // '@'-separated fields: today from 00:00:00 to 23:59:59 in dd/MM/yyyy form,
                    // then empty fields and a trailing 1. The month range travels separately as
                    // fromDate and Todate.
                    reportFilter.Query = "@" + System.DateTime.Now.ToString("dd/MM/yyyy 00:00:00") + "@" + System.DateTime.Now.ToString("dd/MM/yyyy 23:59:59") + "@@@1";
                    reportFilter.KindOfFilter = 2;
                    // The filtered response list is passed along here. A result of another page
                    // type becomes null through the as cast and makes the next line throw into the
                    // catch.
                    centralizedReport = pag.createTeport(reportFilter, fromDate, Todate, this.responce) as CentralizedReports;
                    // Per-hour averages of total calls and wait time, ordered by hour so the lastI
                    // walk below lines up with the loop.
                    var avreges = from Respons in centralizedReport.centralizedReportss orderby Respons.Date.Hour ascending group Respons by new { Respons.Date.Hour } into responces select new { hour = responces.Key.Hour, sumCall = responces.Average(x => x.SumAnswerdCall + x.CalNotanswer), sumWhait = responces.Average(x => x.AvragedircshonTilAns) };
                    int hourRow = count + 2;
                    excel.Cell(hourRow, 1).Value = "טווח שעות";
                    excel.Cell(hourRow, 2).Value = "כמות השיחות לשעה-ממוצע חודשי";
                    excel.Cell(hourRow, 3).Value = "זמן המתנה בכל שעה-ממוצע חודשי";

                    // Position in the ordered hour groups. It advances only on hours that have
                    // data, which works because both the groups and the loop run in ascending hour
                    // order.
                    int lastI = -1;

                    for (int i = 0; i < 24; i++)
                    {
                        hourRow++;

                        if (avreges.Any(x => x.hour == i))
                        {
                            lastI++;
                            excel.Cell(hourRow, 1).Value = "משעה " + avreges.ToList()[lastI].hour + " עד שעה " + (avreges.ToList()[lastI].hour + 1);
                            excel.Cell(hourRow, 2).Value = avreges.ToList()[lastI].sumCall;
                            // The average wait is rounded to an int before formatting with
                            // Actions.Convert.
                            excel.Cell(hourRow, 3).Value = Actions.Convert((int)System.Math.Round(avreges.ToList()[lastI].sumWhait));
                        }
                        else
                        {
                            // Hours without data get a zero row, so exactly 24 rows follow the
                            // header.
                            excel.Cell(hourRow, 1).Value = "משעה " + i + " עד שעה " + (i + 1);
                            excel.Cell(hourRow, 2).Value = 0;
                            excel.Cell(hourRow, 3).Value = Actions.Convert(0);
                        }
                    }

                    // count + 2 is the hourly header row, and count + 3 to hourRow cover the 24
                    // hour rows.
                    excel.Range(excel.Cell(count + 2, 1), excel.Cell(count + 2, 3)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightGray;
                    excel.Range(excel.Cell(count + 3, 1), excel.Cell(hourRow, 1)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightBlue;
                    excel.Range(excel.Cell(count + 3, 2), excel.Cell(hourRow, 2)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.Pink;
                    excel.Range(excel.Cell(count + 3, 3), excel.Cell(hourRow, 3)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.Blush;

                    excel.Range(excel.Cell(count + 2, 1), excel.Cell(count + 2, 3)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    excel.Range(excel.Cell(count + 3, 1), excel.Cell(hourRow, 1)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    excel.Range(excel.Cell(count + 3, 2), excel.Cell(hourRow, 2)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    excel.Range(excel.Cell(count + 3, 3), excel.Cell(hourRow, 3)).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                }



                // Writes the workbook to the chosen path. A failure here, such as a locked file,
                // is shown in the catch's message box.
                wb.SaveAs(excel_file);



            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for a target file and, on confirmation, runs the ClosedXML export for the selected
        /// month. fromDate is day 1 at midnight. Todate uses the number of dates getAllDates
        /// returns as its day number, at 23:59:59; 30 dates give day 30 at 23:59:59.
        /// </summary>
        private void Export_To_Exel(object sender, RoutedEventArgs e)
        {
            try
            {

                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                dialog.FileName = ""; // Default file name
                dialog.DefaultExt = ".xlsx"; // Default file extension
                dialog.Filter = "Excel files (*.xls,*.xlsx)|*.xls;*.xlsx"; // Filter files by extension 

                // Show save file dialog box
                bool? result = dialog.ShowDialog();
                string filename;
                // Process save file dialog box results 
                if (result == true)
                {
                    // Only a true result from ShowDialog reaches the export. Cancel or closing the
                    // dialog does nothing.
                    filename = dialog.FileName;
                    export_datagridview_to_excel_XML(filename,
                        new System.DateTime(int.Parse(CMYears.Text), CMMounth.SelectedIndex + 1, 1),
                        new System.DateTime(int.Parse(CMYears.Text), CMMounth.SelectedIndex + 1, timeClockInfo.getAllDates(int.Parse(CMYears.Text), CMMounth.SelectedIndex + 1).Count(), 23, 59, 59));
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }



    }
}
