using System.Collections.Generic;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>The phone book and its groups.</summary>
    public static partial class Global
    {
        public static List<PhoneRecord> PhoneBook = new List<PhoneRecord>();
        public static List<telphonRecordGroups> groups = new List<telphonRecordGroups>();
    }
}
