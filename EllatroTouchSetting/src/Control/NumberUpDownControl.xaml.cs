using System.Windows;
using System.Windows.Controls;

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// NumberUpDownControl.xaml 的互動邏輯
    /// </summary>
    public partial class NumberUpDownControl
    {
        public NumberUpDownControl()
        {
            InitializeComponent();
        }
        #region Attributes

        public string DisplayContent
        {
            get { return System.Convert.ToString(displayLabel.Content); }
            set { displayLabel.Content = value; }
        }

        public string Unit
        {
            get { return System.Convert.ToString(unitLabel.Content); }
            set { unitLabel.Content = value; }
        }

        /// <summary>
        /// Changing a limit moves a value outside it onto it, and Number follows.
        /// </summary>
        public decimal Maximum
        {
            get { return numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }

        public decimal Minimum
        {
            get { return numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public decimal Increment
        {
            get { return numericUpDown.Increment; }
            set { numericUpDown.Increment = value; }
        }

        public int DecimalPlaces
        {
            get { return numericUpDown.DecimalPlaces; }
            set { numericUpDown.DecimalPlaces = value; }
        }

        /// <summary>
        /// The coerce callback runs on every set: it hands the value to the up-down and returns the
        /// value the up-down kept, which lies within Minimum..Maximum.
        /// </summary>
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register("Number", typeof(decimal),
            typeof(NumberUpDownControl), new PropertyMetadata(0m, null, NumberCallback));

        public decimal Number
        {
            get { return (decimal)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        private static object NumberCallback(DependencyObject d, object baseValue)
        {
            NumberUpDownControl p = d as NumberUpDownControl;
            p.numericUpDown.Value = (decimal)baseValue;
            return p.numericUpDown.Value;
        }

        #endregion

        #region Events

        private void numericUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
        {
            // Pushes typed or stepped values back through Number so bindings on the control see
            // the edit.
            Number = e.NewValue;
        }

        /// <summary>
        /// Raised whenever the up-down's text changes, with the up-down as the sender. Text that
        /// sets a new value has already reached Number.
        /// </summary>
        public event TextChangedEventHandler NumberChanged;
        private void numericUpDown_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (NumberChanged != null)
            {
                NumberChanged(sender, e);
            }
        }

        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            numericUpDown.Value += numericUpDown.Increment;
        }

        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            numericUpDown.Value -= numericUpDown.Increment;
        }

        #endregion
    }
}
