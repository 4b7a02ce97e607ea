using System.Windows;

namespace Windows
{
    public partial class App : Application
    {
        // PageSwitcher shows itself, or closes itself when another copy runs, in its constructor.
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new PageSwitcher();
        }
    }
}
