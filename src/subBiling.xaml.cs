/*
 * Dialog that lowers BilSec of every selected entry in the global billing list by a typed amount,
 * after a confirmation, saving each entry and adding a limit history record for it. Cancel, an
 * empty, zero or unparsable amount, or a No answer close it with nothing changed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Windows {
	/// <summary>
	/// Interaction logic for subBiling.xaml
	/// </summary>
	public partial class subBiling : Window
	{
		public subBiling()
		{
			this.InitializeComponent();
		}

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            int amount;
            if (int.TryParse(txtAnswer.Text, out amount) && amount != 0)
            {
                if (MessageBox.Show(" האם אתה בטוח שברצונך להוריד סכום זה לכל השלוחות ?  ", "נא ודא", MessageBoxButton.YesNo) != MessageBoxResult.No)
                {
                    
                    foreach (var item in @global.Global.Bilings)
                    {
                        if (item.Select)
                        {
                            // The amount is scaled by 60 / NumSecon and rounded, so 10 with
                            // NumSecon 30 takes 20 off BilSec.
                            item.BilSec -= (int)Math.Round(((float.Parse(txtAnswer.Text) / @global.Global.campnyDitalesGlobal.NumSecon)) * 60);
                            @global.Global.df.EditBiling(item);
                            // The history records the same value negated, as a reduction.
                            @global.ext_limit_history ext_Limit_History = new @global.ext_limit_history((-1* (int)Math.Round(((float.Parse(txtAnswer.Text) / @global.Global.campnyDitalesGlobal.NumSecon))*60)), @global.Global.currentPrivilege.User, DateTime.Now, item.Name);
                            @global.Global.df.insertLimitHistory(ext_Limit_History);
                        }
                    }
                }
            }
           
            this.Close();
        }

        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        // Validation for numbers only
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Every typed piece must parse as an Int32, so digits pass while a lone minus
                // sign, a dot or letters are blocked.
                Convert.ToInt32(e.Text);
            }
            catch
            {
                e.Handled = true;
            }
        }
	}
}
