using System;
using System.Collections.Generic;
using System.Linq;
using @global;

namespace WpfApplication3.@global
{
    /// <summary>
    /// One call of the call report, joined from its CDR legs (the legs sharing linkedid, or uniqueid
    /// when the PBX records no linkedid): who called whom, whether and how soon it was answered, how long
    /// it was talked, its queue and the extensions that rang and did not answer.
    /// </summary>
    public class ResponseTimeDetails : IComparable<ResponseTimeDetails>
    {
        /// <summary>נכנסת, יוצאת, נכנסת ויוצאת (came in and was sent out through a trunk) or פנימית.</summary>
        public string InOut { get; set; } = "";
        public string Src { get; set; } = "";
        public string SrcName { get; set; } = "";
        public string Dst { get; set; } = "";
        public string DstName { get; set; } = "";
        /// <summary>When the call began.</summary>
        public DateTime Date { get; set; }
        /// <summary>Seconds talked.</summary>
        public int BilSec { get; set; }
        /// <summary>Seconds from the start until it was answered; for a call not answered, until the caller hung up.</summary>
        public int DurationTillAns { get; set; }
        /// <summary>Seconds from the start to the end of the call.</summary>
        public int Duration { get; set; }
        public string ExtsNotAns { get; set; } = "";
        /// <summary>נענתה or לא נענתה.</summary>
        public string Answer { get; set; } = "";
        public string Outbound_cnum { get; set; } = "";
        public string Did { get; set; } = "";
        /// <summary>The queue the call went through; a Que without name and number when none.</summary>
        public Que Que { get; set; } = new Que();
        public string Recordingfile { get; set; } = "";

        public int CompareTo(ResponseTimeDetails other)
        {
            return Date.CompareTo(other.Date);
        }

        /// <summary>
        /// Joins the legs into calls. A call is answered when one of its legs was answered by a device
        /// (disposition ANSWERED with a destination channel: a queue or IVR that only picks the line up
        /// has none); that leg gives the talk time, the moment of answer and the destination. The
        /// extensions of the other legs that rang went unanswered. Names of extensions come from Global.users.
        /// </summary>
        public static List<ResponseTimeDetails> ConvertFromCallDetailsToResponse(List<CallDetails> calls, List<Que> ques)
        {
            List<ResponseTimeDetails> response = new List<ResponseTimeDetails>();
            foreach (var legs in calls.GroupBy(x => x.Linkedid != "" ? x.Linkedid : x.Uniqueid))
            {
                List<CallDetails> ordered = legs.OrderBy(x => x.Date).ThenBy(x => x.Uniqueid != legs.Key).ToList();
                CallDetails first = ordered[0];
                CallDetails answered = ordered.FirstOrDefault(x => x.Answer == "ANSWERED" && x.Dstchannel != "");
                bool incoming = ordered.Any(x => x.FromTrunk);
                bool outgoing = ordered.Any(x => x.ToTrunk);
                DateTime end = ordered.Max(x => x.Date.AddSeconds(x.Duration));

                ResponseTimeDetails call = new ResponseTimeDetails();
                call.Date = first.Date;
                call.InOut = incoming ? (outgoing ? "נכנסת ויוצאת" : "נכנסת") : (outgoing ? "יוצאת" : "פנימית");
                call.Src = first.Src != "" ? first.Src : first.Cnum;
                call.SrcName = first.Cnam != "" && first.Cnam != call.Src ? first.Cnam : NameOf(call.Src);
                call.Duration = (int)(end - first.Date).TotalSeconds;
                if (answered != null)
                {
                    string peer = CallDetails.Peer(answered.Dstchannel);
                    call.Answer = "נענתה";
                    call.BilSec = answered.Billsec;
                    call.DurationTillAns = (int)(answered.Date.AddSeconds(answered.Duration - answered.Billsec) - first.Date).TotalSeconds;
                    call.Dst = IsExtension(peer) ? peer : answered.Dst;
                }
                else
                {
                    call.Answer = "לא נענתה";
                    call.DurationTillAns = call.Duration;
                    CallDetails dialledOut = ordered.FirstOrDefault(x => x.ToTrunk);
                    call.Dst = (dialledOut ?? first).Dst;
                }
                call.DstName = NameOf(call.Dst);
                call.ExtsNotAns = string.Join(",", ordered.Where(x => x.Answer != "ANSWERED").Select(x => CallDetails.Peer(x.Dstchannel))
                    .Where(x => IsExtension(x) && x != call.Dst).Distinct());
                call.Did = ordered.Select(x => x.Did).FirstOrDefault(x => x != "") ?? "";
                call.Outbound_cnum = ordered.Select(x => x.Outbound_cnum).FirstOrDefault(x => x != "") ?? "";
                call.Recordingfile = ordered.Select(x => x.Recordingfile).FirstOrDefault(x => x != "") ?? "";
                call.Que = QueOf(ordered, ques);
                response.Add(call);
            }
            return response;
        }

        private static bool IsExtension(string name)
        {
            return name != "" && Global.users.Any(x => x.Extension == name);
        }

        private static string NameOf(string extension)
        {
            User user = Global.users.FirstOrDefault(x => x.Extension == extension);
            return user != null ? user.Name : "";
        }

        /// <summary>
        /// The queue is the leg that ran the Queue application (its first argument is the queue's number)
        /// or that ended in FreePBX's queue context ext-queues (its destination is the number).
        /// </summary>
        private static Que QueOf(List<CallDetails> legs, List<Que> ques)
        {
            foreach (CallDetails leg in legs)
            {
                string number = leg.Lastapp == "Queue" ? leg.Lastdata.Split(',')[0] : leg.Dcontext == "ext-queues" ? leg.Dst : "";
                if (number != "")
                    return ques.FirstOrDefault(x => x.Number == number) ?? new Que { Number = number, Name = number };
            }
            return new Que();
        }
    }
}
