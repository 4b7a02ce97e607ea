using System.Collections.Generic;

namespace @global
{
    public static partial class Global
    {
        /// <summary>The time clock's offices, loaded by getData.</summary>
        public static List<Office> Offices = new List<Office>();
    }
}
