/*
 * Builds a side menu of buttons in a grid and opens the windows or the web page those buttons lead
 * to. The constructor lays out the grid rows once, after InitializeComponent has created the named
 * elements. Each click handler catches any exception and shows its message in a MessageBox rather
 * than letting it reach the caller. The close handler takes the control out of its window's root
 * grid.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Reflection;
using global;
using System.Collections.Generic;
using ExtensionDialer;
using ExtensionDialer.DC;
using Asterisk.NET.Manager;
using Asterisk.NET.Manager.Event;

namespace Windows
{
    /// <summary>
    /// Interaction logic for Main3.xaml
    /// </summary>
    public partial class Main3 : UserControl
    {
        /// <summary>
        /// Folder of the running assembly, set by SetBTNs and used to find the home image under
        /// Items.
        /// </summary>
        public string path { get; set; }

        public Main3()
        {
            InitializeComponent();
            // Must come after InitializeComponent, since SetBTNs reads Gmain and the buttons that
            // it creates.
            SetBTNs();
        }
    

        private void doch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WTimeclockUsers w = new WTimeclockUsers();
                w.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void CentralizedReports_click(object sender, RoutedEventArgs e)
        {
            try
            {
                WTimeClockHour w = new WTimeClockHour();
                w.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


    

        public void SetBTNs()
        {
            try
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Row counter: the three menu buttons get 70-pixel rows 0, 1 and 2, and BHome ends
                // on row 3, a 140-pixel row, so four rows are added to Gmain in all.
                int i = 0;
                RowDefinition rd = new RowDefinition { Height = new System.Windows.GridLength(70, System.Windows.GridUnitType.Pixel) };
                Gmain.RowDefinitions.Add(rd);
                breports.Visibility = Visibility.Visible;
                Grid.SetRow(breports, i);
                i++;
                rd = new RowDefinition { Height = new System.Windows.GridLength(70, System.Windows.GridUnitType.Pixel) };
                Gmain.RowDefinitions.Add(rd);
                bCentralizedReports.Visibility = Visibility.Visible;
                Grid.SetRow(bCentralizedReports, i);
                i++;
                rd = new RowDefinition { Height = new System.Windows.GridLength(70, System.Windows.GridUnitType.Pixel) };
                Gmain.RowDefinitions.Add(rd);
                bWeb.Visibility = Visibility.Visible;
                Grid.SetRow(bWeb, i);
                i++;
                rd = new RowDefinition { Height = new System.Windows.GridLength(140, System.Windows.GridUnitType.Pixel) };
                Gmain.RowDefinitions.Add(rd);
                // Builds a file URI from the assembly folder, so a path of C:\App gives
                // C:\App\Items\home1.jpg.
                Home.Source = new BitmapImage(new Uri(path + "\\Items\\home1.jpg"));
                Grid.SetRow(BHome, i);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Removes this control from the Grid that is its window's content, which hides the
            // menu without closing the window; the window's content must be a Grid.
            var win = Window.GetWindow(this);
            Grid g = win.Content as Grid;
            g.Children.Remove(this);
        }

        private void Web_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts Chrome on the time clock page over HTTPS, at the host stored in
                // Global.setupDetails.Ip; a failure to start the process is shown in a MessageBox.
                System.Diagnostics.Process.Start("chrome", "https://" + global.Global.setupDetails.Ip + "/timeclockweb/timeclock.php");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
