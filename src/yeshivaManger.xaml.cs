/*
 * Shows billing records for phone extensions in a filtered, sorted grid, and lets the user edit
 * them, mark them as limited, and move them through Excel files. The constructor and Button_Click
 * load rows into Global.Bilings and wrap that list in a collection view that uses Filter as its
 * predicate. Every filter control calls FilterCollection, which refreshes the view. Export writes
 * only the rows that pass Filter, through Excel interop; import reads the same column layout with
 * ClosedXML. Row edits and imports write through df and also push name and password changes to the
 * phone server as Asterisk DBPutActions.
 */
using ClosedXML.Excel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WpfApplication3.global;
using @global;
using Microsoft.Office.Interop.Excel;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows.Data;
using Application = Microsoft.Office.Interop.Excel.Application;
using Window = System.Windows.Window;
using Global = @global.Global;


namespace Windows
{
    /// <summary>
    /// Interaction logic for yeshivaManger.xaml
    /// </summary>
    public partial class yeshivaManger : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for FilterString; setting the property also refreshes the view.
        /// </summary>
        private string _filterString = "";
        DatabaseFunctions df;
        WpfApplication3.global.SetupDitales setupDitales;
        /// <summary>
        /// View over Global.Bilings that the grid binds to; null until the constructor has set it,
        /// which is why FilterCollection checks it.
        /// </summary>
        ICollectionView _dataGridCollection;
        List < bilingDitaales>ChecdedRecords;
        /// <summary>
        /// Record captured by the last cell selection; Anable_Edit, dataGrid1_RowEditEnding and
        /// OnChecked all act on it rather than on the row that raised the event.
        /// </summary>
        bilingDitaales selctedBilingDitaales;
        /// <summary>
        /// Extension users, loaded beside the billing rows and passed to every later conversion of
        /// billing tables.
        /// </summary>
        List<User> users;
        bool firstTimeEdit=true;
        Main main;
        /// <summary>
        /// BilSec of the selected record when it was selected, kept so a committed edit can log the
        /// difference in the limit history.
        /// </summary>
        int firstSum=0;


        /// <summary>
        /// Loads the data, builds the view, and fills the extension picker; any failure is only
        /// shown in a message box, so the window may open partly set up.
        /// </summary>
        public yeshivaManger(SetupDitales campny, Main main)
        {
            try
            {
                this.InitializeComponent();
                df = Global.df;
                setupDitales = campny;
                var tbl = df.getBilling();
                users = User.ConvertFromTblToUser(df.GetExtension());
                // Converted rows are passed through addAllUsers, and the returned list replaces
                // Global.Bilings, so the grid shows that combined list.
                Global.Bilings = bilingDitaales.ConvertFromTblToBilling(tbl, users);
                Global.Bilings = bilingDitaales.addAllUsers(Global.Bilings, users);
                // The default view is shared by anything else that binds to the same list, so its
                // filter and sort apply there too.
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.Bilings);
                DataGridCollection.Filter = Filter;
                // Limited records (Select true) sort before the rest, then by Ext ascending; Ext
                // is compared as text, so "100" sorts before "20".
                DataGridCollection.SortDescriptions.Add(new SortDescription
                   ("Select", ListSortDirection.Descending));
                DataGridCollection.SortDescriptions.Add(
                  new SortDescription("Ext", ListSortDirection.Ascending));

                ChecdedRecords = new List<bilingDitaales>();
                DGnoAnswer.ItemsSource = DataGridCollection;
                GetUsers();

                this.main = main;
                // Shows the per-minute price taken from NumSecon, the same factor that export and
                // import use to convert between seconds and money.
                mesege.Text = "כל דקה עולה: "+Global.campnyDitalesGlobal.NumSecon+ " שקל";


            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// View predicate: a record shows only if it passes every active control; a blank control
        /// imposes no limit. Any exception, such as non-numeric minutes or a record with a null
        /// Date while a date range is set, hides the record instead of failing.
        /// </summary>
        public bool Filter(object obj)
        {

            try
            {
                bilingDitaales data = obj as bilingDitaales;
                if (data!=null)
                {
                    bool existElement = true;
                    // An empty picker text, or the all-extensions text, means no extension limit;
                    // otherwise the text is split on commas and Ext must equal one entry exactly.
                    if (Extnshions.GetText() != "")
                    {

                        if (Extnshions.GetText() != "כל השלוחות")
                        {
                            if (data.Ext != null)
                            {

                                var arry = Extnshions.GetText().Split(',');
                                if (arry.Where(x => x.ToString() == data.Ext).Count() < 1)
                                {
                                    existElement = false;
                                }
                            }
                            else
                            {
                                existElement = false;
                            }

                        }
                    }
                    // Minutes use integer division, so BilSec 150 counts as 2 and passes a 1 to 3
                    // range. Limit index 0 shows all, 1 only limited, 2 only unlimited. Dates
                    // compare by day and apply only when both pickers are set.
                    if (data.Name.Contains(TFFilter.Text)
                    && data.Ext.Contains(EXFilter.Text)
                    && (fromTime.Text != "" && ToTime.Text != "" ? (data.BilSec / 60 <= int.Parse(ToTime.Text) && data.BilSec / 60 >= int.Parse(fromTime.Text)) : true)
                    && ((Limit.SelectedIndex == 0) | (Limit.SelectedIndex == 1 && data.Select) | (Limit.SelectedIndex == 2 && !data.Select))
                    && (FromDate.SelectedDate.HasValue && TilDate.SelectedDate.HasValue ?
                     (data.Date.Value.Date <= TilDate.SelectedDate.Value.Date && data.Date.Value.Date >= FromDate.SelectedDate.Value.Date)
                     : true)
                     &&(string.IsNullOrEmpty(num_card.Text) || data.Num_card.Contains(num_card.Text))
                     && ((comment.Text.Length>0)?data.Comment.Contains(comment.Text):true))
                        return existElement;
                    else return false;
                }
                return false;
            }
            catch (Exception )
            {

                return false;
            }


        }
        /// <summary>
        /// Writes a nine-column sheet, with the same layout openFileDialog1_FileOk reads back,
        /// holding every record that currently passes Filter. The file is saved as xlsx and Excel
        /// is then closed; any error is shown in a message box.
        /// </summary>
        public void export_datagridview_to_excel(string excel_file)
        {


            Application excel;
            _Worksheet oSheet = null;

            bilingDitaales oldBil = new bilingDitaales();
            object misValue = System.Reflection.Missing.Value;
            try
            {
                // Create Excel Application and get ActiveSheet 

                excel = new Microsoft.Office.Interop.Excel.Application();
                // The new workbook is kept in the oWB property until the cleanup at the end clears
                // it.
                oWB = excel.Workbooks.Add("");
                oSheet = (Microsoft.Office.Interop.Excel._Worksheet)oWB.ActiveSheet;
                // Create cels header 
                int i = 0;
                // Header row 1 holds the column titles, each column 15 wide; import skips row 1
                // and reads columns by these positions.
                oSheet.Cells[1, ++i] = "שלוחה";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;

                oSheet.Cells[1, ++i] = "ת'ז";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;

                oSheet.Cells[1, ++i] = "שם";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++i] = "סיסמה";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++i] = "סכום שנותר בשקלים";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;
                oSheet.Cells[1, ++i] = "סכום חידוש חודשי";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;


                oSheet.Cells[1, ++i] = "מספר כרטיס";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;

                oSheet.Cells[1, ++i] = "הערה";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;


                oSheet.Cells[1, ++i] = "מוגבל או לא";
                oSheet.Cells[1, i].EntireColumn.ColumnWidth = 15;





                Int32 row = 2;
                // Global.Bilings is replaced by a copy in the same order as the grid (limited
                // first, then Ext), so the sheet rows follow the view's order.
                Global.Bilings = Global.Bilings.OrderByDescending(x => x.Select).ThenBy(x => x.Ext).ToList();
                foreach (var currentbil in Global.Bilings)
                {
                    if (Filter(currentbil))
                    {
                        i = 0;
                        oldBil = currentbil;
                        // Text values are written as ="..." formulas so Excel keeps them as text;
                        // an Ext of 012 stays 012 instead of becoming 12.
                        oSheet.Cells[row, ++i] = "=\"" + currentbil.Ext + "" + "\"";
                        oSheet.Cells[row, ++i] = "=\"" + currentbil.Id + "" + "\"";
                        // Quotes in the name are doubled so they stay valid inside the formula
                        // string; a name with one quote gets two.
                        oSheet.Cells[row, ++i] = "=\"" + (currentbil.Name.Replace("\"", "\"\"").ToString()) + "" + "\"";
                        oSheet.Cells[row, ++i] = "=\"" + currentbil.Password + "" + "\"";
                        // Amount left equals whole minutes times NumSecon; 150 seconds gives 2
                        // minutes, so with NumSecon 0.5 the cell holds 1.
                        oSheet.Cells[row, ++i] = currentbil.BilSec / 60 * Global.campnyDitalesGlobal.NumSecon;
                        oSheet.Cells[row, ++i] = currentbil.Limit_amount_add;

                        oSheet.Cells[row, ++i] = "=\"" + currentbil.Num_card + "" + "\"";
                        oSheet.Cells[row, ++i] = "=\"" + currentbil.Comment + "" + "\"";

                        oSheet.Cells[row, ++i] = currentbil.Select ? ("מוגבל") : ("לא מוגבל");

                        // A drop-down list limits column 9 to the two marker texts that import
                        // compares against.
                        oSheet.Cells[row, i].Validation.Add(XlDVType.xlValidateList, XlDVAlertStyle.xlValidAlertStop, XlFormatConditionOperator.xlBetween, "מוגבל,לא מוגבל");

                        row++;

                    }

                }
                i = 0;
                // A1 to I1 covers exactly the nine header cells.
                oSheet.get_Range("A1", "I1").Font.Bold = true;
                // Turning alerts off lets SaveAs replace an existing file without Excel asking
                // first.
                excel.DisplayAlerts = false;
                oWB.SaveAs(excel_file, XlFileFormat.xlOpenXMLWorkbook, misValue, misValue, misValue, misValue, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlLocalSessionChanges, misValue, misValue, misValue, misValue);
            
                oWB.Close(false, misValue, misValue);
                excel.Quit();
              
               
                    // Dropping the references and running collection and finalizers twice releases
                    // the COM wrappers so the Excel instance started above can end.
                    excel = null;
                    oSheet = null;
                    oWB = null;
                    GC.Collect(); // force final cleanup!
                    GC.WaitForPendingFinalizers();
                    GC.Collect(); // force final cleanup!
                    GC.WaitForPendingFinalizers();
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }




        }

        /// <summary>
        /// Reads the sheet from row 2 down and updates the matching records in memory. Changed
        /// names and passwords go straight to the phone server, while limit changes are collected
        /// into lists and written after the loop. Rows whose Ext matches no record are reported and
        /// skipped.
        /// </summary>
        private void openFileDialog1_FileOk(string fileName)
        {
            XLWorkbook wbook = null;
            try
            {
                wbook = new XLWorkbook(fileName);
                IXLWorksheet worksheet;
                worksheet = wbook.Worksheet(1);
                // RowCount covers the whole sheet, so the loop instead ends at the first row whose
                // column 1 is empty.
                var rowCnt = worksheet.RowCount();
                bilingDitaales curentbil = new bilingDitaales();
                List<bilingDitaales> addList = new List<bilingDitaales>();
                List<bilingDitaales> removeList = new List<bilingDitaales>();
                List<bilingDitaales> editList = new List<bilingDitaales>();
                List<User> extList = new List<User>();
               Global.Bilings = Global.Bilings.OrderByDescending(x => x.Select).ToList();
                for (int i = 2; i <= rowCnt; i++)
                {

                    if (worksheet.Row(i).Cell(1).Value != null)
                    {
                        if (worksheet.Row(i).Cell(1).Value.ToString().Length == 0)
                            break;

                        // Records are matched by exact string equality of column 1 with Ext; the
                        // first match is used.
                        curentbil = Global.Bilings.FirstOrDefault(x => x.Ext == ((worksheet.Row(i).Cell(1).Value.ToString())));
                        if (curentbil != null && curentbil.Ext != null)
                        {

                            curentbil.Limit_amount_add = (worksheet.Row(i).Cell(6).Value == null ? 0 : double.Parse(worksheet.Row(i).Cell(6).Value.ToString()));
                            curentbil.Id = worksheet.Row(i).Cell(2).Value == null ? "" : worksheet.Row(i).Cell(2).Value.ToString();
                            curentbil.Num_card = worksheet.Row(i).Cell(7).Value == null ? "" : worksheet.Row(i).Cell(7).Value.ToString();
                            curentbil.Comment = worksheet.Row(i).Cell(8).Value == null ? "" : worksheet.Row(i).Cell(8).Value.ToString();
                            // Money is turned back into seconds as amount / NumSecon * 60,
                            // rounded; 1 with NumSecon 0.5 gives 120, so 150 seconds exported as 1
                            // comes back as 120.
                            curentbil.BilSec =(worksheet.Row(i).Cell(5).Value) == null?0: (int)Math.Round(float.Parse((worksheet.Row(i).Cell(5).Value).ToString()) / Global.campnyDitalesGlobal.NumSecon * 60);
                            var win = Window.GetWindow(main) as PageSwitcher;

                            // A null cell counts as the current name, so only a differing value is
                            // stored and sent; the UTF-8 bytes are reread as Windows-1255 text
                            // before sending.
                            if (curentbil.Name != ((worksheet.Row(i).Cell(3).Value == null) ? curentbil.Name : worksheet.Row(i).Cell(3).Value.ToString()))
                            {
                                curentbil.Name =(worksheet.Row(i).Cell(3).Value == null) ? "" : worksheet.Row(i).Cell(3).Value.ToString();
                                win.manager.SendAction(new Asterisk.NET.Manager.Action.DBPutAction("AMPUSER/" + curentbil.Ext, "cidname", System.Text.Encoding.GetEncoding("Windows-1255").GetString(Encoding.UTF8.GetBytes(curentbil.Name))));

                            }
                            if (curentbil.Password != ((worksheet.Row(i).Cell(4).Value == null) ? curentbil.Password : worksheet.Row(i).Cell(4).Value.ToString()))
                            {
                                curentbil.Password = (worksheet.Row(i).Cell(4).Value == null) ? "" : worksheet.Row(i).Cell(4).Value.ToString();
                                
                                var val=  win.manager.SendAction(new Asterisk.NET.Manager.Action.DBPutAction("AMPUSER/" + curentbil.Ext, "password", System.Text.Encoding.GetEncoding("Windows-1255").GetString(Encoding.UTF8.GetBytes(curentbil.Password))));
                            }
                            // Every matched row is queued for the extension update, whether or not
                            // its name or password changed.
                            extList.Add(new User(curentbil.Ext, curentbil.Password, curentbil.Name));
                            // Select has not yet changed here, so this tests the old state:
                            // limited and still marked goes to edit, limited and unmarked to
                            // remove, unlimited and newly marked to add, and unlimited and
                            // unmarked to none.
                            if (Global.Bilings.Any(x => x.Ext == curentbil.Ext && x.Select))
                            {
                                if (worksheet.Row(i).Cell(9).Value.ToString() == "מוגבל")
                                {
                                    editList.Add(curentbil);
                                }
                                else
                                {
                                    removeList.Add(curentbil);
                                }
                            }
                            else
                            {
                                if (worksheet.Row(i).Cell(9).Value.ToString() == "מוגבל")
                                {
                                    addList.Add(curentbil);
                                }
                            }

                            // The new limited state is set only after the lists are chosen, so the
                            // check above still saw the old value.
                            curentbil.Select = worksheet.Row(i).Cell(9).Value.ToString() == "מוגבל";
                        }
                        else
                        {
                            MessageBox.Show("שלוחה מס':"+worksheet.Row(i).Cell(1).Value.ToString() +" לא קימת");

                        }

                    }



                }  

       
                    // Batches run in a fixed order (delete, insert, edit, extensions), and empty
                    // lists are skipped; an exception in one stops the later ones, while the
                    // in-memory changes stay.
                    if (removeList.Count() != 0)
                    {
                        df.DeleteBilings(removeList);
                    }
                
       
                    if (addList.Count() != 0)
                    {
                        df.insertBilings(addList);
                    }
                
       
                    if (editList.Count() != 0)
                    {
                        df.EditBilings(editList);
                    }
                
             
                    if (extList.Count() != 0)
                    {
                        df.UpdateExtnshions(extList);
                    }
                

                FilterCollection();
            }
            catch (Exception ex)
            {
                // A lost connection to the phone server is told to the user and triggers a new
                // login; the import is not repeated.
                if (ex.Message.Contains("action: not connected")){
                    MessageBox.Show("העדכון נכשל. נסה שנית");
                    try
                    {
                        var win = Window.GetWindow(main) as PageSwitcher;
                    win.manager.Login();
                    }catch(Exception ) { }
                }
                else if (ex.Message.Contains("Duplicate entry"))
                {
                    // The third space-separated word of the database message is taken as the card
                    // number; the first record with that card, quotes trimmed, has its card
                    // cleared.
                    MessageBox.Show("מספר כרטיס "+ex.Message.Split(' ').ToList()[2]+" כבר קיים בחר מספר כרטיס אחר");
                    Global.Bilings.Where(x=>x.Num_card== ex.Message.Split(' ').ToList()[2].Trim('\'')).FirstOrDefault().Num_card = "";
                }
                else
                {
                    MessageBox.Show(ex.Message);
                  
                }

            }
            finally
            {
                // The workbook is disposed on every path, including failed imports.
                if (wbook != null)
                    wbook.Dispose();
            }
        }

    
        /// <summary>
        /// Setting the view raises PropertyChanged so bindings to it pick up the new instance.
        /// </summary>
        public ICollectionView  DataGridCollection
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

        /// <summary>
        /// Setting the text raises PropertyChanged and refreshes the view, although Filter itself
        /// reads the controls directly.
        /// </summary>
        public string FilterString
        {
            get { return _filterString; }
            set
            {
                _filterString = value;
                NotifyPropertyChanged("FilterString");
                FilterCollection();
            }
        }

        /// <summary>
        /// Refresh reruns Filter on every record and reapplies the sort.
        /// </summary>
        private void FilterCollection()
        {
            if (_dataGridCollection != null)
             _dataGridCollection.Refresh();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

      

       
   

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void TimePicker_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterCollection();
        }

        private void TFFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }

        private void TilDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterCollection();
        }

        private void EXFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }

        /// <summary>
        /// Commits any pending cell edit, then captures the selected record and its BilSec as the
        /// baseline that dataGrid1_RowEditEnding compares against.
        /// </summary>
        private void DGnoAnswer_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                if (!DGnoAnswer.IsReadOnly)
                {
                    DGnoAnswer.CommitEdit();
                }
                if (DGnoAnswer.SelectedItem != null)
                {
                    selctedBilingDitaales = (DGnoAnswer.SelectedItem as bilingDitaales);
                    firstSum = selctedBilingDitaales.BilSec;
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only a limited record can be edited: focus moves to the first column of the selected row
        /// and the grid stops being read-only. With nothing selected, the null record throws and
        /// the message box shows the error.
        /// </summary>
        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                if (selctedBilingDitaales.Select)
                {
                    DGnoAnswer.Focus();
                    DGnoAnswer.CurrentCell = new DataGridCellInfo(DGnoAnswer.Items[DGnoAnswer.SelectedIndex],
                    DGnoAnswer.Columns[0]);
                    DGnoAnswer.IsReadOnly = false;
                }
                else
                {
                    MessageBox.Show("ראשית יש להוסיף את השולחה להגבלה ואז ניתן לערוך");

                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Fills the extension picker with extension and name pairs, sorted numerically so "20"
        /// comes before "100". A non-numeric or duplicate extension throws, and the picker is then
        /// left unfilled.
        /// </summary>
        private void GetUsers()
        {
            try
            {
                var diclist = new Dictionary<string, object>();
                users = users.OrderBy(x => int.Parse(x.Extension)).ToList();
                foreach (User user in users)
                {
                    diclist.Add(user.Extension, user.Name);

                }

                Extnshions.AllSelected = "כל השלוחות";
                Extnshions.ItemsSource = diclist;
                // Each call adds another subscription, and Button_Click calls this again, so after
                // a reload one selection change refreshes the view once per subscription.
                Extnshions.selectedChange += new RoutedEventHandler(MultiSelectCombo_SelectionChanged);

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        private void MultiSelectCombo_SelectionChanged(object sender, RoutedEventArgs e)
        {

            FilterCollection();
        }

        /// <summary>
        /// Reloads everything the constructor loads and rebuilds the view; errors here are dropped
        /// without a message.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {



                var tbl = df.getBilling();
                users = User.ConvertFromTblToUser(df.GetExtension());
                Global.Bilings = bilingDitaales.ConvertFromTblToBilling(tbl, users);
                Global.Bilings = bilingDitaales.addAllUsers(Global.Bilings, users);
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.Bilings);
                DataGridCollection.Filter = Filter;
                DataGridCollection.SortDescriptions.Add(new SortDescription
                   ("Select", ListSortDirection.Descending));
                DataGridCollection.SortDescriptions.Add(
                  new SortDescription("Ext", ListSortDirection.Ascending));
                ChecdedRecords = new List<bilingDitaales>();
                GetUsers();
                mesege.Text = "כל דקה עולה: " + Global.campnyDitalesGlobal.NumSecon + " שקל";
                DGnoAnswer.ItemsSource = DataGridCollection;

            }
            catch (Exception ex)
            {


            }
        }

        /// <summary>
        /// Acts only on a committed row edit. It logs the change in BilSec, saves the record and
        /// its extension, pushes the password and name to the phone server, and reloads
        /// Global.Bilings from the table.
        /// </summary>
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            try
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    if (selctedBilingDitaales != null)
                    {
                        if (selctedBilingDitaales != null)
                        {

                            // The history entry holds the difference from the baseline; firstSum
                            // 300 edited to 420 logs 120.
                            if (this.firstSum != selctedBilingDitaales.BilSec)
                            {
                                var entry = new ext_limit_history(selctedBilingDitaales.BilSec - this.firstSum, Global.currentPrivilege.User, DateTime.Now, selctedBilingDitaales.Name);
                                df.insertLimitHistory(entry);

                            }
                            df.EditBiling(selctedBilingDitaales);
                            df.UpdateExtnshion(selctedBilingDitaales.Name, selctedBilingDitaales.Password, selctedBilingDitaales.Ext);
                           var win = Window.GetWindow(main) as PageSwitcher;
                           var result= win.manager.SendAction(new Asterisk.NET.Manager.Action.DBPutAction("AMPUSER/" + selctedBilingDitaales.Ext, "password", System.Text.Encoding.GetEncoding("Windows-1255").GetString(Encoding.UTF8.GetBytes(selctedBilingDitaales.Password))));
                                // A null reply or any response other than Success is reported, but
                                // the cidname put and the reload still run.
                                if (result == null)
                                    MessageBox.Show("העדכון נכשל. נסה שנית");
                            else if (!result.Response.Equals("Success"))
                                MessageBox.Show(result.Response);
                            win.manager.SendAction(new Asterisk.NET.Manager.Action.DBPutAction("AMPUSER/" + selctedBilingDitaales.Ext, "cidname", System.Text.Encoding.GetEncoding("Windows-1255").GetString(Encoding.UTF8.GetBytes(selctedBilingDitaales.Name))));



                            var tbl = df.getBilling();
                            Global.Bilings = bilingDitaales.addAllUsers(bilingDitaales.ConvertFromTblToBilling(tbl, users), users);

                        }
                    }
                    // Put back only after a commit; a cancelled edit leaves the grid editable.
                    DGnoAnswer.IsReadOnly = true;
                    firstTimeEdit = true;
                    firstSum = 0;

                }

            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("action: not connected"))
                {
                    MessageBox.Show("העדכון נכשל. נסה שנית");
                    try
                    {
                        var win = Window.GetWindow(main) as PageSwitcher;
                        win.manager.Login();
                        // The return skips the read-only reset below, so after a lost connection
                        // the grid stays editable for another try.
                        return;
                    }
                    catch (Exception ) { }
                }
                else if (ex.Message.Contains("Duplicate entry"))
                {
                    MessageBox.Show("מספר כרטיס " + ex.Message.Split(' ').ToList()[2] + " כבר קיים בחר מספר כרטיס אחר");
                    // Clears the rejected card on the record being edited so the same value is not
                    // sent again.
                    selctedBilingDitaales.Num_card = "";
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
              
            }



        }

        private void DGnoAnswer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }



        /// <summary>
        /// Checking the box inserts the selected record and reloads. Unchecking deletes it only
        /// when BilSec is 0; otherwise Select is set back to true and the user is told to zero the
        /// amount first.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {

            try
            {
                if (((System.Windows.Controls.CheckBox)sender).IsChecked == true)
                {
                    df.insertBiling(selctedBilingDitaales);
                    var tbl = df.getBilling();
                    Global.Bilings = bilingDitaales.addAllUsers(bilingDitaales.ConvertFromTblToBilling(tbl, users), users);
                }
                else
                {
                    if (selctedBilingDitaales.BilSec==0)
                    {
                        df.DeleteBiling(selctedBilingDitaales);
                        var tbl = df.getBilling();
                        Global.Bilings = bilingDitaales.addAllUsers(bilingDitaales.ConvertFromTblToBilling(tbl, users), users);
                    }
                    else {
                        selctedBilingDitaales.Select = true;

                       MessageBox.Show("ראשית יש לאפס את הסכום ואז ניתן להסיר מהגבלה");
                    }
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

        }

        private void Limit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterCollection();
        }




        /// <summary>
        /// Resets every filter control to its blank state; index 0 of Limit means all records.
        /// </summary>
        private void Clear_Filter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Extnshions.UnselSelectedAll();
                Extnshions.Text = "";


                FilterCollection();
                TFFilter.Text = "";
                fromTime.Text = "";
                ToTime.Text = "";
                Limit.SelectedIndex = 0;
                FromDate.SelectedDate = null;
                TilDate.SelectedDate = null;
                EXFilter.Text = "";
                num_card.Text = "";
                comment.Text = "";

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Warns that the import overwrites existing data, then runs it only when the dialog
        /// returns OK.
        /// </summary>
        private void import_from_excel(object sender, System.Windows.RoutedEventArgs e)
        {

            using (System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog())
            {
               
                MessageBox.Show("שים לב:יש לייבא קובץ שבוצעה מהיצוא בלבד" + System.Environment.NewLine + ".יבוא נתונים דורס את הנתונים הקיימים");
             
                openFileDialog1.Title = "בחר קובץ ליבוא";
                System.Windows.Forms.DialogResult result = openFileDialog1.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                    openFileDialog1_FileOk(openFileDialog1.FileName);

            }

        }
        /// <summary>
        /// Asks for an .xlsx target and exports only when the dialog returns true; a cancelled
        /// dialog writes nothing.
        /// </summary>
        private void Export_To_Exel(object sender, RoutedEventArgs e)
        {
            try
            {
                string fileName;
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "";
                dlg.DefaultExt = ".";
                dlg.Filter = "Execl files (*.xlsx)|*.xlsx";
                bool? result = dlg.ShowDialog();

                // Process save file dialog box results 

                if (result == true)
                {

                    // Save document 

                    fileName = dlg.FileName;
                    this.export_datagridview_to_excel(fileName);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }


        }

     
        /// <summary>
        /// Blocks any typed text that does not parse as an Int32, so a digit passes but a letter,
        /// or a "-" on its own, is rejected.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                Convert.ToInt32(e.Text);
            }
            catch
            {
                e.Handled = true;
            }
        }
        private void CardOrComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterCollection();
        }


        /// <summary>
        /// Workbook of the running export; export_datagridview_to_excel sets it and clears it after
        /// saving.
        /// </summary>
        public _Workbook oWB { get; set; }


        /// <summary>
        /// After a yes answer, passes every limited record in Global.Bilings to the hosting
        /// PageSwitcher's addBilng, one at a time.
        /// </summary>
        private void add_amount(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("האם אתה בטוח שאתה רוצה לחדש את הסכומים כעת  ?", "נא ודא", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No)
                return;
            var win = Window.GetWindow(main) as PageSwitcher;
            foreach (bilingDitaales bil in Global.Bilings)
            { if (bil.Select)
                    win.addBilng(bil);
            }


        }
        /// <summary>
        /// Opens the history window without blocking this one.
        /// </summary>
        private void history_click(object sender, RoutedEventArgs e)
            {
                var w = new Ext_History();
                w.Show();
            }

        /// <summary>
        /// Opens a subBiling window without blocking this one.
        /// </summary>
        private void sub_click(object sender, RoutedEventArgs e)
        {
            var w = new subBiling();
            w.Show();
        }
    }
}
