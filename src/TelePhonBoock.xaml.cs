/*
 * A WPF phone-book window that loads contact records from Global.df, shows them in a grid through
 * a filtered and sorted collection view, and writes edits, inserts and deletes back to that store.
 * The text boxes, the group picker and the public/private combo each trigger a view refresh, and
 * Filter decides which records pass. Tick boxes fill ChecdedRecords, which feeds bulk SMS and
 * mail; the selected row fills TelNum and PhoNum for single calls and SMS. Excel interop exports
 * the visible records or an empty template, and reads a workbook back in the same seven-column
 * layout. IfIsAdd is shared between Add_cintent, the selection handlers and RowEditEnding to
 * choose insert or update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Microsoft.Win32;
using @global;
using WpfApplication3.global;
using System.Diagnostics;
using System.IO;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using MessageBox = System.Windows.MessageBox;
using Keyboard = System.Windows.Input.Keyboard;
using System.Data.OleDb;
using System.Windows.Interop;
using System.Windows.Forms;

namespace Windows
{
    /// <summary>
    /// Interaction logic for TelePhonBoock.xaml
    /// </summary>
    public partial class TelePhonBoock : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Declared but not read or written anywhere in this class.
        /// </summary>
        string password, usr;
        /// <summary>
        /// Phone1 of the last selected record; stays empty until a row with a record is selected,
        /// and is used by the landline call buttons.
        /// </summary>
        private string TelNum = "";
        /// <summary>
        /// Phone2 of the last selected record, used for single-number SMS and the mobile call
        /// button.
        /// </summary>
        private string PhoNum = "";
        private string _filterString = "";
        private ICollectionView _dataGridCollection;
        /// <summary>
        /// Records whose row tick box is checked; replaced with a new empty list whenever the phone
        /// book is reloaded after an import.
        /// </summary>
        private List<PhoneRecord> ChecdedRecords;
        /// <summary>
        /// Kept by both selection handlers so the delete handlers still know the record after focus
        /// moves to a button.
        /// </summary>
        private PhoneRecord selctedPhonRecord;
        PageSwitcher Page;
        public event PropertyChangedEventHandler PropertyChanged;
        string Excel03ConString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";
        string Excel07ConString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";
        /// <summary>
        /// True after Add_cintent moves the cursor to the last row, so the next committed row edit
        /// is inserted rather than updated; selecting another row or committing resets it.
        /// </summary>
        bool IfIsAdd;
        /// <summary>
        /// Workbook being built by export_datagridview_to_excel; set to null again once the file is
        /// saved.
        /// </summary>
        public Microsoft.Office.Interop.Excel._Workbook oWB { get; set; }

        /// <summary>
        /// View over Global.PhoneBook that the grid binds to; setting it raises PropertyChanged so
        /// bindings to this property pick up a rebuilt view.
        /// </summary>
        public ICollectionView DataGridCollection
        {
            get { return _dataGridCollection; }
            set
            {
                _dataGridCollection = value;
                NotifyPropertyChanged("DataGridCollection");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelePhonBoock"/> class.
        /// </summary>
        public TelePhonBoock(PageSwitcher Page)
        {
            try
            {
                // Page is kept so the SMS buttons can place their control in Page.myGrid after
                // this window closes.
                this.Page = Page;
                InitializeComponent();
                List<string> Privates = new List<string>();
                Privates.Add("ציבורי");
                Privates.Add("פרטי");
                // The combo's indexes are what Filter tests: 0 and 1 select the two private/public
                // cases and -1 means no choice.
                this.glbalPrivate.ItemsSource = Privates;
                glbalGroups.AllSelected = "הכל";
                // Group picks refresh the view through the same handler as the text boxes.
                glbalGroups.selectedChange += TFilterString_TextChanged;
                // Groups are bound before the records load, so the picker is filled even if
                // loading fails and the catch shows the error.
                SetGroups();
                Global.PhoneBook = PhoneRecord.ConvertFromTblToPhoneRecord(Global.df.GetPhoneBook());
                // The default view is shared with any other binding over the same list, so the
                // filter and sort set here apply there too.
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.PhoneBook);
                DataGridCollection.Filter = Filter;
                // Added after the filter so the view shows only passing records, ordered by last
                // name A to Z.
                DataGridCollection.SortDescriptions.Add(
            new SortDescription("Lastname", ListSortDirection.Ascending));
                ChecdedRecords = new List<PhoneRecord>();
                this.dataGrid1.ItemsSource = DataGridCollection;
                IfIsAdd = false;
                // The add-groups button stays in its XAML visibility unless the current privilege
                // allows adding groups.
                if (Global.currentPrivilege.CanAddGroups)
                {
                    this.BTAddGroups.Visibility = System.Windows.Visibility.Visible;
                }
                // The icon file is looked up next to the running assembly; if it is missing, the
                // exception is caught and shown as a message.
                string zPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                System.Windows.Controls.Image img = new System.Windows.Controls.Image
                {
                    Source = new BitmapImage(new Uri(zPath + "\\call.ico"))
                };
                Icon = img.Source;

            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Builds a name-to-id map for the group picker; names repeated in Global.groups keep the
        /// id of their first appearance.
        /// </summary>
        public void SetGroups()
        {

            Dictionary<string, object> groupIds = new Dictionary<string, object>();

            foreach (telphonRecordGroups x in Global.groups)
            {
                // Skips a name already in the map, so Dictionary.Add never throws on duplicates;
                // e.g. groups (A,1), (B,2), (A,3) give A→1, B→2.
                if (groupIds.Where(p => p.Key == x.Name).Count() <= 0)
                {
                    groupIds.Add(x.Name, x.Id);
                }
            }
            glbalGroups.ItemsSource = groupIds;

        }
        /// <summary>
        /// A record passes only if it matches every filled box; an empty box or "הכל" in the group
        /// box matches all, and otherwise the record's group must be one of those ticked. The
        /// groups are joined with the non-short-circuit &amp;, so every group is evaluated, but
        /// inside each group Contains runs only when its box has text. If a record field is null
        /// and its box has text, Contains throws, the catch returns false and the record is hidden
        /// instead of failing the view.
        /// </summary>
        public bool Filter(object obj)
        {
            try
            {
                PhoneRecord recordview = obj as PhoneRecord;



                if (recordview != null)
                {
                    // Each text box does a case-sensitive substring test on one field. The group
                    // test splits the picker text on commas and needs an exact Company match, e.g.
                    // text "A,B" shows Company "B" but not "AB". With combo index -1 every record
                    // passes the private test; index 0 needs Private "כללי", index 1 needs "פרטי".
                    return
                        ((string.IsNullOrEmpty(TFilterString.Text) || recordview.Lastname.Contains(TFilterString.Text)) &
                             (string.IsNullOrEmpty(TFilterStringPrivat.Text) || recordview.Firstname.Contains(TFilterStringPrivat.Text)) &
                             (string.IsNullOrEmpty(TFilterStringtel.Text) || recordview.Phone1.Contains(TFilterStringtel.Text)) &
                             (string.IsNullOrEmpty(TFilterStringPel.Text) || recordview.Phone2.Contains(TFilterStringPel.Text)) &
                             (string.IsNullOrEmpty(TFilterStringMail.Text) || recordview.Mail.Contains(TFilterStringMail.Text)) &
                             (glbalGroups.Text == "הכל" || (string.IsNullOrEmpty(glbalGroups.Text) || glbalGroups.Text.Split(',').Contains(recordview.Company))) &
                             (glbalPrivate.SelectedIndex == -1 | (glbalPrivate.SelectedIndex == 0 && recordview.Private == "כללי") | (glbalPrivate.SelectedIndex == 1 && recordview.Private == "פרטי")));

                }
                // Any item that is not a PhoneRecord is hidden.
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Re-runs Filter over every record; does nothing before the view is created in the
        /// constructor.
        /// </summary>
        private void FilterCollection()
        {
            if (_dataGridCollection != null)
            {
                _dataGridCollection.Refresh();
            }
        }
        /// <summary>
        /// Raises PropertyChanged for the named property when anyone is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null call.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs on cell selection changes and keeps the selected record and its two numbers in step
        /// with the grid.
        /// </summary>
        private void dataGrid1_SelectedChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            try
            {
                // Moving off the last item, where Add_cintent put the cursor, cancels add mode so
                // a later commit on another row updates instead of inserting.
                if (this.dataGrid1.SelectedIndex != this.dataGrid1.Items.Count - 1)
                    IfIsAdd = false;
                selctedPhonRecord = this.dataGrid1.SelectedItem as PhoneRecord;
                if (selctedPhonRecord != null)
                {
                    TelNum = (this.dataGrid1.SelectedItem as PhoneRecord).Phone1;
                    PhoNum = (this.dataGrid1.SelectedItem as PhoneRecord).Phone2;
                }

            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// Adds or removes the record of the box's own row, whether or not that row is selected;
        /// a box with no record behind it adds nothing. The send buttons stay visible while at
        /// least one record is ticked; the mail button also needs the mail privilege or "הכל".
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The record comes from the tick box's own row DataContext, not from the grid
                // selection.
                PhoneRecord record = (sender as System.Windows.Controls.CheckBox).DataContext as PhoneRecord;
                if ((sender as System.Windows.Controls.CheckBox).IsChecked == true)
                {
                    if (record != null)
                        ChecdedRecords.Add(record);
                    BTSendSMS.Visibility = Visibility.Visible;
                    if (Global.currentPrivilege.Visual_Page.Contains("שליחת מייל") | Global.currentPrivilege.Visual_Page == "הכל")
                    {

                        BTSendmail.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // List.Remove does nothing when the record is not in the list, e.g. a box with
                    // no record behind it.
                    ChecdedRecords.Remove(record);
                    if (ChecdedRecords.Count() == 0)
                    {
                        BTSendSMS.Visibility = Visibility.Hidden;
                        if (Global.currentPrivilege.Visual_Page.Contains("שליחת מייל") | Global.currentPrivilege.Visual_Page == "הכל")
                        {
                            BTSendmail.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }
        /// <summary>
        /// Opens the SMS control for the selected record's Phone2 only; ticked records are ignored
        /// here.
        /// </summary>
        private void Send_Sms_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Create an instance of a user control
                SendSms c = new SendSms(PhoNum);
                // Row 4 of the parent grid is where the SMS control is shown; this window then
                // closes and leaves the control on the page.
                Grid.SetRow(c, 4);
                // Add the user control to the parent grid
                Page.myGrid.Children.Add(c);
                this.Close();
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }




        }
        /// <summary>
        /// Builds a dialer window for the selected landline number and runs its button handler
        /// directly; this code never calls Show on it.
        /// </summary>
        private void Call_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ExtensionDialer.MainWindow main = new ExtensionDialer.MainWindow(TelNum);
                main.bt_Click(sender, e);
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// Both files are opened without append, so they hold only this sender and the selected
        /// record's address before the mail tool starts.
        /// </summary>
        private void send_Mail(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(
                System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\from.txt", false))
                {
                    writer.WriteLine(Global.currentPrivilege.Mail);
                }
                // add to mail to on
                using (StreamWriter writer = new StreamWriter(
                    System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\to.txt", false))
                {


                    // If no row is selected, SelectedItem is null, this line throws, and the catch
                    // shows the message before TextControl.exe is started.
                    writer.WriteLine((this.dataGrid1.SelectedItem as PhoneRecord).Mail);



                }
                // The mail tool is started from the Items\maiSender folder beside the assembly and
                // is expected to read the two files just written.
                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\TextControl.exe");


            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// Places the window at the bottom of the working area of the screen that holds it: left
        /// edge at x = 10 when the installed UI culture is he-IL, otherwise against the right side.
        /// </summary>
        private void Databind_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.Globalization.CultureInfo.InstalledUICulture.Name == "he-IL")
                {
                    this.Left = 10;
                }
                else
                {

                    // The window handle exists once Loaded fires, so Screen.FromHandle can find
                    // the monitor; e.g. width 1920 and window 400 gives Left = 1520.
                    this.Left = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Width - this.Width;
                }
                this.Top = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Height - this.Height;

                // Starts the window out of add mode, whatever selection events fired while
                // loading.
                IfIsAdd = false;


            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Same call path as Call_Click, using the landline number (Phone1).
        /// </summary>
        private void callFromTel(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ExtensionDialer.MainWindow main = new ExtensionDialer.MainWindow(TelNum);
                main.bt_Click(sender, e);
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Same call path but with the mobile number (Phone2).
        /// </summary>
        private void callFromCel(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ExtensionDialer.MainWindow main = new ExtensionDialer.MainWindow(PhoNum);
                main.bt_Click(sender, e);
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Same as Send_Sms_Click: one SMS to the selected record's Phone2, then this window
        /// closes.
        /// </summary>
        private void SendSmdFromCel(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Create an instance of a user control
                SendSms c = new SendSms(PhoNum);
                Grid.SetRow(c, 4);
                // Add the user control to the parent grid
                Page.myGrid.Children.Add(c);
                this.Close();
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        private void DataGridTextColumn_PastingCellClipboardContent(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each of the three overloads of this name only refreshes the view; they differ in
        /// signature so the same refresh can be attached to text, routed and selection events.
        /// </summary>
        private void TFilterString_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Joins the Phone2 of every ticked record with commas and skips empty numbers; e.g. "050",
        /// "", "052" give "050,052". An empty Phone2 on the first record leaves the string empty,
        /// so the next number still gets no leading comma.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string mobileNumbers = "";
            foreach (PhoneRecord phone in ChecdedRecords)
                mobileNumbers += mobileNumbers == "" ? (phone.Phone2 != "" ? phone.Phone2 : "") : (phone.Phone2 != "" ? "," + phone.Phone2 : "");
            try
            {
                // Create an instance of a user control
                SendSms c = new SendSms(mobileNumbers);
                Grid.SetRow(c, 4);
                // Add the user control to the parent grid
                Page.myGrid.Children.Add(c);
                this.Close();
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Ticks every record in Global.PhoneBook, including ones the filter hides, and makes that
        /// whole list the send list.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is emptied first, so records ticked before are not added twice.
                ChecdedRecords.RemoveRange(0, ChecdedRecords.Count());
                ChecdedRecords.AddRange(Global.PhoneBook);
                // Sets the Select flag that the rows' tick boxes are expected to bind to, so the
                // boxes show as checked.
                Global.PhoneBook.ForEach(x => x.Select = true);
                this.dataGrid1.DataContext = Global.PhoneBook;
                this.BTSendSMS.Visibility = Visibility.Visible;
                if (Global.currentPrivilege.Visual_Page.Contains("שליחת מייל") | Global.currentPrivilege.Visual_Page == "הכל")
                {

                    BTSendmail.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }
        /// <summary>
        /// Clears the send list and every Select flag, then hides the send buttons.
        /// </summary>
        private void onSelectAll(object sender, RoutedEventArgs e)
        {
            try
            {
                ChecdedRecords.RemoveRange(0, ChecdedRecords.Count());
                Global.PhoneBook.ForEach(x => x.Select = false);
                this.dataGrid1.DataContext = Global.PhoneBook;
                this.BTSendSMS.Visibility = Visibility.Hidden;
                // The mail button is hidden only under the same privilege check that allowed it to
                // be shown.
                if (Global.currentPrivilege.Visual_Page.Contains("שליחת מייל") | Global.currentPrivilege.Visual_Page == "הכל")
                {

                    this.BTSendmail.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Writes a committed row back to the store: insert in add mode, update otherwise;
        /// cancelled edits write nothing.
        /// </summary>
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            try
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    if (IfIsAdd)
                    {
                        // Add mode ends after one insert, so later edits to the same row become
                        // updates.
                        Global.df.insertPhoneBook(e.Row.DataContext as PhoneRecord);
                        IfIsAdd = false;
                    }
                    else
                        Global.df.EditPhoneBook(e.Row.DataContext as PhoneRecord);
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// Unlocks the grid and places the cursor on the first column of the selected row; with no
        /// selection, Items[-1] throws and the catch shows the message.
        /// </summary>
        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dataGrid1.IsReadOnly = false;
                this.dataGrid1.Focus();
                this.dataGrid1.CurrentCell = new DataGridCellInfo(this.dataGrid1.Items[dataGrid1.SelectedIndex], dataGrid1.Columns[0]);

            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Confirms before deleting; any answer except No goes ahead. A null selection makes the
        /// message text throw, so nothing is removed.
        /// </summary>
        private void DeliteRow(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("האם אתה בטוח שברצונך למחוק איש קשר " + selctedPhonRecord.Firstname + " " + selctedPhonRecord.Lastname + "?",
                   "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                {
                    this.dataGrid1.IsReadOnly = false;
                    // Removing the record from the in-memory list and refreshing the view drops
                    // the row from the grid before the store delete runs.
                    Global.PhoneBook.Remove(selctedPhonRecord);
                    // The record is held in a local so the store delete gets the same object that
                    // was removed from the list.
                    PhoneRecord PhoneRecord = selctedPhonRecord;
                    _dataGridCollection.Refresh();
                    Global.df.DeletePhoneBook(PhoneRecord);
                }


            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }
        //=================================================================
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only the grid's own delete command is handled; after confirmation only the store
                // row is deleted here, and the in-memory list is left unchanged.
                if (e.Command == System.Windows.Controls.DataGrid.DeleteCommand)
                {
                    if (MessageBox.Show("האם אתה בטוח שברצונך למחוק איש קשר " + selctedPhonRecord.Firstname + " " + selctedPhonRecord.Lastname + "?",
                  "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                        Global.df.DeletePhoneBook(selctedPhonRecord);
                }
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Exports the records that pass the current filter to a file chosen in a save dialog;
        /// cancelling the dialog writes nothing.
        /// </summary>
        private void Export_To_Exel(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
                // Configure save file dialog box
                saveFileDialog1.FileName = ""; // Default file name
                saveFileDialog1.DefaultExt = ("."); // Default file extension
                saveFileDialog1.Filter = "Execl files (*.xlsx)|*.xlsx"; // Filter files by extension
                // Show save file dialog box
                Nullable<bool> result = saveFileDialog1.ShowDialog();

                // Process save file dialog box results
                string filename;
                if (result == true)
                {
                    // Save document
                    filename = saveFileDialog1.FileName;
                    export_datagridview_to_excel(filename, false);
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }
        /// <summary>
        /// Builds a workbook with a header row of seven columns: last name, first name, phone,
        /// mobile, mail, private/public and group. With ifFormat true it writes only headers and
        /// dropdown lists as an import template; with false it writes each filtered record from row
        /// 2 on.
        /// </summary>
        public void export_datagridview_to_excel(string excel_file, bool ifFormat)
        {
            object misValue = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Excel.Application excel_app = null;



            try
            {
                excel_app = new Microsoft.Office.Interop.Excel.Application();

                // Create a new workbook.
                oWB = excel_app.Workbooks.Add("");
                Microsoft.Office.Interop.Excel._Worksheet sheet = oWB.ActiveSheet;

                int iTempColumn = 0;
                sheet.Cells[1, ++iTempColumn] = "שם משפחה";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;

                sheet.Cells[1, ++iTempColumn] = "שפ פרטי";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;

                sheet.Cells[1, ++iTempColumn] = "טלפון";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;

                sheet.Cells[1, ++iTempColumn] = "פלאפון";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;

                sheet.Cells[1, ++iTempColumn] = "דואל";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;

                sheet.Cells[1, ++iTempColumn] = "פרטי/כללי";
                sheet.Cells[1, iTempColumn].EntireColumn.ColumnWidth = 15;


                sheet.Cells[1, ++iTempColumn] = "קבוצה";
                // Joins the non-empty group names with commas for the group dropdown list; e.g.
                // names "A", "", "B" give "A,B".
                string g = "";
                foreach (var x in Global.groups)
                    if (g == "")
                        g = x.Name != "" ? x.Name : "";
                    else
                        g += x.Name != "" ? "," + x.Name : "";

                if (ifFormat)
                {
                    // Template mode puts the group list and the two-value private list on rows 2
                    // to 1199 of the last two columns, where later filled rows are read back by
                    // import.
                    for (int x = 2; x < 1200; x++)
                    {
                        sheet.Cells[x, iTempColumn].Validation.Add(XlDVType.xlValidateList, XlDVAlertStyle.xlValidAlertStop, XlFormatConditionOperator.xlBetween, g, Type.Missing);
                        sheet.Cells[x, iTempColumn - 1].Validation.Add(XlDVType.xlValidateList, XlDVAlertStyle.xlValidAlertStop, XlFormatConditionOperator.xlBetween, "כללי,פרטי", Type.Missing);
                    }
                }

                int r = 2;
                // Records are tested with the same Filter the grid uses, so the export matches
                // what is on screen; r counts only written rows, so there are no gaps.
                if (!ifFormat)
                    foreach (PhoneRecord item in Global.PhoneBook)
                    {
                        if (Filter(item))
                        {

                            iTempColumn = 0;
                            sheet.Cells[r, ++iTempColumn] = item.Lastname;
                            sheet.Cells[r, ++iTempColumn] = item.Firstname;
                            // Written as a formula that returns text, so Excel keeps the number as
                            // typed rather than turning it into a number and dropping leading
                            // zeros.
                            sheet.Cells[r, ++iTempColumn] = "=\"" + item.Phone1 + "\"";
                            sheet.Cells[r, ++iTempColumn] = "=\"" + item.Phone2 + "\"";
                            sheet.Cells[r, ++iTempColumn] = "=\"" + item.Mail + "\"";
                            sheet.Cells[r, ++iTempColumn] = item.Private;
                            sheet.Cells[r, iTempColumn].Validation.Add(XlDVType.xlValidateList, XlDVAlertStyle.xlValidAlertStop, XlFormatConditionOperator.xlBetween, "כללי,פרטי", Type.Missing);
                            sheet.Cells[r, ++iTempColumn] = item.Company;
                            sheet.Cells[r, iTempColumn].Validation.Add(XlDVType.xlValidateList, XlDVAlertStyle.xlValidAlertStop, XlFormatConditionOperator.xlBetween, g, Type.Missing);
                            sheet.Cells[r, iTempColumn].Validation.InCellDropdown = true;

                            r++;
                        }



                    }
                // Turned off so SaveAs overwrites an existing file without a prompt.
                excel_app.DisplayAlerts = false;
                // Saved as an xlsx workbook, the extension both the dialog and the template use.
                oWB.SaveAs(excel_file, XlFileFormat.xlOpenXMLWorkbook, misValue,
                    misValue, true, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlLocalSessionChanges, misValue, misValue, misValue, misValue);

                // The workbook was just saved, so it is closed without saving again.
                oWB.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                excel_app.Quit();

                // Dropping the COM references and then running collection and finalizers twice
                // lets the interop wrappers be released, so the Excel process can end after Quit.
                excel_app = null;
                sheet = null;
                oWB = null;

                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // On failure Excel is closed with alerts off, so no save prompt keeps it running;
                // the workbook is not saved.
                if (excel_app != null)
                {
                    excel_app.DisplayAlerts = false;
                    excel_app.Quit();
                }
            }
        }

        /// <summary>
        /// Puts the cursor on the first cell of the last grid item and turns on add mode.
        /// UpdateLayout after the scroll makes the row exist before CurrentCell is set; an empty
        /// grid makes the index -1 and the catch shows the message.
        /// </summary>
        private void Add_cintent(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dataGrid1.IsReadOnly = false;
                this.dataGrid1.ScrollIntoView(this.dataGrid1.Items[this.dataGrid1.Items.Count - 1]);
                this.dataGrid1.UpdateLayout();
                this.dataGrid1.Focus();
                this.dataGrid1.CurrentCell = new DataGridCellInfo(this.dataGrid1.Items[this.dataGrid1.Items.Count - 1], dataGrid1.Columns[0]);
                Keyboard.Focus(this.dataGrid1);
                this.dataGrid1.SelectedIndex = this.dataGrid1.Items.Count - 1;
                IfIsAdd = true;
            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }



        /// <summary>
        /// Selection-changed twin of dataGrid1_SelectedChanged that refreshes the selected record
        /// and numbers but leaves IfIsAdd alone.
        /// </summary>
        private void dataGrid1_SelectedCellsChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                selctedPhonRecord = this.dataGrid1.SelectedItem as PhoneRecord;
                if (selctedPhonRecord != null)
                {
                    TelNum = (this.dataGrid1.SelectedItem as PhoneRecord).Phone1;
                    PhoNum = (this.dataGrid1.SelectedItem as PhoneRecord).Phone2;
                }

            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// Runs the add-row steps while the window is closing and does not cancel the close.
        /// </summary>
        private void Databind_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Add_cintent(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// Writes the empty import template as TelphonBoockFormat.xlsx into the chosen folder and
        /// overwrites any file of that name.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string zPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    fbd.Description = "בחר מקום להורדה";
                    fbd.ShowNewFolderButton = true;
                    DialogResult result = fbd.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        string folderName = fbd.SelectedPath;
                        export_datagridview_to_excel(folderName + @"\TelphonBoockFormat.xlsx", true);


                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Imports a workbook in the export layout: row 1 is taken as the header, and from row 2
        /// columns 1 to 7 map to last name, first name, phone, mobile, mail, private and group.
        /// Empty cells leave that property at the PhoneRecord default. Indexes are relative to
        /// UsedRange, so they match the layout only when used cells start at A1.
        /// </summary>
        private void openFileDialog1_FileOk(string fileName)
        {
            Microsoft.Office.Interop.Excel.Application excel_app = null;
            try
            {
                excel_app = new Microsoft.Office.Interop.Excel.Application();
                Workbook wb = excel_app.Workbooks.Open(fileName);
                _Worksheet excelSheet = wb.Sheets[1];
                Range r = excelSheet.UsedRange;
                int rowCount = r.Rows.Count;
                int colCount = r.Columns.Count;

                for (int i = 2; i <= rowCount; i++)
                {
                    PhoneRecord PhoneRecord = new PhoneRecord();
                    if (r.Cells[i, 1].Value != null)
                        PhoneRecord.Lastname = r.Cells[i, 1].Value.ToString();
                    if (r.Cells[i, 2].Value != null)
                        PhoneRecord.Firstname = r.Cells[i, 2].Value.ToString();
                    if (r.Cells[i, 3].Value != null)
                        PhoneRecord.Phone1 = r.Cells[i, 3].Value.ToString();
                    if (r.Cells[i, 4].Value != null)
                        PhoneRecord.Phone2 = r.Cells[i, 4].Value.ToString();
                    if (r.Cells[i, 5].Value != null)
                        PhoneRecord.Mail = r.Cells[i, 5].Value.ToString();
                    if (r.Cells[i, 6].Value != null)
                        PhoneRecord.Private = r.Cells[i, 6].Value.ToString();
                    if (r.Cells[i, 7].Value != null)
                        PhoneRecord.Company = r.Cells[i, 7].Value.ToString();
                    //add note to table then clos file
                    Global.df.insertPhoneBook(PhoneRecord);
                }
                // The phone book is reloaded from the store and the view rebuilt with the same
                // filter and sort as the constructor, so imported rows appear with their stored
                // values; ticks are cleared.
                Global.PhoneBook = PhoneRecord.ConvertFromTblToPhoneRecord(Global.df.GetPhoneBook());
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.PhoneBook);
                DataGridCollection.Filter = Filter;
                DataGridCollection.SortDescriptions.Add(
            new SortDescription("Lastname", ListSortDirection.Ascending));
                ChecdedRecords = new List<PhoneRecord>();
                this.dataGrid1.ItemsSource = DataGridCollection;
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                excel_app.Quit();
                excel_app = null;
                wb = null;
                excelSheet = null;
                r = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                if (excel_app != null)
                {
                    excel_app.DisplayAlerts = false;
                    excel_app.Quit();
                }
            }
        }
        /// <summary> 
        /// Gets the Excel file sheets.
        /// </summary>
        /// <param name="excelFile">The excel file.</param> 

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        private string[] GetExcelSheetNames(string excelFile)
        {
            OleDbConnection objConn = null;
            System.Data.DataTable dt = null;

            try
            {
                // Connection String. Change the excel file to the file you
                // will search.
                String connString = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                    "Data Source=" + excelFile + ";Extended Properties=Excel 8.0;";
                // Create connection object by using the preceding connection string.
                objConn = new OleDbConnection(connString);
                // Open connection with the database.
                objConn.Open();
                // Get the data table containg the schema.
                dt = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dt == null)
                {
                    return null;
                }

                String[] excelSheets = new String[dt.Rows.Count];
                int i = 0;

                // Add the sheet name to the string array.
                foreach (DataRow row in dt.Rows)
                {
                    excelSheets[i] = row["TABLE_NAME"].ToString();
                    i++;
                }

                return excelSheets;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Clean up.
                if (objConn != null)
                {
                    objConn.Close();
                    objConn.Dispose();
                }
                if (dt != null)
                {
                    dt.Dispose();
                }
            }
        }

        /// <summary>
        /// Imports the file picked in an open dialog; cancelling imports nothing.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog())
            {
                ofd.Title = "בחר קובץ ליבוא";
                DialogResult result = ofd.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    openFileDialog1_FileOk(ofd.FileName);
                }

            }
        }

        /// <summary>
        /// Opens the groups window with this window as its argument; Show does not block, so both
        /// windows stay usable.
        /// </summary>
        private void Group_Click(object sender, RoutedEventArgs e)
        {
            Windows.windows.Groups g = new Windows.windows.Groups(this);
            g.Show();
        }


        private void TFilterString_TextChanged(object sender, RoutedEventArgs e)
        {
            FilterCollection();
        }

        private void TFilterString_TextChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Writes the sender address and one line per ticked record's mail, then starts the mail
        /// tool. The path-only StreamWriter overwrites each file, so earlier addresses are gone.
        /// </summary>
        private void BTSendmail_Click(object sender, RoutedEventArgs e)
        {

            using (StreamWriter writer = new StreamWriter(
             System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\from.txt"))
            {
                writer.Write("");
                writer.WriteLine(Global.currentPrivilege.Mail);
            }
            // add to mail to on
            using (StreamWriter writer = new StreamWriter(
                System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\to.txt"))
            {
                writer.Write("");
                foreach (PhoneRecord name in ChecdedRecords)
                {
                    writer.WriteLine(name.Mail);
                }
            }
            System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Items\\maiSender\\TextControl.exe");

        }
    }
}
