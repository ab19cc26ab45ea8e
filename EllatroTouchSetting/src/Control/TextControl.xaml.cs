/*
 * Code-behind for a labelled text input. DisplayContent and Unit read and write the two labels
 * directly. DisplayText and DisplayToolTip are dependency properties whose coerce callbacks push
 * each incoming value into the text box. Typing flows the other way: the text-changed handler
 * copies the box text into DisplayText and then re-raises the event to outside subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// TextControl.xaml 的互動邏輯
    /// </summary>
    public partial class TextControl
    {
        public TextControl()
        {
            InitializeComponent();
        }
        #region Attributes

        public string DisplayContent
        {
            // Convert.ToString turns null label content into an empty string rather than null.
            get { return System.Convert.ToString(displayLabel.Content); }
            set { displayLabel.Content = value; }
        }

        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string),
            typeof(TextControl), new PropertyMetadata("", null, DisplayTextCallback));

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        private static object DisplayTextCallback(DependencyObject d, object baseValue)
        {
            // A null value leaves the current box text in place instead of clearing it.
            if (baseValue != null)
            {
                TextControl p = d as TextControl;
                p.valueTextBox.Text = baseValue.ToString();
            }
            return baseValue;
        }

        public static readonly DependencyProperty DisplayToolTipProperty =
            DependencyProperty.Register("DisplayToolTip", typeof(object),
            typeof(TextControl), new PropertyMetadata(null, null, DisplayToolTipCallback));

        public object DisplayToolTip
        {
            get { return (object)GetValue(DisplayToolTipProperty); }
            set { SetValue(DisplayToolTipProperty, value); }
        }

        private static object DisplayToolTipCallback(DependencyObject d, object baseValue)
        {
            if (baseValue != null)
            {
                TextControl p = d as TextControl;
                p.valueTextBox.ToolTip = baseValue;
            }
            return baseValue;
        }

        public string Unit
        {
            get { return System.Convert.ToString(unitLabel.Content); }
            set { unitLabel.Content = value; }
        }

        #endregion

        #region Events

        public event TextChangedEventHandler TextChanged;
        private void valueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing DisplayText runs the coerce callback, which assigns the same text back to
            // the box.
            DisplayText = valueTextBox.Text;
            if (TextChanged != null)
            {
                // The inner text box's sender and arguments are passed through unchanged.
                TextChanged(sender, e);
            }
        }

        private void Validation_OnError(object sender, ValidationErrorEventArgs e)
        {
            // Only newly added validation errors are logged, and removals are ignored.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                Console.WriteLine(e.Error.ErrorContent.ToString());
            }
        }

        #endregion
    }
}
