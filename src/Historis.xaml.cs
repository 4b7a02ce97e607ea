/*
 * Lists sent records in a grid, limited to a date range chosen with two pickers. The constructor
 * loads all records into a shared global list, binds the grid to its default collection view and
 * installs Filter on that view, then sets the window icon from a file beside the assembly. Filter
 * keeps only records whose send date falls between the pickers, and the button assigns Filter
 * again so the view re-evaluates every row.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Resources;
using ClosedXML.Excel;
using System.IO;
namespace Windows
{
    public partial class Historis : Window
    {
        ICollectionView DataGridCollection;

        public Historis()
        {
            try
            {
                InitializeComponent();
                fromDate.SelectedDate = DateTime.Today;
                TilDate.SelectedDate = DateTime.Now;
                // The loaded list is stored in the shared global field as well as bound here, so
                // other code reading that field sees the same records.
                dataGrid1.DataContext = global::global.Global.historys = WpfApplication3.global.history.ConvertFromTblToHistory(global::global.Global.df.GetHistory());
                DataGridCollection = CollectionViewSource.GetDefaultView(global::global.Global.historys);
                dataGrid1.ItemsSource = DataGridCollection;
                this.DataContext = DataGridCollection;
                DataGridCollection.Filter = Filter;
                // The icon path is built from the running assembly's folder, so call.ico must sit
                // next to the executable.
                string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                System.Windows.Controls.Image logo = new System.Windows.Controls.Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(path + "\\call.ico"))
                };
                this.Icon = logo.Source;

            }
            catch (Exception ee) { System.Windows.MessageBox.Show(ee.Message); }
         
        }

        private void dataGrid1_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        public bool Filter(object obj)
        {
            try
            {
                WpfApplication3.global.history d = (obj as WpfApplication3.global.history);
                // Items that are not history records are hidden.
                if (d != null)
                {
                    {
                        // Compares with nullable dates, so an empty picker makes the comparison
                        // false and hides every row. The start date opens at today's midnight, so
                        // today's records, compared by their date alone, are shown.
                        if (d.DateOfSend.Date >= fromDate.SelectedDate && d.DateOfSend.Date <= TilDate.SelectedDate)
                            return true;
                        else return false;
                    }
                }
                else return false;
            }
            catch (Exception e) { return false; }
          
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Assigning the filter to the view makes it evaluate every item again with the
                // current picker dates.
                this.DataGridCollection.Filter = Filter;
            }
            catch (Exception ex) { System.Windows.MessageBox.Show(ex.Message); }
        }
    }
}
