// Stand-in for Excel's COM interop, written from this program's callers: it does the work through ClosedXML
// on real .xlsx files instead of driving an Excel process.
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class _Workbook
    {
        private readonly Application application;
        private readonly XLWorkbook book;
        private string path;

        internal _Workbook(Application application, XLWorkbook book, string path)
        {
            this.application = application;
            this.book = book;
            this.path = path;
        }

        /// <summary>
        /// The sheet whose tab was active when the file was saved, or the first sheet; a Worksheet.
        /// </summary>
        public dynamic ActiveSheet
        {
            get
            {
                IXLWorksheet active = book.Worksheets.FirstOrDefault(ws => ws.TabActive) ?? book.Worksheet(1);
                return new Worksheet(active);
            }
        }

        public Sheets Sheets
        {
            get { return new Sheets(book); }
        }

        /// <summary>
        /// Writes an Open XML workbook (xlOpenXMLWorkbook, the only format the callers ask for) to Filename,
        /// replacing a file of that name. The extension is not looked at, so a name ending in .xls still gets
        /// an .xlsx workbook. The other arguments change nothing here: the callers pass Missing or the
        /// defaults (no passwords, no backup, no shared-workbook access).
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            Save((string)Filename);
        }

        /// <summary>
        /// SaveChanges true saves first, to Filename when it is a name, else where the workbook was opened or
        /// last saved; false or Missing closes without saving.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is bool && (bool)SaveChanges)
            {
                string target = Filename as string ?? path;
                if (target == null)
                    throw new InvalidOperationException("The workbook has never been saved; give Close a file name.");
                Save(target);
            }
            application.Workbooks.Closed(this);
            book.Dispose();
        }

        private void Save(string file)
        {
            // Formulas are evaluated so that the file holds their values, and Excel is told to recalculate
            // when it opens the file.
            book.FullCalculationOnLoad = true;
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                book.SaveAs(stream, new SaveOptions { EvaluateFormulasBeforeSaving = true });
            }
            path = Path.GetFullPath(file);
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(Application application, XLWorkbook book, string path)
            : base(application, book, path)
        {
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        /// <summary>
        /// A Worksheet by its position, counted from 1, or by its name.
        /// </summary>
        public dynamic this[object Index]
        {
            get
            {
                string name = Index as string;
                return new Worksheet(name != null ? book.Worksheet(name) : book.Worksheet(Convert.ToInt32(Index)));
            }
        }
    }
}
