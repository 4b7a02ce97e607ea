/*
 * A dial-pad page that takes a number, optionally behind a prefix shown in its title, and on the
 * dial button rings it from the logged-in user's physical extension through MainVM. The back
 * button removes the page from the panel that holds it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Global = global::@global.Global;

namespace ExtensionDialer
{
    /// <summary>
    /// The dial-pad page, stacked on the main window's grid: the number is rung from the user's
    /// physical extension, after the prefix it was opened with (follow-me on or off).
    /// </summary>
    public partial class MainWindow : UserControl
    {
        private readonly string prefix;

        public MainWindow(string number) : this(number, "")
        {
        }

        public MainWindow(string number, string prefix)
        {
            InitializeComponent();
            this.prefix = prefix;
            this.number.Text = number;
            // An empty prefix keeps the title from the markup.
            if (prefix != "")
                title.Content = "מספר לחיוג אחרי " + prefix + ":";
        }

        public void bt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(Global.currentPrivilege.PhysicalExt))
                {
                    MessageBox.Show("חסר הגדרה של שלוחה פיזית ");
                    return;
                }
                // MainVM.ManualRing reads the PBX address from these settings, so the setup's IP
                // must be copied in before the call.
                Properties.Settings.Default.AsteriskIP = Global.setupDetails.Ip;
                // Spaces and dashes are removed here; ManualRing then keeps only digits, *, # and
                // +.
                MainVM dialer = new MainVM { ManualNumber = number.Text.Replace(" ", "").Replace("-", "") };
                dialer.ManualRing(prefix, Global.currentPrivilege.PhysicalExt);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            Panel parent = Parent as Panel;
            if (parent != null)
                parent.Children.Remove(this);
        }
    }
}
