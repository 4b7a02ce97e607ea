/*
 * A window for editing the shared company details. Its DataContext is the global
 * campnyDitalesGlobal object, and a list fills with the user names of all privileges. Closing
 * writes that object back through the data layer. On load the window moves to a bottom corner of
 * the screen it is on.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.ServiceModel;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;



namespace Windows.windows
{
    /// <summary>
    /// Interaction logic for SetingsBilings.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public partial class SetingsBilings : Window
    {
        public SetingsBilings()
        {
            try
            {
                InitializeComponent();
                // Bindings edit the shared object itself, so changes take effect in memory at once
                // and are only written to the store on close.
                DataContext = global.Global.campnyDitalesGlobal;
                List<string> lesuatheUsers = new List<string>();
                // One entry per privilege, in list order. Duplicate names are kept.
                foreach (global.Privilege item in global.Global.privileges)
                {
                    lesuatheUsers.Add(item.User);
                }
                edit.ItemsSource = lesuatheUsers;
           
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void TXTipi_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // This save runs on every close, even with no changes. A failure is shown, but the
                // close is not cancelled.
                global.Global.df.UpdateCampnyDitalesGlobal(global.Global.campnyDitalesGlobal);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Placement happens on Loaded, since the window handle and presentation source are needed.
        /// For example, a working-area right edge of 1920 device pixels at 150% scaling gives M11 =
        /// 1/1.5, so 1280 units; with Width 400, Left becomes 880.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // On a Hebrew UI the window sits at the left edge; otherwise it is right-aligned
                // to the working area of the screen holding it, taken from device pixels into the
                // window's units.
                var workingArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
                var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                if (System.Globalization.CultureInfo.InstalledUICulture.Name == "he-IL")
                    this.Left = workingArea.Left * fromDevice.M11 + 10;
                else
                    this.Left = workingArea.Right * fromDevice.M11 - this.Width - 0;
                // The bottom edge is converted the same way with M22, then Height is subtracted so
                // the window sits flush with the working area's bottom.
                this.Top = workingArea.Bottom * fromDevice.M22 - this.Height;

            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
    }
}
