using System.Collections.Generic;
using WpfApplication3.@global;

namespace @global
{
    public static partial class Global
    {
        /// <summary>The report mailing schedules that the report timer sends (loaded at login).</summary>
        public static List<DistributingReports> distributingReports = new List<DistributingReports>();
        /// <summary>The queue alert rules that the alert timer checks (loaded at login).</summary>
        public static List<ControlExtensions> controlExtensions = new List<ControlExtensions>();
        /// <summary>The SMS history; SendSms adds each message it sends.</summary>
        public static List<history> historys = new List<history>();
        /// <summary>The SMS templates of the template picker.</summary>
        public static List<Templatee> Templates = new List<Templatee>();
    }
}
