// Stand-in for the Asterisk.NET library: a small working AMI client written from this program's callers.
// The server's answers to actions.
using System.Collections.Generic;

namespace Asterisk.NET.Manager.Response
{
    public class ManagerResponse
    {
        public ManagerResponse()
        {
            Attributes = new Dictionary<string, string>();
        }

        /// <summary>"Success", "Error" or "Follows".</summary>
        public string Response { get; set; }
        public string Message { get; set; }
        public string ActionId { get; set; }
        /// <summary>Every field of the answer, keys in lower case.</summary>
        public Dictionary<string, string> Attributes { get; set; }
    }

    public class CommandResponse : ManagerResponse
    {
        public CommandResponse()
        {
            Result = new List<string>();
        }

        /// <summary>The command's output, one entry per line.</summary>
        public List<string> Result { get; set; }
    }
}
