/*
 * Manages control-extension records: lists them in dataGrid1 and uses one Edit panel for both
 * adding and updating them. Add_Btn_Click opens the panel empty and Anable_Edit fills it from the
 * selected row. Each sets the Update button's caption, which Update_Button_Click reads to choose
 * between insert and update. After saving, the list is reloaded from Global.df and rebound.
 * Selecting a row records it for editing and deleting, and hides the panel.
 */
using @global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Windows
{
    /// <summary>Interaction logic for wcontrolextensions.xaml</summary>
    public partial class WcontrolExtensions
    {
        /// <summary>
        /// Null until a row is selected. Editing or deleting before then throws, and the catch
        /// shows the message.
        /// </summary>
        private ControlExtensions selectedControlExtensions;
        public bool IfIsAdd { get; set; }

        public WcontrolExtensions()
        {
            try
            {
                InitializeComponent();
                //Convert Global.ques to Dictionary
                Dictionary<string, object> result = new Dictionary<string, object>();
                // Maps each queue name to its number. Only the first queue with a given name is
                // kept: two queues named A with numbers 1 and 2 give just A -> 1, so Add never
                // throws on a duplicate key.
                foreach (Que que in Global.ques)
                {
                    if (result.Where(x => x.Key == que.Name).Count() <= 0)
                        result.Add(que.Name, que.Number);
                }
                Ques.AllSelected = "כל התורים";
                Ques.ItemsSource = result;
                // Also stores the loaded records in the shared Global.controlExtensions.
                Global.controlExtensions = ControlExtensions.ConvertFromTblControlExtensions(Global.df.GetControlExtensions());
                dataGrid1.DataContext = Global.controlExtensions;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }
        }
        private void Add_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without an SMS user the phone field (email_Txt, filled from Phon in Anable_Edit)
                // is disabled, but the panel still opens.
                if (Global.currentPrivilege.UsrSms == "" | Global.currentPrivilege.UsrSms == "")
                {
                    MessageBox.Show("להגדרת פלאפון לשליחה יש לרכוש חבילת הודעות מהספק נא צרו קשר עם המשרד 031234567 אלפא מערכות");
                    email_Txt.IsEnabled = false;
                }
                Edit.Visibility = Visibility.Visible;
                // The caption acts as the mode flag for Update_Button_Click, so changing this text
                // changes what saving does.
                Update.Content = "הוסף";
                range.Value = null;
                Ques.Text = "";
                email_Txt.Text = "";
                email1_Txt.Text = "";
                fromtime.Value = null;
                totime.Value = null;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }
        }
        private void DriversDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.Command == DataGrid.DeleteCommand)
                {
                    // Any answer other than No removes the record by Id. Answering No marks the
                    // command handled so the grid keeps the row.
                    if (MessageBox.Show("האם אתה בטוח שברצונך למחוק בקרת " + selectedControlExtensions.Que.Name + " ?", "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                    {
                        Global.df.DeliteControlExtensions(selectedControlExtensions.Id);
                    }
                    else e.Handled = true;
                }
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }


        }
        private void dataGrid1_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            try
            {
                selectedControlExtensions = dataGrid1.SelectedItem as ControlExtensions;
                // Selecting another row hides the panel and drops any values typed into it.
                Edit.Visibility = Visibility.Collapsed;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }
        }

        private void Update_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Update.Content.ToString() == "הוסף")
                {
                    // Stores the range's time of day as a string (08:30 gives "08:30:00") and the
                    // queue number from the first selected entry's Value. Any empty picker or
                    // selection throws, and nothing is saved.
                    Global.df.InsertControlExtensions(range.Value.Value.TimeOfDay.ToString(), email_Txt.Text, int.Parse(Ques.SelectedItems.FirstOrDefault().Value.ToString()), fromtime.Value.Value.ToString(), totime.Value.Value.ToString(), email1_Txt.Text);
                }
                else
                {
                    // If no queues are selected, the update keeps the record's current queue
                    // number.
                    Global.df.updateControlExtensions(range.Value.Value.TimeOfDay.ToString(), email_Txt.Text, (Ques.SelectedItems != null) ? int.Parse(Ques.SelectedItems.FirstOrDefault().Value.ToString()) : int.Parse(selectedControlExtensions.Que.Number), selectedControlExtensions.Id, fromtime.Value.Value.ToString(), totime.Value.Value.ToString(), email1_Txt.Text);

                }
                Edit.Visibility = Visibility.Collapsed;
                // Reloading from the database makes the grid show what was actually stored.
                Global.controlExtensions = ControlExtensions.ConvertFromTblControlExtensions(Global.df.GetControlExtensions());
                dataGrid1.DataContext = Global.controlExtensions;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }

        private void Anable_Edit(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Global.currentPrivilege.UsrSms == "" | Global.currentPrivilege.UsrSms == "")
                {
                    MessageBox.Show("להגדרת פלאפון  לשליחה יש לרכוש חבילת הודעות מהספק נא צרו קשר עם המשרד 031234567 אלפא מערכות");
                    email_Txt.IsEnabled = false;
                }
                Edit.Visibility = Visibility.Visible;
                Update.Content = "עדכן";
                // TimeSend is turned back into a DateTime through its string form for the picker.
                range.Value = DateTime.Parse(selectedControlExtensions.TimeSend.ToString());
                Ques.Text = selectedControlExtensions.Que.Name;
                email_Txt.Text = selectedControlExtensions.Phon;
                fromtime.Value = selectedControlExtensions.FromTime;
                totime.Value = selectedControlExtensions.ToTime;
                email1_Txt.Text = selectedControlExtensions.Mail;
            }
            catch (Exception e1) { MessageBox.Show(e1.Message); }

        }
    }
    /// <summary>
    /// ToString returns Text, so controls that list these items show their Text.
    /// </summary>
    public class ComboboxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

}
