// Stand-in for Xceed's Extended WPF Toolkit TimePicker: a small working replacement written from this program's callers.
// A text box that shows Value as a time and parses typed text back into Value.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// How TimePicker shows its time: ShortTime without seconds, LongTime with them.
    /// </summary>
    public enum DateTimeFormat
    {
        ShortTime,
        LongTime
    }

    /// <summary>
    /// A time editor. Typed text that parses as a time sets Value (keeping Value's date, or
    /// today's when Value is null); empty text sets it to null; text that does not parse
    /// leaves Value as it was until the box loses focus, when the text shows Value again.
    /// The inner TextBox's TextChanged bubbles through the picker, so handlers of
    /// TextBoxBase.TextChanged set on the picker see every change, after Value is updated.
    /// </summary>
    public class TimePicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(DateTimeFormat), typeof(TimePicker),
            new FrameworkPropertyMetadata(DateTimeFormat.LongTime, OnFormatChanged));

        private readonly TextBox textBox;
        private bool settingValue;
        private bool settingText;

        public TimePicker()
        {
            textBox = new TextBox();
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.TextChanged += TextBox_TextChanged;
            textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            // The TextBox marks mouse presses handled; let them go on to the picker so that its
            // MouseDown handlers run when the text is clicked.
            textBox.AddHandler(MouseDownEvent, new MouseButtonEventHandler(TextBox_MouseDown), true);
            Content = textBox;
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTimeFormat Format
        {
            get { return (DateTimeFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimePicker picker = (TimePicker)d;
            if (!picker.settingValue)
                picker.ShowValue();
        }

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimePicker)d).ShowValue();
        }

        private string FormatValue()
        {
            if (Value == null)
                return "";
            return Value.Value.ToString(Format == DateTimeFormat.ShortTime ? "t" : "T", CultureInfo.CurrentCulture);
        }

        private void ShowValue()
        {
            string text = FormatValue();
            if (textBox.Text == text)
                return;
            settingText = true;
            try
            {
                textBox.Text = text;
            }
            finally
            {
                settingText = false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (settingText)
                return;
            DateTime? value = Value;
            string text = textBox.Text.Trim();
            DateTime parsed;
            if (text == "")
                value = null;
            else if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed))
                value = (Value == null ? DateTime.Today : Value.Value.Date) + parsed.TimeOfDay;
            else
                return;
            settingValue = true;
            try
            {
                Value = value;
            }
            finally
            {
                settingValue = false;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ShowValue();
        }

        private void TextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
        }
    }
}
