// Stand-in for the Asterisk.NET library: a small working AMI client written from this program's callers.
// The actions the program sends; each one lists the fields that follow "Action:" and "ActionID:" on the wire.
using System.Collections.Generic;

namespace Asterisk.NET.Manager.Action
{
    public abstract class ManagerAction
    {
        protected ManagerAction(string action)
        {
            Action = action;
        }

        /// <summary>The AMI action name, sent as "Action: name".</summary>
        public string Action { get; private set; }

        /// <summary>The fields after Action and ActionID, in wire order. Fields with a null value are not sent.</summary>
        protected internal abstract IEnumerable<KeyValuePair<string, string>> Fields();

        protected static KeyValuePair<string, string> Field(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }
    }

    /// <summary>Asks for every queue's state; the answer comes as QueueParams, QueueMember and QueueEntry events.</summary>
    public class QueueStatusAction : ManagerAction
    {
        public QueueStatusAction() : base("QueueStatus")
        {
        }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new KeyValuePair<string, string>[0];
        }
    }

    /// <summary>Runs a CLI command; its output comes back in CommandResponse.Result.</summary>
    public class CommandAction : ManagerAction
    {
        public CommandAction(string command) : base("Command")
        {
            Command = command;
        }

        public string Command { get; set; }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new[] { Field("Command", Command) };
        }
    }

    /// <summary>Writes one value to the Asterisk database (family/key).</summary>
    public class DBPutAction : ManagerAction
    {
        public DBPutAction(string family, string key, string val) : base("DBPut")
        {
            Family = family;
            Key = key;
            Val = val;
        }

        public string Family { get; set; }
        public string Key { get; set; }
        public string Val { get; set; }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new[] { Field("Family", Family), Field("Key", Key), Field("Val", Val) };
        }
    }

    /// <summary>Rings Channel and, once answered, sends it to Exten at Priority in Context.</summary>
    public class OriginateAction : ManagerAction
    {
        public OriginateAction() : base("Originate")
        {
            Priority = 1;
        }

        public string Channel { get; set; }
        public string Context { get; set; }
        public string Exten { get; set; }
        public int Priority { get; set; }
        public string CallerId { get; set; }
        /// <summary>Milliseconds to wait for Channel to answer; 0 leaves Asterisk's default.</summary>
        public long Timeout { get; set; }
        /// <summary>When true the server answers at once instead of after the call is answered or fails.</summary>
        public bool Async { get; set; }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new[]
            {
                Field("Channel", Channel), Field("Context", Context), Field("Exten", Exten),
                Field("Priority", Priority.ToString()), Field("CallerID", CallerId),
                Field("Timeout", Timeout > 0 ? Timeout.ToString() : null), Field("Async", Async ? "true" : null)
            };
        }
    }

    internal class LoginAction : ManagerAction
    {
        private readonly string user;
        private readonly string secret;

        public LoginAction(string user, string secret) : base("Login")
        {
            this.user = user;
            this.secret = secret;
        }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new[] { Field("Username", user), Field("Secret", secret) };
        }
    }

    /// <summary>Ends the manager session; the answer is "Response: Goodbye".</summary>
    internal class LogoffAction : ManagerAction
    {
        public LogoffAction() : base("Logoff")
        {
        }

        protected internal override IEnumerable<KeyValuePair<string, string>> Fields()
        {
            return new KeyValuePair<string, string>[0];
        }
    }
}
