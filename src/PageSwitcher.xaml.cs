/*
 * Hosts the main window of a desktop dialer that sits in a screen corner and swaps setup, login
 * and settings controls into grid row 4. On start it allows one instance per user session, checks
 * for an update on a worker thread, opens the shared connection and then installs a global F9 hook
 * that dials the selected text from the user's physical extension. Telephony events raise
 * incoming-call popups, and dispatcher timers send scheduled Excel reports, queue no-answer alerts
 * and monthly billing top-ups. The report and billing paths work on shared state in Global and
 * stamp each item's last send or top-up date, so that each period is handled once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Controls;
using Asterisk.NET.Manager;
using Asterisk.NET.Manager.Event;
using WpfApplication3;
using WPF_Media_Player;
using ExtensionDialer;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Resources;
using Microsoft.Win32;
using System.Windows.Input;using System.IO.Ports;
using global;
using Windows.windows;
using System.Threading;
using Timer = System.Timers.Timer;
using MessageBox = System.Windows.MessageBox;
using System.Media;
using static Windows.ServiceReference1.Service1Client;
using Windows.ServiceReference1;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Windows
{
  /// <summary>
  /// Interaction logic for PageSwitcher.xaml
  /// </summary>
  public partial class PageSwitcher : Window
  {

		/// <summary>
		/// Created by SetupKeyboardHooks, which the constructor calls only after the window is
		/// shown; Dispose releases it.
		/// </summary>
		private global.GlobalKeyboardHook _globalKeyboardHook;
		[DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("USER32.DLL")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
		/// <summary>
		/// The Login control currently in grid row 4; it is replaced whenever the user logs out.
		/// </summary>
		Login Winmain;
    System.Windows.Forms.MenuItem menuItem1;
    System.ComponentModel.IContainer components;
    System.Windows.Forms.ContextMenu contextMenu1;
    string path;
    /// <summary>
    /// Ticks every 0.2 s to match scheduled reports; created by SendReportTimer and stopped and set
    /// to null on logout.
    /// </summary>
    public DispatcherTimer sendReportTimer;
    /// <summary>
    /// Ticks every 0.5 s to check queue no-answer rules; created by SendControl and stopped and set
    /// to null on logout.
    /// </summary>
    public DispatcherTimer sendcontol;
    // The whole second last handled by each timer, so a second is never handled twice.
    long reportSecond;
    /// <summary>
    /// Unlike reportSecond, this holds a rounded count of seconds since DateTime.MinValue, so a
    /// time of 10.6 s counts as second 11.
    /// </summary>
    double controlSecond;
		public DispatcherTimer Add_biling_amount_Timer;

		public DispatcherTimer get_stert_of_day_Timer;

		/// <summary>
		/// Telephony manager connection; logged off on logout, and logged in again when an event
		/// handler sees a not-connected error.
		/// </summary>
		public ManagerConnection manager;
    /// <summary>
    /// Set only when this instance closes itself because another instance is already running in the
    /// same session.
    /// </summary>
    public bool closeAbsult = false;

		public void SetupKeyboardHooks()
		{
			// The hook reports key events from all applications to OnKeyPressed, not only those
			// sent to this window.
			_globalKeyboardHook = new global.GlobalKeyboardHook();
			_globalKeyboardHook.KeyboardPressed += OnKeyPressed;
		}

		/// <summary>
		/// F9 copies the selected text of the active application and dials it from the physical extension
		/// </summary>
		private void OnKeyPressed(object sender, GlobalKeyboardHookEventArgs e)
		{
			try
			{
				// Only the key-down of F9 acts; the key-up and all other keys pass through
				// unchanged.
				if (e.KeyboardState == GlobalKeyboardHook.KeyboardState.KeyDown && e.KeyboardData.VirtualCode == (int)Keys.F9)
				{
					// The input language is switched to the first installed English one only for
					// the Ctrl+C copy and is restored right after it.
					InputLanguage currentLanguage = InputLanguage.CurrentInputLanguage;
					foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
					{
						if (language.Culture.EnglishName.ToLower().Contains("english"))
						{
							InputLanguage.CurrentInputLanguage = language;
							break;
						}
					}
					SendKeys.SendWait("^c");
					InputLanguage.CurrentInputLanguage = currentLanguage;

					// Without a physical extension there is no phone to ring, so the user gets a
					// message and nothing is dialed.
					if (Global.currentPrivilege.PhysicalExt == "" || Global.currentPrivilege.PhysicalExt == null)
					{
						MessageBox.Show("חסר הגדרה של שלוחה פיזית ");
					}
					else
					{
						ExtensionDialer.MainVM dialer = new ExtensionDialer.MainVM();
						// Whatever text the copy put on the clipboard is used as the number; an
						// empty clipboard dials nothing.
						dialer.ManualNumber = System.Windows.Clipboard.GetText();
						if (dialer.ManualNumber != null && dialer.ManualNumber.Length > 0)
						{
							ExtensionDialer.Properties.Settings.Default.AsteriskIP = Global.setupDetails.Ip;
							dialer.ManualRing("", Global.currentPrivilege.PhysicalExt);
							// The key is marked handled only when a call was placed; otherwise F9
							// still reaches the active application.
							e.Handled = true;
						}
					}
					// The clipboard is cleared in both branches, so the copied text does not stay
					// behind after the key press.
					System.Windows.Clipboard.Clear();
				}
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.Message);
			}
		}

		public void Dispose()
		{
			_globalKeyboardHook.Dispose();
		}

		/// <summary>
		/// Sent to the update check and to Global.setConnection as the running version.
		/// </summary>
		string version = "02.10.17";
		public PageSwitcher()
    {
      try
      {
          InitializeComponent();
					Process thisProc = Process.GetCurrentProcess();
          Title = "QuadetroDial";
          path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
          // Single-instance check: a process with this name in the same Windows session, other
          // than this one, means the app is already running.
          Process[] procs = Process.GetProcessesByName("DialQuadetro");
          foreach (var p in procs)
          {
              if ((p.Id != thisProc.Id) && (p.SessionId == thisProc.SessionId))
              {
                  // The running instance's main window is shown and brought to the foreground,
                  // then this window closes and construction stops.
                  ShowWindowAsync(p.MainWindowHandle, 9);
                  SetForegroundWindow(p.MainWindowHandle);
                closeAbsult = true;
                  Close();
                  return;
              }
          }

					Home.Source = new BitmapImage(new Uri(path + @"\Items\setting1.jpg", UriKind.Absolute));
					// The update check runs on a worker thread so the web call does not hold up
					// the window from appearing.
					new System.Threading.Thread(() =>
					{
						checkUpdate(version);
					}).Start();

					System.Windows.Controls.Image logo = new System.Windows.Controls.Image();
					logo.Source = new BitmapImage(new Uri(path + @"\Items\Logo1.jpg", UriKind.Absolute));
					this.ImageLogo.Source = logo.Source;

					System.Windows.Controls.Image Icon = new System.Windows.Controls.Image();
					Icon.Source = new BitmapImage(new Uri(path + @"\call.ico", UriKind.Absolute));
					this.Icon = Icon.Source;

					// Must run before the IP check below, since the branch reads
					// Global.setupDetails, which this call is expected to fill.
					Global.setConnection(version);

                    // An empty server IP means the app is not set up yet, so the setup control
                    // opens in row 4 instead of the login control.
                    if (Global.setupDetails.Ip == "")
                    {
                        Windows.windows.main4 mMain = new Windows.windows.main4(true);
                        Grid.SetRow(mMain, 4);
                        myGrid.Children.Add(mMain);
                    }
                    else
                    {
                         Winmain = new Login();
                        Grid.SetRow(Winmain, 4);
                        myGrid.Children.Add(Winmain);
                        Winmain.checkIfLogin();
                    }

                    Show();
                    // Hooked after Show, so F9 only starts dialing once the window has been
                    // constructed fully.
                    SetupKeyboardHooks();
        }
        catch (Exception exp)
        {
          MessageBox.Show(exp.Message);
        }
      }

    /// <summary>
    /// chack update for version
    /// </summary>
    /// <param name="version"></param>
    public void checkUpdate(string version)
    {
      try
      {
        using (Service1Client client = new Service1Client("BasicHttpBinding_IService1"))
        {
          // Any answer that differs from the running version counts as an update; the service's
          // reply decides, not a version comparison here.
          string newVersion = client.ComparisonBetweenVersions(version);
          if (newVersion != version)
						if (System.Windows.MessageBox.Show("קיימת גרסה מעודכנת יותר של תוכנה זו. האם להתקין אותה?", "עדכון גרסה", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, System.Windows.MessageBoxOptions.RtlReading) == MessageBoxResult.Yes)
            {
              // The download window is created through the application dispatcher because this
              // method runs on the worker thread started by the constructor.
              System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
              {
                DownloadProgressBar dow = new DownloadProgressBar(this);
                dow.Show();
              }));
             
            }
        }

      }
      catch (Exception exp)
      {

        // A failed check is reported to the user but does not stop the app from starting.
        MessageBox.Show(exp.Message, "בדיקת עדכון נכשלה");
      }
    }


    //------------pass manager

    public void manager_NewState(object sender, NewStateEvent e)
    {
      try
      {
        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
        {
          string connectedLineNum = "";
          string cid = "";
          // Missing attributes throw on lookup and are ignored, leaving the empty strings; if only
          // the name is missing, the number is kept.
          try { connectedLineNum = e.Attributes["connectedlinenum"]; cid = e.Attributes["connectedlinename"];  } catch { }
        
          // A popup appears only when the event's caller ID is the user's physical extension, the
          // connected line is some other non-empty number, and the channel state is ringing.
          if (connectedLineNum != null && connectedLineNum.Length > 0 && e.CallerIdNum != null && e.CallerIdNum.Equals(Global.currentPrivilege.PhysicalExt) & !connectedLineNum.Equals(Global.currentPrivilege.PhysicalExt) & e.ChannelStateDesc.ToLower().Equals("ringing"))
					{
						// The caller name is turned into Windows-1255 bytes and those bytes are
						// read back as UTF-8 before display.
						string name = Encoding.UTF8.GetString(Encoding.GetEncoding("Windows-1255").GetBytes(cid));
						// A name equal to the number means no name came with the call, so the
						// phone book is searched instead.
						if (name.Equals(connectedLineNum))
						{
							// Spaces and dashes are dropped from stored phones before comparing,
							// so a stored "03-123 4567" matches an incoming "031234567"; either
							// phone field may match and the first match wins.
							List<WpfApplication3.global.PhoneRecord> srcName = Global.PhoneBook.Where(x => x.Phone1.Replace(" ", "").Replace("-", "") == connectedLineNum | x.Phone2.Replace(" ", "").Replace("-", "") == connectedLineNum).ToList();
							if (srcName.Count() > 0)
								name = srcName.First().Firstname + " " + srcName.First().Lastname + " - " + connectedLineNum;
						}
						else name = name + " - " + connectedLineNum;
						InComingCall c = new InComingCall("שיחה מ: " + name, Global.currentPrivilege.TimeForInCamingCall);
					}
				}));

      }
      catch (Exception exp)
      {
        // A not-connected error triggers one silent login attempt; any other error is shown to the
        // user.
        if (exp.Message.Contains("action: not connected"))
        {
          try { manager.Login(); } catch (Exception) { }
        }
        else
          MessageBox.Show(exp.Message);
      }
    }

      /// <summary>
      /// Logs the user out: a new Login control takes the place of the first row-4 child, the user
      /// data is cleared, the live view is hidden, both timers are stopped and released, and the
      /// manager logs off. Both timers must already exist; if either is null the exception is shown
      /// as a message.
      /// </summary>
      private void Anable_Edit(object sender, RoutedEventArgs e)
    {
      try
      {
          Winmain = new Login();
          user.DataContext = Global.currentPrivilege;
          Grid.SetRow(Winmain, 4);
          foreach (UIElement loginpage in myGrid.Children)
          {
              if (Grid.GetRow(loginpage) == 4)
              {
                  myGrid.Children.Remove(loginpage);
                  // The loop breaks right after removing, which is why changing the children
                  // collection inside the foreach does not throw.
                  break;
              }
          }
          myGrid.Children.Add(Winmain);
          user.DataContext = new Privilege();
          viewLive.Visibility = System.Windows.Visibility.Hidden;
          sendcontol.Stop(); sendcontol = null; sendReportTimer.Stop(); sendReportTimer = null;
          manager.Logoff();

      }
      catch (Exception exp)
      {
        MessageBox.Show(exp.Message);
      }
    }



    private void Window_Loaded_1(object sender, RoutedEventArgs e)
    {
      try
      {
        {
					// With a Hebrew system UI the window sits 10 pixels from the left edge;
					// otherwise it is right-aligned, e.g. a 1920-wide working area and a 300-wide
					// window give Left = 1620.
					if (System.Globalization.CultureInfo.InstalledUICulture.Name == "he-IL")
					{
						this.Left = 10;
					}
					else
					{
						Left = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Width - Width;
					}
					// Top always aligns the window's bottom with the bottom of the working area of
					// the screen holding it.
					Top = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Height - Height;
				}
      }
      catch (Exception exp)
      {
        MessageBox.Show(exp.Message);
      }
    }

    private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
        System.Diagnostics.Process.Start("http://www.dialer-vendor.example/");
	}

	private void Hyperlink_Click1(object sender, RoutedEventArgs e)
	{
		try
		{
                // Opens the server's operator panel in Chrome at the setup IP; appending "" turns
                // a null extension or password into an empty string before escaping.
                System.Diagnostics.Process.Start("chrome", "\"https://" + Global.setupDetails.Ip + "/fop2/?exten=" + Uri.EscapeDataString(Global.currentPrivilege.Exten_fop2 + "") + "&pass=" + Uri.EscapeDataString(Global.currentPrivilege.Password_fop2 + "") + "\"");
		}
		catch (Exception exp)
		{
			System.Windows.MessageBox.Show(exp.Message);
		}

	}
	#region sendReportTimer

	/// <summary>
	/// Runs the billing top-up once at once and then every 24 hours counted from this call, not
	/// from midnight.
	/// </summary>
	public void get_stert_of_day_timer()
	{
		try
		{
			Add_biling_amount_Timer_tick(new { }, new EventArgs());

			get_stert_of_day_Timer = new DispatcherTimer();
			get_stert_of_day_Timer.Tick += Add_biling_amount_Timer_tick;
			get_stert_of_day_Timer.Interval = TimeSpan.FromDays(1);
			get_stert_of_day_Timer.Start();
		}
		catch (Exception exp)
		{
			System.Windows.MessageBox.Show(exp.Message);
		}
	}

	/// <summary>
	/// Tops up every selected billing item not yet stamped this month, then mails one alert listing
	/// the selected extensions that have less than one second of credit left.
	/// </summary>
	private void Add_biling_amount_Timer_tick(object sender, EventArgs e)
	{
		foreach (var item in Global.Bilings)
		{
			if (item.Select)
			{
				// An item stamped in the current month of the current year is skipped.
				if (item.Date != null && item.Date.Value.Month == DateTime.Now.Month && item.Date.Value.Year == DateTime.Now.Year)
					continue;
				addBilng(item);
			}

		}
		string body = "";
		foreach (var item in Global.Bilings)
		{
			if (item.Select & item.BilSec < 1)
			{
				// Extensions are joined with a trailing comma, e.g. "101,102,"; with none, no mail
				// is sent.
				body += item.Ext + ",";
			}
		}
		if (!string.IsNullOrEmpty(body))
		{
			Actions.sendEmail("שלוחות שנגמר להם האשראי", body, Global.campnyDitalesGlobal.LimitMailExceptionAlert);
		}

	}

	/// <summary>
	/// Adds credit seconds to one billing item: amount divided by the company's NumSecon, times 60,
	/// rounded. An amount of 10 with NumSecon 2 adds 300 seconds. The item's own amount is used
	/// when it rounds to a non-zero value; otherwise the company default applies, e.g. an item
	/// amount of 0.4 falls back to it.
	/// </summary>
	public void addBilng(bilingDitaales item)
	{
		if ((int)Math.Round(item.Limit_amount_add) != 0)
		{
			item.BilSec = item.BilSec + (int)Math.Round(item.Limit_amount_add / Global.campnyDitalesGlobal.NumSecon * 60f);
			// A history row is written only for a non-zero amount, so a zero company default adds
			// nothing and logs nothing.
			if ((int)Math.Round(item.Limit_amount_add) != 0)
			{
				ext_limit_history his = new ext_limit_history((int)Math.Round(item.Limit_amount_add / Global.campnyDitalesGlobal.NumSecon * 60f), Global.currentPrivilege.User, DateTime.Now, item.Name);
				Global.df.insertLimitHistory(his);
			}
		}
		else
		{
			item.BilSec = item.BilSec + (int)Math.Round(Global.campnyDitalesGlobal.Limit_amount_add / Global.campnyDitalesGlobal.NumSecon * 60f);
			if ((int)Math.Round(Global.campnyDitalesGlobal.Limit_amount_add) != 0)
			{
				ext_limit_history his = new ext_limit_history((int)Math.Round((Global.campnyDitalesGlobal.Limit_amount_add) / Global.campnyDitalesGlobal.NumSecon * 60), Global.currentPrivilege.User, DateTime.Now, item.Name);
				Global.df.insertLimitHistory(his);
			}
		}
		// The item is stamped and saved in both branches, which makes the monthly check in
		// Add_biling_amount_Timer_tick skip it until next month.
		item.Date = DateTime.Now;
		Global.df.EditBiling(item, DateTime.Now);
	}

	public void SendReportTimer()
    {
      try
      {
        sendReportTimer = new DispatcherTimer();
        sendReportTimer.Tick += new EventHandler(SendReportTimer_Tick);
        sendReportTimer.Interval = TimeSpan.FromSeconds(0.2);

        sendReportTimer.Start();
      }
      catch (Exception exp)
      {
        MessageBox.Show(exp.Message);
      }
    }


    public void SendControl()
    {
      try
      {
        sendcontol = new DispatcherTimer();
        sendcontol.Tick += new EventHandler(SendControl_Tick);
        sendcontol.Interval = TimeSpan.FromSeconds(0.5);

        sendcontol.Start();
      }
      catch (Exception exp)
      {
        MessageBox.Show(exp.Message);
      }
    }
    private void SendControl_Tick(object sender, EventArgs e)
		{
			try
			{
				System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
				{
					DateTime time = DateTime.Now;
					// Two half-second ticks can round to the same second; only the first is handled.
					double second = Math.Round(time.Subtract(DateTime.MinValue).TotalSeconds);
					if (second == controlSecond)
						return;
					controlSecond = second;
					// A rule fires when now is inside its FromTime–ToTime window and the rounded
					// seconds since DateTime.MinValue are a multiple of TimeSend. Because that
					// count starts at midnight, a one-hour TimeSend of 3600 fires at each full
					// hour.
					List<ControlExtensions> controls = Global.controlExtensions.Where(x => (x.FromTime.TimeOfDay <= time.TimeOfDay & x.ToTime.TimeOfDay >= time.TimeOfDay) & (Math.Round(time.Subtract(DateTime.MinValue).TotalSeconds) % Math.Round(x.TimeSend.TotalSeconds) == 0)).ToList();
					if (controls.Count() >= 1)
					{

						// Today's call records are reloaded before checking, so Global.response
						// holds today's calls.
						Global.GetAllResponceForToday();
						foreach (var item in controls)
						{
							List<WpfApplication3.global.ResponseTimeDetails> respons = Global.response.Where(x => x.Que.Name == (item).Que.Name).ToList();
							// Alerts when the queue had at least one call today within the last
							// TimeSend seconds and inside the rule's hours, and none of those
							// calls carries the answered marker.
							if ((respons.Where(x => x.Que.Name == item.Que.Name).Where(x => x.Date.Date == time.Date).Where(x => x.Date > time.AddSeconds(-1* (item.TimeSend.TotalSeconds)) & x.Date < time).Where(x => x.Answer == "נענתה").Where(x => x.Date.TimeOfDay >= item.FromTime.TimeOfDay & x.Date.TimeOfDay <= item.ToTime.TimeOfDay).Count() == 0) & respons.Where(x => x.Que.Name == item.Que.Name).Where(x => x.Date.Date == time.Date).Where(x => x.Date > time.AddSeconds(-1 * (item.TimeSend.TotalSeconds)) & x.Date < time).Where(x => x.Date.TimeOfDay >= item.FromTime.TimeOfDay & x.Date.TimeOfDay <= item.ToTime.TimeOfDay).Count() > 0)
							{
								// SMS and mail are each optional and sent independently, depending
								// on which contact the rule has.
								if (!string.IsNullOrEmpty(item.Phon))
								{
									SendSms send = new SendSms(item.Phon);
									send.SendSMS( item.Phon, ":לא היה מענה בתור" + item.Que.Name + " " + item.TimeSend + " שעות האחרונות", Global.currentPrivilege.UsrSms, Global.currentPrivilege.PassSms, false);
								}
								if (!string.IsNullOrEmpty(item.Mail))
								{
									Actions.sendEmail(":לא היה מענה בתור" + item.Que.Name + " " + item.TimeSend + " שעות האחרונות", "", item.Mail);
								}
							}
						}
					}
				}));
			}
			catch (Exception exp)
			{
				MessageBox.Show(exp.Message);
			}
		}
    private void SendReportTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // Reports match to the exact second, and the timer ticks every 0.2 s so that no second is
        // missed. Each second is handled once, so the later ticks within it send nothing again.
        DateTime now = DateTime.Now;
        if (now.Ticks / TimeSpan.TicksPerSecond == reportSecond)
          return;
        reportSecond = now.Ticks / TimeSpan.TicksPerSecond;
        // Only hour, minute and second are compared, so an active report fires once a day at its
        // set time; weekly and monthly filtering happens in saveExelAndSendMail.
        List<DistributingReports> curent_list = Global.distributingReports.Where(x =>
            now.TimeOfDay.Hours == x.TimeSend.TimeOfDay.Hours & now.TimeOfDay.Minutes == x.TimeSend.TimeOfDay.Minutes & now.TimeOfDay.Seconds == x.TimeSend.TimeOfDay.Seconds & x.Active).ToList();
        if (curent_list.Count() > 0)
        {
          saveExelAndSendMail(curent_list, false);
        }
      }
      catch (Exception exp)
      {
        MessageBox.Show(exp.Message);
      }
    }

		/// <summary>
		/// Returns whether checkDate falls in the closed range from fromDate to lastDate, or to
		/// fromDate plus six days when lastDate is omitted. A null checkDate makes both comparisons
		/// false, so it returns false.
		/// </summary>
		public static bool DateInside(DateTime? checkDate, DateTime fromDate, DateTime? lastDate = null)
		{
			// If not set lastDate then define full week from fromDate
			var toDate = lastDate != null ? (DateTime)lastDate : fromDate.AddDays(6);

			// Inside range
			return checkDate >= fromDate && checkDate <= toDate;
		}

		/// <summary>
		/// For each report due in its period, builds the report window for a date range, exports it
		/// to an .xlsx file in the user profile, mails it, records the send date in the store and
		/// in memory, and deletes the file. With sendNow the range is the period so far instead of
		/// the last full period.
		/// </summary>
		public void saveExelAndSendMail(List<DistributingReports> curent_list, bool sendNow)
    {
        int addDays = 0;
        foreach (var item in curent_list)
        {
					addDays = 0;
					// Frequency 0 means daily. Frequency 1 means weekly, sent whenever nothing was
					// sent yet in the current Sunday–Saturday week, Saturday included. Frequency 2
					// means monthly, sent whenever nothing was sent yet this month, the last day of
					// the month included. So each period's report goes out once. sendNow bypasses
					// all of these.
					if (item.Frequency == 0 || (item.Frequency == 1 && DateTime.Now.DayOfWeek == DayOfWeek.Saturday && !(item.Last_date_send >= DateTime.Today.AddDays(-6))) || sendNow || (item.Frequency == 2 && DateTime.Now.Day == DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) && !(item.Last_date_send >= DateTime.Today.AddDays(1 - DateTime.Today.Day))) || (item.Frequency == 2 && (item.Last_date_send == null || item.Last_date_send.Value.Month != DateTime.Now.Month || item.Last_date_send.Value.Year != DateTime.Now.Year))
						|| (item.Frequency == 1 && !(item.Last_date_send != null && DateInside(item.Last_date_send, DateTime.Today.AddDays(-1 * (int)(DateTime.Today.DayOfWeek)), DateTime.Today.AddDays(6 - (int)DateTime.Today.DayOfWeek).Add(new TimeSpan(23, 59, 59))))))
					{
            // The stamp uses a 12-hour hh with seconds, date and fraction, which keeps file names
            // unique between runs.
            string time = DateTime.Now.ToString("hhmmssyyyyMMddFFF");
            string FullPathname = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\" + item.FilterReport.Name + " " + time + ".xlsx";
            DateTime toDate;
            DateTime fromDate;
            if (!sendNow)// not send befor
            {
              // Only the monthly branch reads this value, as a one-month step back.
              addDays = -1;
              if (item.Frequency == 1)//sturday evry weak
              {
                // On a Saturday (DayOfWeek 6) this spans from 13 days ago to 7 days ago, which is
                // the previous Sunday–Saturday week, from 00:00:00 to 23:59:59.
                fromDate = DateTime.Today.AddDays(-1 * ((int)DateTime.Now.DayOfWeek + 6 + 1));//1 days ago+ 6 days weak
                toDate = DateTime.Today.AddDays(-1 * ((int)DateTime.Now.DayOfWeek + 1)).Add(new TimeSpan(23, 59, 59));
              }
              else if (item.Frequency == 2)//first day evry mont
              {
                // The previous calendar month in full: run in March, this gives February 1 at
                // 00:00:00 to the last day of February at 23:59:59.
                fromDate = new DateTime(DateTime.Now.AddMonths(addDays).Year, DateTime.Now.AddMonths(addDays).Month, 1);
                toDate = new DateTime(DateTime.Now.AddMonths(addDays).Year, DateTime.Now.AddMonths(addDays).Month, DateTime.DaysInMonth(DateTime.Now.AddMonths(addDays).Year, DateTime.Now.AddMonths(addDays).Month), 23, 59, 59);
              }
              else//every day
              {
                fromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                toDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
              }
            }
            else// send the time if set befor
            {
	
              if (item.Frequency == 1)//sturday evry weak
              {
                // With sendNow the week runs from this week's Sunday at 00:00:00 up to the end of
                // today.
                fromDate = new DateTime(DateTime.Now.AddDays(-1 * (int)DateTime.Now.DayOfWeek).Year, DateTime.Now.AddDays(-1 * (int)DateTime.Now.DayOfWeek).Month, DateTime.Now.AddDays(-1 * (int)DateTime.Now.DayOfWeek).Day, 0, 0, 0);//1 days ago+ 6 days weak
                toDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
              }
              else if (item.Frequency == 2)//first day evry mont
              {
                // With sendNow the month runs from the first of this month at 00:00:00 up to the
                // end of today.
                fromDate = new DateTime(DateTime.Now.AddDays(-(DateTime.Now.Day - 1)).Year, DateTime.Now.AddDays(-(DateTime.Now.Day - 1)).Month, DateTime.Now.AddDays(-(DateTime.Now.Day - 1)).Day, 0, 0, 0);
                toDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

              }
              else//every day
              {
                fromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                toDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
              }
            }
            // The filter kind picks the report window type: 0 and 2 give centralized reports, 3
            // gives monthly reports and any other kind gives the response report; createTeport
            // uses the same choice, so each cast matches.
            if (item.FilterReport.KindOfFilter == 2 | item.FilterReport.KindOfFilter == 0)
            {
              (createTeport(item.FilterReport, fromDate, toDate) as CentralizedReports).export_datagridview_to_excel_closedXml(FullPathname);
            }
            else if (item.FilterReport.KindOfFilter == 3)
            {
              (createTeport(item.FilterReport, fromDate, toDate) as Windows.windows.MonthlyReports).export_datagridview_to_excel_XML(FullPathname, fromDate, toDate);
            }

            else
            {
              (createTeport(item.FilterReport, fromDate, toDate) as Response).export_datagridview_to_excel_closedXml(FullPathname);
            }
            Attachment attachment = new Attachment(FullPathname);
            attachment.ContentType = new System.Net.Mime.ContentType("application/vnd.ms-excel");
            // Monthly reports are titled by the month of the range, others by the send date.
            Actions.sendEmail("דוח: " + item.FilterReport.Name + " " + (item.Frequency == 2 ? fromDate.ToString("yyyy-MM") : DateTime.Now.ToString("yyyy-MM-dd")), "", item.Email, attachment);
            // The send date is saved both in the store and on the item, so later ticks in the same
            // period see it as already sent.
            Global.df.updateDistributingReportsDateSend(DateTime.Now, item.Id);
            item.Last_date_send = DateTime.Now;
            File.Delete(FullPathname);
          }
        }
    }


		/// <summary>
		/// Builds and fills a report window for a filter, whose Query string holds the saved
		/// settings, and a date range. When responce is given, the centralized report keeps its own
		/// data, and its date pickers and change handlers are left untouched.
		/// </summary>
		public System.Windows.Window createTeport(FilterReport filter, DateTime fromeDate, DateTime toDate, List<WpfApplication3.global.ResponseTimeDetails> responce = null)
		{
			if (filter.KindOfFilter == 2 | filter.KindOfFilter == 0)
			{
				// The Query is '@'-separated: filter, from time, to time, queues, extensions,
				// and a 1-based range index. An empty time defaults to the whole day.
				CentralizedReports CR = new CentralizedReports(responce);
				List<string> fields = filter.Query.Split('@').ToList();

				// The Query needs at least six fields here; fewer throw an out-of-range exception,
				// and a non-numeric sixth field makes int.Parse throw.
				CR.filter1.EXFilter = fields[0];
				if (responce == null)
				{
					CR.FromDate.SelectedDate = fromeDate;
					CR.TilDate.SelectedDate = toDate;
				}
				// The time pickers only use the time of day, so a fixed date at 00:00:00 and
				// 23:59:59 means the whole day.
				CR.fromTime.Value = fields[1] != "" ? DateTime.Parse((fields[1] == null ? "" : fields[1]).ToString()) : new DateTime(1993, 9, 13, 0, 0, 0);
				CR.ToTime.Value = fields[2] != "" ? DateTime.Parse((fields[2] ?? "").ToString()) : new DateTime(1993, 9, 13, 23, 59, 59);
				CR.Ques.Text = (fields[3]);
				CR.Extnshions.Text = (fields[4]);
				// The stored range is 1-based, so "3" selects index 2.
				CR.Range.SelectedIndex = int.Parse(fields[5]) - 1;

				if (responce == null)
				{
					CR.fromTime_TextChanged();
					CR.Range_Changed();
				}
				CR.AdSum();
				return CR;
			}
			else if (filter.KindOfFilter == 3)
			{
				// The monthly report is filled with queues, extensions and source from the Query
				// and with the year and month of fromeDate; the date range is passed again later
				// on export.
				Windows.windows.MonthlyReports MR = new windows.MonthlyReports(this);
				List<string> fields = filter.Query.Split('@').ToList();
				MR.ques.Text = fields[0];
				MR.exts.Text = fields[1];
				MR.src.Text = fields[2];
				MR.CMYears.Text = fromeDate.Year.ToString();
				MR.CMMounth.Text = fromeDate.Month.ToString();

				return MR;
			}
			else
			{
				// The shared instance is reused, so its filter and grid are overwritten on each
				// call.
				Response R = Response.GetResponseInstance();
				// The Query is '@'-separated. Fields 4 and 9 are not read, and the 13th and 14th
				// fields are optional.
				List<string> fields = filter.Query.Split('@').ToList();
				R.Filter1.DId = fields[0];
				R.Filter1.FromDate = fromeDate;
				R.Filter1.TilDate = toDate;
				R.FromDate.SelectedDate = fromeDate;
				R.TilDate.SelectedDate = toDate;
				// The Query needs at least twelve fields; the second and sixth are parsed as
				// integers and throw if not numeric.
				R.Filter1.Dircshon = int.Parse((fields[1]));
				R.Filter1.EXFilter = fields[2];
				R.Filter1.EXNOFilter = fields[3];
				R.Filter1.STFilter = int.Parse((fields[5]));
				R.Filter1.Telephon = (fields[6]);
				R.Filter1.TfB = (fields[7]);
				R.Filter1.TfD = (fields[8]);
				R.Filter1.TTb = (fields[10]);
				R.Filter1.TTD = (fields[11]);

				if (fields.Count() > 12)
				{
					R.Filter1.DIdIn = fields[12];
				}
				if (fields.Count() > 13)
				{
					R.Filter1.EXNameFilter = fields[13];
				}

				// The window's own loads run on worker threads that wait for this one, so the period's
				// calls are loaded here, as Update and Update_Click do, and the grid is bound to them.
				// Today is reloaded only when the period reaches it; the loop then skips it as loaded.
				if (toDate >= DateTime.Today)
					Global.GetAllResponceForToday();
				// The first pass may start at fromeDate's time of day; each later date is a
				// midnight. A Sunday 00:00:00 to Saturday 23:59:59 range loads seven days.
				for (DateTime date = fromeDate; date.Date <= toDate; date = date.Date.AddDays(1))
					Global.updateResponce(date);
				// The grid is bound to the default view of Global.response and filtered by the
				// window's own Filter predicate.
				R.DataGridCollection = System.Windows.Data.CollectionViewSource.GetDefaultView(Global.response);
				R.DataGridCollection.Filter = new Predicate<object>(R.Filter);
				R.DGnoAnswer.ItemsSource = R.DataGridCollection;
				R.FilterCollection();
				return R;
			}
		}
    private void KillSpecificExcelFileProcess(string excelFileName)
    {
      var processes = from p in Process.GetProcessesByName("EXCEL")
                      select p;

      foreach (var process in processes)
      {

        process.Kill();

      }
    }
    #endregion



    /// <summary>
    /// Opens the settings screen in row 4 on top of whatever is there: users who are not admins, or
    /// no one logged in, get the security control, and admins get the settings control.
    /// </summary>
    private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				if (Global.currentPrivilege == null || !Global.currentPrivilege.IsAdmin)
							{
					SetingsScruty scr = new SetingsScruty(true);
					Grid.SetRow(scr, 4);
					myGrid.Children.Add(scr);
				}
				else
				{
					Windows.windows.main4 mMain = new Windows.windows.main4(false);
					Grid.SetRow(mMain, 4);
					myGrid.Children.Add(mMain);
				}
			}
			catch (Exception exp)
			{
				System.Windows.MessageBox.Show(exp.Message);
			}
		}



		private void Hyperlink_Click2(object sender, RoutedEventArgs e)
		{
        // Opens the queue status window on the UI thread, owned by this window.
        Windows.windows.queue_status stateQ = new windows.queue_status(this);
        
        stateQ.Show();
    }

        void ThreadStartingPoint()
        {
            Windows.windows.queue_status stateQ = new windows.queue_status(this);
            stateQ.Show();
            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// Opens a window on its own STA thread with its own dispatcher loop, so it runs
        /// independently of the main UI thread; closing the window shuts that dispatcher down and
        /// lets the thread end.
        /// </summary>
        void NewWindowThread<T, P>(Func<P, T> constructor, P param) where T : Window
        {
          Thread newWindowThread = new Thread(new ThreadStart(() =>
          {
            // Create window and show it.
            T window = constructor(param);
            window.Show();

            //When the window closes, the associated thread should be stopped
            window.Closed += (sender, e) =>
                window.Dispatcher.InvokeShutdown();

            //Starts the window message pump.
            Dispatcher.Run();
          }));
          newWindowThread.SetApartmentState(ApartmentState.STA);
          newWindowThread.Start();
        }

    /// <summary>
    /// Ends the whole process when the main window closes by killing the process whose ID equals
    /// this one's, which also stops any background threads and windows on other threads.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      Process[] procs = Process.GetProcessesByName("DialQuadetro");
      foreach (var p in procs)
      {
        if (p.Id == Process.GetCurrentProcess().Id)
        {
          p.Kill();
        }
      }
    }
    }
}
