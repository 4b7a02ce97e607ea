using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace @global
{
    /// <summary>A row of the live queue monitor: its grid cell texts are refreshed as AMI events arrive.</summary>
    public abstract class QueueMonitorRow : INotifyPropertyChanged
    {
        private Brush randomColor;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>When the row was last refreshed (rows are refreshed at most every 4 seconds).</summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>The colour of the row's queue, shared by its callers and agents.</summary>
        public Brush RandomColor
        {
            get { return randomColor; }
            set { Set(ref randomColor, value); }
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A queue: waiting, answered and abandoned calls and the average hold time.</summary>
    public class QuesDitale : QueueMonitorRow
    {
        private static readonly Random random = new Random();
        private string queNumber, callsInQueue, answeredCalls, abandonedCalls, averageHoldTime;

        /// <summary>"number-name" of the queue.</summary>
        public string QueNumber { get { return queNumber; } set { Set(ref queNumber, value); } }
        public string CallsInQueue { get { return callsInQueue; } set { Set(ref callsInQueue, value); } }
        public string AnsweredCalls { get { return answeredCalls; } set { Set(ref answeredCalls, value); } }
        public string AbandonedCalls { get { return abandonedCalls; } set { Set(ref abandonedCalls, value); } }
        public string AverageHoldTime { get { return averageHoldTime; } set { Set(ref averageHoldTime, value); } }

        /// <summary>A light colour picked at random, to tell the queues apart.</summary>
        public Brush GetRandomBrush()
        {
            lock (random)
                return new SolidColorBrush(Color.FromRgb((byte)random.Next(150, 256), (byte)random.Next(150, 256), (byte)random.Next(150, 256)));
        }
    }

    /// <summary>A caller waiting in a queue.</summary>
    public class CallWaiting : QueueMonitorRow
    {
        private string number, position, callWaitTime, queNumber;

        public string Number { get { return number; } set { Set(ref number, value); } }
        public string Position { get { return position; } set { Set(ref position, value); } }
        public string CallWaitTime { get { return callWaitTime; } set { Set(ref callWaitTime, value); } }
        public string QueNumber { get { return queNumber; } set { Set(ref queNumber, value); } }
    }

    /// <summary>An agent of a queue: on a call, or logged in and idle.</summary>
    public class agents : QueueMonitorRow
    {
        private string agansetId, callDuration, callsToday, lastCallsToday;

        /// <summary>"extension-name" of the agent.</summary>
        public string AgansetId { get { return agansetId; } set { Set(ref agansetId, value); } }
        public string CallDuration { get { return callDuration; } set { Set(ref callDuration, value); } }
        public string CallsToday { get { return callsToday; } set { Set(ref callsToday, value); } }
        /// <summary>How long ago the agent's last call was.</summary>
        public string LastCallsToday { get { return lastCallsToday; } set { Set(ref lastCallsToday, value); } }
    }

    /// <summary>Everything the queue monitor shows.</summary>
    public class queueStatus
    {
        public ObservableCollection<QuesDitale> QuesDitales { get; set; }
        public ObservableCollection<CallWaiting> CallsWaiting { get; set; }
        public ObservableCollection<agents> AgentsCall { get; set; }
        public ObservableCollection<agents> AgenLoggedIn { get; set; }
    }
}
