/*
 * Shows live Asterisk queue status for the queues picked in queCombo, in four grids: per-queue
 * figures, waiting callers, AgentsCall for members reported with status 2, and AgenLoggedIn for
 * members with status 1. A DispatcherTimer, restarted on each selection change, sends a
 * QueueStatusAction every 4 seconds, and a QueueMemberStatus event sends one at once. The manager
 * answers with QueueParams, QueueEntry and QueueMember events, and the handlers below fold these
 * into the collections of curentQues. Each of the four manager event handlers runs its work on the
 * UI thread through the dispatcher and swallows its own exceptions, so a bad event drops only that
 * update. Rows already listed are mostly refreshed at most once every 4 seconds, while new rows
 * are filled at once.
 */
using ExtensionDialer;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.CSharp;
using Asterisk.NET;
using Asterisk.NET.Manager;
using Asterisk.NET.Manager.Action;
using Asterisk.NET.Manager.Event;
using Asterisk.NET.Manager.Response;
using System.Windows.Media.Animation;
using System.Windows.Controls.DataVisualization.Charting;
using System.Security.Cryptography;
using ClosedXML.Excel;
using System.Windows.Input;
using Microsoft.SqlServer.Server;
using System.Runtime.CompilerServices;
using @global;

namespace Windows.windows
{
    /// <summary>
    /// Interaction logic for queue_status.xaml
    /// </summary>
    public partial class queue_status : Window
    {

      

        /// <summary>
        /// Takes the PageSwitcher whose manager connection supplies every queue event; the four
        /// handlers stay subscribed until Window_Closed removes them. The collections are created
        /// here but bound to the grids only when the queue selection changes, which also starts the
        /// polling timer.
        /// </summary>
        public queue_status(PageSwitcher page)
        {
            InitializeComponent();
            // Fills queCombo from Global.ques; it runs before page is assigned and does not use
            // it.
            filterQues();
            this.page = page;
           
       
            page.manager.QueueParams += new QueueParamsEventHandler(manager_QueueParams);

            page.manager.QueueEntry += new QueueEntryEventHandler(manager_QueueEntry);

            page.manager.QueueMember += new QueueMemberEventHandler(manager_QueueMember);

            page.manager.QueueMemberStatus += new QueueMemberStatusEventHandler(manager_QueueMemberStatus);

            curentQues.AgenLoggedIn = new ObservableCollection<agents>();

            curentQues.AgentsCall = new ObservableCollection<agents>();

            curentQues.QuesDitales = new ObservableCollection<QuesDitale>();

            curentQues.CallsWaiting = new ObservableCollection<CallWaiting>();
        }

        /// <summary>
        /// Holds the four collections the grids show. The selection handler and the status-1 branch
        /// replace some of them with new instances, so code must read them through curentQues each
        /// time rather than keep a reference.
        /// </summary>
        queueStatus curentQues = new queueStatus();

        string server = Global.setupDetails.Ip;


        string port = Global.curentPorts.Ssh;



        string userid = Global.curentUsers.Ssh;


        string pass = Global.curentPaswords.Ssh;
        /// <summary>
        /// Only one timer is live at a time: reload_timer replaces it and Window_Closed stops it.
        /// </summary>
        DispatcherTimer reloadTime;

        PageSwitcher page;

        bool fromTimer = false;
        /// <summary>
        /// Any earlier timer is stopped first so repeated selection changes do not leave several
        /// timers polling at once; the old timer keeps its Tick handler, but a stopped timer no
        /// longer fires.
        /// </summary>
        public void reload_timer()
        {
            try
            {
                if (reloadTime != null)
                {
                    reloadTime.Stop();
                }
                reloadTime = new DispatcherTimer();
                reloadTime.Tick += new EventHandler(que_get_data);
                reloadTime.Interval = TimeSpan.FromSeconds(4);
                reloadTime.Start();
               
                // Polls once right away so the grids fill without waiting for the first 4-second
                // tick.
                que_get_data(new object(),new EventArgs());
            }
            catch (Exception e)
            {

                MessageBox.Show(e.Message);
            }

        }

        private static object lockMethod = new object();

        /// <summary>
        /// Only requests status; the results come back as QueueParams, QueueMember and QueueEntry
        /// events handled below, not as a return value.
        /// </summary>
        private void que_get_data(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the send on the UI thread and waits for it, so an
                // exception from SendAction reaches the catch here.
                Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                page.manager.SendAction(new QueueStatusAction());
            }));
            }
            catch (Exception es)
            {

                // When the manager reports it is not connected, one login attempt is made; a
                // failed login is ignored and the next timer tick tries again.
                if (es.Message.Contains("action: not connected"))
                {
                    try
                    {
                        page.manager.Login();
                    }
                    catch (Exception es1)
                    {
                        
                       
                    }
                   

                }
              
            }

           



        }



        /// <summary>
        /// A member status change on a selected queue, or on any queue when the all-queues label is
        /// chosen, triggers a full QueueStatusAction at once, so the grids update between timer
        /// ticks.
        /// </summary>
        internal void manager_QueueMemberStatus(object sender, QueueMemberStatusEvent e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
            {
             // SelectedItems are the dictionary pairs built in filterQues, so Value is the queue
             // number compared with e.Queue as text.
             if (queCombo.SelectedItems != null && queCombo.SelectedItems.Count() != 0 && (queCombo.SelectedItems.Any(y => y.Value.ToString() == e.Queue) || queCombo.Text == "כל התורים"))
                    {
                        page.manager.SendAction(new QueueStatusAction());
                    }
            }));
            }
            catch (Exception e1)
            {

            }


        }

        /// <summary>
        /// Creates or refreshes the QuesDitale row of a selected queue other than default, and
        /// trims that queue's waiting callers when the server reports fewer calls than there are
        /// rows.
        /// </summary>
        internal void manager_QueueParams(object sender, QueueParamsEvent e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
            {

                if (queCombo.SelectedItems != null && queCombo.SelectedItems.Count() != 0 && (queCombo.SelectedItems.Any(y => y.Value.ToString() == e.Queue) || queCombo.Text == "כל התורים") && e.Queue != "default")
                    {
                        bool save = true;
                        QuesDitale ques = new QuesDitale();

                        // Rows are found by QueNumber containing the queue number, since QueNumber
                        // is stored as number-name. An existing row whose reported call count
                        // already equals its caller rows counts as unchanged and is left to the
                        // 4-second throttle below.
                        if (curentQues.QuesDitales.Any(x => x.QueNumber.Contains(e.Queue)))
                        {
                            ques = curentQues.QuesDitales.Where(x => x.QueNumber.Contains(e.Queue)).FirstOrDefault();
                            if (e.Calls == curentQues.CallsWaiting.Where(x => x.QueNumber.Contains(e.Queue)).Count())
                            {
                                save = false;
                            }
                        }
                        else
                        {
                            // A new row gets its first timestamp here; because save stays true,
                            // the throttle below never holds it back.
                            ques.LastUpdate = DateTime.Now;
                        }
                        // For an unchanged row this is the seconds elapsed since LastUpdate: a
                        // last update at t and an event at t+3 gives 3, so the row is skipped,
                        // while at t+5 it is rewritten. Changed or new rows always pass.
                        if (!save ? (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - ques.LastUpdate.Subtract(DateTime.MinValue).TotalSeconds >= 4) : true)
                        {
                            ques.LastUpdate = DateTime.Now;
                            ques.AbandonedCalls = e.Abandoned.ToString(); ;
                            ques.CallsInQueue = e.Calls.ToString();

                            // Callers who left are dropped from the end: with three rows for the
                            // queue and Calls = 1, the loop removes the last row twice. Rows are
                            // never added here; QueueEntry events add them.
                            if (e.Calls < curentQues.CallsWaiting.Where(x => x.QueNumber.Contains(e.Queue)).Count())
                            {
                                while (e.Calls != curentQues.CallsWaiting.Where(x => x.QueNumber.Contains(e.Queue)).Count())
                                {
                                    curentQues.CallsWaiting.Remove(curentQues.CallsWaiting.Where(x => x.QueNumber.Contains(e.Queue)).Last());
                                }
                            }
                            ques.AnsweredCalls = e.Completed.ToString();
                            ques.AverageHoldTime = Actions.Convert(e.Holdtime);
                            // QueNumber is rebuilt as number-name from Global.ques, the same form
                            // as the combo keys that ComboBox_SelectionChanged compares with. A
                            // queue missing from Global.ques makes First throw, and the catch
                            // drops the event.
                            ques.QueNumber = Global.ques.Where(y => y.Number.ToString() == e.Queue).First().Number + "-" + Global.ques.Where(y => y.Number.ToString() == e.Queue).First().Name;
                            if (!curentQues.QuesDitales.Any(x => x.QueNumber.Contains(e.Queue)))
                            {
                                // A colour is picked only when the row is first added; the callers
                                // and agents of this queue copy it later.
                                ques.RandomColor = ques.GetRandomBrush();
                                curentQues.QuesDitales.Add(ques);
                            }

                        }
                    }
            }));
            }
            catch (Exception)
            {




            }


        }

        /// <summary>
        /// Adds or refreshes one waiting-caller row for a selected queue. It reads CallsInQueue
        /// from the queue's QuesDitale row, so it depends on QueueParams having created that row
        /// first; without it FirstOrDefault returns null, and the resulting exception ends in the
        /// catch, skipping the caller.
        /// </summary>
        internal void manager_QueueEntry(object sender, QueueEntryEvent e)
        {

            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
            {

             bool save = true;
                    if (queCombo.SelectedItems != null && queCombo.SelectedItems.Count() != 0 && (queCombo.SelectedItems.Any(y => y.Value.ToString() == e.Queue) || queCombo.Text == "כל התורים") && e.Queue != "default")
                    {
                        // Passes while the queue's row count is at most the call count QueueParams
                        // last stored, so with 2 stored calls and 2 rows a caller at a new
                        // position still gets a third row, until the next QueueParams trims it.
                        if (int.Parse(curentQues.QuesDitales.Where(x => x.QueNumber.Contains(e.Queue)).FirstOrDefault().CallsInQueue) >= curentQues.CallsWaiting.Where(x => x.QueNumber.Contains(e.Queue)).Count())
                        {
                            CallWaiting callWaiting = new CallWaiting();
                            // CallerIdName is turned into Windows-1255 bytes and those bytes are
                            // read back as UTF-8 before it is stored as Number.
                            if (curentQues.CallsWaiting.Any(x => x.Position == e.Position.ToString() && x.QueNumber.Split('-').ToList()[0] == e.Queue))
                            {
                                // The row at the same position of the same queue (the text before
                                // '-') is reused and takes the caller now there, so a caller who
                                // moves up, or two callers of the same name, each keep a row.
                                callWaiting = curentQues.CallsWaiting.Where(x => x.Position == e.Position.ToString() && x.QueNumber.Split('-').ToList()[0] == e.Queue).FirstOrDefault();
                                save = false;
                            }
                            else
                            {
                                // A new row joins the collection before its fields are set and
                                // always passes the throttle below.
                                curentQues.CallsWaiting.Add(callWaiting);
                                callWaiting.LastUpdate = DateTime.Now;
                            }

                            // A reused row is rewritten only when at least 4 seconds have passed
                            // since LastUpdate, which is set only when the row is created.
                            if (!save ? (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - callWaiting.LastUpdate.Subtract(DateTime.MinValue).TotalSeconds >= 4) : true)
                            {
                                // e.Wait goes through ToString and int.Parse so that
                                // Actions.Convert receives an int.
                                callWaiting.CallWaitTime = Actions.Convert(int.Parse(e.Wait.ToString()));
                                callWaiting.Position = e.Position.ToString();
                                callWaiting.Number = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.GetEncoding("Windows-1255").GetBytes(e.CallerIdName));
                                // The caller row takes its queue's colour. QueNumber holds only
                                // the queue number, which is what the Split('-')[0] match above
                                // and the Contains matches in QueueParams look for.
                                callWaiting.RandomColor = curentQues.QuesDitales.Where(x => x.QueNumber.Contains(e.Queue)).FirstOrDefault().RandomColor;
                                callWaiting.QueNumber = e.Queue;
                            }
                        }

                    }
            }));
            }
            catch (Exception)
            {



            }

        }


        /// <summary>
        /// Sorts each member of a selected queue into AgentsCall (status 2) or AgenLoggedIn (status
        /// 1), using CLI commands sent through the manager for channel and call details; other
        /// status values change nothing. The extension is cut from e.Location between index 6 and
        /// '@', so a location such as Local/101@from-queue/n yields 101.
        /// </summary>
        internal void manager_QueueMember(object sender, QueueMemberEvent e)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (queCombo.SelectedItems != null && queCombo.SelectedItems.Count() != 0 && (queCombo.SelectedItems.Any(y => y.Value.ToString() == e.Queue) || queCombo.Text == "כל התורים") && e.Queue != "default")
                    {
                        bool save = true;
                        if (e.Status == 2)
                        {
                            agents curentaganst = new agents();

                          



                            // A synchronous CLI call. Its lines are split on whitespace (an empty
                            // separator array means white space), and the first three columns are
                            // matched as channel, context and queue. The first column must contain
                            // e.Location with "ue/n" removed, e.g. Local/101@from-que.
                            ManagerResponse channels = page.manager.SendAction(new CommandAction("core show channels verbose"));
                            // An agent already in AgentsCall is refreshed at once only while it
                            // has no colour and a matching from-queue channel for this queue
                            // exists; otherwise it waits for the 4-second throttle.
                            if (curentQues.AgentsCall.Any(x => x.AgansetId.Split('-')[0] == e.Location.Substring(6, (e.Location.IndexOf('@') - 6))) == true)
                            {
                                curentaganst = curentQues.AgentsCall.Where(x => x.AgansetId.Contains(e.Location.Substring(6, (e.Location.IndexOf('@') - 6)))).FirstOrDefault();

                                if ((channels as CommandResponse).Result.Any(x => (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Count() >= 3 ? (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[0].Contains(e.Location.Replace("ue/n", "")) && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[1].Contains("from-queue") && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[2] == e.Queue && curentaganst.RandomColor == null) : false)))
                                {
                                    save = true;

                                }
                                else
                                {
                                    save = false;


                                }
                            }
                            else
                            {
                                // A new agent starts with the bare extension as its id, is added
                                // before being filled, and always passes the throttle.
                                curentaganst.AgansetId = e.Location.Substring(6, (e.Location.IndexOf('@') - 6));
                                curentQues.AgentsCall.Add(curentaganst);
                                curentaganst.LastUpdate = DateTime.Now;
                            }

                            if (!save ? (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - curentaganst.LastUpdate.Subtract(DateTime.MinValue).TotalSeconds >= 4) : true)
                            {
                                // The agent leaves AgenLoggedIn once it shows here; if none
                                // matches, Remove receives null and returns false.
                                curentQues.AgenLoggedIn.Remove(curentQues.AgenLoggedIn.Where(x => e.Location.Contains(x.AgansetId.Split('-').First())).FirstOrDefault());
                                curentaganst.LastUpdate = DateTime.Now;
                                if (Global.users.Any(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension))
                                {
                                    // The id becomes extension-name when the extension is in
                                    // Global.users; later matches use Split('-')[0] or First() to
                                    // get the extension back.
                                    curentaganst.AgansetId = Global.users.Where(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension).FirstOrDefault().Extension + "-" + Global.users.Where(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension).FirstOrDefault().Name;
                                }
                                // A channel line containing SIP/<extension>-, e.g. SIP/101-, means
                                // the agent's phone has a live channel; without one the else
                                // branch below resets the agent's colour.
                                if ((channels as CommandResponse).Result == null ? false : (channels as CommandResponse).Result.Any(x => x.Contains("SIP/" + curentaganst.AgansetId.Split('-').First() + "-")))
                                {

                                    if ((channels as CommandResponse).Result.Any(x => (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Count() >= 3 ? (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[0].Contains(e.Location.Replace("ue/n", "")) && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[1].Contains("from-queue") && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[2] == e.Queue) : false)) || !curentQues.AgentsCall.Any(x => x.AgansetId == curentaganst.AgansetId))
                                    {
                                        if ((channels as CommandResponse).Result.Any(x => (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).Count() >= 3 ? (x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[0].Contains(e.Location.Replace("ue/n", "")) && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[1].Contains("from-queue") && x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[2] == e.Queue) : false)))
                                        {

                                            // The agent takes its queue's colour only when a
                                            // from-queue channel for this queue is found, so other
                                            // calls leave the colour as it was.
                                            curentaganst.RandomColor = curentQues.QuesDitales.Where(x => x.QueNumber.Contains(e.Queue)).FirstOrDefault().RandomColor;
                                        }
                                    }
                                    // The channel name is the text before the first space of the
                                    // first line whose first column holds SIP/<extension>-; it is
                                    // then passed to core show channel.
                                    string cahnel = (channels as CommandResponse).Result.Where(x => x.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList()[0].Contains("SIP/" + curentaganst.AgansetId.Split('-').First() + "-")).FirstOrDefault().Split(' ').FirstOrDefault();
                                    if (!string.IsNullOrEmpty(cahnel))
                                    {
                                        channels = page.manager.SendAction(new CommandAction("core show channel " + cahnel));
                                        if ((channels as CommandResponse).Result.Any(x => x.Contains("level 1: duration")))
                                        {
                                            // Substring(18) skips the 17 characters of "level 1:
                                            // duration" plus one space, so a line reading "level
                                            // 1: duration 125" gives 125 seconds for
                                            // Actions.Convert, provided the phrase starts the
                                            // line.
                                            curentaganst.CallDuration = Actions.Convert(int.Parse((channels as CommandResponse).Result.Where(x => x.Contains("level 1: duration")).FirstOrDefault().Substring(18)));
                                        }
                                    }
                                    curentaganst.CallsToday = e.CallsTaken.ToString();
                                    // return leaves only the dispatched lambda, skipping the else
                                    // branch below.
                                    return;

                                }
                                else
                                {
                                    if (curentQues.AgentsCall.Any(x => x.AgansetId.Split('-')[0] == e.Location.Substring(6, (e.Location.IndexOf('@') - 6))))
                                    {
                                        curentaganst.CallsToday = e.CallsTaken.ToString();
                                        // With no SIP channel the agent stays in AgentsCall, but
                                        // its colour is reset to white and only the call count is
                                        // updated.
                                        curentaganst.RandomColor = new SolidColorBrush(Colors.White);
                                    }
                                }



                            }
                        }
                        else if (e.Status == 1)
                        {
                            // A status-1 agent that was in AgentsCall moves here with its colour,
                            // and a new one takes its queue's colour; an agent already listed
                            // refreshes only after the 4-second throttle.
                            agents agan = new agents();
                            if (curentQues.AgenLoggedIn.Any(x => x.AgansetId.Split('-')[0] == e.Location.Substring(6, (e.Location.IndexOf('@') - 6))))
                            {
                                agan = curentQues.AgenLoggedIn.Where(x => x.AgansetId.Contains(e.Location.Substring(6, (e.Location.IndexOf('@') - 6)))).FirstOrDefault();
                                save = false;
                            }
                            else
                            {
                                if (curentQues.AgentsCall.Any(x => x.AgansetId.Split('-')[0] == e.Location.Substring(6, (e.Location.IndexOf('@') - 6))))
                                {
                                    agan.RandomColor = curentQues.AgentsCall.Where(x => e.Location.Contains(x.AgansetId.Split('-').First())).FirstOrDefault().RandomColor;
                                    curentQues.AgentsCall.Remove(curentQues.AgentsCall.Where(x => e.Location.Contains(x.AgansetId.Split('-').First())).FirstOrDefault());
                                    agan.LastUpdate = DateTime.Now;
                                }
                                else
                                {
                                    agan.RandomColor = curentQues.QuesDitales.Where(x => x.QueNumber.Contains(e.Queue)).FirstOrDefault().RandomColor;
                                }
                                if (Global.users.Any(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension))
                                {
                                    agan.AgansetId = Global.users.Where(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension).FirstOrDefault().Extension + "-" + Global.users.Where(x => e.Location.Substring(6, (e.Location.IndexOf('@') - 6)) == x.Extension).FirstOrDefault().Name;
                                }
                                else
                                {
                                    agan.AgansetId = e.Location.Substring(6, (e.Location.IndexOf('@') - 6));
                                }
                                curentQues.AgenLoggedIn.Add(agan);
                            }
                            if (!save ? (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - agan.LastUpdate.Subtract(DateTime.MinValue).TotalSeconds >= 4) : true)
                            {
                                agan.LastUpdate = DateTime.Now;
                                // queue show gives per-member call counts. The member line is the
                                // one containing e.Location, and it is skipped when it says no
                                // calls yet.
                                ManagerResponse last = page.manager.SendAction(new CommandAction("queue show " + e.Queue));

                                if ((last as CommandResponse).Result != null && (last as CommandResponse).Result.Any(x => x.Contains(e.Location) && !x.Contains("no calls yet")))
                                {
                                    // The tokens after "taken" and "was" are read, so a line like
                                    // "has taken 5 calls (last was 30 secs ago)" gives CallsToday
                                    // 5 and LastCallsToday from 30. If a word is missing, IndexOf
                                    // returns -1 and index 0 is read instead.
                                    List<string> lastArr = (last as CommandResponse).Result.Where(x => x.Contains(e.Location)).First().Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList();
                                    agan.CallsToday = lastArr[lastArr.IndexOf("taken") + 1];
                                    agan.LastCallsToday = Actions.Convert(int.Parse(lastArr[lastArr.IndexOf("was") + 1]));
                                }
                                else
                                {
                                    agan.CallsToday = "";
                                    agan.LastCallsToday = "";
                                }
                                // A sorted copy replaces AgenLoggedIn and is rebound to dataGrid3,
                                // so the list reorders after each refresh; the sort compares the
                                // LastCallsToday text, not a number.
                                dataGrid3.ItemsSource = curentQues.AgenLoggedIn = new ObservableCollection<agents>(curentQues.AgenLoggedIn.OrderByDescending(a => a.LastCallsToday).ToList());

                            }
                        }

                    }
                
            }));
            }
            catch (Exception e2)
            {



            }



        }

        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {

            // Treats the input as seconds since the Unix epoch in UTC and converts the result to
            // local time; e.g. 3600 gives one hour after the epoch, shown in the machine's time
            // zone.
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();

            return dateTime;
        }

        public void getData(object sender, EventArgs e)
        {



        }








        /// <summary>
        /// Sorts Global.ques by number as text, so 100 comes before 20, and stores the sorted list
        /// back into the shared global. Each combo key is number-name, e.g. 200-Sales, with the
        /// number as its value; a repeated key makes Add throw out of the constructor.
        /// </summary>
        public void filterQues()
        {
            Global.ques = Global.ques.OrderBy(x => x.Number.ToString()).ToList();
            Dictionary<string, object> names = new Dictionary<string, object>();
            foreach (Que que in Global.ques)
            {
                names.Add(que.Number + "-" + que.Name, que.Number);
            }
            queCombo.ItemsSource = names;

        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Runs on each change of the queue selection. It rebinds the grids, resets DataContext and
        /// restarts the timer with an immediate poll, so the grids refill from new status events.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each selection change starts the agent and caller lists empty. Queue rows are
                // kept, except for the removal below.
                curentQues.AgenLoggedIn = new ObservableCollection<agents>();

                curentQues.AgentsCall = new ObservableCollection<agents>();

                curentQues.CallsWaiting = new ObservableCollection<CallWaiting>();
                // Every queue row that is no longer selected is removed on each change.
                foreach (QuesDitale stale in curentQues.QuesDitales.Where(x => !queCombo.SelectedItems.Any(y => y.Key == x.QueNumber)).ToList())
                    curentQues.QuesDitales.Remove(stale);
                // DataContext, the grid bindings and the timer restart run on the UI thread; the
                // grids must be rebound because the collections above were replaced.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DataContext = curentQues;


                    dataGrid1.ItemsSource = curentQues.CallsWaiting;
                    dataGrid.ItemsSource = curentQues.QuesDitales;
                    dataGrid2.ItemsSource = curentQues.AgentsCall;
                    dataGrid3.ItemsSource = curentQues.AgenLoggedIn;
                    reload_timer();
                }));

            }
            catch (Exception e1)
            {


                MessageBox.Show(e1.Message);
            }


        }

        /// <summary>
        /// Unsubscribes from the shared manager so its events stop reaching this window, then stops
        /// the timer so no further polls are sent.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            page.manager.QueueParams -= manager_QueueParams;

            page.manager.QueueEntry -= manager_QueueEntry;

            page.manager.QueueMember -= manager_QueueMember;

            page.manager.QueueMemberStatus -= manager_QueueMemberStatus;
            if (reloadTime != null)
            {
                reloadTime.Stop();
            }
            reloadTime = null;

            
            curentQues.AgenLoggedIn = null;

            curentQues.AgentsCall = null;

            curentQues.QuesDitales = null;

            curentQues.CallsWaiting = null;
        }
    }
}
