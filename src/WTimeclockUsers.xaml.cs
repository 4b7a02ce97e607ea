/*
 * Shows time-clock users in a data grid and lets them be added, edited and deleted, either inline
 * in the grid or through the SPComands side panel. Users are read from Global.df into the users
 * list, wrapped in a default collection view and bound to dataGrid1. After each insert or update
 * the list is read again from the store and the view is rebound. curentUser is shared state:
 * selecting in the grid sets it, the add button replaces it with a blank user, and the delete
 * handler and the panel's button both act on it. The panel button's Content decides whether it
 * inserts or updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using global;
using System.Windows.Controls;


namespace Windows
{
    /// <summary>
    /// Interaction logic for WTimeclockUsers.xaml
    /// </summary>
    public partial class WTimeclockUsers : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through NotifyPropertyChanged so bindings to DataGridCollection see each
        /// replacement of the view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each assignment replaces the whole view, so a binding to this property picks up the new
        /// one only because the setter raises PropertyChanged.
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
        /// Backing store for DataGridCollection; setting it directly skips the change notification.
        /// </summary>
        public ICollectionView _dataGridCollection { get; set; }

        private List<UserForTimeClock> users = new List<UserForTimeClock>();
        /// <summary>
        /// The row the delete handler and side panel work on; it becomes null when the grid
        /// selection is not a UserForTimeClock.
        /// </summary>
        private UserForTimeClock curentUser = new UserForTimeClock();
        /// <summary>
        /// The grid is bound before filterOffices runs, so the user rows load even if the office
        /// list is empty.
        /// </summary>
        public WTimeclockUsers()
        {
            InitializeComponent();
            users = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
            DataGridCollection = CollectionViewSource.GetDefaultView(users);
            dataGrid1.ItemsSource = DataGridCollection;
            filterOffices(); 
        }
        private void filterOffices()
        {
            List<ComboBoxItem> comboBoxItemSource = new List<ComboBoxItem>();
            // Reassigns the shared Global.Offices with a sorted copy, so other code reading it
            // afterwards also sees offices ordered by name.
            Global.Offices = Global.Offices.OrderBy(x => x.OfficeName).ToList();
            foreach (var item in Global.Offices)
            {
                comboBoxItemSource.Add(new ComboBoxItem());
                comboBoxItemSource.Last().Content = item.OfficeName;
                // Content holds the display name and Tag holds the office Id, so a selected item
                // gives both without a lookup.
                comboBoxItemSource.Last().Tag  = item.Id;
            }
            glbalOffices.ItemsSource = comboBoxItemSource;
        }
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
       
        /// <summary>
        /// Runs before the grid removes the row: leaving e.Handled false lets the grid delete it,
        /// and setting it true keeps the row.
        /// </summary>
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Check wthat the command is DELETE command
                if (e.Command == DataGrid.DeleteCommand)
                {
                    // Any answer other than No, including closing the dialog, counts as
                    // confirmation and deletes curentUser from the store.
                    if (MessageBox.Show(@"האם אתה בטוח שברצונך למחוק עובד " + curentUser.UserName + @" ?", @"נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                    {
                        Global.df.DeleteUserForTimeClock(curentUser);
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // Keeps the row in the grid when the store delete throws, so the grid still
                // matches the store.
                e.Handled = true;
            }
        }
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            try
            {
                // Cancelled edits are ignored; only committed rows reach the store.
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    // A row that the grid has not yet committed is a freshly added row, which is
                    // inserted rather than updated.
                    if (e.Row.IsNewItem)
                    {
                        UserForTimeClock u = e.Row.DataContext as UserForTimeClock;
                        // Every field must be filled in; if one is null the row is neither
                        // inserted nor saved.
                        if (u.Group == null || u.Mail == null || u.Office == null || u.StandardHours == null
                           || u.UserName == null || u.Id == null)
                        {
                            MessageBox.Show("חסר נתונים");
                            setFocusOnLast();
                        }
                        else 
                        {
                            // Excludes u itself, because a committed new row is already in users;
                            // with names "a","b" and a new row "a", one match is found and the
                            // insert is refused.
                            if (users.Where(x => x.UserName == u.UserName && x != u).Count() > 0)
                            {
                                MessageBox.Show("משתמש קיים");
                                setFocusOnLast();
                            }
                            else
                            {
                                Global.df.InsertUserForTimeClock(e.Row.DataContext as UserForTimeClock);
                                // Reading back from the store replaces the grid's in-memory row
                                // with the saved record.
                                users = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
                                DataGridCollection = CollectionViewSource.GetDefaultView(users);
                                dataGrid1.ItemsSource = DataGridCollection;
                            }
                        }
                    }
                    else
                    {
                        Global.df.UpdateUserForTimeClock(e.Row.DataContext as UserForTimeClock);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void setFocusOnLast()
        {
        }
        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Takes the grid's selected item so the delete prompt and the edit panel use the row
            // under the cursor.
            curentUser = dataGrid1.SelectedItem as UserForTimeClock;
            // Hides the panel on every selection change so it never shows a user other than the
            // selected one.
            SPComands.Visibility = Visibility.Hidden;
        }

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            try
            {
                // Only used for its exception: "7" parses and is let through, while "a" throws and
                // the keystroke is dropped.
                Convert.ToInt32(e.Text);
            }
            catch
            {
                e.Handled = true;
            }
        }

        private void Databind_Closing(object sender, CancelEventArgs e)
        {
        }
        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                // Binds the panel straight to the selected object, so edits in the panel change
                // that grid row before Update is pressed.
                SPComands.DataContext = curentUser;
                SPComands.Visibility = Visibility.Visible;
                // Hides the user name fields in update mode; the update branch of
                // Update_Button_Click shows them again.
                userName.Visibility = Visibility.Hidden;
                Uname.Visibility = Visibility.Hidden;
                update.Content = "עדכן";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void add_Click(object sender, RoutedEventArgs e)
        {
            // A fresh blank object keeps panel input from changing the previously selected row.
            curentUser = new UserForTimeClock();
            SPComands.DataContext = curentUser;
            SPComands.Visibility = Visibility.Visible; 
            update.Content = "הוסף";
        }
        private void Update_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (update.Content == "הוסף")
                {
                    if (curentUser.Group == null || curentUser.Mail == null || curentUser.Office == null || curentUser.StandardHours == null
                       || curentUser.UserName == null || curentUser.Id == null)
                    {
                        MessageBox.Show("חסר נתונים");
                    }
                    else
                    {
                        // No self-exclusion is needed here because curentUser is a new object not
                        // yet in users.
                        if (users.Where(x => x.UserName == curentUser.UserName).Count() > 0)
                        {
                            MessageBox.Show("משתמש קיים");
                        }
                        else
                        {
                            Global.df.InsertUserForTimeClock(curentUser);
                            users.Add(curentUser);
                            _dataGridCollection.Refresh();
                            SPComands.Visibility = Visibility.Hidden;
                            // The list and view are rebuilt from the store, so the grid shows the
                            // saved records instead of the object added just before.
                            users = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
                            DataGridCollection = CollectionViewSource.GetDefaultView(users);
                            dataGrid1.ItemsSource = DataGridCollection;
                        }
                    }
                }
                else if (update.Content == "עדכן")
                {
                    // curentUser is bound to the panel, so it already holds the edited values when
                    // it is passed to the store.
                    Global.df.UpdateUserForTimeClock(curentUser);
                    userName.Visibility = Visibility.Visible;
                    Uname.Visibility = Visibility.Visible;
                    SPComands.Visibility = Visibility.Hidden;
                    users = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
                    DataGridCollection = CollectionViewSource.GetDefaultView(users);
                    dataGrid1.ItemsSource = DataGridCollection;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
