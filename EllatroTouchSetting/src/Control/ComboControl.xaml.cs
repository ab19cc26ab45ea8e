using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// ComboControl.xaml 的互動邏輯
    /// </summary>
    public partial class ComboControl
    {
        public ComboControl()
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
        /// Items are shown by their Value, so a Dictionary&lt;string, string&gt; shows its texts
        /// and an item's index is its position in the dictionary.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return valueComboBox.ItemsSource; }
            set { valueComboBox.ItemsSource = value; }
        }

        /// <summary>
        /// An editable combo takes typed text; bind TextProperty rather than SelectedIndexProperty.
        /// </summary>
        public bool IsEditable
        {
            get { return valueComboBox.IsEditable; }
            set { valueComboBox.IsEditable = value; }
        }

        /// <summary>
        /// As with TextControl.DisplayText, the coerce callback runs on every set, so a binding
        /// that sets the index again after ItemsSource is assigned still selects the item.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int),
            typeof(ComboControl), new PropertyMetadata(-1, null, SelectedIndexCallback));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        private static object SelectedIndexCallback(DependencyObject d, object baseValue)
        {
            ComboControl p = d as ComboControl;
            p.valueComboBox.SelectedIndex = (int)baseValue;
            return baseValue;
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(ComboControl), new PropertyMetadata("", null, TextCallback));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Copies the new text into the combo box; a null text leaves the box's text in place.
        /// </summary>
        private static object TextCallback(DependencyObject d, object baseValue)
        {
            if (baseValue != null)
            {
                ComboControl p = d as ComboControl;
                p.valueComboBox.Text = baseValue.ToString();
            }
            return baseValue;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after SelectedIndex is updated, with the inner combo box as the sender.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;
        private void valueComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedIndex = valueComboBox.SelectedIndex;
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }
        }

        private void valueComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an editable combo has a text box; its text, typed or picked from the list, is
            // pushed back through Text so bindings on the control see it.
            Text = valueComboBox.Text;
        }

        #endregion
    }
}
