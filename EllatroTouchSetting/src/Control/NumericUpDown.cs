using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// Numeric text box of NumberUpDownControl, whose buttons step it by Increment. Value is kept
    /// within Minimum..Maximum inclusive and shown with DecimalPlaces decimals. Typed text sets
    /// Value as soon as it parses (current culture) to a number within the limits; other text
    /// stays until the box loses focus, when it is replaced by Value.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        private decimal minimum = 0;
        private decimal maximum = 100;
        private int decimalPlaces = 0;
        // Set while ShowValue writes the text, so that text does not set Value again: a value
        // rounded for display keeps its digits.
        private bool showingValue;

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal),
            typeof(NumericUpDown), new PropertyMetadata(0m, ValueChangedCallback, CoerceValueCallback));

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                CoerceValue(ValueProperty);
            }
        }

        public decimal Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                CoerceValue(ValueProperty);
            }
        }

        public decimal Increment { get; set; }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                ShowValue();
            }
        }

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged;

        /// <summary>
        /// With Minimum above Maximum, Minimum wins.
        /// </summary>
        private static object CoerceValueCallback(DependencyObject d, object baseValue)
        {
            NumericUpDown p = d as NumericUpDown;
            return System.Math.Max(p.minimum, System.Math.Min(p.maximum, (decimal)baseValue));
        }

        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown p = d as NumericUpDown;
            if (p.ValueChanged != null)
            {
                p.ValueChanged(p, new RoutedPropertyChangedEventArgs<decimal>((decimal)e.OldValue, (decimal)e.NewValue));
            }
            // The text follows after ValueChanged, so TextChanged handlers see the new value
            // passed on. Typed text that set this value is left as typed.
            decimal shown;
            if (!decimal.TryParse(p.Text, out shown) || shown != p.Value)
            {
                p.ShowValue();
            }
        }

        private void ShowValue()
        {
            showingValue = true;
            Text = Value.ToString("F" + decimalPlaces);
            showingValue = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            decimal value;
            if (!showingValue && decimal.TryParse(Text, out value) && value >= minimum && value <= maximum)
            {
                Value = value;
            }
            base.OnTextChanged(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            ShowValue();
            base.OnLostKeyboardFocus(e);
        }

        public NumericUpDown()
        {
            Increment = 1;
            ShowValue();
        }
    }
}
