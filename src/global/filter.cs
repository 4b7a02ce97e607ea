using System;
using System.ComponentModel;

namespace @global
{
    /// <summary>
    /// The filter of the call report (Response) and the centralized report, bound two-way to their
    /// boxes; a saved report (PageSwitcher.createTeport) sets it from code, so every change is announced.
    /// </summary>
    public class filter : INotifyPropertyChanged
    {
        private DateTime fromDate;
        private DateTime tilDate;
        private int sTFilter;
        private int dircshon;
        private string dId = "";
        private string dIdIn = "";
        private string eXFilter = "";
        private string eXNOFilter = "";
        private string eXNameFilter = "";
        private string telephon = "";
        private string tfB = "";
        private string tfD = "";
        private string tTb = "";
        private string tTD = "";

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, string name)
        {
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public DateTime FromDate { get { return fromDate; } set { Set(ref fromDate, value, "FromDate"); } }
        public DateTime TilDate { get { return tilDate; } set { Set(ref tilDate, value, "TilDate"); } }
        /// <summary>0 all, 1 answered, 2 not answered, 3 in-and-out or not answered.</summary>
        public int STFilter { get { return sTFilter; } set { Set(ref sTFilter, value, "STFilter"); } }
        public int Dircshon { get { return dircshon; } set { Set(ref dircshon, value, "Dircshon"); } }
        /// <summary>The number the call was made to.</summary>
        public string DId { get { return dId; } set { Set(ref dId, value ?? "", "DId"); } }
        /// <summary>The outgoing caller ID.</summary>
        public string DIdIn { get { return dIdIn; } set { Set(ref dIdIn, value ?? "", "DIdIn"); } }
        /// <summary>The caller's number (Response) or an extension (CentralizedReports).</summary>
        public string EXFilter { get { return eXFilter; } set { Set(ref eXFilter, value ?? "", "EXFilter"); } }
        public string EXNOFilter { get { return eXNOFilter; } set { Set(ref eXNOFilter, value ?? "", "EXNOFilter"); } }
        public string EXNameFilter { get { return eXNameFilter; } set { Set(ref eXNameFilter, value ?? "", "EXNameFilter"); } }
        /// <summary>The destination.</summary>
        public string Telephon { get { return telephon; } set { Set(ref telephon, value ?? "", "Telephon"); } }
        /// <summary>Wait from (seconds).</summary>
        public string TfB { get { return tfB; } set { Set(ref tfB, value ?? "", "TfB"); } }
        /// <summary>Talk from (seconds).</summary>
        public string TfD { get { return tfD; } set { Set(ref tfD, value ?? "", "TfD"); } }
        /// <summary>Wait until (seconds).</summary>
        public string TTb { get { return tTb; } set { Set(ref tTb, value ?? "", "TTb"); } }
        /// <summary>Talk until (seconds).</summary>
        public string TTD { get { return tTD; } set { Set(ref tTD, value ?? "", "TTD"); } }
    }
}
