/*
 * Shows a report menu panel whose actions depend on the KindOfReport given at construction. For
 * kind 1 the show button opens the Response window maximized, and for any other value it opens a
 * centralized reports window. Export passes the kind and this panel to WDistributingReports.
 * SetBTNs builds a three-row layout, and the home button removes the panel from the hosting
 * window's root Grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.ServiceModel;
using @global;
using Windows.windows;
using WpfApplication3.@global;

namespace Windows.windows
{
    public partial class main5 : UserControl
    {
        /// <summary>
        /// Only compared against 1 in this class; the value is also passed unchanged to the export
        /// window.
        /// </summary>
        int KindOfReport;

        public main5(int KindOfReport)
        {
            InitializeComponent();
            this.KindOfReport = KindOfReport; 
            SetBTNs();

        }

        private void show_doch_Click(object sender, RoutedEventArgs e)
        {
            if (KindOfReport == 1)
            {
                try
                {
                    // The window is obtained through GetResponseInstance instead of being
                    // constructed here, then maximized after it is shown.
                    Response r = Response.GetResponseInstance();
                    r.Show();
                    r.WindowState = WindowState.Maximized;
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
            else
            {
                try
                {
                    CentralizedReports r = new CentralizedReports(null);
                    r.Show();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Adds rows of 80, 80 and 200 px to Gmain, so breports goes to row 0, bCentralizedReports
        /// to row 1 and BHome to row 2. A failure loading Items\home1.jpg beside the assembly is
        /// shown in a message box.
        /// </summary>
        public void SetBTNs()
        {
            try
            {
                String exePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                int index = 0;

                RowDefinition r2 = new RowDefinition();
                r2.Height = new GridLength(80, GridUnitType.Pixel);
                Gmain.RowDefinitions.Add(r2);
                breports.Visibility = Visibility.Visible;
                Grid.SetRow(breports, index);
                index++;

                RowDefinition r3 = new RowDefinition();
                r3.Height = new GridLength(80, GridUnitType.Pixel);
                Gmain.RowDefinitions.Add(r3);
                bCentralizedReports.Visibility = Visibility.Visible;
                Grid.SetRow(bCentralizedReports, index);
                index++;

                RowDefinition r1 = new RowDefinition();
                r1.Height = new GridLength(200, GridUnitType.Pixel);
                Gmain.RowDefinitions.Add(r1);

                Image image = new Image();
                BitmapImage logo = new BitmapImage(new Uri(exePath + @"\Items\home1.jpg"));
                image.Source = logo;
                Home.Source = image.Source;
                Grid.SetRow(BHome, index);

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Export_doch_click(object sender, RoutedEventArgs e)
        {
            try
            {
                WDistributingReports r = new WDistributingReports(KindOfReport, this);
                r.Show();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Only removes this panel from the root Grid; nothing is added in its place.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window Wmain = Window.GetWindow(this);
            Grid mainGrid = Wmain.Content as Grid;
            mainGrid.Children.Remove(this);
        }
    }
}
