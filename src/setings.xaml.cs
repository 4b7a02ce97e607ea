/*
 * Settings window bound to the shared global company details. Window_Loaded docks it to a bottom
 * corner of the working area, and Window_Closing_1 writes the company details and the global setup
 * details to the database. Errors while loading, placing and saving are shown in a message box
 * rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Windows {
	/// <summary>
	/// Interaction logic for setings.xaml
	/// </summary>
    public partial class Setings : Window {

        string CurentIp;
        public ICollectionView DataGridCollection { get; set; }
        windows.main4 page;
     

        public Setings() {

            try
            {
                this.InitializeComponent();
                // The bindings act on the global object itself, which Window_Closing_1 later
                // saves.
                this.DataContext = @global.Global.campnyDitalesGlobal;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }
        
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {            
        }




        private void Button_Click_1(object sender, RoutedEventArgs e) {
           
          
           
         
        }


        /// <summary>
        /// Chaining to the parameterless constructor initialises the controls and the data context
        /// before page is kept.
        /// </summary>
        public Setings(windows.main4 page):this() {
            this.page = page;
        }

      

        private void Window_Closed(object sender, EventArgs e) {
        }       

        private void TXTipi_TextChanged(object sender, TextChangedEventArgs e) {

        }

        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {

        }



        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e) {
            try
            {
                // Company details are saved first. If that update throws, setup details are not
                // saved, and since Cancel is left unset the window still closes.
                @global.Global.df.UpdateCampnyDitalesGlobal(@global.Global.campnyDitalesGlobal);
                @global.Global.df.UpdatesSetupDitales(@global.Global.setupDetails);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // On a Hebrew UI the window is docked to the left edge, otherwise to the right
                // edge of the working area of the screen it is on. The working area is in device
                // pixels and is turned into the window's units.
                var workingArea = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle).WorkingArea;
                // At 150% scaling M11 is 2/3, so a right edge of 1920 device pixels becomes 1280
                // and a 300-wide window gets Left 980.
                var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                if (System.Globalization.CultureInfo.InstalledUICulture.Name == "he-IL")
                    this.Left = workingArea.Left * fromDevice.M11 + 10;
                else
                    this.Left = workingArea.Right * fromDevice.M11 - this.Width;
                // The window's bottom edge meets the bottom of the working area.
                this.Top = workingArea.Bottom * fromDevice.M22 - this.Height;
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message); ;
            }
        }

 
       



       
      

     



    }
}
