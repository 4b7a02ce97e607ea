/*
 * Checks that a manual ring sends the right AMI actions, using a fake AMI peer on a loopback
 * listener served from a background thread. The test points Global's AMI port, user and password
 * at that listener and calls ManualRing. It then joins the peer thread and inspects the actions
 * the peer recorded, in the order they arrived: Login, Originate and Logoff.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DialQuadetro.Tests
{
    public class DialerTests
    {
        /// <summary>An AMI peer on loopback: greets, answers each action with Success and keeps what it received.</summary>
        static List<Dictionary<string, string>> ServeAmi(TcpListener listener, int actions)
        {
            // One dictionary per action, in arrival order; the loop ends after `actions` messages
            // or when the client closes the connection, whichever comes first.
            List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            using (StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
            {
                // The greeting is written before anything is read, as an AMI server greets a new
                // client.
                writer.WriteLine("Asterisk Call Manager/5.0.1");
                Dictionary<string, string> message = new Dictionary<string, string>();
                string line;
                // The count is checked before ReadLine, so after the last expected action the peer
                // stops reading and closes at once.
                while (received.Count < actions && (line = reader.ReadLine()) != null)
                {
                    // A blank line ends one action. Any other line is split at its first colon
                    // into a key and a trimmed value, so "Exten: *720521234567" gives Exten =
                    // "*720521234567"; a repeated key keeps its last value.
                    if (line == "")
                    {
                        received.Add(message);
                        // The reply echoes the action's ActionID; an action sent without one makes
                        // the indexer throw on the peer thread.
                        writer.Write("Response: Success\r\nActionID: " + message["ActionID"] + "\r\nMessage: ok\r\n\r\n");
                        message = new Dictionary<string, string>();
                    }
                    else
                        message[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                }
            }
            return received;
        }

        [Fact]
        public void ManualRingRingsThePhysicalExtensionDialsPrefixAndTheNumbersDigitsAndLogsOff()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint for the
            // AMI port setting.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            List<Dictionary<string, string>> received = null;
            // received is assigned on the peer thread and read only after Join.
            Thread peer = new Thread(() => received = ServeAmi(listener, 3));
            peer.Start();
            global.Global.curentPorts.Ami = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            global.Global.curentUsers.Ami = "dialer";
            global.Global.curentPaswords.Ami = "s3cret-" + System.Guid.NewGuid().ToString("N");
            ExtensionDialer.Properties.Settings.Default.AsteriskIP = Pbx.Ip;

            // The dashes, space and trailing CRLF in the number are expected to be dropped: prefix
            // "*72" followed by digits "0521234567" gives Exten "*720521234567", and the Channel
            // must name extension "201".
            new ExtensionDialer.MainVM { ManualNumber = "052-123 4567\r\n" }.ManualRing("*72", "201");
            // Join waits at most ten seconds; if the peer has not returned by then, received is
            // still null and the first assert throws.
            peer.Join(10000);
            listener.Stop();

            Assert.Equal("Login", received[0]["Action"]);
            Assert.Equal("dialer", received[0]["Username"]);
            Assert.Equal(global.Global.curentPaswords.Ami, received[0]["Secret"]);
            Assert.Equal("Originate", received[1]["Action"]);
            Assert.Contains("201", received[1]["Channel"]);
            Assert.Equal("*720521234567", received[1]["Exten"]);
            Assert.Equal("Logoff", received[2]["Action"]);
        }
    }
}
