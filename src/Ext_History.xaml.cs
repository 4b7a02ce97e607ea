/*
 * Shows a history of added limits for a date range and can export the rows in that range to an
 * Excel workbook. The constructor loads every record once into a list and wraps it in the default
 * collection view, which sorts by Date and asks Filter about each row. Filter reads the two date
 * pickers, and a change of the start picker refreshes the view so the grid follows. The export
 * walks the same list, applies the same Filter, and writes the rows through Excel automation
 * before closing Excel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using Button = System.Windows.Controls.Button;
using DataGrid = System.Windows.Controls.DataGrid;

using Window = System.Windows.Window;
using System.Runtime.CompilerServices;

namespace Windows
{
	/// <summary>
	/// Interaction logic for Ext_History.xaml
	/// </summary>

	public partial class Ext_History : System.Windows.Window, INotifyPropertyChanged
	{
		/// <summary>
		/// אחסון היסטוריית השינויים שהוספו
		/// </summary>
		List<global::global.ext_limit_history> ext_limit_historys = new List<global::global.ext_limit_history>();

		/// <summary>
		/// בנאי
		/// </summary>
		public Ext_History()
		{

			InitializeComponent();
			fromDate.SelectedDate = DateTime.Now;
			TilDate.SelectedDate = DateTime.Now;
			// The list is filled here only, so the grid and the export both work on this one
			// snapshot and later records appear only when the window is opened again.
			ext_limit_historys = global::global.ext_limit_history.ConvertFromTblToHistory(global::global.Global.df.GetLimitHistory());
			DataGridCollection = CollectionViewSource.GetDefaultView(ext_limit_historys);
			// The view stores this delegate and calls it again on every Refresh, so the pickers
			// are read at refresh time and not at construction.
			DataGridCollection.Filter = Filter;
			// Descending on Date puts the newest records at the top of the grid.
			DataGridCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("Date", System.ComponentModel.ListSortDirection.Descending));
			dataGrid1.ItemsSource = DataGridCollection;
		}

		private ICollectionView _dataGridCollection;

		

		public ICollectionView DataGridCollection
		{
			get { return _dataGridCollection; }
			// Raises PropertyChanged with the property name so bindings to the view pick up a
			// replaced instance.
			set { _dataGridCollection = value; NotifyPropertyChanged("DataGridCollection"); }
		}

		private void FilterCollection()
		{
			// Refresh re-runs Filter for every item, which is how a new picker date takes effect.
			if (_dataGridCollection != null)
				_dataGridCollection.Refresh();
		}
		public bool Filter(object obj)
		{
			
			try
			{
				var entry = obj as global::global.ext_limit_history;
				// Both sides are cut to the date part, so the range is whole days and inclusive:
				// with both pickers on the same day, every record of that day passes whatever its
				// time.
				if ( entry.Date.Date >= fromDate.SelectedDate.Value.Date & entry.Date.Date <= TilDate.SelectedDate.Value.Date)
				{

					return true;
				}
				else return false;
			}
			catch (Exception ex)
			{
				// A null or non-matching item, or a picker with no date (Value throws), lands here
				// and the row is hidden.
				return false;
			}
		}
		/// <summary>
		/// יצוא קובץ אקסל
		/// </summary>
		/// <param name="excel_file">any</param>
		public void export_datagridview_to_excel(string excel_file)
		{
			Button_Click(new object(), new System.Windows.RoutedEventArgs());
			object miss = System.Reflection.Missing.Value;

			try
			{
				//Open Excel with the Application object.
				Application oXL = new Application();
				// The workbook is kept in the oWB property until it is saved and closed below.
				oWB = oXL.Workbooks.Add("");
				_Worksheet oSheet = (_Worksheet)oWB.ActiveSheet;

				//Use the sheet.
				//Add table headers going cell by cell.
				int columnCount = 0;

				 // Row 1 holds four headers, each cell setting its whole column's width;
				 // columnCount is pre-incremented so the columns run 1 to 4.
				 oSheet.Cells[1, ++columnCount] ="תאריך"; oSheet.Cells[1, columnCount].EntireColumn.ColumnWidth = 20;
				 oSheet.Cells[1, ++columnCount] = "שם התלמיד"; oSheet.Cells[1, columnCount].EntireColumn.ColumnWidth = 25;
				 oSheet.Cells[1, ++columnCount] = "משתמש שהוסיף";oSheet.Cells[1, columnCount].EntireColumn.ColumnWidth = 25;
				 oSheet.Cells[1, ++columnCount] = "כמות שהוסיפו"; oSheet.Cells[1, columnCount].EntireColumn.ColumnWidth = 25;
				 
				 // Data starts on row 2 under the headers and row only grows for records that pass
				 // Filter, so the sheet has no gaps.
				 int row = 2;
				 foreach (global::global.ext_limit_history item in ext_limit_historys)
				 {
					 if (Filter(item))
					 {
						 columnCount = 0;
						 oSheet.Cells[row, ++columnCount] = item.Date;
						 // Writing the value as a formula returning a quoted string makes Excel
						 // keep it as text rather than reinterpret it.
						 oSheet.Cells[row, ++columnCount] = "=\"" + item.Student + "\"";
						 oSheet.Cells[row, ++columnCount] = "=\"" + item.User + "\""; ;
						 // Sum is divided by 60 and multiplied by NumSecon; for example a Sum of
						 // 120 gives 2 times NumSecon, written as text through the same formula
						 // form.
						 oSheet.Cells[row, ++columnCount] = "=\"" + float.Parse(item.Sum.ToString())/60 * global::global.Global.campnyDitalesGlobal.NumSecon +"\"";
						row++;
					 }
				 }

				//Format A1:D1 as bold with a background color.
				oSheet.get_Range("A1", "D1").Font.Bold = true;
				oSheet.get_Range("A1", "D1").Interior.ColorIndex = 35;

				columnCount = 0;
				// Turning alerts off lets SaveAs replace an existing file without Excel stopping
				// for a prompt.
				oXL.DisplayAlerts = false;

				oWB.SaveAs(excel_file, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, true, false, XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlLocalSessionChanges, Type.Missing, Type.Missing, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				oWB.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
				oXL.Quit();
				#region release object
				oXL = null;
				oSheet = null;
				oWB = null;

				//Garbage collect.
				GC.Collect();
				// Collecting and waiting twice lets the finalizers of the released Excel wrapper
				// objects run before the method returns.
				GC.WaitForPendingFinalizers();
				GC.Collect();
				GC.WaitForPendingFinalizers();
				#endregion
			}
			catch (Exception ex)
			{
				// Any failure in opening, filling or saving is reported in a message box instead
				// of being thrown to the caller.
				System.Windows.MessageBox.Show(ex.Message);
			}
		}


		private void Export_To_Exel(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				Microsoft.Win32.SaveFileDialog saveFileDialog2 = new Microsoft.Win32.SaveFileDialog();
				saveFileDialog2.FileName = "";
				saveFileDialog2.DefaultExt = "."; // Default file extension
				saveFileDialog2.Filter = "Execl files (*.xls)|*.xls"; // Filter files by extension
				bool? result2 = saveFileDialog2.ShowDialog();

				// Process save file dialog box results
				if (result2 == true)
				{
					string filename = saveFileDialog2.FileName;
					// The export only runs when the user confirms a file name; cancelling the
					// dialog does nothing.
					export_datagridview_to_excel(filename);
				}
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message);
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string property)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}

		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{

		}

		


		public _Workbook oWB { get; set; }


		/// <summary>
		/// A new start date only needs a refresh, since Filter reads the picker directly.
		/// </summary>
		private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			FilterCollection();
		}
	}
}
