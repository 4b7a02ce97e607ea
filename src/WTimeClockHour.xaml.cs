/*
 * A window that lists time-clock rows for a chosen year, month and set of workers, and turns them
 * into Excel reports. The constructor loads users and their rows through Global.df and wraps the
 * list in a collection view whose Filter method reads the three combo boxes. Filter is also used
 * by the totals label in FilterCollection and by the export, so the grid, the totals and the files
 * all select the same rows. Export writes one ClosedXML workbook per user and month, and can email
 * each file. A committed row edit rewrites that day's punches in storage and then recomputes the
 * totals.
 */
using System.Linq;

namespace Windows
{
    /// <summary>
    /// WTimeClockHour
    /// </summary>
    public partial class WTimeClockHour : System.Windows.Window {
        
        /// <summary>
        /// Source list behind the grid view. The export and the totals both read this list directly
        /// and apply Filter themselves, so they do not depend on the view's sort order.
        /// </summary>
        private System.Collections.Generic.List<@global.timeClockInfo> timeClockInfos = new System.Collections.Generic.List<@global.timeClockInfo>();
        
        public WTimeClockHour() : 
                base() {
            this.InitializeComponent();
            // Users are loaded first because the row conversion is given them, and filterWorkers
            // later fills the worker picker from the same list.
            System.Collections.Generic.List<@global.UserForTimeClock> users = @global.UserForTimeClock.ConvertFromTblToUserForTimeClock(@global.Global.df.GetUsersFortimeclock());
            this.timeClockInfos = @global.timeClockInfo.ConvertFromTblToTimeClockInfo(@global.Global.df.GetinfoFortimeclock(), users);
            // Filter and the date sort are attached before ItemsSource is set. The combo boxes are
            // filled only after that, so Filter must cope with a null selection, which it treats
            // as no match.
            this.DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(timeClockInfos);
            this.DataGridCollection.Filter = new System.Predicate<object>(this.Filter);
            this.DataGridCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("Date", System.ComponentModel.ListSortDirection.Ascending));
            this.dataGrid1.ItemsSource = this.DataGridCollection;
            filterYearss();
            filtermounth();
            filterWorkers(users);
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The property name is passed as a
        /// plain string, so it must match the property's name exactly.
        /// </summary>
        private void NotifyPropertyChanged(string property) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
        
        public System.ComponentModel.ICollectionView DataGridCollection {
            get {
                return this._dataGridCollection;
            }
            set {
                this._dataGridCollection = value;
                NotifyPropertyChanged("DataGridCollection");
            }
        }
        
        /// <summary>
        /// Public backing store of DataGridCollection. FilterCollection reads it directly and does
        /// nothing to the view while it is null.
        /// </summary>
        public System.ComponentModel.ICollectionView _dataGridCollection { get; set; }
        
        /// <summary>
        /// A row passes only if its year and month both equal the selected ones and the worker test
        /// passes. Year and month are parsed from the combo texts, so any parse error, or an item
        /// that is not a timeClockInfo, ends in the catch: a message box is shown and the row is
        /// excluded.
        /// </summary>
        public bool Filter(object obj) {
            try {
                @global.timeClockInfo curentinfo = obj as @global.timeClockInfo;
                bool CMYearsv = (((this.CMYears.SelectedValue != null) 
                                && (curentinfo.Date.Year == int.Parse(this.CMYears.Text))) 
                                & ((this.CMMounth.SelectedValue != null) 
                                && (curentinfo.Date.Month == int.Parse(this.CMMounth.Text))));
                bool CMWorkerv;
                // This text is the AllSelected value set in filterWorkers, so choosing it lets
                // every worker through.
                if ((this.CMWorker.Text == "כל העובדים")) {
                    CMWorkerv = true;
                }
                else {
                    if (((this.CMWorker.Text == null) 
                                || (this.CMWorker.Text == ""))) {
                        CMWorkerv = false;
                    }
                    else {
                        // GetText returns the selected names joined by commas. A row matches when
                        // one piece equals its UserName exactly, with case and spaces counted. For
                        // example, "Dana,Avi" matches the row of user Avi.
                        string cMWorkervList = this.CMWorker.GetText();
                        CMWorkerv = (cMWorkervList.Split(',').Where(x => x.ToString().Equals(curentinfo.User.UserName)).Count() >= 1);
                    }
                }
                if ((CMYearsv & CMWorkerv)) {
                    return true;
                }
            }
            catch (System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
            return false;
        }
        
        private void Databind_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
        }
        
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e) {
            FilterCollection();
        }
        
        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e) {
            save_and_export_datagridview_to_excel(false);
        }
        
        public void save_and_export_datagridview_to_excel(bool send) {
            try {
                // The rows are filtered with the grid's Filter, sorted by date, then grouped by
                // user, month and year. Each group becomes one file, and its rows are already in
                // day order for the sheet.
                var query = (from timeinfo in timeClockInfos.Where(timeinfo => this.Filter(timeinfo)).OrderBy(timeinfo => timeinfo.Date) group timeinfo by new {
                            User = timeinfo.User,
                            Month = timeinfo.Date.Month,
                            Year = timeinfo.Date.Year
                        }).Select(infos => new {
                        Month = infos.Key.Month,
                        User = infos.Key.User,
                        Info = infos.ToList(),
                        year = infos.Key.Year
                    });
                string titel1 = "";
                foreach (var data in query) {
                    // The file name comes from the month, year and user name. Groups with the same
                    // values write to the same path under the user profile, and a later file
                    // replaces an earlier one.
                    titel1 = (("דוח לחודש " 
                                    + (data.Month + ("-" 
                                    + (data.year + (" עובד " 
                                    + (data.User.UserName + ".xlsx"))))))) ;
                    // The day totals are summed from TimeSpan.Zero, so an empty Info list would
                    // give zero. Grouping, however, never yields an empty group.
                    System.TimeSpan total = data.Info.Select(x => x.Totalhours).ToList().Aggregate(System.TimeSpan.Zero,
                        (sumSoFar, nextMyObject) => sumSoFar + nextMyObject);
                    // Hours are printed as the whole TotalHours, so sums past a day do not wrap.
                    // For example, 1 day 13:15 gives TotalHours 37.25 and prints "37:15:00".
                    export_datagridview_to_closedXml(((System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + ("\\" + titel1))), data.Info, ("דוח שעות לעובד:    " 
                                    + (data.User.UserName + ("     סה\"כ שעות לחודש " 
                                    + (data.Month + ("-" 
                                    + (data.year + (":  " + string.Format("{0}:{1:mm}:{1:ss}", (int)total.TotalHours, total)))))))), total);
                    if (send) {
                        // The attachment opens the file that was just saved, so the save must
                        // finish before this line. It is then mailed to the group's user at
                        // User.Mail.
                        System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile)
                                + ("\\" + titel1));
                        attachment.ContentType = new System.Net.Mime.ContentType("application/vnd.ms-excel");
                        @global.Actions.sendEmail(titel1, "", data.User.Mail, attachment);
                    }
                }
                // titel1 holds only the last group's name, so Explorer opens with that file
                // selected. If nothing passed the filter, titel1 stays empty and Explorer is not
                // started.
                if ((titel1 != "") & (!send)) {
                    System.Diagnostics.Process.Start("explorer.exe", ("/select, \"" 
                                        + (System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + ("\\" + titel1 + "\""))));
                }
            }
            catch (System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Maps 1 to 'A' and 14 to 'N' by adding 64 to reach the ASCII capital letters. This gives
        /// single letters only, so it serves columns 1 to 26.
        /// </summary>
        private string Column(int value) {
            return System.Convert.ToChar((value + 64)).ToString();
        }
        
        /// <summary>
        /// Lays out a right-to-left sheet. Row 1 holds the merged title across A:N. Row 2 holds the
        /// headers: day of month, weekday, five in/out pairs in C to L, comments in M and day total
        /// in N. Data starts at row 3, and a grand total closes the sheet. Any exception is shown
        /// in a message box, and the workbook is then not saved.
        /// </summary>
        public void export_datagridview_to_closedXml(string excel_file, System.Collections.Generic.List<@global.timeClockInfo> infos, string titel, System.TimeSpan total) {
            ClosedXML.Excel.XLWorkbook workbook = new ClosedXML.Excel.XLWorkbook();
            ClosedXML.Excel.IXLWorksheet ws = workbook.Worksheets.Add("נוכחות");
            ws.RightToLeft = true;
            try {
                int c = 0;
                ws.Range("A1:N1").Merge();
                ws.Range("A1", "N1").Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                ws.Range("A1", "N1").Value = titel;
                // Column returns a letter and adding the int row number gives the address, so "A"
                // + 2 becomes "A2". c is raised before each use, so the headers fill columns A, B,
                // C and so on in order.
                ws.Cells((this.Column(c = c + 1) +  2)).Value = "יום בחודש";
                ws.Cells((this.Column(c = c + 1) +  2)).Value = "יום בשבוע";
                for (int i = 0; (i < 5); i++) {
                    ws.Cells((this.Column(c = c + 1) +  2)).Value = "כניסה";
                    ws.Cells((this.Column(c = c + 1) +  2)).Value = "יציאה";
                }
                ws.Range("A1", "N1").Style.Font.Bold = true;
                ws.Range("A2", "N2").Style.Font.Bold = true;
                ws.Cells((this.Column(c = c + 1) +  2)).Value = "הערות";
                ws.Cells((this.Column(c = c + 1) +  2)).Value = "סה\"כ שעות עבודה ליום";
                // c is 14 here after the two fixed headers, ten punch headers and two closing
                // headers, so only column N is widened.
                ws.Columns(this.Column(c)).Width = 20;
                int d = 3;
                int days = 0;
                // dayss holds the last date counted as a work day. Because the rows come in date
                // order, several rows with the same date add only one day.
                System.DateTime dayss = System.DateTime.MinValue;
                foreach (@global.timeClockInfo info in infos) {
                    c = 0;
                    ws.Cells((this.Column(c = c + 1) +  d)).Value = info.Date.Day;
                    System.Globalization.CultureInfo hebrew = new System.Globalization.CultureInfo("he-IL");
                    // The date is written and parsed back both with he-IL, so day and month keep
                    // their places whatever the current culture. "ddd" then gives the short weekday
                    // name in the current culture.
                    ws.Cells((this.Column(c = c + 1) +  d)).Value = System.DateTime.Parse(info.Date.ToString(hebrew), hebrew).ToString("ddd");
                    // Each inner list is one in/out pair, and its strings are written to
                    // consecutive columns from C onward.
                    foreach (System.Collections.Generic.List<string> item in info.TimesInOut) {
                        foreach (string attribute in item) {
                            if ((attribute.Length > 0) 
                                        && (dayss.Equals(info.Date) == false)) {
                                dayss = info.Date;
                                days = (days + 1);
                            }
                            ws.Cells((this.Column(c = c + 1) +  d)).Value = attribute;
                            // An empty cell whose pair still has a non-empty time is a missing
                            // punch, and it is painted red. A wholly empty pair stays unpainted.
                            if (((attribute == "") 
                                        & item.Any(x => x != ""))) {
                                ws.Range((this.Column(c) +  d), (this.Column(c) +  d)).Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.Red;
                            }
                        }
                    }
                    // Comments and day total go to fixed columns 13 (M) and 14 (N), matching the
                    // row-2 headers whatever c reached.
                    ws.Cells((this.Column(13) +  d)).Value = info.Comant;
                    ws.Cells((this.Column(14) +  d)).Value = info.Totalhours.ToString();
                    d = (d + 1);
                }
                // After the last data row d points at an empty row. The separator goes there, and
                // d is raised once more for the total line.
                ws.Cells((this.Column(14) +  d)).Value = "'==============";
                ws.Cell((this.Column(14) +  (d = (d + 1)))).Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Right;
                ws.Cells((this.Column(14) +  d)).Value = ("'" 
                            + string.Format("{0}:{1:mm}:{1:ss}", (int)total.TotalHours, total));
                // The title is written again only now, because the work-day count is known only
                // after every row has been read.
                ws.Range("A1", "N1").Value = (titel + ("     סה\"כ ימי עבודה: " 
                                + days));
                workbook.SaveAs(excel_file);
            }
            catch (System.Exception e) {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        
        public Microsoft.Office.Interop.Excel._Workbook oWB { get; set; }
        
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
        }
        
        private void Button_Click_2(object sender, System.Windows.RoutedEventArgs e) {
            save_and_export_datagridview_to_excel(true);
        }
        
        private void Button_Print(object sender, System.Windows.RoutedEventArgs e) {
        }
        
        /// <summary>
        /// Adds one item per year from 2014 through the current year and selects the last one, the
        /// current year. Filter parses the selected item's text as the year.
        /// </summary>
        public void filterYearss() {
            int selctionitems = 2014;
            while ((selctionitems <= System.DateTime.Now.Year)) {
                System.Windows.Controls.ComboBoxItem comboBoxItem = new System.Windows.Controls.ComboBoxItem();
                comboBoxItem.Content = selctionitems;
                this.CMYears.Items.Add(comboBoxItem);
                selctionitems = (selctionitems + 1);
            }
            this.CMYears.SelectedIndex = (this.CMYears.Items.Count - 1);
        }
        
        /// <summary>
        /// Adds months 1 to 12. Index Month - 1 selects the current month, so in March index 2
        /// holds 3.
        /// </summary>
        public void filtermounth() {
            int selctionitems = 1;
            while ((selctionitems <= 12)) {
                System.Windows.Controls.ComboBoxItem comboBoxItem = new System.Windows.Controls.ComboBoxItem();
                comboBoxItem.Content = selctionitems;
                this.CMMounth.Items.Add(comboBoxItem);
                selctionitems = (selctionitems + 1);
            }
            this.CMMounth.SelectedIndex = (System.DateTime.Now.Month - 1);
        }
        
        /// <summary>
        /// Sorts users by name and maps each name to its Id for the picker. Dictionary.Add throws
        /// on a repeated UserName, and this method does not catch that.
        /// </summary>
        public void filterWorkers(System.Collections.Generic.List<@global.UserForTimeClock> filnamesUsers) {
            filnamesUsers = filnamesUsers.OrderBy(x => x.UserName).ToList();
            System.Collections.Generic.Dictionary<string, object> Filnames = new System.Collections.Generic.Dictionary<string, object>();
            foreach (@global.UserForTimeClock fil in filnamesUsers) {
                Filnames.Add(fil.UserName, fil.Id);
            }
            this.CMWorker.AllSelected = "כל העובדים";
            this.CMWorker.ItemsSource = Filnames;
        }
        
        /// <summary>
        /// Only committed edits are saved. The edited row is taken from SelectedItem, and storage
        /// is changed only after every time string has parsed.
        /// </summary>
        private void dataGrid1_RowEditEnding(object sender, System.Windows.Controls.DataGridRowEditEndingEventArgs e) {
            try {
                if ((e.EditAction == System.Windows.Controls.DataGridEditAction.Commit)) {
                    @global.timeClockInfo item = ((@global.timeClockInfo)(this.dataGrid1.SelectedItem));
                    // Every time is parsed before anything is deleted, so an invalid one stops the
                    // save with the stored punches kept.
                    item.TimesInOut.SelectMany(x => x).Where(x => !string.IsNullOrEmpty(x)).ToList().ForEach(x => System.TimeSpan.Parse(x));
                    // Looks at pairs with both times filled. If any entry is later than its exit,
                    // the user is asked, and answering No leaves storage and totals unchanged.
                    if ((item.TimesInOut.Where(x => x.All(y => (y != ""))).ToList().Any(z => (System.TimeSpan.Parse(z[0]) > System.TimeSpan.Parse(z[1]))) == true)) {
                        if ((System.Windows.MessageBox.Show(" לא כל היציאות גדלות מהכניסות האם אתה בטוח שברצונך לעדכן שינוים אלו? ", "בדיקת נתונים", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, System.Windows.MessageBoxResult.No, System.Windows.MessageBoxOptions.RtlReading) 
                                    != System.Windows.MessageBoxResult.No)) {
                            // All stored punches of this user on this date are deleted, then each
                            // non-empty in and out time is added again. The list becomes the full
                            // record for the day.
                            @global.Global.df.DeliteTimeClockInfo(item.User.UserName, item.Date);
                            int i = 0;
                            // Times are parsed as TimeSpan, and only the hour, minute and second
                            // parts are kept. Every string was parsed before the delete, so none
                            // throws here.
                            while ((i <item.TimesInOut.Count())) {
                                if (((item.TimesInOut[i][0] != "") 
                                            & (item.TimesInOut[i][0] != null))) {
                                    @global.Global.df.AddTimeClockInfo(item.User.UserName, new System.DateTime(item.Date.Year, item.Date.Month, item.Date.Day, System.TimeSpan.Parse(item.TimesInOut[i][0]).Hours, System.TimeSpan.Parse(item.TimesInOut[i][0]).Minutes, System.TimeSpan.Parse(item.TimesInOut[i][0]).Seconds), "in");
                                }
                                if (((item.TimesInOut[i][1] != "") 
                                            & (item.TimesInOut[i][1] != null))) {
                                    @global.Global.df.AddTimeClockInfo(item.User.UserName, new System.DateTime(item.Date.Year, item.Date.Month, item.Date.Day, System.TimeSpan.Parse(item.TimesInOut[i][1]).Hours, System.TimeSpan.Parse(item.TimesInOut[i][1]).Minutes, System.TimeSpan.Parse(item.TimesInOut[i][1]).Seconds), "out");
                                }
                                i = (i + 1);
                            }
                            // Totalhours is recomputed from the edited pairs after storage is
                            // written. FilterCollection then shows the new sum in the totals
                            // label.
                            @global.Global.df.insertOrUpdate(item);
                            item.Totalhours = @global.timeClockInfo.getTotalTime(item.TimesInOut);
                            FilterCollection();
                        }
                    }
                    else {
                        // With no inverted pair, the same delete and re-add runs without asking.
                        @global.Global.df.DeliteTimeClockInfo(item.User.UserName, item.Date);
                        int i = 0;
                        while ((i < item.TimesInOut.Count())) {
                            if (((item.TimesInOut[i][0] != "") 
                                        & (item.TimesInOut[i][0] != null))) {
                                @global.Global.df.AddTimeClockInfo(item.User.UserName, new System.DateTime(item.Date.Year, item.Date.Month, item.Date.Day, System.TimeSpan.Parse(item.TimesInOut[i][0]).Hours, System.TimeSpan.Parse(item.TimesInOut[i][0]).Minutes, System.TimeSpan.Parse(item.TimesInOut[i][0]).Seconds), "in");
                            }
                            if (((item.TimesInOut[i][1] != "") 
                                        & (item.TimesInOut[i][1] != null))) {
                                @global.Global.df.AddTimeClockInfo(item.User.UserName, new System.DateTime(item.Date.Year, item.Date.Month, item.Date.Day, System.TimeSpan.Parse(item.TimesInOut[i][1]).Hours, System.TimeSpan.Parse(item.TimesInOut[i][1]).Minutes, System.TimeSpan.Parse(item.TimesInOut[i][1]).Seconds), "out");
                            }
                            i = (i + 1);
                        }
                        @global.Global.df.insertOrUpdate(item);
                        item.Totalhours = @global.timeClockInfo.getTotalTime(item.TimesInOut);
                        FilterCollection();
                    }
                }
            }
            catch (System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// Refreshes the view so Filter runs again, then walks the source list with the same Filter
        /// to sum Totalhours and count work days for the label. Any exception is swallowed, and the
        /// label then keeps its old text.
        /// </summary>
        public void FilterCollection() {
            try {
                System.TimeSpan totleTimeSpan = new System.TimeSpan(0, 0, 0);
                int days = 0;
                System.DateTime dayss = System.DateTime.MinValue;
                if ((this._dataGridCollection != null)) {
                    this._dataGridCollection.Refresh();
                    foreach (var item in timeClockInfos) {
                        if (Filter(item)) {
                            totleTimeSpan = (totleTimeSpan + item.Totalhours);
                            foreach (System.Collections.Generic.List<string> attribute in item.TimesInOut) {
                                foreach (string text in attribute) {
                                    // A date is counted when it has a non-empty time and differs
                                    // from the last counted date. The count is by date, not by
                                    // worker, and it relies on rows for the same date lying next
                                    // to each other in timeClockInfos. The break leaves only the
                                    // inner loop, and the dayss check stops further counts for
                                    // that date.
                                    if (((text.Length > 0) 
                                                && (dayss.Equals(item.Date) == false))) {
                                        dayss = item.Date;
                                        days = (days + 1);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Hours are the whole TotalHours, like the export, so 50 hours show as "50:00:00"
                // and not as days.
                this.total.Content = ("סה\'כ שעות לעובד החודש: " 
                                + (string.Format("{0}:{1:mm}:{1:ss}", ((int)(totleTimeSpan.TotalHours)), totleTimeSpan) + ("    "
                                 + ("סה\"כ ימי עבודה: " + days))));
            }
            catch (System.Exception) {
            }
        }
        
        private void dataGrid1_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e) {
        }
        
        /// <summary>
        /// Makes the grid editable and moves the current cell to the first column of the selected
        /// row. With no row selected, SelectedIndex is -1, the indexer throws, and the message box
        /// shows the error.
        /// </summary>
        private void Anable_Edit(object sender, System.Windows.RoutedEventArgs e) {
            try {
                this.dataGrid1.IsReadOnly = false;
                this.dataGrid1.Focus();
                this.dataGrid1.CurrentCell = new System.Windows.Controls.DataGridCellInfo(this.dataGrid1.Items[this.dataGrid1.SelectedIndex], this.dataGrid1.Columns[0]);
                // ContainerFromIndex returns a row only if one has been generated for that index.
                // Otherwise row is null, and the exception is shown by the catch.
                System.Windows.Controls.DataGridRow row = ((System.Windows.Controls.DataGridRow)(this.dataGrid1.ItemContainerGenerator.ContainerFromIndex(this.dataGrid1.SelectedIndex)));
                row.Background = System.Windows.Media.Brushes.White;
            }
            catch (System.Exception ex) {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
}
