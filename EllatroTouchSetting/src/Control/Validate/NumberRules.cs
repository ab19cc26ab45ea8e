 /*
  * Binding-group rule that forwards validation to the first item's ControlVM.Validate delegate,
  * passing when the group is empty or no delegate is set.
  */
 using System.Windows.Controls;
using System.Windows.Data;
namespace Ellatro.TouchSetting.Control.Validate
{
    public class NumberRules : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            BindingGroup mc = (BindingGroup)value;
            if (mc.Items.Count == 0)
            {
                return new ValidationResult(true, null);
            }
            ControlVM data = (ControlVM)mc.Items[0];
            if (data.Validate == null)
            {
                return new ValidationResult(true, null);
            }

            // The result comes from the item's own handler, e.g.
            // TextControlVM.NumberalidateHandler.
            return data.Validate(cultureInfo);

        }
    }
}
