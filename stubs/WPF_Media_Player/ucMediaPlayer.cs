// Stand-in for the WPF_Media_Player library's ucMediaPlayer: a small working replacement written from this program's callers.
// A MediaElement with play, pause and stop buttons.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace WPF_Media_Player
{
    /// <summary>
    /// Plays one file (a call recording) at a time. Hiding the player closes the file, so a
    /// hidden player makes no sound and does not hold the file open.
    /// </summary>
    public class ucMediaPlayer : UserControl
    {
        private readonly MediaElement media;

        public ucMediaPlayer()
        {
            media = new MediaElement { LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Close };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(MakeButton("נגן", (s, e) => media.Play()));
            buttons.Children.Add(MakeButton("השהה", (s, e) => media.Pause()));
            buttons.Children.Add(MakeButton("עצור", (s, e) => media.Stop()));
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(media);
            Content = panel;
            IsVisibleChanged += (s, e) =>
            {
                if (!IsVisible)
                    media.Close();
            };
        }

        /// <summary>
        /// Loads the file at filePath and starts playing it from the beginning.
        /// </summary>
        public void btnMediaItems_Clicked(string filePath)
        {
            media.Close();
            media.Source = new Uri(Path.GetFullPath(filePath));
            media.Play();
        }

        private static Button MakeButton(string text, RoutedEventHandler click)
        {
            Button button = new Button { Content = text, Margin = new Thickness(2), Padding = new Thickness(8, 2, 8, 2) };
            button.Click += click;
            return button;
        }
    }
}
