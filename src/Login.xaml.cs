/*
 * Login screen that checks a username and password against the privilege list held in Global. On
 * success it loads the application data and swaps itself for the Main view inside the hosting
 * PageSwitcher. Each trigger (the button, Enter, or checkIfLogin when "remember me" was saved)
 * copies the field values on the UI thread and runs login on a new thread. login marshals every UI
 * change back through Dispatcher.Invoke. While a login runs, the connect button stays disabled,
 * and it is enabled again on any failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfApplication3;
using @global;

namespace Windows
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : UserControl
    {
        public Login()
        {
            try
            {
                var curDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                InitializeComponent();
                Global.getAllPrivilege();
                Global.getCurrentPrivilege();
                this.DataContext = Global.currentPrivilege;
                Home.Source = new BitmapImage(new Uri(curDir + "\\Items\\setting1.jpg"));

                // Focus is deferred to Input priority so it is set after the control has been laid
                // out.
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate()
                {
                    usr.Focus();
                    Keyboard.Focus(usr);
                }));
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

        }
        /// <summary>
        /// Auto-login: runs only when the stored privilege has Select set, filling in the saved
        /// credentials and starting the same background login as the button.
        /// </summary>
        public void checkIfLogin()
        {
            try
            {
                Global.getCurrentPrivilege();
                if (Global.currentPrivilege.Select)
                {
                    usr.Text = Global.currentPrivilege.User;
                    pass.Password = Global.currentPrivilege.Pass;
                    rememberMe.IsChecked = true;
                    RoundProgress.Visibility = Visibility.Visible;
                    ButtonConnect.IsEnabled = false;
                    // Values are read into locals here because the background thread cannot touch
                    // the controls.
                    var password = pass.Password;
                    var username = usr.Text;
                    var _rememberMe = (bool)rememberMe.IsChecked;
                    new Thread(() => login(password, username, _rememberMe)).Start();
                }

            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RoundProgress.Visibility = Visibility.Visible;
                ButtonConnect.IsEnabled = false;
                var password = pass.Password;
                var username = usr.Text;
                var _rememberMe = (bool)rememberMe.IsChecked;
                new Thread(() => login(password, username, _rememberMe)).Start();
                
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }
        /// <summary>
        /// Runs on a worker thread. The password is compared exactly and the username ignoring
        /// case. With no matching pair, Error is shown when no user has that name at all, and
        /// ErrorPas when the user exists but the password differs.
        /// </summary>
        void login(string password, string username, bool _rememberMe)
        {
            try
            {
                Global.getAllPrivilege();
                if (Global.privileges.Where(x => x.Pass.Equals(password) && x.User.ToLower().Equals(username.ToLower()))
                    .Count() >= 1)
                {
                    // The stored current privilege is rewritten only when the user, password or
                    // remember-me flag differs from what is saved.
                    if (Global.currentPrivilege.User != username || Global.currentPrivilege.Pass != password || Global.currentPrivilege.Select!=_rememberMe || Global.currentPrivilege == null)
                    {
                        Global.df.updateCurrentPrivilege(username, password, _rememberMe);
                        Global.currentPrivilege = Privilege.ConvertFromTblToCurentPrivlage(Global.df.GetCurrentPrivilege());
                        
                    }
                    Global.getData();
                    Global.currentPrivilege = Privilege.ConvertFromTblToCurentPrivlage(Global.df.GetCurrentPrivilege());
                    Global.distributingReports = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports());
                    Global.controlExtensions = ControlExtensions.ConvertFromTblControlExtensions(Global.df.GetControlExtensions());
                    // Invoke blocks this thread until the UI work is done. An exception thrown
                    // inside it, such as from the AMI login, comes back here and reaches the catch
                    // below.
                    this.Dispatcher.Invoke(() =>
                    {
                        var door = Window.GetWindow(this) as PageSwitcher;
                        var x = new Main();
                        // Main takes row 4 of the PageSwitcher grid, the row this control
                        // occupied.
                        Grid.SetRow(x, 4);
                        door.myGrid.Children.Add(x);
                        door.myGrid.Children.Remove(this);
                        door.user.DataContext = Global.currentPrivilege;
                        door.viewLive.Visibility = Visibility.Visible;
                        door.queue_status1.Visibility = Visibility.Visible;
                        door.SendReportTimer();
                        // Contains is a substring test on the administrator string, so a user name
                        // appearing anywhere in it qualifies, as does the fixed marker value.
                        if (Global.campnyDitalesGlobal.UserAdministrator.Contains(Global.currentPrivilege.User) | Global.campnyDitalesGlobal.UserAdministrator == "כל המשתמשים")
                            door.get_stert_of_day_timer();
                        door.SendControl();
                        // Opens an AMI connection with the configured IP, port, user and password,
                        // and subscribes to channel state changes only after Login succeeds.
                        door.manager = new Asterisk.NET.Manager.ManagerConnection(Global.setupDetails.Ip, int.Parse(Global.curentPorts.Ami), Global.curentUsers.Ami, Global.curentPaswords.Ami);
                        door.manager.Login();
                        door.manager.NewState += new Asterisk.NET.Manager.NewStateEventHandler(door.manager_NewState);
                    });
                    // The phone book loads after the view has already switched.
                    Global.PhoneBook = WpfApplication3.@global.PhoneRecord.ConvertFromTblToPhoneRecord(Global.df.GetPhoneBook());
                }
                else if (Global.privileges.Where(x => x.User.ToLower().Equals(username.ToLower())).Count() == 0)
                    this.Dispatcher.Invoke(() =>
                    {
                        Error.Visibility = Visibility.Visible;
                        ErrorPas.Visibility = Visibility.Hidden;
                        RoundProgress.Visibility = Visibility.Collapsed;
                        ButtonConnect.IsEnabled = true;
                    });
                else
                    this.Dispatcher.Invoke(() =>
                    {
                        ErrorPas.Visibility = Visibility.Visible;
                        Error.Visibility = Visibility.Hidden;
                        RoundProgress.Visibility = Visibility.Collapsed;
                        ButtonConnect.IsEnabled = true;
                    });
            }
            catch (Exception x)
            {
                this.Dispatcher.Invoke(() =>
                {
                    System.Windows.MessageBox.Show(x.Message);
                    ErrorPas.Visibility = Visibility.Visible;
                    Error.Visibility = Visibility.Hidden;
                    RoundProgress.Visibility = Visibility.Collapsed;
                    ButtonConnect.IsEnabled = true;
                });

            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // The disabled button doubles as the in-progress flag, so pressing Enter again
                    // does not start a second login.
                    if (ButtonConnect.IsEnabled)
                    {
                        RoundProgress.Visibility = Visibility.Visible;
                        ButtonConnect.IsEnabled = false;
                        
                        var Password = pass.Password;
                        var username = usr.Text;
                        var _rememberMe = (bool)rememberMe.IsChecked;
                        new Thread(() => login(Password, username, _rememberMe)).Start();
                    }
                }
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }

        /// <summary>
        /// Replaces this control with the settings screen in row 4, added through myGrid and
        /// removed from the window's content grid.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var door = Window.GetWindow(this) as PageSwitcher;
                var x = door.Content as Grid;
                var win = new SetingsScruty(true);
                Grid.SetRow(win, 4);
                door.myGrid.Children.Add(win);
                x.Children.Remove(this);
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }

    }
}
