/*
 * Keeps a grid of scheduled report distributions backed by the shared Global.distributingReports
 * list, and lets the user add, edit, delete, open today's report for a row, or send the ticked
 * rows now. The constructor fills the report combobox from Global.filterReports, loads the rows
 * from Global.df and binds the grid to the list's default collection view. Selecting a row stores
 * it in selectedreportp, which edit, view and delete all read. The Update button's label is set by
 * Add, Edit or a tick, and it decides what the button does. Viewing and sending go through the
 * PageSwitcher window that hosts the control passed to the constructor.
 */
using System;
using System.Linq;

using System.Windows.Controls;
using System.Windows;
using Windows.windows;
using global;
using System.Windows.Threading;
using System.Windows.Data;
using System.ComponentModel;

namespace Windows
{
    public partial class WDistributingReports : Window
    {
        /// <summary>
        /// Set only when the grid selection changes, so it stays null until a row is picked; edit,
        /// view and delete then throw, and the catch shows the message.
        /// </summary>
        private DistributingReports selectedreportp;

        private int kindOfFilter;
        /// <summary>
        /// Used with Window.GetWindow to reach the hosting PageSwitcher; if the host is another
        /// window type, the as-cast gives null and sending or viewing fails inside the catch.
        /// </summary>
        UserControl control;
        public WDistributingReports(int kindOfFilter, UserControl control)
        {
            try
            {
              InitializeComponent();

                // Each item keeps the report's Name as Text and its Id as Value;
                // Update_Button_Click parses Value back to an int when saving.
                foreach (FilterReport filterReport in Global.filterReports)
                {
                    ComboboxItem cm = new ComboboxItem();
                    cm.Text = filterReport.Name;
                    cm.Value = filterReport.Id;
                    this.Filters.Items.Add(cm);
                }
                Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                // The grid binds to the view that WPF keeps for this list rather than to the list
                // itself.
                DataGridCollection = CollectionViewSource.GetDefaultView(Global.distributingReports);
                dataGrid1.ItemsSource = DataGridCollection;
                this.control = control;
           }
            catch (Exception ex)
            {
                // A load error is shown but the window still opens, possibly with an empty grid or
                // combobox.
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Raised by the DataGridCollection setter with the property name each time the view is
        /// replaced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        /// <summary>
        /// Predicate set on the view after add or update; it returns true for every item, so no row
        /// is hidden.
        /// </summary>
        public bool Filter(object obj)
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IfIsAdd { get; set; }
        public ICollectionView DataGridCollection
        {
            get { return _dataGridCollection; }
            set { _dataGridCollection = value; this.NotifyPropertyChanged("DataGridCollection"); }
        }

        public ICollectionView _dataGridCollection { get; set; }


        /// <summary>
        /// Opens the form in add mode and clears the time, report and email fields; active keeps
        /// whatever index it had before.
        /// </summary>
        private void Add_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Edit.Visibility = Visibility.Visible;
                Update.Content = "הוסף";
                fromTime.Value = default(DateTime?);
                Filters.Text = "";
                email_Txt.Text = "";
                Update.Visibility = Visibility.Visible;
                // If frequency was on index 1 or 2, this change raises frequency_SelectionChanged,
                // which enables the time picker again.
                frequency.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs before the grid executes its own delete. Setting Handled on "No" cancels it. On
        /// "Yes" the row is removed from the database by its Id, the global list is reloaded and
        /// the grid is rebound to it, so its ticks reach the list that is sent; the grid's own
        /// delete is then not needed and is cancelled too.
        /// </summary>
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.Command == DataGrid.DeleteCommand)
                {
                    if (MessageBox.Show("האם אתה בטוח שברצונך למחוק שליחת דוח "+selectedreportp.FilterReport.Name+" ?", "נא ודא", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        e.Handled = true;
                    }
                    else
                    {                 
                        Global.df.DeliteDistributingReports(selectedreportp.Id);
                        Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                        DataGridCollection = CollectionViewSource.GetDefaultView(Global.distributingReports);
                        dataGrid1.ItemsSource = DataGridCollection;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                // Hiding the form here drops a half-filled add or edit whenever another row is
                // picked.
                selectedreportp = dataGrid1.SelectedItem as DistributingReports;
                Edit.Visibility = Visibility.Hidden;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The button text decides the action: the add label inserts, the update label updates the
        /// selected row, and anything else sends every ticked report now. fromTime.Value.Value
        /// throws when no time is picked, and the cast of Filters.SelectedItem throws when no
        /// report is chosen; the catch shows the message and nothing is saved.
        /// </summary>
        private void Update_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((string)Update.Content == "הוסף")
                {
                    // The time is stored through DateTime.ToString, so its format follows the
                    // current culture; frequency is stored as its index, and active index 0 means
                    // true while any other index means false.
                    Global.df.InsertDistributingReports(fromTime.Value.Value.ToString(), int.Parse((((ComboboxItem)Filters.SelectedItem).Value).ToString()), email_Txt.Text, frequency.SelectedIndex, active.SelectedIndex == 0 ? true : false);
                    Edit.Visibility = Visibility.Hidden;
                    Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                    dataGrid1.DataContext = Global.distributingReports;
                    Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                    DataGridCollection = CollectionViewSource.GetDefaultView(Global.distributingReports);
                    DataGridCollection.Filter = new Predicate<object>(Filter);
                    dataGrid1.ItemsSource = DataGridCollection;
                    Update.Visibility = Visibility.Hidden;
                }
                else if ((string)Update.Content == "עדכן")
                {
                    Global.df.updateDistributingReports(fromTime.Value.Value.ToString(), int.Parse((((ComboboxItem)Filters.SelectedItem).Value).ToString()), email_Txt.Text,
                        selectedreportp.Id, frequency.SelectedIndex, active.SelectedIndex == 0 ? true : false);
                    Edit.Visibility = Visibility.Hidden;
                    Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                    Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                    DataGridCollection = CollectionViewSource.GetDefaultView(Global.distributingReports);
                    DataGridCollection.Filter = new Predicate<object>(Filter);
                    dataGrid1.ItemsSource = DataGridCollection;
                    Update.Visibility = Visibility.Hidden;
                }
                else//שלח כעת
                {
                    // Send-now branch: only rows whose Select is true go to the host's
                    // saveExelAndSendMail.
                    PageSwitcher pageSwitcher = (Window.GetWindow(control) as PageSwitcher);
                    pageSwitcher.saveExelAndSendMail(Global.distributingReports.Where((x) => x.Select == true).ToList(), true);
                    // Ticks are cleared in the shared list, so a later send starts from nothing
                    // ticked.
                    Global.distributingReports.ForEach((x) => x.Select = false);
                    Update.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void dataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            try
            {
                DataGridEditAction rowEditAction = e.EditAction;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Fills the form from the selected row and switches the button to update mode; active true
        /// maps to index 0, matching the mapping used when saving.
        /// </summary>
        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                Edit.Visibility = Visibility.Visible;
                Update.Content = "עדכן";
                fromTime.Value = selectedreportp.TimeSend;
                Filters.Text = selectedreportp.FilterReport.Name;
                email_Txt.Text = selectedreportp.Email;
                // This runs after fromTime is set; if the index changes to 1 or 2,
                // frequency_SelectionChanged replaces that time with its fixed value and shows its
                // message.
                frequency.SelectedIndex = selectedreportp.Frequency;
                active.SelectedIndex = selectedreportp.Active == true ? 0 : 1;

                Update.Visibility = Visibility.Visible;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens the selected row's report for today, from 00:00:00 to 23:59:59, built by the
        /// host's createTeport.
        /// </summary>
        private void show_filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTime dtfrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                DateTime dtto = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                PageSwitcher pageSwitcher = (Window.GetWindow(control) as PageSwitcher);
                // KindOfFilter 0 or 2 is shown as CentralizedReports, 3 as MonthlyReports, and any
                // other value as Response; if createTeport returns a different type, the as-cast
                // gives null, Show throws, and the catch reports it.
                if (selectedreportp.FilterReport.KindOfFilter == 2 | selectedreportp.FilterReport.KindOfFilter == 0)
                {
                    CentralizedReports cn = pageSwitcher.createTeport(selectedreportp.FilterReport, dtfrom, dtto, null) as CentralizedReports;
                    cn.Show();
                }
                else if (selectedreportp.FilterReport.KindOfFilter == 3)
                {
                    MonthlyReports cn = pageSwitcher.createTeport(selectedreportp.FilterReport, dtfrom, dtto, null) as MonthlyReports;
                    cn.Show();
                }
                else
                {
                    Response cn = pageSwitcher.createTeport(selectedreportp.FilterReport, dtfrom, dtto, null) as Response;
                    cn.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Any ticked row turns the button into send-now and shows it; with none ticked it is
        /// hidden. This relabels the button even while the form is open, so a click then sends
        /// instead of adding or updating.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            if (Global.distributingReports.Where((x) => x.Select == true).Count() > 0)
            {
                Update.Content = "שלח כעת";
                Update.Visibility = Visibility.Visible;
                return;
            }
            Update.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clears every tick on closing, so the objects left in the shared list carry no selection.
        /// </summary>
        private void Databind_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Global.distributingReports.ForEach((x) => x.Select = false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Frequency index 1 or 2 pins the time to a fixed value and disables the picker with a
        /// message; any other index enables it again.
        /// </summary>
        private void frequency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (frequency.SelectedIndex == 1 | frequency.SelectedIndex == 2)
            {
                fromTime.Value = new DateTime(1993,9,13,23,59,50);
                this.fromTime.IsEnabled =false;
                MessageBox.Show("בבחירה חודשי/שבועי אין אפשרות לשנות שעה");
                return;
            }
            this.fromTime.IsEnabled = true;
        }

        /// <summary>
        /// Sets the clicked time picker's tooltip to the current short time; the handler expects
        /// sender to be an Xceed TimePicker.
        /// </summary>
        private void ActivInBranches_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (sender as Xceed.Wpf.Toolkit.TimePicker).ToolTip = DateTime.Now.ToShortTimeString();
        }
    }

    /// <summary>
    /// Turns a bool into one of two button labels, a follow label for false and a stop-following
    /// label for true.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class WhachConvertor : System.Windows.Data.IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter,
           System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return ("בטל עקיבה");
            else
                return "עקוב אחרי";
        }
        /// <summary>
        /// The value is parsed from its string form, so both a bool and the text "True" or "False"
        /// work; null or any other text throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (!Boolean.Parse(value.ToString()))
                return "עקוב אחרי";
            else
                return ("בטל עקיבה");
        }
    }
}
