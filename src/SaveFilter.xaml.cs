/*
 * A dialog that saves a filter query under a name the user types. The constructor stores the query
 * and its kind. OK inserts the filter through the shared data layer only if the name is new,
 * reloads the cached filter list and closes. Cancel just closes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Windows
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public partial class SaveFilter : Window
    {

        string Query; int kindofFilter;
        public SaveFilter(string Query, int kindofFilter)
        {
            InitializeComponent();
            this.Query = Query;
            this.kindofFilter = kindofFilter;
        }


        void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // The name is compared exactly, so case counts, against the in-memory list. A
            // duplicate shows a message and leaves the dialog open for another name.
            if (!global.Global.filterReports.Any(x => x.Name == txtAnswer.Text))
            {
                global.Global.df.InsertFilterReport(txtAnswer.Text, Query, kindofFilter);
                // The whole list is reread from the store, so later duplicate checks also see the
                // row just added.
                global.Global.filterReports = global.FilterReport.ConvertFromTblToFilterReport(global.Global.df.GetFilterReport());
                Close();
            }
            else
                MessageBox.Show("שם סינון קיים");


        }


        void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
