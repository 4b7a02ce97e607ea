/*
 * Downloads a setup executable into a folder under the user's AppData and shows the transfer's
 * speed, percentage and size while it runs. The constructor deletes any earlier file, starts a
 * stopwatch and begins an asynchronous WebClient download. ProgressChanged refreshes the labels
 * and the bar, and Completed either reports an error or launches the downloaded file and closes
 * the PageSwitcher. The closing flag, set when this window closes, stops Completed from launching
 * the installer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPF_Media_Player;
using System.Diagnostics;
using global;

namespace Windows.windows
{
    public partial class DownloadProgressBar : Window
    {
        PageSwitcher pageSwitcher;
        public DownloadProgressBar(PageSwitcher _pageSwitcher = null)
        {
            InitializeComponent();
            pageSwitcher = _pageSwitcher;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The earlier setup.exe is removed so that the download writes a fresh file.
            if (System.IO.File.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QuadetroDialFiles\\setup.exe"))
            {
                System.IO.File.Delete(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QuadetroDialFiles\\setup.exe");
            }
            string file = "http://dialer-updates.example/dialwebservice/setup.exe";
            var Uri = file.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? new Uri(file) : new Uri("http://" + file);
            // The stopwatch starts just before the download, so the elapsed time measures only the
            // transfer and feeds the speed calculation.
            sw.Start();
            using (var client = new System.Net.WebClient())
            {
                client.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(ProgressChanged);
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Completed);
                client.DownloadFileAsync(Uri, System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QuadetroDialFiles\\setup.exe");
            }
        }

        Stopwatch sw = new Stopwatch();
        void ProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Speed is total bytes divided by elapsed seconds, so it is an average over the whole
            // download. For example, 2,097,152 bytes after 4 seconds gives 2048 KB / 4 = 512.00
            // kb/s.
            labelSpeed.Content = string.Format("{0} kb/s", (e.BytesReceived / 1024d / sw.Elapsed.TotalSeconds).ToString("0.00"));
            progressBar.Value = e.ProgressPercentage;
            labelPerc.Content = e.ProgressPercentage.ToString() + "%";
            // Bytes are divided by 1024 twice, so 5,242,880 bytes shows as 5.00 MB's.
            labelDownloaded.Content = string.Format("{0} MB's / {1} MB's",
            (e.BytesReceived / 1024d / 1024d).ToString("0.00"),
            (e.TotalBytesToReceive / 1024d / 1024d).ToString("0.00"));
        }
        bool closing;
        void Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            sw.Reset();
            // An error is only shown, and nothing is launched.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message);
            else if (!closing)
            {
                Process.Start(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QuadetroDialFiles\\setup.exe");
                pageSwitcher.closeAbsult = true;
                pageSwitcher.Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Marks the window as closing, so a download that finishes afterwards does not start
            // the installer.
            closing = true;
        }
    }
}
