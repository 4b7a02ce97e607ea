/*
 * User privilege editor. The grid shows a fresh collection built from the global privilege list.
 * Committed rows, checkbox clicks and the window's closing write privileges to the database
 * through the global data object, and the global list is then reloaded from the database. Deletes
 * remove rows from the database and from the global list directly. The constructor also fills a
 * page list keyed by name and a two-item kind list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;


namespace Windows.windows
{
    public partial class SettingsUsers : Window {
        public SettingsUsers() {

            this.InitializeComponent();
            Dictionary<string,object> pagesDic= new Dictionary<string,object>();
            // Only the first page with a given name is kept, as a repeated key would make Add
            // throw.
            foreach (var page in @global.Global.pages)
                if (pagesDic.Where(x => x.Key == page.Name).Count() <= 0)
                    pagesDic.Add(page.Name, page.Id);
            glbalPages.ItemsSource = pagesDic;
            setPrivileges();
            List<string> list = new List<string>();
            list.Add("הודעה");
            list.Add("שאלון");
            kind.ItemsSource = list;
        }
        public ICollectionView DataGridCollection { get; set; }       

        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {

        }


        public void setPrivileges() {

            // setPrivileges is called again after an insert, to rebuild the grid from the reloaded
            // global list.
            @global.Privileges gridPrivileges = new @global.Privileges();
            foreach (var privilege in @global.Global.privileges)
                gridPrivileges.Add(privilege);
            this.DataGridCollection = CollectionViewSource.GetDefaultView(gridPrivileges);
            this.dataGrid1.ItemsSource = DataGridCollection;
        }

        private void Enable_Edit(object sender, RoutedEventArgs e) {

        }

        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e) {

            // Cancelled edits are not saved.
            if (e.EditAction == DataGridEditAction.Commit) {
                @global.Privilege selectedPrivilege = e.Row.Item as @global.Privilege;
                // An Id missing from the global list marks a row added in the grid, which is
                // inserted. A known Id is an update.
                if (!@global.Global.privileges.Any(x => x.Id == selectedPrivilege.Id))
                {
                    // A new row with user, password and extensions all null is left unsaved, so an
                    // untouched blank row creates no user.
                    if (selectedPrivilege.User == null & selectedPrivilege.Pass == null & selectedPrivilege.Extensions == null)
                        return;
                    else
                    {
                        @global.Global.df.insertPrivilege(selectedPrivilege);
                        @global.Global.privileges = @global.Privilege.ConvertFromTblToPrivlage(@global.Global.df.GetPrivilege());
                        // The grid is rebuilt, once the row's edit has ended, so the new row shows
                        // the values the database now holds for it.
                        Dispatcher.BeginInvoke(new Action(setPrivileges));
                    }
                   
                }
                else
                {
                    @global.Global.df.updatePrivilege(selectedPrivilege);
                    // Here the grid is not rebuilt and keeps its own row objects.
                    @global.Global.privileges = @global.Privilege.ConvertFromTblToPrivlage(@global.Global.df.GetPrivilege());
                }

            }
        }



        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.Command == DataGrid.DeleteCommand)
                {
                    // The prompt names every selected user, e.g. "u1, u2" for two rows. Any answer
                    // but No deletes them, and on No setting Handled stops the grid removing the
                    // rows.
                    if (MessageBox.Show("האם אתה בטוח שברצונך למחוק משתמש  " + string.Join(", ", this.dataGrid1.SelectedItems.OfType<@global.Privilege>().Select(x => x.User)) + " ?", "מחיקת משתמש", MessageBoxButton.YesNo) != MessageBoxResult.No)
                    {
                        // The grid removes every selected row, so each of them is deleted.
                        foreach (@global.Privilege privilege in this.dataGrid1.SelectedItems.OfType<@global.Privilege>().ToList())
                        {
                            // Each user is deleted by Id from the database first, then every entry
                            // with that Id is removed from the global list.
                            @global.Global.df.DeletePrivilege(privilege.Id);
                            @global.Global.privileges.RemoveAll(x => x.Id == privilege.Id);
                        }

                    }
                    else
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // The grid keeps the rows, as the database may still hold them.
                e.Handled = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)

        {
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // The row saved is the one holding the clicked checkbox, whether or not it is selected.
            @global.Privilege selectedPrivilege = ((FrameworkElement)sender).DataContext as @global.Privilege;
            // Without a Privilege data context there is no row to save.
            if (selectedPrivilege == null)
                return;
                @global.Global.df.updatePrivilege(selectedPrivilege);
                @global.Global.privileges = @global.Privilege.ConvertFromTblToPrivlage(@global.Global.df.GetPrivilege());
               

            
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the selected row, if any, is written on closing. Other rows depend on the
            // handlers above.
            @global.Privilege selectedPrivilege = this.dataGrid1.SelectedItem as @global.Privilege;
            if (selectedPrivilege != null)
            {
                @global.Global.df.updatePrivilege(selectedPrivilege);
                @global.Global.privileges = @global.Privilege.ConvertFromTblToPrivlage(@global.Global.df.GetPrivilege());
            }
        }
    }
	
}
