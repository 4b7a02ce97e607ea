// Stand-in for the Asterisk.NET library: a small working AMI client written from this program's callers.
// The events the program listens to, read from the fields of an "Event:" message.
using System.Collections.Generic;

namespace Asterisk.NET.Manager.Event
{
    public abstract class ManagerEvent
    {
        protected ManagerEvent(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        /// <summary>Every field of the event, keys in lower case.</summary>
        public Dictionary<string, string> Attributes { get; private set; }

        protected string Text(string key)
        {
            string value;
            return Attributes.TryGetValue(key, out value) ? value : null;
        }

        protected long Number(string key)
        {
            long value;
            return long.TryParse(Text(key), out value) ? value : 0;
        }
    }

    public class NewStateEvent : ManagerEvent
    {
        public NewStateEvent(Dictionary<string, string> attributes) : base(attributes) { }

        public string CallerIdNum { get { return Text("calleridnum"); } }
        public string ChannelStateDesc { get { return Text("channelstatedesc"); } }
    }

    public class QueueParamsEvent : ManagerEvent
    {
        public QueueParamsEvent(Dictionary<string, string> attributes) : base(attributes) { }

        public string Queue { get { return Text("queue"); } }
        public int Calls { get { return (int)Number("calls"); } }
        public int Abandoned { get { return (int)Number("abandoned"); } }
        public int Completed { get { return (int)Number("completed"); } }
        public int Holdtime { get { return (int)Number("holdtime"); } }
    }

    public class QueueEntryEvent : ManagerEvent
    {
        public QueueEntryEvent(Dictionary<string, string> attributes) : base(attributes) { }

        public string Queue { get { return Text("queue"); } }
        public string CallerIdName { get { return Text("calleridname"); } }
        public int Position { get { return (int)Number("position"); } }
        public long Wait { get { return Number("wait"); } }
    }

    public class QueueMemberEvent : ManagerEvent
    {
        public QueueMemberEvent(Dictionary<string, string> attributes) : base(attributes) { }

        public string Queue { get { return Text("queue"); } }
        /// <summary>The member's interface, e.g. "Local/201@from-queue/n".</summary>
        public string Location { get { return Text("location") ?? Text("interface"); } }
        /// <summary>Device state: 1 not in use, 2 in use, ...</summary>
        public int Status { get { return (int)Number("status"); } }
        public int CallsTaken { get { return (int)Number("callstaken"); } }
    }

    public class QueueMemberStatusEvent : ManagerEvent
    {
        public QueueMemberStatusEvent(Dictionary<string, string> attributes) : base(attributes) { }

        public string Queue { get { return Text("queue"); } }
    }
}
