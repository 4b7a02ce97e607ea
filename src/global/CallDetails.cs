using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>
    /// One leg of a call as the PBX records it (a row of asteriskcdrdb.cdr). The legs of one call share
    /// Linkedid; ResponseTimeDetails joins them into the call. InOut, Number and Answer describe the leg
    /// for the extension's call log (reports): Answer is the PBX's own disposition ("ANSWERED", "NO ANSWER"...).
    /// </summary>
    public class CallDetails
    {
        public DateTime Date { get; set; }
        /// <summary>נכנסת (from outside, or to the extension of the call log) or יוצאת.</summary>
        public string InOut { get; set; } = "";
        /// <summary>The other party: the caller of an incoming leg, the number dialled of an outgoing one.</summary>
        public string Number { get; set; } = "";
        public string Answer { get; set; } = "";
        public string Recordingfile { get; set; } = "";
        public string Src { get; set; } = "";
        public string Dst { get; set; } = "";
        public string Dcontext { get; set; } = "";
        public string Channel { get; set; } = "";
        public string Dstchannel { get; set; } = "";
        public string Lastapp { get; set; } = "";
        public string Lastdata { get; set; } = "";
        public int Duration { get; set; }
        public int Billsec { get; set; }
        public string Uniqueid { get; set; } = "";
        public string Linkedid { get; set; } = "";
        public string Did { get; set; } = "";
        public string Cnum { get; set; } = "";
        public string Cnam { get; set; } = "";
        public string Outbound_cnum { get; set; } = "";

        /// <summary>
        /// The leg came in from a trunk: FreePBX fills did for calls from its trunks, whose first
        /// context is from-trunk (or the older from-pstn).
        /// </summary>
        public bool FromTrunk
        {
            get { return Did != "" || Dcontext.StartsWith("from-trunk") || Dcontext.StartsWith("from-pstn"); }
        }

        /// <summary>The leg went out through a trunk: FreePBX fills outbound_cnum when it dials out.</summary>
        public bool ToTrunk
        {
            get { return Outbound_cnum != ""; }
        }

        /// <summary>
        /// The device of a channel name: "SIP/101-0000000a", "PJSIP/101-00000012" and
        /// "Local/101@from-queue-00000001;1" all give "101"; "" when there is no channel.
        /// </summary>
        public static string Peer(string channel)
        {
            int slash = channel.IndexOf('/');
            if (slash < 0)
                return "";
            string name = channel.Substring(slash + 1);
            int end = name.IndexOf('@');
            if (end < 0)
                end = name.LastIndexOf('-');
            return end < 0 ? name : name.Substring(0, end);
        }

        public static List<CallDetails> ConvertFromTblToCall(DataTable tbl)
        {
            List<CallDetails> calls = new List<CallDetails>();
            foreach (DataRow row in tbl.Rows)
            {
                CallDetails call = new CallDetails
                {
                    Date = Convert.ToDateTime(row["calldate"]),
                    Src = row["src"].ToString(),
                    Dst = row["dst"].ToString(),
                    Dcontext = row["dcontext"].ToString(),
                    Channel = row["channel"].ToString(),
                    Dstchannel = row["dstchannel"].ToString(),
                    Lastapp = row["lastapp"].ToString(),
                    Lastdata = row["lastdata"].ToString(),
                    Duration = row["duration"] == DBNull.Value ? 0 : Convert.ToInt32(row["duration"]),
                    Billsec = row["billsec"] == DBNull.Value ? 0 : Convert.ToInt32(row["billsec"]),
                    Answer = row["disposition"].ToString(),
                    Uniqueid = row["uniqueid"].ToString(),
                    Linkedid = row["linkedid"].ToString(),
                    Did = row["did"].ToString(),
                    Recordingfile = row["recordingfile"].ToString(),
                    Cnum = row["cnum"].ToString(),
                    Cnam = row["cnam"].ToString(),
                    Outbound_cnum = row["outbound_cnum"].ToString()
                };
                call.InOut = call.FromTrunk ? "נכנסת" : "יוצאת";
                call.Number = call.InOut == "נכנסת" ? (call.Src != "" ? call.Src : call.Cnum) : call.Dst;
                calls.Add(call);
            }
            return calls;
        }
    }
}
