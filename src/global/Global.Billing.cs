using System.Collections.Generic;

namespace @global
{
    public static partial class Global
    {
        /// <summary>Every extension with its credit; the limited ones (Select) have a row in asterisk.bilings.</summary>
        public static List<bilingDitaales> Bilings = new List<bilingDitaales>();
    }
}
