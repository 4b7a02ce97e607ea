/*
 * Shows a topmost notification window with the given text, fits its width to the text, docks it at
 * a bottom corner of the screen's working area and closes it by itself after a set number of
 * seconds. The constructor does all of this in order. It shows the window first, which gives it a
 * handle for the screen lookup. It then measures the text with the TextBlock's own font, widens
 * and repositions the window if needed, and starts a one-shot DispatcherTimer whose tick closes
 * the window. The button closes it early.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Windows
{
    /// <summary>
    /// Interaction logic for InComingCall.xaml
    /// </summary>
    public partial class InComingCall
    {
        /// <summary>
        /// Kept in a field so the tick handler can stop the timer; it is cleared once the timer has
        /// fired.
        /// </summary>
        DispatcherTimer closeTimer = null;
        /// <summary>
        /// Seconds until the window closes; the constructor must set it before StartCloseTimer
        /// reads it into the interval.
        /// </summary>
        private int Time;
        public InComingCall(string inCamTx, int time)
        {
            try
            {
                InitializeComponent();
                this.Show();
                this.Time = time;
                this.Topmost = true;
                this.TxIn.Text = inCamTx;
                var size = MeasureString(inCamTx, TxIn);
                // Text wider than 300 units widens the window to the text width plus 50 (420
                // becomes 470). The window is then placed again, because its left edge is computed
                // from its width.
                if (size.Width > 300)
                {
                    this.Width = size.Width + 50;
                    Window_Loaded(this, new RoutedEventArgs());
                }
                StartCloseTimer(new object(), new EventArgs());

                var curDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The image is loaded after the timer has started, so if Items\x.jpg is missing
                // the message box appears but the window still closes on schedule.
                x.Source = new System.Windows.Controls.Image { Source = new BitmapImage(new Uri(curDir + "\\Items\\x.jpg")) }.Source;
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

        }
        /// <summary>
        /// Measures a single unwrapped line with the TextBlock's family, style, weight, stretch and
        /// size; padding and margins are not included.
        /// </summary>
        private Size MeasureString(string candidate, System.Windows.Controls.TextBlock textBlock)
        {
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize,
                Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }
        void StartCloseTimer(object sender, EventArgs e)
        {
            try
            {
                closeTimer = new DispatcherTimer();
                closeTimer.Tick += new EventHandler(closeTimer_Tick);
                closeTimer.Interval = TimeSpan.FromSeconds(Time);
                closeTimer.Start();
            }

            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }
        void closeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the timer one-shot, so Close runs once.
                closeTimer.Stop();
                closeTimer = null;
                this.Close();
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Under the he-IL installed UI culture the window sits 10 units from the left.
                // Otherwise its right edge lines up with the right edge of the working area.
                if (CultureInfo.InstalledUICulture.Name == "he-IL")
                {
                    this.Left = 10;
                }
                else
                {
                    this.Left = Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Width - this.Width;
                }
                // Puts the bottom edge on the bottom of the working area, which excludes the
                // taskbar.
                this.Top = Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea.Height - this.Height;
            }
            catch (Exception x)
            {
                System.Windows.MessageBox.Show(x.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
