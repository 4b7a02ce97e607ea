// Stand-in for Excel's COM interop, written from this program's callers: it does the work through ClosedXML
// on real .xlsx files instead of driving an Excel process.
using System;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    internal enum RangeKind
    {
        Cells,
        Rows,
        Columns
    }

    /// <summary>
    /// A block of cells on a sheet, from (top, left) to (bottom, right), counted from 1. Whether it was reached
    /// through Rows, Columns or Cells decides what Count and a single index count.
    /// </summary>
    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly int top;
        private readonly int left;
        private readonly int bottom;
        private readonly int right;
        private readonly RangeKind kind;

        internal Range(IXLWorksheet sheet, int top, int left, int bottom, int right, RangeKind kind)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
            this.kind = kind;
        }

        private IXLRange Area
        {
            get { return sheet.Range(top, left, bottom, right); }
        }

        /// <summary>
        /// [row, column] is one cell counted from this block's top left cell (it may lie outside the block).
        /// A single index gives the n-th column of Columns, the n-th row of Rows, or the n-th cell of Cells
        /// counted along the rows. Assigning to it sets that cell's Value.
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get { return At(RowIndex, ColumnIndex); }
            set { At(RowIndex, ColumnIndex).Write((object)value); }
        }

        public Range Cells
        {
            get { return new Range(sheet, top, left, bottom, right, RangeKind.Cells); }
        }

        public Range Rows
        {
            get { return new Range(sheet, top, left, bottom, right, RangeKind.Rows); }
        }

        public Range Columns
        {
            get { return new Range(sheet, top, left, bottom, right, RangeKind.Columns); }
        }

        /// <summary>
        /// Rows in a Rows range, columns in a Columns range, cells otherwise.
        /// </summary>
        public int Count
        {
            get
            {
                int rows = bottom - top + 1;
                int columns = right - left + 1;
                return kind == RangeKind.Rows ? rows : kind == RangeKind.Columns ? columns : rows * columns;
            }
        }

        public Range EntireColumn
        {
            get { return new Range(sheet, 1, left, _Worksheet.MaxRow, right, RangeKind.Columns); }
        }

        /// <summary>
        /// One cell gives its value as Excel does: a double for a number, a string for text, a bool, a
        /// DateTime for a date or time, the result for a formula, and null when empty. A larger block gives
        /// an object[,] indexed from 1. Assigning writes every cell of the block: a string starting with "="
        /// becomes a formula, other text is read as Excel reads what is typed (so "0501" becomes the number 501),
        /// and null empties the cell.
        /// </summary>
        public dynamic Value
        {
            get
            {
                if (top == bottom && left == right)
                    return Read(sheet.Cell(top, left));
                object[,] values = (object[,])Array.CreateInstance(typeof(object),
                    new[] { bottom - top + 1, right - left + 1 }, new[] { 1, 1 });
                for (int r = top; r <= bottom; r++)
                    for (int c = left; c <= right; c++)
                        values[r - top + 1, c - left + 1] = Read(sheet.Cell(r, c));
                return values;
            }
            set
            {
                Write((object)value);
            }
        }

        /// <summary>
        /// Sets the width, in characters, of every column the block covers.
        /// </summary>
        public object ColumnWidth
        {
            set { sheet.Columns(left, right).Width = Convert.ToDouble(value); }
        }

        /// <summary>
        /// An XlHAlign value.
        /// </summary>
        public object HorizontalAlignment
        {
            set { Area.Style.Alignment.Horizontal = Horizontal(value); }
        }

        /// <summary>
        /// The cells' style; here only its HorizontalAlignment is served, and it is applied to this block
        /// (Excel would change the named style "Normal" shared by the workbook).
        /// </summary>
        public dynamic Style
        {
            get { return new Style(this); }
        }

        public Font Font
        {
            get { return new Font(Area); }
        }

        public Interior Interior
        {
            get { return new Interior(Area); }
        }

        public Borders Borders
        {
            get { return new Borders(Area); }
        }

        public Validation Validation
        {
            get { return new Validation(Area); }
        }

        public void Merge()
        {
            Area.Merge();
        }

        /// <summary>
        /// The smallest block holding this one and other.
        /// </summary>
        internal Range Spanning(Range other)
        {
            return new Range(sheet, Math.Min(top, other.top), Math.Min(left, other.left),
                Math.Max(bottom, other.bottom), Math.Max(right, other.right), RangeKind.Cells);
        }

        private static XLAlignmentHorizontalValues Horizontal(object value)
        {
            switch ((XlHAlign)value)
            {
                case XlHAlign.xlHAlignCenter:
                    return XLAlignmentHorizontalValues.Center;
                case XlHAlign.xlHAlignRight:
                    return XLAlignmentHorizontalValues.Right;
                default:
                    throw new ArgumentOutOfRangeException("value", value, "Not an XlHAlign value.");
            }
        }

        private Range At(object rowIndex, object columnIndex)
        {
            int n = Convert.ToInt32(rowIndex);
            if (columnIndex != null && !(columnIndex is System.Reflection.Missing))
            {
                int row = top + n - 1;
                int column = left + Convert.ToInt32(columnIndex) - 1;
                return new Range(sheet, row, column, row, column, RangeKind.Cells);
            }
            if (kind == RangeKind.Columns)
                return new Range(sheet, top, left + n - 1, bottom, left + n - 1, RangeKind.Columns);
            if (kind == RangeKind.Rows)
                return new Range(sheet, top + n - 1, left, top + n - 1, right, RangeKind.Rows);
            int width = right - left + 1;
            int cellRow = top + (n - 1) / width;
            int cellColumn = left + (n - 1) % width;
            return new Range(sheet, cellRow, cellColumn, cellRow, cellColumn, RangeKind.Cells);
        }

        private void Write(object value)
        {
            for (int r = top; r <= bottom; r++)
            {
                for (int c = left; c <= right; c++)
                {
                    IXLCell cell = sheet.Cell(r, c);
                    string text = value as string;
                    if (value == null)
                        cell.Clear(XLClearOptions.Contents);
                    else if (text != null && text.Length > 1 && text[0] == '=')
                        cell.FormulaA1 = text.Substring(1);
                    else
                        cell.Value = value;
                }
            }
        }

        private static object Read(IXLCell cell)
        {
            if (cell.IsEmpty())
                return null;
            object value;
            if (cell.HasFormula)
            {
                // A formula ClosedXML cannot work out gives the value stored in the file.
                try
                {
                    value = cell.Value;
                }
                catch (Exception)
                {
                    value = cell.CachedValue;
                }
            }
            else
            {
                value = cell.Value;
            }
            if (value is TimeSpan)
                return DateTime.FromOADate(((TimeSpan)value).TotalDays);
            return value;
        }
    }

    public class Style
    {
        private readonly Range range;

        internal Style(Range range)
        {
            this.range = range;
        }

        /// <summary>
        /// An XlHAlign value.
        /// </summary>
        public object HorizontalAlignment
        {
            set { range.HorizontalAlignment = value; }
        }
    }

    public class Font
    {
        private readonly IXLRange range;

        internal Font(IXLRange range)
        {
            this.range = range;
        }

        public object Bold
        {
            set { range.Style.Font.Bold = Convert.ToBoolean(value); }
        }
    }

    public class Interior
    {
        private readonly IXLRange range;

        internal Interior(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// An OLE colour, 0x00BBGGRR, as System.Drawing.ColorTranslator.ToOle gives.
        /// </summary>
        public object Color
        {
            set { range.Style.Fill.BackgroundColor = OleColor(value); }
        }

        /// <summary>
        /// An entry of Excel's 56-colour palette, 1 to 56; in the file's indexed colours it is entry n + 7.
        /// </summary>
        public object ColorIndex
        {
            set { range.Style.Fill.BackgroundColor = XLColor.FromIndex(Convert.ToInt32(value) + 7); }
        }

        internal static XLColor OleColor(object value)
        {
            int ole = Convert.ToInt32(value);
            return XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
        }
    }

    /// <summary>
    /// All the lines of a block: around it and between its cells.
    /// </summary>
    public class Borders
    {
        private readonly IXLRange range;

        internal Borders(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// An XlLineStyle value; xlContinuous draws thin lines, Excel's default weight.
        /// </summary>
        public object LineStyle
        {
            set
            {
                XLBorderStyleValues style;
                switch ((XlLineStyle)value)
                {
                    case XlLineStyle.xlContinuous:
                        style = XLBorderStyleValues.Thin;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value", value, "Not an XlLineStyle value.");
                }
                range.Style.Border.OutsideBorder = style;
                range.Style.Border.InsideBorder = style;
            }
        }

        /// <summary>
        /// An OLE colour, 0x00BBGGRR.
        /// </summary>
        public object Color
        {
            set
            {
                XLColor color = Interior.OleColor(value);
                range.Style.Border.OutsideBorderColor = color;
                range.Style.Border.InsideBorderColor = color;
            }
        }
    }

    /// <summary>
    /// The validation rule of a block. Only list rules exist here, the one kind the callers add.
    /// </summary>
    public class Validation
    {
        private readonly IXLRange range;

        internal Validation(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// A list rule with an in-cell drop-down that stops other entries (xlValidAlertStop). Formula1 is the
        /// list itself, "a,b", or a reference starting with "=". An empty list adds no rule, since a drop-down
        /// with nothing in it would refuse every entry. Operator and Formula2 mean nothing for a list.
        /// </summary>
        public void Add(XlDVType Type, object AlertStyle = null, object Operator = null, object Formula1 = null, object Formula2 = null)
        {
            string list = Convert.ToString(Formula1);
            if (list == "")
                return;
            IXLDataValidation rule = range.SetDataValidation();
            rule.List(list[0] == '=' ? list.Substring(1) : "\"" + list + "\"", true);
            rule.ErrorStyle = XLErrorStyle.Stop;
        }

        public bool InCellDropdown
        {
            set
            {
                foreach (IXLCell cell in range.Cells())
                    cell.DataValidation.InCellDropdown = value;
            }
        }
    }
}
