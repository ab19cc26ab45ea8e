/*
 * Validates a binding group whose first item is a CurrentControlVM, checking CURRENT against
 * MINIMUM..MAXIMUM and storing the message, or an empty string, in that item's Error.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ellatro.TouchSetting.Control
{
    public class CurrentRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            BindingGroup mc = (BindingGroup)value;
            // An empty group has nothing to check, so it passes.
            if (mc.Items.Count == 0)
            {
                return new ValidationResult(true, null);
            }
            CurrentControlVM con = (CurrentControlVM)mc.Items[0];
            if (con.CURRENT < con.MINIMUM ||
                con.CURRENT > con.MAXIMUM)
            {
                // E.g. channel 2, range 0 to 500 and CURRENT 600 give "Channel 2 Current Range
                // must be between 0 and 500".
                con.Error = "Channel " + con.ChannelNumber.ToString() + " Current Range must be between " + con.MINIMUM.ToString()
                    + " and " + con.MAXIMUM.ToString();
                return new ValidationResult(false, con.Error);
            }
            else
            {
                con.Error = string.Empty;
                return new ValidationResult(true, null);
            }
        }
    }
}
