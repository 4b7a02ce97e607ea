// Stand-in for Excel's COM interop, written from this program's callers: it does the work through ClosedXML
// on real .xlsx files instead of driving an Excel process.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class _Worksheet
    {
        internal const int MaxRow = 1048576;
        internal const int MaxColumn = 16384;

        private readonly IXLWorksheet sheet;

        internal _Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Every cell of the sheet, so Cells[row, column] is one cell, both counted from 1.
        /// </summary>
        public Range Cells
        {
            get { return new Range(sheet, 1, 1, MaxRow, MaxColumn, RangeKind.Cells); }
        }

        /// <summary>
        /// Every column of the sheet, so Columns[n] is column n.
        /// </summary>
        public Range Columns
        {
            get { return new Range(sheet, 1, 1, MaxRow, MaxColumn, RangeKind.Columns); }
        }

        /// <summary>
        /// The smallest block holding every cell with a value or a formula; A1 alone on an empty sheet.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = sheet.RangeUsed();
                if (used == null)
                    return new Range(sheet, 1, 1, 1, 1, RangeKind.Cells);
                IXLRangeAddress a = used.RangeAddress;
                return new Range(sheet, a.FirstAddress.RowNumber, a.FirstAddress.ColumnNumber,
                    a.LastAddress.RowNumber, a.LastAddress.ColumnNumber, RangeKind.Cells);
            }
        }

        /// <summary>
        /// The indexed property Range[Cell1, Cell2]; see get_Range.
        /// </summary>
        public WorksheetRanges Range
        {
            get { return new WorksheetRanges(sheet); }
        }

        /// <summary>
        /// The block from Cell1 to Cell2, each an address such as "B2" (Cell1 may be "A1:D4") or a Range.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            return Range[Cell1, Cell2];
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
            : base(sheet)
        {
        }
    }

    /// <summary>
    /// What _Worksheet.Range returns, so that callers can write Range[Cell1, Cell2] as with Excel.
    /// </summary>
    public class WorksheetRanges
    {
        private readonly IXLWorksheet sheet;

        internal WorksheetRanges(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object Cell1, object Cell2 = null]
        {
            get
            {
                Range first = Block(Cell1);
                Range last = Cell2 == null || Cell2 is System.Reflection.Missing ? first : Block(Cell2);
                return first.Spanning(last);
            }
        }

        private Range Block(object cell)
        {
            Range range = cell as Range;
            if (range != null)
                return range;
            IXLRangeAddress a = sheet.Range((string)cell).RangeAddress;
            return new Range(sheet, a.FirstAddress.RowNumber, a.FirstAddress.ColumnNumber,
                a.LastAddress.RowNumber, a.LastAddress.ColumnNumber, RangeKind.Cells);
        }
    }
}
