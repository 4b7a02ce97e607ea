/*
 * Shows the stored message templates in a grid and lets the user add, edit, delete and pick one
 * for the SMS window that opened it. BindGrid loads the templates from Global.df into the shared
 * Global.Templates list and binds the grid to that list's default collection view. Selecting a row
 * records its text, and a double-click copies that text into the SMS window and closes. Committed
 * row edits are inserted or updated through Global.df. The IfIsAdd flag chooses between insert and
 * update: it is set by the add action and by Add events on the view, and cleared by BindGrid and
 * after each insert.
 */
using @global;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using WpfApplication3.@global;

namespace WpfApplication3.Windows
{
    public partial class Template : Window, INotifyPropertyChanged
    {
        public List<Templatee> templates;
        private int index; public bool ifOpenAgain;
        /// <summary>
        /// Text of the most recently selected template, first set from the constructor argument; a
        /// double-click copies it into the SMS window.
        /// </summary>
        public string temlateText;
        private global::Windows.SendSms sendSmsWin;
        /// <summary>
        /// Set on every selection change and read by both delete handlers, so a delete acts on the
        /// last row that was selected.
        /// </summary>
        Templatee SelectedTemplate;
        ICollectionView _dataGridCollection;
        public Template(string temlateText, global::Windows.SendSms sendSmsWin)
        {

            try { InitializeComponent();
                // The grid is bound before the icon is loaded, so a missing call.ico next to the
                // assembly only shows a message and the grid still has its data.
                this.sendSmsWin = sendSmsWin; BindGrid(temlateText);
                string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Image im = new Image(); im.Source = new BitmapImage(new Uri(basePath + "\\call.ico")); this.Icon = im.Source;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing runs the same steps as the add action: it moves to the last row, selects it
            // and sets IfIsAdd.
            Add_cintent(sender, new RoutedEventArgs());
        }
        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {

            try
            {
                // The as-cast gives null for anything that is not a Templatee, and temlateText
                // then keeps its previous value.
                SelectedTemplate = dataGrid1.SelectedItem as Templatee;
                if (SelectedTemplate != null)
                {
                    temlateText = SelectedTemplate.TextTemplate;
                }
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }
        }
        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                dataGrid1.IsReadOnly = false;
                dataGrid1.Focus();
                // With no selection SelectedIndex is -1, the indexer throws, and the catch shows
                // the message.
                dataGrid1.CurrentCell = new DataGridCellInfo(dataGrid1.Items[dataGrid1.SelectedIndex], dataGrid1.Columns[0]);
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
        private void DeliteRow(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any answer other than No deletes. The row goes from the database first, then
                // from Global.Templates, and then the view is refreshed so the grid drops it.
                if (MessageBox.Show("האם אתה בטו שברצונך למחוק את התבנית?", "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                {
                    Global.df.DeliteTemplate(SelectedTemplate);
                    Global.Templates.Remove(SelectedTemplate);
                    DataGridCollection.Refresh();
                }

                else { e.Handled = true; }
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
        private void dataGrid1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {


        }
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Overwrites whatever is in the SMS window's message box with the selected
                // template text.
                sendSmsWin.textBoxMessage.Text = temlateText;
                Close();
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
        private void Add_cintent(object sender, RoutedEventArgs e)
        {
            try
            {
                dataGrid1.IsReadOnly = false;
                // UpdateLayout after ScrollIntoView lets the grid build the last row before focus
                // and the current cell move to its first column. If the grid has no items, Count -
                // 1 is -1 and the call throws into the catch.
                dataGrid1.ScrollIntoView(dataGrid1.Items[dataGrid1.Items.Count - 1]);
                dataGrid1.UpdateLayout();
                dataGrid1.Focus();
                dataGrid1.CurrentCell = new DataGridCellInfo(dataGrid1.Items[dataGrid1.Items.Count - 1], dataGrid1.Columns[0]);
                dataGrid1.SelectedIndex = dataGrid1.Items.Count - 1;

                IfIsAdd = true;

            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }
        }
        public void BindGrid(string temlateText)
        {
            try
            {
                this.temlateText = temlateText;
                // Replaces the shared Global.Templates list on every call, so other code holding
                // the old list no longer sees grid changes.
                Global.Templates = Templatee.ConvertFromTblToTamplate(Global.df.GetTemplates());
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.Templates);
                // Subscribing here means Add events on the new view set IfIsAdd, and the first
                // commit of such a row becomes an insert.
                DataGridCollection.CollectionChanged += Templates_CollectionChanged;
                dataGrid1.ItemsSource = DataGridCollection;
                IfIsAdd = false;

            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Under a Hebrew UI culture the window sits 10 pixels from the left edge. Otherwise it
            // sits flush with the right edge: for example, a working area 1920 wide and a window
            // 400 wide give Left = 1520.
            if(System.Globalization.CultureInfo.InstalledUICulture.Name== "he-IL")
            this.Left = 10;
            else
            this.Left = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Width - this.Width;
            // Puts the window on the bottom edge of the working area of the screen that holds its
            // handle.
            this.Top = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Height - this.Height;
        }

        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                // A commit with null or empty text is cancelled, which leaves the row in edit mode
                // and writes nothing.
                if ((e.Row.DataContext as Templatee).TextTemplate != "" & (e.Row.DataContext as Templatee).TextTemplate != null)
                {
                    // Only the grid's new row is inserted, and the flag is cleared after one
                    // insert, so later commits on the same row or on existing rows become updates.
                    if (IfIsAdd && e.Row.IsNewItem)
                    {
                        Global.df.InsertTemplate(e.Row.DataContext as Templatee);
                        IfIsAdd = false;
                        return;
                    }

                    if (e.EditAction == DataGridEditAction.Commit)
                    {
                        // Any other commit with text updates the stored template in place.
                        Global.df.updateTemplate(e.Row.DataContext as Templatee);
                        return;
                    }

                }
                else e.Cancel = true;
            }
        }
        private void Templates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only Add actions set the flag. Removals and resets leave it unchanged.
                IfIsAdd = true;
            }

        }
        private bool IfIsAdd { get; set; }
        public ICollectionView DataGridCollection
        {
            get { return _dataGridCollection; }
            // Raising PropertyChanged lets bindings to DataGridCollection follow the new view that
            // BindGrid assigns.
            set { _dataGridCollection = value; NotifyPropertyChanged("DataGridCollection"); }
        }
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {


                if (e.Command == System.Windows.Controls.DataGrid.DeleteCommand)
                {
                    // Only the database row is deleted here. Answering No marks the command
                    // handled, which stops the grid's own delete.
                    if (MessageBox.Show("האם אתה בטו שברצונך למחוק את התבנית?", "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                    {
                        Global.df.DeliteTemplate(SelectedTemplate);
                    }

                    else e.Handled = true;
                }
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }


        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String p)
        {
            // The event is raised only when something has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
    }
}
