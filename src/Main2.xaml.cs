/*
 * Second menu page for reports. It shows a home image loaded from the Items folder beside the
 * assembly and opens report windows from its buttons, passing this control to the export windows.
 * Its back button removes the control from the host window's root Grid.
 */
using ExtensionDialer;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

namespace Windows
{
    /// <summary>
    /// Interaction logic for Main2.xaml
    /// </summary>
    public partial class Main2 : UserControl
    {

        public string path { get; set; }
        public Main2()
        {
            this.InitializeComponent();

            path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);



            // Wraps a BitmapImage in a temporary Image only to read its Source back. The file path
            // is built by concatenation, so a folder C:\App gives C:\App\Items\home1.jpg. There is
            // no try here, so a failed load throws out of the constructor.
            Home.Source = new Image
            {

                Source = new BitmapImage(new Uri(path + @"\Items\home1.jpg"))

            }.Source;

        }

        private void doch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window comes from Response's static accessor rather than a constructor; it
                // is then maximized and brought to the front.
                Response a = Response.GetResponseInstance();
                a.Show();
                a.WindowState = WindowState.Maximized;
                a.Activate();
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

                CentralizedReports CentralizedReport = new CentralizedReports(null);
                CentralizedReport.Show();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Assumes the window's Content is a Grid. Otherwise the as cast yields null and Remove
            // throws, since this handler has no try.
            Grid Gmain = window.Content as Grid;
            Gmain.Children.Remove(this);
        }
        private void export_doch_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // The first argument is 1 here and 2 in the centralized export handler; the window
                // also receives this control.
                WDistributingReports wDistributingReports = new WDistributingReports(1 ,this);
                wDistributingReports.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void export_CentralizedReports_click(object sender, RoutedEventArgs e)
        {


            // No try here, unlike the other export handler, so construction errors propagate out
            // of the click.
            WDistributingReports wDistributingReports = new WDistributingReports(2, this);
            wDistributingReports.Show();

        }

        private void bMounthREport_Click(object sender, RoutedEventArgs e)
        {


            windows.MonthlyReports MounthlyReports = new windows.MonthlyReports(Window.GetWindow(this) as PageSwitcher);
            MounthlyReports.Show();

          
        }

      

    }
}
