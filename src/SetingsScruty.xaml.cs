/*
 * A control that gates settings behind a security code. The constructor records firstTime and
 * queues focus to the code box. Pressing Enter calls goToSetings, which compares the entered code
 * with setupDetails.SecurtyCode. A wrong code shows the Error element. A right code either
 * replaces the row-4 control of the PageSwitcher with main4, when firstTime is set, or opens the
 * setingsPorts window.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace Windows
{
    /// <summary>
    /// Interaction logic for SetingsScruty.xaml
    /// </summary>
    public partial class SetingsScruty : UserControl
    {
        string CurentIp;
        bool firstTime = false;
        public SetingsScruty(bool firstTime)

        {
            string FilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            try
            {

                InitializeComponent();

                // Focus is queued on the dispatcher because the box is not yet shown while the
                // constructor runs, so a direct Focus call would have no effect.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
                {
                    TBManualNumber.Focus();
                    Keyboard.Focus(TBManualNumber);
                }));
                this.firstTime = firstTime;
                // The home image is read from the Items folder beside the executable; a missing
                // file lands in the catch.
                Home.Source = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(FilePath + "\\Items\\home1.jpg")) }.Source;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window y = Window.GetWindow(this);
            Grid grid1 = y.Content as Grid;
            grid1.Children.Remove(this);

        }
        public void bt_Click(object sender, RoutedEventArgs e)
        {



        }
        /// <summary>
        /// The comparison is exact and case-sensitive. Nothing is hidden again, so Error stays
        /// visible after a later correct entry.
        /// </summary>
        public void goToSetings()
        {
            if (TBManualNumber.Password == global.Global.setupDetails.SecurtyCode)
                if (firstTime == true)
                {
                    PageSwitcher pagesw = Window.GetWindow(this) as PageSwitcher;
                    Grid grid = pagesw.Content as Grid;
                    // Only the first child in row 4 is removed. The break is required, because
                    // changing Children while the foreach runs would throw.
                    foreach (UIElement item in grid.Children)
                    {
                        if (Grid.GetRow(item) == 4)
                        {
                            grid.Children.Remove(item);
                            break;
                        }
                    }
                    Windows.windows.main4 controlUser = new Windows.windows.main4(false);
                    Grid.SetRow(controlUser, 4);
                    // Both timers are stopped and their references cleared before main4 is shown,
                    // so the PageSwitcher keeps neither running.
                    if (pagesw.sendcontol != null)
                        pagesw.sendcontol.Stop();
                    pagesw.sendcontol = null;
                    if (pagesw.sendReportTimer != null)
                        pagesw.sendReportTimer.Stop();
                    pagesw.sendReportTimer = null;
                    grid.Children.Add(controlUser);

                    
                }
                else
                {
                    // When firstTime is false, each correct entry opens a new ports window and
                    // leaves this control in place.
                    setingsPorts seten = new setingsPorts();
                    seten.Show();
                  
                }
            else
                Error.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// PreviewKeyDown tunnels down from the control, so Enter is caught even while the code box
        /// has focus.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                goToSetings();

            }
        }
    }
}
