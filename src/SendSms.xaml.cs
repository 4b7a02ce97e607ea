/*
 * A control for composing and sending one SMS. The number box may hold several comma-separated
 * numbers. bt_Click checks the number and text, takes the SMS user and password from the current
 * privilege, calls SendSMS and then removes the control from its host window's root Grid. SendSMS
 * writes a history record to the store and to the in-memory list, picks regular or concatenated
 * delivery from the message length, and sends through the SOAP client as Push or Pull depending on
 * QuestionnaireOrMesege. The other buttons open the history, template and phone book windows.
 */
using System;
using WpfApplication3.@global;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using System.IO;
using System.Reflection;

using Windows.SMSService;


namespace Windows
{
    /// <summary>
    /// Interaction logic for SendSms.xaml
    /// </summary>
    public partial class SendSms : UserControl
    {
        WpfApplication3.Windows.Template win;
        string textTemplate = "";
        public SendSms(string telephon)
        {
            InitializeComponent();
            // Folder of the running assembly, used to build the image path below.
            string FilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
           
            
            textBoxNumber.Text = telephon;
            // There is no catch in this constructor, so a missing image file throws to whoever
            // creates the control.
            Home.Source = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri(FilePath + "\\Items\\home1.jpg")) }.Source;
            textBoxNumber.ToolTip = telephon;
        }

        void buttonSend_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// An empty number or message returns silently. Every exception is caught and shown here,
        /// so the caller cannot tell a failed send from a good one. regilar decides whether the
        /// server's answer is shown.
        /// </summary>
        public void SendSMS(string phoneNum, string msg, string SMS_Usr, string SMS_Pass, bool regilar)
        {


            if (string.IsNullOrEmpty(phoneNum) || string.IsNullOrEmpty(msg))
                return;

            try
            {


                // The client is built from the endpoint configuration named "SendSMSSoap", and the
                // using block disposes it.
                using (SendSMSSoapClient soap = new SendSMSSoapClient("SendSMSSoap"))
                {




                    // History is written before the send is attempted, so a send that fails or
                    // throws still leaves a record. The label depends on whether
                    // QuestionnaireOrMesege is 1.
                    global.Global.df.InsertHistorys(new WpfApplication3.@global.history(phoneNum, msg, DateTime.Now, global.Global.currentPrivilege.QuestionnaireOrMesege == 1 ? "שאלון" : "הודעה"));
                    // This adds to the cached list directly, so it stays in step with the store
                    // without rereading it.
                    global.Global.historys.Add(new WpfApplication3.@global.history(textBoxNumber.Text, textBoxMessage.Text, DateTime.Now, global.Global.currentPrivilege.QuestionnaireOrMesege == 1 ? "שאלון" : "הודעה"));




                    MessageOptions messageOption = MessageOptions.Regular;

                    // A message containing any Hebrew letter fits in 70 characters, otherwise in
                    // 160. For example, a 100-character Hebrew text goes as Concatenated, while
                    // 100 Latin characters stay Regular.
                    int singleMessageLength = 160;
                    if (Regex.IsMatch(msg, "(?=.*[א-ת])+"))
                        singleMessageLength = 70;


                    if (msg.Length > singleMessageLength)
                    {
                        messageOption = MessageOptions.Concatenated;
                    }

                    SendMessageReturnValues returnValues;

                    // Value 0 sends as Push and any other value as Pull. All other arguments are
                    // the same.
                    if (global.Global.currentPrivilege.QuestionnaireOrMesege == 0)
                        returnValues = soap.SendMessagesV2(SMS_Usr, SMS_Pass, "ABcd", phoneNum, "", msg, SMSOperation.Push, 0, 720, messageOption, 0);
                    else
                        returnValues = soap.SendMessagesV2(SMS_Usr, SMS_Pass, "ABcd", phoneNum, "", msg, SMSOperation.Pull, 0, 720, messageOption, 0);



                    if (regilar == true)
                    {
                        if (returnValues == SendMessageReturnValues.sent_successfully)
                        {
                            MessageBox.Show("ההודעה נשלחה בהצלחה", "תוצאת שליחה");
                        }
                        else
                        {
                            // The failure text ends with the name of the returned enum value.
                            MessageBox.Show("שליחת הודעה נכשלה. תשובת השרת:\n" + returnValues, "שגיאת שליחה");
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Null or empty gives false. Every comma-separated part must be digits only: "050,052"
        /// passes, while "050, 052" (a space) and "050," (an empty last part) fail.
        /// </summary>
        public bool ValidateNumber(string text)
        {

            if (text!=null && text.Length > 0)
            {
                foreach (string Number in text.Split(','))
                    if (!Regex.IsMatch(Number, @"^\d+$"))
                        return false;
                return true;
            }
            else
                return false;
        }

        private void textBoxMessage_KeyUp(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Closing means removing this control from the host window's content. This relies on that
        /// content being a Grid, otherwise grid1 is null.
        /// </summary>
        void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window y = Window.GetWindow(this);
            Grid grid1 = y.Content as Grid;
            grid1.Children.Remove(this);

        }

        void bt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks run in order: number, then text, then credentials. The first failure
                // shows its message and stops.
                if (!ValidateNumber(textBoxNumber.Text))
                {
                    MessageBox.Show("המספר שהוכנס לא תקין", "שגיאת שליחה");
                }
                else if (textBoxMessage.Text.Length == 0)
                {
                    MessageBox.Show("לא הוקלדה הודעה", "שגיאת שליחה");
                }
                else
                {
                    string[] smsusr = { global.Global.currentPrivilege.UsrSms, global.Global.currentPrivilege.PassSms };

                    // Non-short-circuit OR; both values must be non-empty (an empty column reads
                    // as "").
                    if (smsusr[0]=="" |  smsusr[1]=="" )
                    {
                        MessageBox.Show("חסרים הגדרות שם משתש וסיסמה");
                    }
                    else
                    {
                        // The control is removed right after the call whatever the result, because
                        // SendSMS reports its own errors.
                        SendSMS(textBoxNumber.Text, textBoxMessage.Text, smsusr[0], smsusr[1], true);

                        Window y = Window.GetWindow(this);
                        Grid grid1 = y.Content as Grid;
                        grid1.Children.Remove(this);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void History_click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each click opens a new, independent history window.
                Historis his = new Historis();
                his.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        void Template_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The template window gets an empty string and this control.
                WpfApplication3.Windows.Template a = new WpfApplication3.Windows.Template("", this);
                a.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        void Telepho_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the host window is not a PageSwitcher, the phone book receives null.
                TelePhonBoock TelePhonBoock = new TelePhonBoock(Window.GetWindow(this) as PageSwitcher);
                TelePhonBoock.Show();
                Window y = Window.GetWindow(this);
                Grid grid1 = y.Content as Grid;
                grid1.Children.Remove(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Does the same as Telepho_Click: opens the phone book, then removes this control.
        /// </summary>
        void Te_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TelePhonBoock TelePhonBoock = new TelePhonBoock(Window.GetWindow(this) as PageSwitcher);
                TelePhonBoock.Show();
                Window y = Window.GetWindow(this);
                Grid grid1 = y.Content as Grid;
                grid1.Children.Remove(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
