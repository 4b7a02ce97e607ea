// Stand-in for Excel's COM interop, written from this program's callers: it does the work through ClosedXML
// on real .xlsx files instead of driving an Excel process.
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// One "Excel instance": the workbooks it has open. Callers create it with new Application().
    /// </summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }

        /// <summary>
        /// The stand-in never prompts: SaveAs always replaces an existing file, which is what the callers
        /// ask for by setting this to false.
        /// </summary>
        public bool DisplayAlerts { get; set; }

        /// <summary>
        /// Closes every workbook still open without saving it.
        /// </summary>
        public void Quit()
        {
            foreach (_Workbook wb in new List<_Workbook>(Workbooks.OpenBooks))
            {
                wb.Close(false, null, null);
            }
        }
    }

    public class Workbooks
    {
        private readonly Application application;
        internal readonly List<_Workbook> OpenBooks = new List<_Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// A new blank workbook with one sheet, "Sheet1". The callers pass "" as Template.
        /// </summary>
        public Workbook Add(object Template)
        {
            XLWorkbook book = new XLWorkbook();
            book.AddWorksheet("Sheet1");
            return Opened(new Workbook(application, book, null));
        }

        /// <summary>
        /// Loads the file whatever its extension, as Excel does; its content must be an Open XML workbook.
        /// The file is read whole and not kept open, so others may still write it.
        /// </summary>
        public Workbook Open(string Filename)
        {
            MemoryStream content = new MemoryStream(File.ReadAllBytes(Filename));
            return Opened(new Workbook(application, new XLWorkbook(content), Path.GetFullPath(Filename)));
        }

        private Workbook Opened(Workbook wb)
        {
            OpenBooks.Add(wb);
            return wb;
        }

        internal void Closed(_Workbook wb)
        {
            OpenBooks.Remove(wb);
        }
    }
}
