namespace Ellatro.TouchSetting.Control
{
    /// <summary>
    /// Number up-down vm for set single value; VALUE must lie within Minimum..Maximum inclusive.
    /// </summary>
    public class NumberControlVM : ControlVM
    {
        private decimal value = 0;
        [Value(true)]
        public decimal VALUE
        {
            get { return value; }
            set
            {
                this.value = value;
                this.OnPropertyChanged("VALUE");
            }
        }

        /// <summary>
        /// Maximum vaule
        /// </summary>
        public decimal Maximum { get; set; }
        /// <summary>
        /// Minimum vaule
        /// </summary>
        public decimal Minimum { get; set; }

        /// <summary>
        /// columnName is not used; VALUE is the only value checked.
        /// </summary>
        public string NumberDataCheck(string columnName)
        {
            if (value < Minimum || value > Maximum)
            {
                return "Value must be between " + Minimum.ToString()
                    + " and " + Maximum.ToString();
            }
            return string.Empty;
        }

        public NumberControlVM()
        {
            this.DataCheckHandle += this.NumberDataCheck;
        }
    }
}
