/*
 * View model for a pair of decimals, LOW_VALUE and HIGH_VALUE, that must both lie within
 * Minimum..Maximum with high not below low. The constructor registers NumberalidateHandler and
 * NumberDataCheck with ControlVM's Validate and DataCheckHandle. The handler checks the high
 * value, then the low value, stops at the first message and publishes each result in the static
 * ControlVM.ErrorMessage.
 */
using System.Windows.Controls;
namespace Ellatro.TouchSetting.Control
{
    internal class TwoNumberControlVM : ControlVM
    {

        /// <summary>
        /// Labels that begin each message; NumberDataCheck fills in "Low Value" and "High Value"
        /// when they are empty.
        /// </summary>
        public string PrefixLowMessage { get; set; }
        public string PrefixHighMessage { get; set; }

        private decimal lowValue = 0;

        [Value(true)]
        public decimal LOW_VALUE
        {
            get { return lowValue; }
            set
            {
                this.lowValue = value;
                this.OnPropertyChanged("LOW_VALUE");
            }
        }
        private decimal highValue = 0;
        [Value(true)]
        public decimal HIGH_VALUE
        {
            get { return highValue; }
            set
            {
                this.highValue = value;
                this.OnPropertyChanged("HIGH_VALUE");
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



        public ValidationResult NumberalidateHandler(System.Globalization.CultureInfo cultureInfo)
        {
            
            // High is checked first, so when both fail only the high-value message is shown;
            // ErrorMessage ends empty only when both pass.
            string result = this.NumberDataCheck("HIGH_VALUE");




            ControlVM.ErrorMessage = result;
            if (string.IsNullOrEmpty(result))
            {
                result = this.NumberDataCheck("LOW_VALUE");


                ControlVM.ErrorMessage = result;
                if (string.IsNullOrEmpty(result))
                {
                    return new ValidationResult(true, null);
                }
            }
            return new ValidationResult(false, result);
        }

        /// <summary>
        /// Returns an empty string for names other than the two properties; equal high and low
        /// values pass the ordering test.
        /// </summary>
        public string NumberDataCheck(string columnName)
        {
            if (string.IsNullOrEmpty(this.PrefixHighMessage))
            {
                this.PrefixHighMessage = "High Value";
            }
            if (string.IsNullOrEmpty(this.PrefixLowMessage))
            {
                this.PrefixLowMessage = "Low Value";

            }


            switch (columnName)
            {
                case "HIGH_VALUE":
                    // Ordering is tested before range, e.g. Minimum 0, Maximum 100, low 20, high
                    // 10 gives the ordering message. With Maximum and Minimum left at their
                    // default 0, any nonzero value fails the range test.
                    if (this.highValue < lowValue)
                    {
                        return PrefixHighMessage + "must more than " + PrefixLowMessage;
                    }
                    else if (this.highValue > Maximum || highValue < Minimum)
                    {
                        return PrefixHighMessage + "must be between  " + Maximum.ToString()
                            + " and " + Minimum.ToString();
                    }

                    break;
                case "LOW_VALUE":

                    // Same ordering test as the high case, so one inverted pair makes both
                    // properties report an error.
                    if (highValue < lowValue)
                    {
                        return PrefixLowMessage + "must more than " + PrefixHighMessage;
                    }
                    else if (lowValue > Maximum || lowValue < Minimum)
                    {
                        return PrefixLowMessage + "must be between  " + Maximum.ToString()
                            + " and " + Minimum.ToString();
                    }

                    break;


            }


            return string.Empty;
        }


        public TwoNumberControlVM()
        {
            // Registers both checks with the base class, as TextControlVM does.
            this.Validate += this.NumberalidateHandler;
            this.DataCheckHandle += this.NumberDataCheck;
            
        }
        



    }
}
