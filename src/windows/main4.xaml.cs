/*
 * Serves as the connection and settings panel. The constructor lays out its buttons according to
 * firstTime. The connect button or the Enter key saves the typed address and checks it on a worker
 * thread before reloading data. CheckSetup is the shared gate: it saves a new address, checks
 * access and creates tables when the address changed, and rolls back to the previous address on
 * failure. The users, global and billing buttons run the same check synchronously before opening
 * their windows. Navigation swaps controls placed in row 4 of the hosting window's root Grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.ServiceModel;
using System.Threading;
using @global;
using Windows.windows;
using WpfApplication3.@global;


namespace Windows.windows
{
    /// <summary>
    /// Interaction logic for main4.xaml
    /// </summary>
    public partial class main4 : UserControl
    {
        /// <summary>
        /// Set by the caller. When true, the settings buttons are hidden and a successful connect
        /// moves on to Login. When false, the setting buttons are given rows.
        /// </summary>
        bool firstTime;
        public main4(bool firstTime)
        {
            InitializeComponent();
            
            // Focus is queued at Input priority rather than set here, so it is applied after
            // construction has finished.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TBManualIP.Focus();
                Keyboard.Focus(TBManualIP);
            }), System.Windows.Threading.DispatcherPriority.Input);
            this.firstTime = firstTime;
            SetBTNs();
         
        }

        /// <summary>
        /// Any exception from opening the reports window or the splash screen kept in Global.splesh
        /// is shown in a message box.
        /// </summary>
        private void CentralizedReports_click(object sender, RoutedEventArgs e)
        {
            try
            {
                CentralizedReports r = new CentralizedReports(null);
                r.Show();

                Global.splesh = new @global.SplashScreen();
                Global.splesh.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Appends rows to Gmain and places controls with a running index. With firstTime false,
        /// the four setting buttons take rows 0 to 3 at equal star height, the address panel takes
        /// row 4 at 150 px and BHome takes row 5 at 50 px. With firstTime true, the address panel
        /// goes to row 0 and BHome to row 1.
        /// </summary>
        public void SetBTNs()
        {
            try
            {
                String exePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                int index = 0;

                if (!firstTime)
                {
                    RowDefinition r3 = new RowDefinition();
                    r3.Height = new GridLength(1, GridUnitType.Star);
                    Gmain.RowDefinitions.Add(r3);
                    bGlobal.Visibility = Visibility.Visible;
                    Grid.SetRow(bGlobal, index);
                    index++;

                    RowDefinition r4 = new RowDefinition();
                    r3.Height = new GridLength(1, GridUnitType.Star);
                    Gmain.RowDefinitions.Add(r4);
                    bUsers.Visibility = Visibility.Visible;
                    Grid.SetRow(bUsers, index);
                    index++;

                    RowDefinition r5 = new RowDefinition();
                    r5.Height = new GridLength(1, GridUnitType.Star);
                    Gmain.RowDefinitions.Add(r5);
                    Grid.SetRow(bBilings, index);
                    index++;

                    RowDefinition r6 = new RowDefinition();
                    r6.Height = new GridLength(1, GridUnitType.Star);
                    Gmain.RowDefinitions.Add(r6);
                    Grid.SetRow(bPors, index);
                    index++;
                }
                else
                {
                    // These buttons are hidden and get no rows of their own in first-time mode.
                    bPors.Visibility = Visibility.Hidden;
                    bBilings.Visibility = Visibility.Hidden;
                    bUsers.Visibility = Visibility.Hidden;
                    bGlobal.Visibility = Visibility.Hidden;
                }

                RowDefinition r2 = new RowDefinition();
                r2.Height = new GridLength(150, GridUnitType.Pixel);
                Gmain.RowDefinitions.Add(r2);
                Grid.SetRow(ip, index);
                index++;

                RowDefinition r1 = new RowDefinition();
                r1.Height = new GridLength(50, GridUnitType.Pixel);
                Gmain.RowDefinitions.Add(r1);

                // The home image is read from Items\home1.jpg beside the running assembly. If
                // loading it throws, the message box reports the error and TBManualIP is not
                // filled from the saved setup.
                Image image = new Image();
                BitmapImage logo = new BitmapImage(new Uri(exePath + @"\Items\home1.jpg"));
                image.Source = logo;
                Home.Source = image.Source;
                Grid.SetRow(BHome, index);

                TBManualIP.Text = Global.setupDetails.Ip;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns true once data has been reloaded; the synchronous callers use false to show
        /// ErrorIp. It can also run on a worker thread because its UI changes go through
        /// Dispatcher.Invoke.
        /// </summary>
        private bool CheckSetup(bool firstTime, string ip)
        {
            try
            {
                curentIp = Global.setupDetails.Ip;
                // Unchanged text with firstTime false skips saving and reconnecting and goes
                // straight to Global.getData. firstTime true forces the full path even for the
                // same address.
                if (ip != Global.setupDetails.Ip || firstTime)
                {
                    Global.setupDetails.Ip = ip;
                    Global.df.UpdatesSetupDitales(Global.setupDetails);
                    // An empty address is still saved, but no access check or table creation is
                    // attempted for it.
                    if (Global.setupDetails.Ip != "")
                    {
                        // The message thrown here is what the catch block shows to the user.
                        if (!Global.makeRootNotLocalHost())
                            throw new Exception("אין גישה למרכזיה בכתובת זו");

                        Global.createTables("asterisk");
                        Global.df.createTimeClock();
                        Global.createTables("timeclock");
                    }
                }
                Global.getData();

                this.Dispatcher.Invoke(() =>
                {
                    IsEnabled = true;
                    RoundProgress.Visibility = Visibility.Collapsed;
                    ButtonConnect.Visibility = Visibility.Visible;
                    // bUsers is made Visible only when SetBTNs ran with firstTime false. So in
                    // first-time mode, a successful connect goes on to the Login screen.
                    if (bUsers.Visibility != Visibility.Visible)
                        Button_Click_1(BHome, new RoutedEventArgs());
                });
                return true;
            }
            catch (Exception ex)
            {
                // Restores and saves the address held in curentIp, the one this call began with.
                Global.setupDetails.Ip = curentIp;
                Global.df.UpdatesSetupDitales(Global.setupDetails);

                this.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(ex.Message);
                    IsEnabled = true;
                    RoundProgress.Visibility = Visibility.Collapsed;
                    ButtonConnect.Visibility = Visibility.Visible;
                });
                return false;
            }
        }

        /// <summary>
        /// Runs the check on the UI thread with the current text and opens the users window only
        /// when it succeeds.
        /// </summary>
        private void Users_click(object sender, RoutedEventArgs e)
        {
            if (CheckSetup(false, TBManualIP.Text))
            {
                SettingsUsers SUsers = new SettingsUsers();
                SUsers.Show();
            }
            else ErrorIp.Visibility = Visibility.Visible;
        }

         public String curentIp { get; set; }

         /// <summary>
         /// On success, removes the first child in row 4 of the root Grid and re-adds this panel if
         /// it was gone, then opens Setings with a reference to this panel.
         /// </summary>
         private void Global_Click(object sender, RoutedEventArgs e)
         {
             if (CheckSetup(false, TBManualIP.Text))
             {
                 Window Wmain = Window.GetWindow(this);
                 Grid mainGrid = Wmain.Content as Grid;
                 foreach (UIElement uie in mainGrid.Children)
                 {
                     if (Grid.GetRow(uie) == 4)
                     {
                         mainGrid.Children.Remove(uie);
                         // The loop stops right after Remove because the Children collection
                         // cannot be enumerated further once it has changed.
                         break;
                     }
                 }
                 if (!mainGrid.Children.Contains(this))
                     mainGrid.Children.Add(this);

                 Setings SetingsForm = new Setings(this);
                 SetingsForm.Show();
             }
             else ErrorIp.Visibility = Visibility.Visible;
         }
    
        /// <summary>
        /// Swaps this panel for a new Login control in row 4, the row the other navigation handlers
        /// look up.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
         {
             Window Wmain = Window.GetWindow(this);
             Grid mainGrid = Wmain.Content as Grid;
             mainGrid.Children.Remove(this);
             Login l = new Login();
             Grid.SetRow(l, 4);
             mainGrid.Children.Add(l);
         }

        private void Biling_click(object sender, RoutedEventArgs e)
        {
            if (CheckSetup(false, TBManualIP.Text))
            {
                SetingsBilings SetingsBilings = new SetingsBilings();
                SetingsBilings.Show();
            }
            else ErrorIp.Visibility = Visibility.Visible;
        }
 
        /// <summary>
        /// Before reconnecting, drops the CDR table in db.mdb under the user's application data
        /// folder and clears and releases the cached report collections.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DatabaseFunctions df = new DatabaseFunctions(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\QuadetroDialFiles\db.mdb");
            df.DropCdrTable(false);
            if (Global.response != null)
            {
                Global.response.Clear();
                Global.response = null;
            }
            if (Global.usedDateForResponce != null)
            {
                Global.usedDateForResponce.Clear();
                Global.usedDateForResponce = null;
            }

            // The panel stays disabled with the progress ring shown until CheckSetup re-enables
            // it, whether the check succeeds or fails.
            IsEnabled = false;
            RoundProgress.Visibility = Visibility.Visible;
            ButtonConnect.Visibility = Visibility.Collapsed;
            // The text is read here on the UI thread because the worker thread cannot access the
            // TextBox.
            string ip = TBManualIP.Text;
            new Thread(() =>
            {
                CheckSetup(true, ip);
            }).Start();

        }

        /// <summary>
        /// Adds a new SetingsScruty in row 4 without removing this panel or any child already in
        /// that row.
        /// </summary>
        private void ports_click(object sender, RoutedEventArgs e)
        {
            Window Wmain = Window.GetWindow(this);
            Grid mainGrid = Wmain.Content as Grid;
            SetingsScruty SetingsScruty = new SetingsScruty(false);
            Grid.SetRow(SetingsScruty, 4);
            mainGrid.Children.Add(SetingsScruty);
        }

        private void TBManualIP_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the address box acts as a press of the connect button.
            if (e.Key == Key.Return)
                Button_Click(ButtonConnect, new RoutedEventArgs());
        }
    }
}
