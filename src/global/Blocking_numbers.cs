/*
 * Holds a blocked number and builds the list of them from a query's table, one per row in the
 * rows' order.
 */
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A blocked phone number (asterisk.blocking_numbers).</summary>
    public class Blocking_numbers
    {
        public int Id { get; set; }
        public string Number { get; set; }

        public static List<Blocking_numbers> ConvertFromTblToBlocking_numbers(DataTable tbl)
        {
            List<Blocking_numbers> numbers = new List<Blocking_numbers>();
            // (int)row["Id"] unboxes, so the Id column must come back as a 32-bit integer and not
            // another numeric type.
            foreach (DataRow row in tbl.Rows)
                numbers.Add(new Blocking_numbers { Id = (int)row["Id"], Number = row["Number"].ToString() });
            return numbers;
        }
    }
}
