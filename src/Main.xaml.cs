/*
 * Builds the main menu. SetBTNs reads the current privilege from the shared Global state and lays
 * out only the permitted buttons in the Gmain grid, one equal-height row each. Each click handler
 * then either opens a separate window or creates a page control and adds it to row 4 of the host
 * PageSwitcher's myGrid. The constructor has to run InitializeComponent before SetBTNs, because
 * the layout code reads and moves the named buttons. The door button sends one HTTPS request to
 * the phone system on a background task, so the UI thread does not wait on the network.
 */
using ClosedXML.Excel;
using ExtensionDialer;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using global;
using Image = System.Drawing.Image;

namespace Windows
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : UserControl
    {
        /// <summary>
        /// Folder of the running assembly, set once in the constructor.
        /// </summary>
        private string path;
        private bool closeAbsult;
        DispatcherTimer sendReportTimer;
        public Main()
        {
           
            try
            {
                // Creates the named XAML elements; SetBTNs reads and moves them, so it has to run
                // after this call.
                this.InitializeComponent();
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                SetBTNs();
                // Bindings in this control resolve against the shared setup details; the watch
                // button gets its own binding source at the end of SetBTNs.
                this.DataContext = Global.setupDetails;
               
            }
            catch (Exception ex)
            {
                // Shows the message and swallows the exception, so the control is still created
                // even if initialization stops partway.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the menu grid from Global.currentPrivilege.Visual_Page. All eleven buttons
        /// follow the same pattern, in a fixed order. If Visual_Page contains the button's page
        /// name, or equals the special value that enables every button, a star-height row is
        /// appended and the button is placed in it; otherwise the button is hidden. Example: a
        /// Visual_Page holding the sms name and the name checked for bTB gives two rows, with bs at
        /// row 0 and bTB at row 1, each half the height.
        /// </summary>
        public void SetBTNs()
        {
            try
            {
                // Only sets the alternate label when a watch is active; otherwise the label from
                // the XAML stays. A null Global.currentPrivilege throws here, before the grid is
                // touched.
                if (Global.currentPrivilege.IfThereIsWhatch == true)
                {
                    this.bwatch.Content = "בטל עקיבה";

                }
                // Clearing first keeps repeated calls from stacking rows. row counts the buttons
                // placed so far, so it is always the index of the next free row.
                Gmain.RowDefinitions.Clear();
                int row = 0;
                // A null Visual_Page hides the button, and the same null check is repeated before
                // each button below.
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    // Contains matches substrings, so Visual_Page can list several page names in
                    // one string.
                    if (Global.currentPrivilege.Visual_Page.Contains("טלפון") ||
                        Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);
                        bt.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bt, row);
                        row++;
                    }
                    else
                        bt.Visibility = Visibility.Hidden;
                }
                else
                    bt.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("sms") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);
                        bs.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bs, row);
                        row++;
                    }
                    else
                        bs.Visibility = Visibility.Hidden;
                }
                else
                    bs.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("ספר טלפונים") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);
                        bTB.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bTB, row);
                        row++;
                    }
                    else
                        bTB.Visibility = Visibility.Hidden;
                }
                else
                    bTB.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("עקוב אחרי") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        bwatch.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bwatch, row);
                        row++;
                    }
                    else
                        bwatch.Visibility = Visibility.Hidden;
                }
                else
                    bwatch.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("פתיחת דלת") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        bopen.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bopen, row);
                        row++;
                    }
                    else
                        bopen.Visibility = Visibility.Hidden;

                }
                else
                    bopen.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {

                    if (Global.currentPrivilege.Visual_Page.Contains("יומן שיחות") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);
                        
                        bCalender.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bCalender, row);
                        row++;
                    }
                    else
                        bCalender.Visibility = Visibility.Hidden;

                }
                else
                    bCalender.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {

                    // Either of the two report names enables the reports button.
                    if (Global.currentPrivilege.Visual_Page.Contains("דוחות") ||
                    Global.currentPrivilege.Visual_Page.Contains("דוחות ריכוזיים") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        breports.Visibility = Visibility.Visible;
                        Grid.SetRow(this.breports, row);
                        row++;
                    }
                    else
                        breports.Visibility = Visibility.Hidden;

                }
                else
                    breports.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("אשראי שלוחות") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        bBilings.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bBilings, row);
                        row++;
                    }
                    else
                        bBilings.Visibility = Visibility.Hidden;

                }
                else
                    bBilings.Visibility = Visibility.Hidden;
                if (Global.currentPrivilege.Visual_Page != null)
                {

                    if (Global.currentPrivilege.Visual_Page.Contains("חסימת מספרים") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        bBlockingNumbers.Visibility = Visibility.Visible;
                        Grid.SetRow(this.bBlockingNumbers, row);
                        row++;
                    }
                    else
                        bBlockingNumbers.Visibility = Visibility.Hidden;
                }
                else
                    bBlockingNumbers.Visibility = Visibility.Hidden;

                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("בקרת תורים") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        ControlExtensions.Visibility = Visibility.Visible;
                        Grid.SetRow(this.ControlExtensions, row);
                        row++;
                    }
                    else
                        ControlExtensions.Visibility = Visibility.Hidden;
                }
                else
                    ControlExtensions.Visibility = Visibility.Hidden;

                if (Global.currentPrivilege.Visual_Page != null)
                {
                    if (Global.currentPrivilege.Visual_Page.Contains("שעון נוכחות") ||
                    Global.currentPrivilege.Visual_Page == "הכל")
                    {
                        RowDefinition rowDefinition1 = new RowDefinition();
                        rowDefinition1.Height = new GridLength(1, GridUnitType.Star);
                        this.Gmain.RowDefinitions.Add(rowDefinition1);

                        TimeClock.Visibility = Visibility.Visible;
                        Grid.SetRow(this.TimeClock, row);
                        row++;
                    }
                    else
                        TimeClock.Visibility = Visibility.Hidden;
                }
                else
                    TimeClock.Visibility = Visibility.Hidden;
                // Gives the watch button the privilege as its binding source, overriding the
                // DataContext it would inherit from this control.
                bwatch.DataContext = Global.currentPrivilege;
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the buttons after the failing step keep
                // their XAML visibility and row.
                MessageBox.Show(ex.Message);
            }

        }
        private void Telepfhon_Click(object sender, RoutedEventArgs e)
        {


            try
            {
                // The host window is expected to be a PageSwitcher. With any other window this is
                // null, and the Add below throws into the catch.
                PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;

                MainWindow mainWindow;
                if (Global.setupDetails != null)
                {
                    mainWindow = new MainWindow("");

                }
                else
                {
                    mainWindow = new MainWindow("");
                }
                // All pages that this control adds to the host grid go into row 4.
                Grid.SetRow(mainWindow, 4);
                pageSwitcher.myGrid.Children.Add(mainWindow);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        private void Sms_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an exactly empty UsrSms blocks the page with a message. A null value is not
                // equal to the empty string, so it passes.
                if (Global.currentPrivilege.UsrSms == "" | Global.currentPrivilege.UsrSms == "")
                {
                    MessageBox.Show("יש לרכוש חבילת הודעות מהספק נא צרו קשר עם המשרד 030000000 חברת דוגמה");
                    return;
                }
                PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
                SendSms sendSms;
                if (Global.setupDetails != null)
                {
                    sendSms = new SendSms("");
                }
                else
                {
                    sendSms = new SendSms("");
                }
                Grid.SetRow(sendSms, 4);
                pageSwitcher.myGrid.Children.Add(sendSms);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


        }
        private void telephonBoockOfice_Click(object sender, RoutedEventArgs e)
        {
            try
            {


                // Opens a separate window and hands it the host PageSwitcher, which is null if the
                // host is another window type.
                TelePhonBoock telephonBook = new TelePhonBoock(Window.GetWindow(this) as PageSwitcher);
                telephonBook.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void TelphonBockHotLoock_Click(object sender, RoutedEventArgs e)
        {
        }

        private void setings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
                // The settings page is built with true as its only argument and is placed in row 4
                // like the other pages.
                SetingsScruty setingsScruty = new SetingsScruty(true);
                Grid.SetRow(setingsScruty, 4);
                pageSwitcher.myGrid.Children.Add(setingsScruty);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void WhatchafterMe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
                MainWindow mainWindow = new MainWindow("", Global.campnyDitalesGlobal.WhachAfterMe);
                // With no active watch, the watch page opens only when setup details exist and
                // WhachAfterMe is neither null nor empty; otherwise a message is shown.
                if (Global.currentPrivilege.IfThereIsWhatch == false)
                {
                    if (Global.setupDetails != null)
                    {
                        if (Global.campnyDitalesGlobal.WhachAfterMe != null & Global.campnyDitalesGlobal.WhachAfterMe != "")
                        {
                            mainWindow = new MainWindow("", Global.campnyDitalesGlobal.WhachAfterMe);
                            // Saves the current setup details through Global.df before the watch
                            // page is added to the grid.
                            Global.df.UpdatesSetupDitales(Global.setupDetails);
                            Grid.SetRow(mainWindow, 4);
                            pageSwitcher.myGrid.Children.Add(mainWindow);
                        }
                        else
                            MessageBox.Show("לא הוגדרה קידומת לעקיבה");

                    }
                    else
                        MessageBox.Show("לא הוגדרה קידומת לעקיבה");

                }
                else
                {
                    // With a watch active, a page is built with the fixed dial string and its
                    // bt_Click is called directly. The page is never added to the grid, so the
                    // action runs without the page being shown.
                    mainWindow = new MainWindow("", "*72");
                    mainWindow.bt_Click(sender, new RoutedEventArgs());

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }





        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        private void OpenDoor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Either value being exactly empty blocks the request, and the single | evaluates
                // both sides. Null values pass this check, and string.Format writes them into the
                // URL as empty text.
                if (Global.campnyDitalesGlobal.NumExtOpenDoor == "" | Global.campnyDitalesGlobal.NumOpenDoor == "")
                {
                    MessageBox.Show("לא הוגדרו הגדרות לפתיחת דלת");
                    return;
                }

                // Runs the HTTP call on a thread-pool task so the click returns at once. Errors
                // inside RingURL are caught there, not by this catch.
                new Task(() => RingURL()).Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sets the process-wide certificate callback before each request, so it also covers other
        /// HTTPS requests made through ServicePointManager in this process. A certificate passes
        /// when it has no policy errors, or when the request's Authority equals
        /// Global.setupDetails.Ip, ignoring case. Authority includes any non-default port, so Ip
        /// has to carry that port to match.
        /// </summary>
        private void RingURL()
        {
            try
            {
                // Only requests to the phone system's own address take its certificate as it is.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain,
                                                                            sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None
                    || string.Equals((sender as HttpWebRequest)?.RequestUri.Authority, Global.setupDetails.Ip, StringComparison.OrdinalIgnoreCase);
                string url = string.Format(@"https://{0}/call_door.php?exten={1}&key={2}", Global.setupDetails.Ip, Global.campnyDitalesGlobal.NumExtOpenDoor, Global.campnyDitalesGlobal.NumOpenDoor);

                using (WebClient client = new WebClient())
                {
                    // The response body is discarded; only a failed request shows up, through the
                    // catch.
                    client.DownloadString(url);
                }
            }
            catch (Exception ex)
            {
                // This runs on the task's thread, so the message box is raised from a non-UI
                // thread.
                MessageBox.Show(ex.Message);
            }
        }
        private void Reports_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // The splash stays up while the reports window is constructed and shown, then it
                // is closed and cleared from Global.splesh once Show returns.
                Global.splesh = new @global.SplashScreen();
                Global.splesh.Show();
                reports crate = new reports(Window.GetWindow(this) as PageSwitcher);
                crate.Show();
                Global.splesh.Close();
                Global.splesh = null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void doch_Click(object sender, RoutedEventArgs e)
        {


            try
            {


                PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
                // Opens the second menu as a page in row 4. Main2 has its own handler that removes
                // it from the window's root Grid.
                Main2 crate = new Main2();
                Grid.SetRow(crate, 4);
                pageSwitcher.myGrid.Children.Add(crate);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        private void bil_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window receives the shared setup details and this control.
                yeshivaManger yeshiva = new yeshivaManger(Global.setupDetails, this);
                yeshiva.Show();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CentralizedReports_click(object sender, RoutedEventArgs e)
        {

            try
            {


                // Here the splash is opened after the report window and left open in
                // Global.splesh; this method does not close it.
                CentralizedReports CentralizedReport = new CentralizedReports(null);
                CentralizedReport.Show();
                Global.splesh = new @global.SplashScreen();
                Global.splesh.Show();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        private void ControlExtensions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Inside this method, the local variable shadows the button field of the same
                // name.
                WcontrolExtensions ControlExtensions = new WcontrolExtensions();
                ControlExtensions.Show();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void TimeClock_Click(object sender, RoutedEventArgs e)
        {
            // This handler and BlockingNumbers_Click have no try, so a host that is not a
            // PageSwitcher makes a NullReferenceException escape the click.
            PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
            Main3 main = new Main3(); 
            Grid.SetRow(main, 4);
            pageSwitcher.myGrid.Children.Add(main);
        }
        private void BlockingNumbers_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher pageSwitcher = Window.GetWindow(this) as PageSwitcher;
            windows. WfilteListxaml wfilteListxaml = new windows.WfilteListxaml();
            Grid.SetRow(wfilteListxaml, 4);
            pageSwitcher.myGrid.Children.Add(wfilteListxaml);
        }
    }
}
