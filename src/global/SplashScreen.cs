/*
 * Builds a small borderless, fixed-size window that stays on top, centred on the screen, with no
 * taskbar button, showing one centred line of Hebrew text; the constructor holds all of its setup.
 */
using System.Windows;
using System.Windows.Controls;

namespace @global
{
    /// <summary>The small window shown while a report loads.</summary>
    public class SplashScreen : Window
    {
        public SplashScreen()
        {
            Width = 220;
            Height = 70;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Right-to-left flow makes the Hebrew text read in its own direction.
            FlowDirection = FlowDirection.RightToLeft;
            Content = new TextBlock
            {
                Text = "טוען נתונים, אנא המתן...",
                FontSize = 16,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
