// Stand-in for the Asterisk.NET library: a small working AMI client written from this program's callers.
// One TCP connection to the Asterisk Manager Interface: "Key: Value" lines ending in CRLF, messages ending in an
// empty line. A reader thread takes in the answers and events; events are raised from a separate thread, so a
// handler may call SendAction (the queue monitor does) while the reader goes on reading.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Asterisk.NET.Manager.Action;
using Asterisk.NET.Manager.Event;
using Asterisk.NET.Manager.Response;

namespace Asterisk.NET.Manager
{
    public delegate void NewStateEventHandler(object sender, NewStateEvent e);
    public delegate void QueueParamsEventHandler(object sender, QueueParamsEvent e);
    public delegate void QueueEntryEventHandler(object sender, QueueEntryEvent e);
    public delegate void QueueMemberEventHandler(object sender, QueueMemberEvent e);
    public delegate void QueueMemberStatusEventHandler(object sender, QueueMemberStatusEvent e);

    public class ManagerConnection
    {
        private const string EndCommand = "--END COMMAND--";

        private readonly string host;
        private readonly int port;
        private readonly string user;
        private readonly string password;
        private readonly object sync = new object();
        private readonly object writeLock = new object();
        // ActionID -> answer (null until it arrives).
        private readonly Dictionary<string, Message> answers = new Dictionary<string, Message>();
        private readonly BlockingCollection<Message> events = new BlockingCollection<Message>();
        private TcpClient client;
        private Encoding encoding;
        private int lastActionId;

        public event NewStateEventHandler NewState;
        public event QueueParamsEventHandler QueueParams;
        public event QueueEntryEventHandler QueueEntry;
        public event QueueMemberEventHandler QueueMember;
        public event QueueMemberStatusEventHandler QueueMemberStatus;

        public ManagerConnection(string host, int port, string user, string password)
        {
            this.host = host;
            this.port = port;
            this.user = user;
            this.password = password;
            SocketEncoding = Encoding.GetEncoding(1255);
            ResponseTimeout = 5000;
            Thread raiser = new Thread(RaiseEvents);
            raiser.IsBackground = true;
            raiser.Start();
        }

        /// <summary>How text is carried on the socket (Windows-1255 by default: Hebrew names travel as its bytes). Taken at Login.</summary>
        public Encoding SocketEncoding { get; set; }

        /// <summary>Milliseconds SendAction waits for the answer before returning null.</summary>
        public int ResponseTimeout { get; set; }

        /// <summary>Connects (dropping any earlier connection), reads the greeting and logs in; throws on failure.</summary>
        public void Login()
        {
            Close(client);
            TcpClient tcp = new TcpClient();
            tcp.Connect(host, port);
            NetworkStream stream = tcp.GetStream();
            StreamReader reader = new StreamReader(stream, SocketEncoding);
            stream.ReadTimeout = ResponseTimeout;
            string banner;
            try
            {
                banner = reader.ReadLine();
            }
            catch (IOException)
            {
                banner = null;
            }
            if (banner == null || !banner.StartsWith("Asterisk Call Manager"))
            {
                tcp.Close();
                throw new IOException("Not an Asterisk manager at " + host + ":" + port + ": " + banner);
            }
            stream.ReadTimeout = Timeout.Infinite;
            lock (sync)
            {
                client = tcp;
                encoding = SocketEncoding;
            }
            Thread readerThread = new Thread(() => Read(tcp, reader));
            readerThread.IsBackground = true;
            readerThread.Start();

            ManagerResponse answer = SendAction(new LoginAction(user, password));
            if (answer == null || answer.Response != "Success")
            {
                Close(tcp);
                throw new Exception("Login to the Asterisk manager failed: " + (answer == null ? "no answer" : answer.Message));
            }
        }

        /// <summary>
        /// Sends the action and waits for the answer with its ActionID: a CommandResponse for a CommandAction, else a
        /// ManagerResponse; null when no answer came within ResponseTimeout. Throws "... action: not connected" when
        /// there is no connection or it drops.
        /// </summary>
        public ManagerResponse SendAction(ManagerAction action)
        {
            TcpClient tcp;
            Encoding enc;
            string id;
            lock (sync)
            {
                if (client == null)
                    throw new InvalidOperationException("Unable to send action: not connected");
                tcp = client;
                enc = encoding;
                id = (++lastActionId).ToString();
                answers[id] = null;
            }
            StringBuilder text = new StringBuilder();
            text.Append("Action: ").Append(action.Action).Append("\r\n");
            text.Append("ActionID: ").Append(id).Append("\r\n");
            foreach (KeyValuePair<string, string> field in action.Fields())
            {
                if (field.Value != null)
                    text.Append(field.Key).Append(": ").Append(field.Value).Append("\r\n");
            }
            text.Append("\r\n");
            byte[] bytes = enc.GetBytes(text.ToString());
            try
            {
                lock (writeLock)
                    tcp.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                Close(tcp);
            }

            Message answer;
            lock (sync)
            {
                DateTime end = DateTime.UtcNow.AddMilliseconds(ResponseTimeout);
                while ((answer = answers[id]) == null && client == tcp)
                {
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        break;
                    Monitor.Wait(sync, left);
                }
                answers.Remove(id);
                if (answer == null && client != tcp)
                    throw new InvalidOperationException("Unable to send action: not connected");
            }
            // A timeout gives null in this stub, unlike Asterisk.NET, which throws a
            // TimeoutException.
            if (answer == null)
                return null;

            ManagerResponse response = action is CommandAction ? new CommandResponse() : new ManagerResponse();
            response.Attributes = answer.Attributes();
            response.Response = answer.Get("response");
            response.Message = answer.Get("message");
            response.ActionId = id;
            CommandResponse command = response as CommandResponse;
            if (command != null)
            {
                // Older Asterisk: "Response: Follows" and raw lines; newer: "Output:" fields.
                command.Result.AddRange(answer.Lines);
                foreach (KeyValuePair<string, string> field in answer.Fields)
                {
                    if (field.Key.Equals("Output", StringComparison.OrdinalIgnoreCase))
                        command.Result.Add(field.Value);
                }
            }
            return response;
        }

        /// <summary>Logs off the manager and closes the connection; does nothing when not connected.</summary>
        public void Logoff()
        {
            TcpClient tcp;
            lock (sync)
                tcp = client;
            if (tcp == null)
                return;
            try
            {
                SendAction(new LogoffAction());
            }
            finally
            {
                Close(tcp);
            }
        }

        private void Close(TcpClient tcp)
        {
            lock (sync)
            {
                if (tcp == null || client != tcp)
                    return;
                client = null;
                Monitor.PulseAll(sync);
            }
            tcp.Close();
        }

        private void Read(TcpClient tcp, StreamReader reader)
        {
            try
            {
                Message message = new Message();
                bool follows = false;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (follows)
                    {
                        // A Command answer of older Asterisk: raw output up to "--END COMMAND--"; blank lines belong to it.
                        if (line.EndsWith(EndCommand))
                        {
                            if (line.Length > EndCommand.Length)
                                message.Lines.Add(line.Substring(0, line.Length - EndCommand.Length));
                            Take(message);
                            message = new Message();
                            follows = false;
                        }
                        else if (message.Lines.Count == 0 && (line.StartsWith("ActionID:") || line.StartsWith("Privilege:")))
                            message.Add(line);
                        else
                            message.Lines.Add(line);
                        continue;
                    }
                    if (line.Length == 0)
                    {
                        if (message.Fields.Count > 0)
                            Take(message);
                        message = new Message();
                        continue;
                    }
                    message.Add(line);
                    follows = message.Fields.Count == 1 && "Follows".Equals(message.Get("response"), StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
            }
            Close(tcp);
        }

        // Hands an answer to the SendAction waiting for its ActionID, or queues an event to be raised.
        private void Take(Message message)
        {
            if (message.Get("event") != null)
            {
                events.Add(message);
                return;
            }
            string id = message.Get("actionid");
            lock (sync)
            {
                if (id != null && answers.ContainsKey(id))
                {
                    answers[id] = message;
                    Monitor.PulseAll(sync);
                }
            }
        }

        private void RaiseEvents()
        {
            foreach (Message message in events.GetConsumingEnumerable())
            {
                try
                {
                    Dictionary<string, string> attributes = message.Attributes();
                    switch (message.Get("event").ToLowerInvariant())
                    {
                        case "newstate":
                            if (NewState != null) NewState(this, new NewStateEvent(attributes));
                            break;
                        case "queueparams":
                            if (QueueParams != null) QueueParams(this, new QueueParamsEvent(attributes));
                            break;
                        case "queueentry":
                            if (QueueEntry != null) QueueEntry(this, new QueueEntryEvent(attributes));
                            break;
                        case "queuemember":
                            if (QueueMember != null) QueueMember(this, new QueueMemberEvent(attributes));
                            break;
                        case "queuememberstatus":
                            if (QueueMemberStatus != null) QueueMemberStatus(this, new QueueMemberStatusEvent(attributes));
                            break;
                    }
                }
                catch (Exception)
                {
                    // A failing handler must not stop the events that follow.
                }
            }
        }

        private class Message
        {
            public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
            public readonly List<string> Lines = new List<string>();

            // "Key: Value"; a line without a colon is kept as raw text.
            public void Add(string line)
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    Lines.Add(line);
                    return;
                }
                string value = line.Substring(colon + 1);
                if (value.StartsWith(" "))
                    value = value.Substring(1);
                Fields.Add(new KeyValuePair<string, string>(line.Substring(0, colon), value));
            }

            public string Get(string key)
            {
                foreach (KeyValuePair<string, string> field in Fields)
                {
                    if (field.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
                        return field.Value;
                }
                return null;
            }

            public Dictionary<string, string> Attributes()
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> field in Fields)
                    attributes[field.Key.ToLowerInvariant()] = field.Value;
                return attributes;
            }
        }
    }
}
