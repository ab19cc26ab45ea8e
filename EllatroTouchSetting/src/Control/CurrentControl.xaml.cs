/*
 * Holds a current setting between a minimum and a maximum in two forms: a view model that raises
 * change notifications and reports an out-of-range value to bindings, and a WPF user control with
 * Current, Maximum and Minimum dependency properties. In the control, text typed into the text box
 * is parsed into Current. Every value given to Current then passes through the coerce callback,
 * which writes it back into the text box, so the box and the property stay in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Ellatro.TouchSetting.Control
{
    public class CurrentControlVM : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Private fields

        /// <summary>
        /// Starts at 0, while maximum and minimum start at 0 by default, so any nonzero CURRENT
        /// reports a range error until both bounds are set.
        /// </summary>
        private int current = 0;
        private int maximum;
        private int minimum;
         #endregion

        #region Public Data
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising the event when no handler is attached, which would
        /// otherwise throw.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public CurrentControlVM()
        {

        }

        #region "Setting variables"
        [Value(true)]
        public int CURRENT
        {
            get
            {
                return current;
            }
            set
            {
                current = value;
                OnPropertyChanged("CURRENT");
            }
        }
        public int MAXIMUM
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
                OnPropertyChanged("MAXIMUM");
            }
        }
        public int MINIMUM
        {
            get
            {
                return minimum;
            }
            set
            {
                minimum = value;
                OnPropertyChanged("MINIMUM");
            }
        }

        public int ChannelNumber
        {
            get;
            set;
        }

        #endregion

        #region IDataErrorInfo members

        public string Error
        {
            get;
            set;
        }



        /// <summary>
        /// Ignores columnName, so every bound property gets the same message whenever CURRENT is
        /// outside the bounds. For example, MINIMUM 200, MAXIMUM 1500 and CURRENT 100 give "Current
        /// Range must be between 200 and 1500". An empty string means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {

                if (CURRENT > MAXIMUM || CURRENT < MINIMUM)
                {

                    return "Current Range must be between " + MINIMUM.ToString() + " and " + MAXIMUM.ToString();
                }

                return string.Empty;
            }
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for CurrentControl.xaml
    /// </summary>
    public partial class CurrentControl : UserControl
    {
        //Dependency
        public static readonly DependencyProperty CurrentProperty = DependencyProperty.Register("Current", typeof(int), typeof(CurrentControl), new PropertyMetadata(200, null, coerceValueCallback));
        /// <summary>
        /// Defaults of 1500 here and 200 for Minimum match the 200 default of Current.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(CurrentControl), new PropertyMetadata(1500));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(CurrentControl), new PropertyMetadata(200));

        public CurrentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the slider, not the Current property. Convert.ToInt32 rounds half to even, so a
        /// slider value of 2.5 reads as 2 and 3.5 reads as 4.
        /// </summary>
        public int Value
        {
            get
            {
                return Convert.ToInt32(this.currentSlider.Value);
            }
            set
            {
                this.currentSlider.Value = Convert.ToDouble(value);
            }
        }
        
        public int Current
        {
            get { return (int)GetValue(CurrentProperty); }
            set { SetValue(CurrentProperty, value); }

        }

        private static bool ValidateValueCallback(object value)
        {
            int v = Convert.ToInt32(value);
            if (v > 1500 || v < 200)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on each assignment to Current and mirrors the value into the text box. It returns
        /// baseValue unchanged, so Minimum and Maximum are not applied here.
        /// </summary>
        private static object coerceValueCallback(DependencyObject d, object baseValue)
        {

            if (baseValue != null)
            {
                CurrentControl c = d as CurrentControl;
                c.currentTextBox.Text = baseValue.ToString();
            }
            return baseValue;
        }



        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }

        }


        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }

        }

        /// <summary>
        /// Content that is null reads back as an empty string through Convert.ToString.
        /// </summary>
        public string DisplayLabel
        {
            get { return Convert.ToString(currentLabel.Content); }
            set { currentLabel.Content = value; }
        }

        /// <summary>
        /// Text that cannot be parsed, such as an empty box or "12a", throws and is ignored.
        /// Current then keeps its last value.
        /// </summary>
        private void currentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Current = Convert.ToInt32(this.currentTextBox.Text.Trim());
            }
            catch (Exception)
            {
                //To be ignored for entering improper value. Just input value should be saved
            }

            // Rewrites the box with the stored Current, so rejected input is replaced by the last
            // valid number, and padded input like " 300 " shows as "300".
            this.currentTextBox.Text = this.Current.ToString();
        }
    }
}
