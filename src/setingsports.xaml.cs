/*
 * Shows a window whose ports, passwords and users controls are bound to shared collections on
 * Global. When the window closes, those same collections are written back through Global.df, so
 * edits made in the window are saved then.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using WPF_Media_Player;
using global;

namespace Windows
{
    /// <summary>
    /// Interaction logic for setingsPorts.xaml
    /// </summary>
    public partial class setingsPorts : Window
    {
        public setingsPorts()
        {
            InitializeComponent();
            // Binding to the shared Global instances rather than to copies lets the closing
            // handler save the edited objects directly.
            ports.DataContext = Global.curentPorts;
            passwords.DataContext = Global.curentPaswords;
            users.DataContext = Global.curentUsers;
        }

        private void Window_Closing_1(object sender, CancelEventArgs e)
        {
            Global.df.updatePorts(Global.curentPorts);
            Global.df.updatePaswords(Global.curentPaswords);
            Global.df.updateUsers(Global.curentUsers);
        }
    }
}
