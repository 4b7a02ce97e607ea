using System.Linq;
using Asterisk.NET.Manager;
using Asterisk.NET.Manager.Action;
using Global = global::@global.Global;

namespace ExtensionDialer
{
    /// <summary>Dials from the user's desk phone through the PBX's manager interface.</summary>
    public class MainVM
    {
        /// <summary>The context of FreePBX that places the calls of its extensions.</summary>
        public const string Context = "from-internal";

        public string ManualNumber { get; set; }

        /// <summary>
        /// Rings the physical extension and, once it answers, connects it to prefix + the digits
        /// (and * # +) of ManualNumber, through AMI at Settings.Default.AsteriskIP with the
        /// program's AMI port, user and password, and then logs off.
        /// </summary>
        public void ManualRing(string prefix, string physicalExt)
        {
            ManagerConnection manager = new ManagerConnection(Properties.Settings.Default.AsteriskIP,
                int.Parse(Global.curentPorts.Ami), Global.curentUsers.Ami, Global.curentPaswords.Ami);
            manager.Login();
            manager.SendAction(new OriginateAction
            {
                Channel = "Local/" + physicalExt + "@" + Context,
                Context = Context,
                Exten = prefix + new string(ManualNumber.Where(c => (c >= '0' && c <= '9') || "*#+".IndexOf(c) >= 0).ToArray()),
                Priority = 1,
                CallerId = physicalExt,
                Async = true
            });
            manager.Logoff();
        }
    }
}
