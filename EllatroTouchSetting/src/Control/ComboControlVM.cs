using System;

namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// Combo box vm. A list combo binds SELECT_INDEX, which is never checked; an editable combo
    /// binds Value, which is checked as a number of the given type when NumberCheck is not 0.
    /// </summary>
    public class ComboControlVM : ControlVM
    {
        public Type type { get; set; }
        public string Maximum { get; set; }
        public string Minimum { get; set; }
        /// <summary>
        /// A Value exactly equal to one of these strings (such as "Hold") skips the check.
        /// </summary>
        public string[] IgnoreError { get; set; }
        /// <summary>
        /// 0 leaves Value unchecked; any other value checks it against Minimum..Maximum.
        /// </summary>
        public int NumberCheck { get; set; }

        private int selectIndex;
        [Value(true)]
        public int SELECT_INDEX
        {
            get { return selectIndex; }
            set
            {
                this.selectIndex = value;
                this.OnPropertyChanged("SELECT_INDEX");
            }
        }

        private string value;
        [Value(true)]
        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                this.OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// columnName is not used. Bounds are inclusive and parsed with the current culture.
        /// </summary>
        public string NumberDataCheck(string columnName)
        {
            if (NumberCheck == 0)
            {
                return string.Empty;
            }
            if (IgnoreError != null && Array.IndexOf(IgnoreError, value) >= 0)
            {
                return string.Empty;
            }
            try
            {
                // Parsing as the given type first makes an int combo reject "1.5", and empty text
                // fails either way.
                double val = Convert.ToDouble(Convert.ChangeType(value, type));
                if (val < Convert.ToDouble(Minimum) || val > Convert.ToDouble(Maximum))
                {
                    return "Value must be between " + Minimum + " and " + Maximum;
                }
            }
            catch (Exception)
            {
                return "Invalid Value";
            }
            return string.Empty;
        }

        public ComboControlVM()
        {
            this.DataCheckHandle += this.NumberDataCheck;
        }
    }
}
