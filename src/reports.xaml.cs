/*
 * Shows call history in a WPF window with three tabbed grids. The tabs are unanswered incoming,
 * answered incoming and outgoing, and all three grids share one collection view over
 * Global.CallsForCalender. That view is filtered by direction, answer status and an inclusive date
 * range. The constructor loads the phone book and today's calls, binds the view to every grid and
 * installs Filter. Tab changes set Inout and Answer, whose setters refresh the view, and date
 * changes load any days not yet cached. The row last selected in any grid is kept in callDetails
 * and used by the download, listen, call and SMS handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using @global;
using WpfApplication3.global;

namespace Windows
{
    /// <summary>
    /// Interaction logic for reports.xaml
    /// </summary>
    public partial class reports : Window, INotifyPropertyChanged
    {
        #region properties

        /// <summary>
        /// Backing field. FilterCollection refreshes it directly and does nothing while it is null,
        /// so setting Inout or Answer before the view exists is harmless.
        /// </summary>
        private ICollectionView _dataGridCollection;

        public ICollectionView DataGridCollection
        {
            get { return _dataGridCollection; }

            set
            {
                _dataGridCollection = value;

                NotifyPropertyChanged("DataGridCollection");
            }
        }

        public string inout;
        /// <summary>
        /// Raises the change notification and then refreshes the view, so Filter runs again with
        /// the new value. Filter matches with Contains, so an empty string matches every answer
        /// status.
        /// </summary>
        public string Answer
        {
            get { return answer; }

            set
            {
                answer = value;

                NotifyPropertyChanged("Answer");

                FilterCollection();
            }
        }

        /// <summary>
        /// Same pattern as Answer, for the call direction that Filter matches against each row's
        /// InOut.
        /// </summary>
        public string Inout
        {
            get { return inout; }

            set
            {
                inout = value;

                NotifyPropertyChanged("Inout");

                FilterCollection();
            }
        }
        CallDetails callDetails;
        SetupDitales setupDitales;
        public string answer;
        PageSwitcher Page;
        /// <summary>
        /// Stays true until the constructor ends. This keeps fromDate_SelectedDateChanged from
        /// running its per-day loading while the pickers are first set, because today's calls are
        /// already loaded by then.
        /// </summary>
        bool firstTime = true;

        #endregion 




        public reports(PageSwitcher Page)
        {
            InitializeComponent();

            path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            Global.PhoneBook = PhoneRecord.ConvertFromTblToPhoneRecord(Global.df.GetPhoneBook());

            Global.GetAllCallsForCalenderForToday();

            // GetDefaultView returns one view per source collection, so the three grids share a
            // single filter. Each tab therefore shows whatever set the current Inout and Answer
            // select.
            DataGridCollection = CollectionViewSource.GetDefaultView(Global.CallsForCalender);


            DGnoAnswer.ItemsSource = DataGridCollection;
            DGOut.ItemsSource = DataGridCollection;
            DGin.ItemsSource = DataGridCollection;

            // While Inout and Answer are still null, Contains(null) throws inside Filter. The
            // catch in Filter turns that into false, so rows are hidden until a tab sets both
            // values.
            DataGridCollection.Filter = Filter;


            this.TnoAnswer.IsSelected = true;
            this.Page = Page;
            fromDate.SelectedDate = DateTime.Now;
            TilDate.SelectedDate = DateTime.Now;
            firstTime = false;
            title.Content += " " + Global.currentPrivilege.PhysicalExt;
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Assigning Filter again makes the view re-evaluate every row against the current
                // pickers and strings.
                DataGridCollection.Filter = Filter;
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A row is kept only if its direction contains Inout, its answer contains Answer, and its
        /// day lies between the two picker dates inclusive. An empty picker makes the lifted
        /// comparison false, so every row is hidden.
        /// </summary>
        public bool Filter(object obj)
        {
            try
            {
                CallDetails row = obj as CallDetails;

                if (row != null)
                {
                    return row.InOut.Contains(Inout)
                        && row.Answer.Contains(Answer)
                        && row.Date.Date >= fromDate.SelectedDate?.Date
                        && row.Date.Date <= TilDate.SelectedDate;
                }
            }
            catch (Exception)
            {


            }
            // Reached for items that are not CallDetails and for any exception thrown while
            // matching.
            return false;
        }

        private void FilterCollection()
        {
            if (_dataGridCollection != null)
            {
                _dataGridCollection.Refresh();
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each branch sets Inout before Answer, so the view refreshes once with the new direction
        /// and the old status, then again with both new. Tin and TnoAnswer share the same direction
        /// text and differ only by answer status. TOut clears Answer so every status is shown.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            if (this.TnoAnswer.IsSelected)
            {
                Inout = "נכנסת";
                Answer = "NO ANSWER";
                DataGridCollection.Filter = Filter;
                DataGridCollection.Refresh();
            }

            if (this.Tin.IsSelected)
            {
                Inout = "נכנסת";
                Answer = "ANSWERED";
                DataGridCollection.Filter = Filter;
                DataGridCollection.Refresh();
            }
            if (this.TOut.IsSelected)
            {
                Inout = "יוצאת";
                Answer = "";
                DataGridCollection.Filter = Filter;
                DataGridCollection.Refresh();
            }
        }

        private void DGnoAnswer_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            SelectedCellsChanged(DGnoAnswer);
        }
       
        private void DGin_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            SelectedCellsChanged(this.DGin);

        }
        private void DGOut_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            SelectedCellsChanged(this.DGOut);
        }

        /// <summary>
        /// Yields null when nothing is selected, and the handlers that use callDetails check for
        /// that before acting.
        /// </summary>
        private void SelectedCellsChanged(DataGrid selectedGrid)
        {
           
            callDetails = selectedGrid.SelectedItem as CallDetails;
        }
        /// <summary>
        /// Hands the Record window a fresh CallDetails that carries only the recording file name
        /// and the date.
        /// </summary>
        private void DownlodRecord(object sender, RoutedEventArgs e)
        {
            if (callDetails != null)
            {
                List<CallDetails> calls = new List<CallDetails>();
                calls.Add(new CallDetails());
                calls.Last().Recordingfile = callDetails.Recordingfile;
                calls.Last().Date = callDetails.Date;
                Record record = new Record(null, calls);
                record.Show();
            }
        }

        private void ListenToRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the invariant culture so the separators stay slashes whatever the user's
                // locale. The resulting string is passed as the remote source path.
                string date = callDetails.Date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                string myip = Global.setupDetails.Ip;
                string useruserName = Global.curentUsers.Ssh;
                string myuserPassword = Global.curentPaswords.Ssh;
                // Stays 22 when the stored port is empty or not a number.
                int sshPort = 22;
                if (!Int32.TryParse(Global.curentPorts.Ssh, out sshPort))
                    sshPort = 22;
                string sourcePath = date;
                // Points to a temp folder under roaming AppData, which is created once and marked
                // hidden.
                string targetDownloadPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\temp";

                if (!Directory.Exists(targetDownloadPath))
                {
                    DirectoryInfo info = System.IO.Directory.CreateDirectory(targetDownloadPath);
                    info.Attributes = FileAttributes.Directory | FileAttributes.Hidden;
                }

                try
                {
                    if (Global.DownloadRecording(myip, sshPort, useruserName, myuserPassword, sourcePath, callDetails.Recordingfile, targetDownloadPath))
                    {
                        // Builds the local file name by lowering the .WAV extension and removing
                        // asterisks, so "A*.WAV" becomes "A.wav".
                        Uri recordingUri = new Uri(targetDownloadPath + @"\" + callDetails.Recordingfile.Replace(".WAV", ".wav").Replace("*", "").ToString());

                        ucMediaPlayer.Visibility = Visibility.Visible;
                        // Shows the player and passes it the full local path of the downloaded
                        // file.
                        ucMediaPlayer.btnMediaItems_Clicked(targetDownloadPath + @"\" + callDetails.Recordingfile.Replace(".WAV", ".wav").Replace("*", "").ToString()); ;

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);

                }

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads selections from DGnoAnswer only, whichever tab is active. Rows with an empty
        /// recording file name are skipped, and the Record window is opened even when the list ends
        /// up empty.
        /// </summary>
        private void DownlodelectesRecord_click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<CallDetails> calls = new List<CallDetails>();
                CallDetails row;

                foreach (var item in DGnoAnswer.SelectedItems)
                {
                    row = item as CallDetails;
                    if (row.Recordingfile != "")
                        calls.Add(row);
                }

                Record record = new Record(null, calls);
                record.Show();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

        }

        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Builds the dialer with the row's number and calls its click handler directly instead of
        /// showing it.
        /// </summary>
        private void call(object sender, RoutedEventArgs e)
        {
            try
            {
                if (callDetails != null)
                {
                    ExtensionDialer.MainWindow dialer = new ExtensionDialer.MainWindow(callDetails.Number);
                    dialer.bt_Click(sender, e);
                }

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }

        }


        /// <summary>
        /// Places the SMS control in row 4 of the page switcher's grid and then closes this window.
        /// </summary>
        private void SendSms(object sender, RoutedEventArgs e)
        {
            try
            {
                if (callDetails != null)
                {
                    SendSms sendSms = new SendSms(callDetails.Number);
                    Grid.SetRow(sendSms, 4);
                    Page.myGrid.Children.Add(sendSms);
                    this.Close();
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// For each day in the inclusive range that is missing from usedDateForCalender, calls
        /// updateCallsForCalender. With a range of days 1 to 3 where day 2 is already cached, days
        /// 1 and 3 are loaded.
        /// </summary>
        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!firstTime)
                {

                    if (fromDate.SelectedDate.HasValue & TilDate.SelectedDate.HasValue)
                    {


                        // After the first pass the step uses date.Date, which drops the time of
                        // day taken from the picker.
                        for (DateTime date = fromDate.SelectedDate.Value; date.Date <= TilDate.SelectedDate.Value.Date; date = date.Date.AddDays(1))
                        {

                            if (Global.usedDateForCalender.Where(x => x.Date == date.Date).Count() < 1)
                            {
                                // The splash screen is created only when the first missing day is
                                // found, so a fully cached range shows none.
                                if (Global.splesh == null)
                                {
                                    Global.splesh = new @global.SplashScreen();
                                    Global.splesh.Show();
                                }

                                Global.updateCallsForCalender(date);
                            }

                        }

                        if (Global.splesh != null)
                        {
                            Global.splesh.Close();
                            Global.splesh = null;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Closes the splash on failure too, so it does not stay open after the error
                // message.
                if (Global.splesh != null)
                {
                    Global.splesh.Close();
                    Global.splesh = null;
                }

                MessageBox.Show(ex.Message);
            }
            // Runs whether loading was skipped, succeeded or failed, so the grid always re-filters
            // against the new dates.
            DataGridCollection.Filter = Filter;
        }


        /// <summary>
        /// Set in the constructor to the folder that holds the executing assembly.
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// Closes any splash screen still open from earlier loading once this window has appeared.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Global.splesh != null)
            {
                Global.splesh.Close();
                Global.splesh = null;
            }
        }
    }
}
