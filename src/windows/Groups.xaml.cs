/*
 * Edits phone-book groups in a grid and writes every change straight to Global.df. setGroups
 * reloads the groups from the database into Global.groups and into a new groups collection bound
 * to the grid, then calls the owning TelePhonBoock page's SetGroups so it refreshes too. Add_Click
 * opens the grid's new-row placeholder and sets IfIsAdd; when the row edit is committed,
 * RowEditEnding inserts or updates depending on that flag, after checking for a duplicate name.
 * Delete asks for confirmation, deletes and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using global;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Input;
using System.IO;

namespace Windows.windows
{
    /// <summary>
    /// Observable list that the groups grid binds to. setGroups rebuilds it on every refresh.
    /// </summary>
    public class groups : ObservableCollection<telphonRecordGroups>
    {

    }
    public partial class Groups : Window
    {
        /// <summary>
        /// Replaced by a new collection on every setGroups, so any reference to an older instance
        /// no longer matches the grid.
        /// </summary>
        groups groupList;
        TelePhonBoock page;
        public Groups(TelePhonBoock page)
        {
            InitializeComponent();
            // Must be assigned before setGroups, which calls page.SetGroups.
            this.page = page;
            setGroups();
            this.IfIsAdd = false;
        }
     
        #region user control

     
      
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsReadOnly is cleared first because a read-only grid shows no new-item
                // placeholder; once shown, the placeholder is the last item, so Count - 1 is at
                // least 0.
                dataGrid1.IsReadOnly = false;
                dataGrid1.CanUserAddRows = true;
                dataGrid1.ScrollIntoView(dataGrid1.Items[dataGrid1.Items.Count - 1]);
                dataGrid1.UpdateLayout();
                dataGrid1.Focus();
                // Making the placeholder the current cell in the first column lets the user type
                // the new name at once.
                dataGrid1.CurrentCell = new DataGridCellInfo(dataGrid1.Items[dataGrid1.Items.Count - 1], dataGrid1.Columns[0]);
                Keyboard.Focus(dataGrid1);
                dataGrid1.SelectedIndex = dataGrid1.Items.Count - 1;
                // Tells RowEditEnding that the next committed row is a new group.
                this.IfIsAdd = true;
                
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region groups
        public bool IfIsAdd { get; set; }
        public ICollectionView DataGridCollection { get; set; }
        private void dataGrid1_SelectedCellsChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            try
            {
                if (e.EditAction == DataGridEditAction.Commit)// אם השינוי בוצע
                {
                    if (IfIsAdd)
                    {
                        // The edited row is already inside groupList. A count of 2 therefore means
                        // another group already has this name, and the row is not written. The
                        // comparison is exact and case-sensitive.
                        if (groupList.Where(x => x.Name == (dataGrid1.SelectedItem as telphonRecordGroups).Name).Count() == 2)
                            MessageBox.Show("קבוצה קיימת");
                        else
                        {
                            Global.df.InsertTelephonBoockGroup(dataGrid1.SelectedItem as telphonRecordGroups);
                        }

                        // The flag and the placeholder are cleared whether or not the insert ran.
                        IfIsAdd = false;
                        setGroups();
                        dataGrid1.CanUserAddRows = false;
                    }
                    else// אם הגיע מהכפתור עריכה
                    {
                        // Edit path with the same check: a count of 2 means another group already
                        // has the edited name.
                        if (groupList.Where(x => x.Name == (dataGrid1.SelectedItem as telphonRecordGroups).Name).Count() == 2)
                            MessageBox.Show("קבוצה קיימת");
                        else
                        {
                            Global.df.UpdateTelephonBoockGroup(dataGrid1.SelectedItem as telphonRecordGroups);
                        }

                        // Reloading from the database also restores the original name when a
                        // duplicate edit was rejected.
                        setGroups();
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.Command == System.Windows.Controls.DataGrid.DeleteCommand)
                {
                    if (MessageBox.Show("האם אתה בטוח שברצונך למחוק קבוצה זאת ?", "נא ודא", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        // The selected group object is passed to the database delete, then the
                        // grid is rebuilt from the database.
                        Global.df.DeleteTelephonBoockGroup(dataGrid1.SelectedItem as telphonRecordGroups);
                       setGroups();                      
                    }
        
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

        }
        /// <summary>
        /// Also replaces Global.groups, so other code that reads it sees the reloaded list.
        /// </summary>
        public void setGroups()
        {
            groupList = new groups();
            Global.groups = telphonRecordGroups.ConvertFromTblToGroups(Global.df.GetTelephonBoockGroup());
            foreach (telphonRecordGroups group in Global.groups)
                groupList.Add(group);

            DataGridCollection = CollectionViewSource.GetDefaultView(groupList);
            dataGrid1.ItemsSource = DataGridCollection;
            page.SetGroups();
        }
        #endregion
        #region number

        #endregion

        /// <summary>
        /// Closes the window that holds this element, which is this groups window itself.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            window.Close();
        }
       
    }
    /// <summary>
    /// Observable list of Blocking_numbers items, declared the same way as groups.
    /// </summary>
    public class numbers : ObservableCollection<Blocking_numbers>
    {

    }

   
}
