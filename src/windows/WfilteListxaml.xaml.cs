/*
 * Shows blocked numbers in a filterable grid and lets the user add, edit, delete or import them
 * from the first column of an Excel sheet. setNumbers loads the rows from @global.Global.df into
 * pr, wraps them in a default collection view, and attaches Filter, which matches rows against
 * num.Text. Each add, edit or import calls a df method and then calls setNumbers again, so the
 * grid always shows a fresh copy. IfIsAdd tells the row-commit handler whether the committed row
 * came from the Add button or is an edit of an existing row.
 */
using Excel=Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Windows.Shapes;
using System.Drawing;

namespace Windows.windows {
    public partial class WfilteListxaml : System.Windows.Controls.UserControl {
        /// <summary>
        /// Rows shown by the grid; replaced with a new instance on every setNumbers call.
        /// </summary>
        numbers pr;

        /// <summary>
        /// IfIsAdd starts false, so a commit is treated as an edit until the Add button sets it.
        /// The Home image is loaded from the Items folder beside the executing assembly.
        /// </summary>
        public WfilteListxaml() {
            InitializeComponent();
            setNumbers();
            string exePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Home.Source = new System.Windows.Controls.Image() { Source = new BitmapImage(new System.Uri(exePath + "\\Items\\" + "home1.jpg")) }.Source;
            IfIsAdd = false;
        }

        /// <summary>
        /// Must run after any stored change, because the grid only shows this reloaded copy.
        /// </summary>
        public void setNumbers()
        {
            pr = new numbers();
            List<@global.Blocking_numbers> blocking_number = @global.Blocking_numbers.ConvertFromTblToBlocking_numbers(@global.Global.df.GetBlocking_numbers());
            foreach (@global.Blocking_numbers d in blocking_number)
            {
                pr.Add(d);
            }

            // A new collection gets a new default view, so the filter is lost and must be attached
            // again on every reload.
            DataGridCollection = CollectionViewSource.GetDefaultView(pr);
            dataGrid1.ItemsSource = DataGridCollection;
            DataGridCollection.Filter = Filter;
        }

        private string Excel03ConString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";
        private string Excel07ConString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";

        private void Add_from_exel_Click(object sender, RoutedEventArgs e) {
            dataGrid1.CanUserAddRows = false;
            #region exel 
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.Title = "בחר קובץ ליבוא";
                DialogResult result = openFileDialog1.ShowDialog();
                if (result == DialogResult.OK)
                {
                    openFileDialog1_FileOk(openFileDialog1.FileName);
                }
            }
            #endregion
        }
        /// <summary>
        /// Reads column 1 of the first sheet's used range. Existing numbers are seeded into dic
        /// with value 0 and imported ones are added with value 1, so Dictionary.Add rejects
        /// duplicates of the list or of earlier rows. Example: the list holds "456" and the cells
        /// are "123", "456" and "45-6". Then c=3, the last two throw ("45-6" strips to "456"),
        /// errors=2, only "123" is sent, and the message reports 1 of 3.
        /// </summary>
        private void openFileDialog1_FileOk(string fileName)
        {
            Excel.Application xlApp;
            Excel.Workbook xlWorkBook;
            Excel.Worksheet xlWorkSheet;
            Excel.Range range;
            try
            {
                xlApp = new Excel.Application();
                xlWorkBook = xlApp.Workbooks.Open(fileName);
                xlWorkSheet = xlWorkBook.Sheets[1];
                range = xlWorkSheet.UsedRange;
                int rowCount = range.Rows.Count;
                int colCount = range.Columns.Count;
                int c = 0;
                int errors = 0;
                Dictionary<string, dynamic> dic = new Dictionary<string, dynamic>();
                foreach (@global.Blocking_numbers x in pr)
                {
                    // If pr already holds the same number twice, this throws. The outer catch then
                    // shows the message and the import is abandoned.
                    dic.Add(x.Number, 0);
                }
                List<string> en = new List<string>();
                for(int i = 1; i <= rowCount; i++)
                {
                    // Empty cells are skipped and not counted in c.
                    if (range.Cells[i, 1].Value != null)
                    {
                        c++;

                        try
                        {
                            dic.Add(RemoveExtraText(range.Cells[i, 1].Value.ToString()), 1);
                        }
                        catch (System.Exception ex)
                        {
                            errors++;
                        }
                    }
                }
                // Only entries whose value is not 0 are collected, which keeps the numbers already
                // in the list out of en.
                foreach(KeyValuePair<string,dynamic> x in dic)
                {
                    if (x.Value.ToString() != "0")
                    {
                        en.Add(x.Key);
                    }
                }
                // With nothing new, no insert call is made.
                if (en.Count() != 0)
                {
                    @global.Global.df.addLListBlockingNumbers(en);
                }
                xlWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                xlApp = null;
                xlWorkBook = null;
                xlWorkSheet = null;
                range = null;
                // The success count is the non-empty cells minus the rejected ones. The suffix is
                // added only when some cells were rejected.
                string s = "הצליח להכניס:" + (c - errors) + " מתוך:" + c;
                if (errors != 0)
                {
                    s += " כל השאר כפולים";
                }
                System.Windows.MessageBox.Show(s);
                setNumbers();
            }
            catch (System.Exception ex)
            {
                // Any failure, such as a file that Excel cannot open, lands here, and the list is
                // not reloaded.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turns on the new-item row, scrolls to the last item and selects it, and puts the current
        /// cell in the first column. IfIsAdd is set so the next commit is stored as an insert, not
        /// an edit.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e) {
            try
            {
                dataGrid1.IsReadOnly = false;
                dataGrid1.CanUserAddRows = true;
                dataGrid1.ScrollIntoView(dataGrid1.Items[dataGrid1.Items.Count - 1]);
                dataGrid1.UpdateLayout();
                dataGrid1.Focus();
                dataGrid1.CurrentCell = new DataGridCellInfo(dataGrid1.Items[dataGrid1.Items.Count - 1], dataGrid1.Columns[0]);
                Keyboard.Focus(dataGrid1);
                dataGrid1.SelectedIndex = dataGrid1.Items.Count - 1;
                IfIsAdd = true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Keeps only digits, '.' and ','. For example, "050-123 4567" becomes "0501234567".
        /// </summary>
        private string RemoveExtraText(string value)
        {
            string allowedChars = "01234567890.,";
            return (new string(value.Where(c => allowedChars.Contains(c)).ToArray()));
        }

        public bool IfIsAdd { get; set; }

        private void dataGrid1_SelectedCellsChanged(object sender, SelectionChangedEventArgs e) {
        }

        /// <summary>
        /// Only committed edits are handled; cancelled edits do nothing. By this point the edited
        /// row is already in pr with its new Number, so a count of 2 means another row holds the
        /// same number. In that case the change is not stored. Example: the list has "111" and the
        /// user types "111" in the new row; the count is 2, so the message is shown.
        /// </summary>
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e) {
            try
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    if (IfIsAdd)
                    {
                        if (pr.Where(x => x.Number == (dataGrid1.SelectedItem as @global.Blocking_numbers).Number).Count() == 2)
                        {
                            System.Windows.MessageBox.Show("מספר קיים");
                        }
                        else
                        {
                            @global.Global.df.addBlockingNumbers((dataGrid1.SelectedItem as @global.Blocking_numbers).Number);
                        }
                        // Reloading drops a rejected row from the grid and shows stored rows as
                        // they are after the insert.
                        setNumbers();
                        IfIsAdd = false;
                        dataGrid1.CanUserAddRows = false;
                    }
                    else
                    {

                        if (pr.Where(x => x.Number == (dataGrid1.SelectedItem as @global.Blocking_numbers).Number).Count() == 2)
                        {
                            System.Windows.MessageBox.Show("מספר קיים");
                        }
                        else
                        {
                            // Updates the stored entry by the row's Id with the newly typed
                            // Number.
                            @global.Global.df.editBlockingNumbers((dataGrid1.SelectedItem as @global.Blocking_numbers).Number, (dataGrid1.SelectedItem as @global.Blocking_numbers).Id);
                        }
                    setNumbers();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Answering No marks the command handled, so the grid keeps the rows. Answering Yes calls
        /// df for each selected number and lets the grid's own delete remove the rows, without a
        /// reload.
        /// </summary>
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e) {
            try
            {
                if (e.Command == System.Windows.Controls.DataGrid.DeleteCommand) {
                    if (System.Windows.MessageBox.Show("האם אתה בטוח שברצונך למחוק מספר זה ?", "נא ודא", MessageBoxButton.YesNo) == MessageBoxResult.No) {
                        e.Handled = true;
                    } else {
                    foreach (@global.Blocking_numbers s in dataGrid1.SelectedItems)
                        {
                            @global.Global.df.DeleteBlockingNumbers(s.Number);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        public ICollectionView DataGridCollection { get; set; }

        /// <summary>
        /// Closes the control by removing it from the window's root Grid, so the window content
        /// must be a Grid.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            Window window = Window.GetWindow(this);
            Grid main = window.Content as Grid;
            main.Children.Remove(this);
        }

        /// <summary>
        /// Re-runs Filter on every keystroke. The null check covers text changes that arrive before
        /// setNumbers has created the view.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) {
            if (DataGridCollection != null)
                DataGridCollection.Refresh();
        }

        /// <summary>
        /// Keeps rows whose Number contains the search text as an ordinal, case-sensitive
        /// substring, so empty text keeps every row. Other objects, and rows whose check throws
        /// (for example a null Number), are hidden.
        /// </summary>
        public bool Filter(object obj) {
            try {
                @global.Blocking_numbers row = (obj as @global.Blocking_numbers);
                if (row != null) {
                    if (row.Number.Contains(num.Text))
                        return true;
                    else
                        return false;
                } else
                    return false;
            } catch (Exception ex) {
                return false;
            }
        }
    }
}
