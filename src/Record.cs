/*
 * Lets the user pick a folder and then saves recordings for a list of response-time entries or a
 * list of call entries into it, downloading them on a worker thread. The constructor takes both
 * lists, and the one for calls decides the path: if it is non-null, calls are saved, otherwise
 * responses. The worker reads the chosen folder through the dispatcher, downloads each item,
 * advances the progress bar, counts the files that exist afterwards, reports the count, and closes
 * the window. A converter in the same file turns any non-empty string into a speaker icon.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Diagnostics.CodeAnalysis;

using System.Threading;
using WpfApplication3.global;

namespace Windows {
    public partial class Record : Window {
         /// <summary>
         /// Taken from the shared global setup when the window is built; its Ip is used as the host
         /// for every download.
         /// </summary>
         WpfApplication3.global.SetupDitales setupDitales;
        System.Collections.Generic.List<WpfApplication3.global.ResponseTimeDetails> selectedResponce;
        System.Collections.Generic.List<global.CallDetails> selectedCallDetails;

        /// <summary>
        /// Two-way by default, so a binding on Text pushes folder changes back to its source
        /// without an explicit Mode.
        /// </summary>
        public static DependencyProperty TextProperty =
             DependencyProperty.Register("Text", typeof(string), typeof(Record),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(Record), new PropertyMetadata(null));


        /// <summary>
        /// Either list may be null; the caller's choice of which one to pass decides what gets
        /// saved. Text is set after InitializeComponent, so the starting folder is the user's
        /// Desktop.
        /// </summary>
        public Record(System.Collections.Generic.List<WpfApplication3.global.ResponseTimeDetails> selectedResponce, System.Collections.Generic.List<global.CallDetails> selectedCallDetails) {
            this.setupDitales = global::global.Global.setupDetails;
            this.selectedResponce = selectedResponce;
            this.selectedCallDetails = selectedCallDetails;
            InitializeComponent();
            Text = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        }

        public string Text {
            get { return GetValue(TextProperty) as string; }
            set { SetValue(TextProperty, value); }
        }

        public string Description {
            get { return GetValue(DescriptionProperty) as string; }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Opens the WinForms folder picker, starting at the current Text. On OK it stores the
        /// chosen path and forces the binding source to update at once; on cancel nothing changes.
        /// Any exception is shown in a message box.
        /// </summary>
        private void BrowseFolder(object sender, RoutedEventArgs e) {
            try {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog()) {
                    dialog.Description = Description;
                    dialog.SelectedPath = Text;
                    dialog.ShowNewFolderButton = true;
                    System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK) {
                        Text = dialog.SelectedPath;
                        var expression = GetBindingExpression(TextProperty);
                        if (expression != null) {
                            expression.UpdateSource();
                        }
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e) {

            // The maximum follows the same priority as the save choice below: the call list wins
            // when both are set, and the response list is used only when there are no calls.
            progressBar.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            if (selectedCallDetails != null) {
                progressBar.Maximum = selectedCallDetails.Count;
            }
            else if (selectedResponce != null) {
                progressBar.Maximum = selectedResponce.Count;
            }
            try {
                // A null or empty path and a folder that does not exist each show a Hebrew message
                // and start no work; the buttons stay enabled so the user can retry.
                if (txtAnswer.Text != null) {
                    if (txtAnswer.Text != "") {
                        if (Directory.Exists(txtAnswer.Text)) {
                            // Both buttons are disabled for the rest of the run; the worker closes
                            // the window when it finishes.
                            btnDialogOk.IsEnabled = false;
                            btnDialogCancel.IsEnabled = false;

                            // Work runs on a new thread so the window stays responsive; the worker
                            // reaches controls only through the dispatcher.
                            if (selectedCallDetails == null) {

                                System.Threading.ThreadStart delegat = delegate () {
                                    saveResponce();
                                };
                                new System.Threading.Thread(delegat).Start();
                            }
                            else {
                                System.Threading.ThreadStart delegat = delegate () {
                                    saveCall();
                                };
                                new System.Threading.Thread(delegat).Start();
                            }
                        }
                        else {
                            MessageBox.Show("נתיב לא קיים");
                        }
                    }
                    else {
                        MessageBox.Show("לא נבחר נתיב לשמירה");
                    }
                }
                else {
                    MessageBox.Show("לא נבחר נתיב לשמירה");
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// SSH host, user, password and port are read once before the loop, so every download uses
        /// the same settings.
        /// </summary>
        void saveResponce() {
            string itemHostName = setupDitales.Ip;
            string sshUser = global::global.Global.curentUsers.Ssh;
            string sshPassword = global::global.Global.curentPaswords.Ssh;
            int port;
            // A port value that does not parse, such as "abc" or null, falls back to 22.
            if (!int.TryParse(global::global.Global.curentPorts.Ssh, out port)) port = 22;

            string Answer = "";
            // txtAnswer belongs to the UI thread, so its text is read synchronously through the
            // dispatcher before any path work.
            Application.Current.Dispatcher.Invoke(new Action(() => {

                Answer = txtAnswer.Text; }));
            // One trailing backslash is dropped so the later join adds exactly one separator, e.g.
            // "D:\Out\" becomes "D:\Out" and then "D:\Out\name".
            if (Answer.EndsWith("\\"))
                Answer = Answer.Remove(Answer.Length - 1);
            foreach (WpfApplication3.global.ResponseTimeDetails call in selectedResponce) {
                // The invariant culture keeps the slashes literal, so the string is the same
                // whatever the machine's regional settings.
                string date = call.Date.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                global::global.Global.DownloadRecording(itemHostName, port, sshUser, sshPassword, date, call.Recordingfile, Answer);
                Application.Current.Dispatcher.Invoke(new Action(() => { progressBar.Value++; }));
            }
            int countItems = 0;
            // Success is measured by whether the file exists on disk after all downloads, with any
            // '*' characters stripped from the recording name first.
            foreach (WpfApplication3.global.ResponseTimeDetails call in selectedResponce) {
                if (File.Exists(Answer + "\\" + call.Recordingfile.Replace("*", ""))) countItems++;
            }
            MessageBox.Show(countItems + " מתוך " + selectedResponce.Count() + " הקלטות נשמרו בהצלחה", "שמירת הקלטות", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.RtlReading);
            // Explorer opens with the first entry's file selected, whether or not that particular
            // file was among those saved.
            if (countItems > 0)
                System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + Answer + "\\" + selectedResponce[0].Recordingfile.Replace("*", "") + "\"");
            Application.Current.Dispatcher.Invoke(new Action(() => { Close(); }));   
        }

        /// <summary>
        /// Same flow as saveResponce, but it walks the call list; the two stay parallel so the
        /// progress bar and the count match the list chosen in btnDialogOk_Click.
        /// </summary>
        void saveCall() {
            
            string itemHostName = setupDitales.Ip;
            string sshUser = global::global.Global.curentUsers.Ssh;
            string sshPassword = global::global.Global.curentPaswords.Ssh;
            int port;
            if (!int.TryParse(global::global.Global.curentPorts.Ssh, out port)) port = 22;

            string Answer = "";
            Application.Current.Dispatcher.Invoke(new Action(() => { Answer = txtAnswer.Text; }));
            if (Answer.EndsWith("\\"))
                Answer = Answer.Remove(Answer.Length - 1);
            foreach (global::global.CallDetails call in selectedCallDetails) {
                string date = call.Date.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                global::global.Global.DownloadRecording(itemHostName, port, sshUser, sshPassword, date, call.Recordingfile, Answer);
                Application.Current.Dispatcher.Invoke(new Action(() => { progressBar.Value++; }));
            }
            int countItems = 0;
            foreach (global::global.CallDetails call in selectedCallDetails) {
                if (File.Exists(Answer + "\\" + call.Recordingfile.Replace("*", "")))
                    countItems++;
            }
            // The RtlReading option lays out the Hebrew summary right to left; it shows how many
            // of the list's recordings were found on disk.
            MessageBox.Show(countItems + " מתוך " + selectedCallDetails.Count() + " הקלטות נשמרו בהצלחה", "שמירת הקלטות", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.RtlReading);
            if (countItems > 0)
                System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + Answer + "\\" + selectedCallDetails[0].Recordingfile.Replace("*", "") + "\"");
            // Closing goes through the dispatcher because the window is owned by the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() => { Close(); }));     
        }

        private void Window_ContentRendered(object sender, EventArgs e) {}
        private void btnDialogCancel_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }

    [ValueConversion(typeof(string), typeof(string))]
    public class RecordConvertor : System.Windows.Data.IValueConverter {
        /// <summary>
        /// Returns the same result as Convert: an image source for any value other than the empty
        /// string, and "" otherwise.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string m_appPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // A null or non-string value also gives a result that differs from "", so it yields
            // the speaker image too; only an empty string yields "".
            if (value as string != "") {
                // The path is built from the folder of the running assembly, so Items\speaker.png
                // must sit next to the executable.
                return new System.Windows.Controls.Image {
                    Source = new BitmapImage(new Uri(m_appPath + "\\Items\\speaker.png"))
                }.Source;
            }
            return "";
        }
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string m_appPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            if (value as string != "") {
                return new System.Windows.Controls.Image {
                    Source = new BitmapImage(new Uri(m_appPath + "\\Items\\speaker.png"))
                }.Source;
            }
            return "";
        }
    }
}
