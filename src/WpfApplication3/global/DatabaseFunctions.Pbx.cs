/*
 * Two plain reads of the PBX's extensions and queues, each ordered by extension number.
 */
using System.Data;

namespace WpfApplication3.@global
{
    /// <summary>The PBX's own tables: its extensions and queues.</summary>
    public partial class DatabaseFunctions
    {
        public DataTable GetExtension()
        {
            return PbxQuery("SELECT extension, name, password FROM asterisk.users ORDER BY extension");
        }

        /// <summary>
        /// Gives the queue numbers that GetControlExtensions joins on.
        /// </summary>
        public DataTable Getques()
        {
            return PbxQuery("SELECT extension, descr FROM asterisk.queues_config ORDER BY extension");
        }
    }
}
